/*
 * Fills the end-of-round settlement panel and reacts to its buttons. Each SetGameEndData overload
 * takes one protocol's game-end message. The SBG and base forms forward to SetView for the header,
 * score rows, tax and a derived point number, while the multi form fills the header and rows
 * itself. When nobody quit and a winner exists, ShowHuCards lays out the winning hand under
 * huCardsGroup as columns of cards made by DrawCard. Each button raises one dispatcher event, then
 * destroys the panel and unloads unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SettlementPanelManager : MonoBehaviour
{

    public GameObject btnReady;
    public GameObject btnReturn;
    public GameObject btnExit;
    public GameObject labelHuPlayerName;
    public GameObject labelHuNumber;
    public UILabel labelPoNumber;
    public GameObject labelInfo;
    public UILabel labelBtnOk;
    public UILabel labelBtnReturn;
    public UILabel labelTax;

    public GameObject huCard;
    public GameObject huaCard;
    public GameObject huCardsGroup;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (btnReady != null)
        {
            UIEventListener.Get(btnReady).onClick = OnBtnReadyClick;
        }

        if (btnReturn != null)
        {
            UIEventListener.Get(btnReturn).onClick = OnBtnReturnClick;
        }

        if (btnExit != null)
        {
            UIEventListener.Get(btnExit).onClick = OnBtnExitClick;
        }

        // Server type 16 hides both the return and exit buttons; isTailor hides only return.
        if (Global.isTailor || Global.serverType == 16)
        {
            btnReturn.SetActive(false);
        }

        if (Global.serverType == 16)
        {
            btnExit.SetActive(false); 
        }

        // In a match, ready and exit are hidden and return is relabelled "continue", leaving it
        // the only button. Its handler still raises EventGameChangeTable.
        if (Global.serverType == GameConst.SERVER_TYPE_MATCH)
        {           
            btnReady.SetActive(false);
            btnExit.SetActive(false);
            btnReturn.transform.FindChild("Label").GetComponent<UILabel>().text = "继续";            
        }
    }

    // Update is called once per frame
    void Update()
    {
    }    

    void OnBtnReadyClick(GameObject go)
    {
        EventGameDispatcher.EventGameReady();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    void OnBtnReturnClick(GameObject go)
    {
        EventGameDispatcher.EventGameChangeTable();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    void OnBtnExitClick(GameObject go)
    {
        EventGameDispatcher.EventGameReturn();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    void SetView(Dictionary<int, string> players, byte cbChiHuCard, ushort wProvideUser, long[] lGameScore,
        byte[] cbCardCount, byte[] cbCardData, byte bGoldCard, long lTax, ushort wChiHuUserCount, bool bIsQuit,
        ushort wWinner, int lHuPoint, byte[] cbHuaHandCount, byte cbHuPoint)
    {
        // A quit hides both card displays and shows the quit message. The winner branch is
        // skipped, but the score table below is still filled.
        if (bIsQuit)
        {
            labelInfo.GetComponent<UILabel>().text = "玩家退出，游戏结束";
            huCard.SetActive(false);
            huaCard.SetActive(false);
        }
        else
        {
            // players[wWinner] throws if the winner has no entry. The catch only logs it, so any
            // later header fields stay unset, and the score table is still drawn.
            try
            {
                if (wWinner != GameConst.INVALID_CHAIR)
                {
                    labelHuPlayerName.GetComponent<UILabel>().text = players[wWinner];
                    labelHuNumber.GetComponent<UILabel>().text = cbHuPoint.ToString();
                    // A zero card leaves huCard in whatever active state it already had; the same
                    // holds for huaCard with bGoldCard.
                    if (cbChiHuCard != 0)
                    {
                        huCard.GetComponent<Card>().Value = cbChiHuCard;
                        huCard.SetActive(true);
                    }
                    if (bGoldCard != 0)
                    {
                        huaCard.GetComponent<Card>().Value = bGoldCard;
                        huaCard.SetActive(true);
                    }
                }
                else
                {
                    // With no winner chair, the drawn-round message is shown and both cards are
                    // hidden.
                    labelInfo.GetComponent<UILabel>().text = "运气都不好，本局黄牌了";
                    huCard.SetActive(false);
                    huaCard.SetActive(false);
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message);
            }
        }

        // Writes one row per seat index up to the score array's length. Seats missing from players
        // or mapped to null are skipped, leaving their rows untouched. Rows are found by name
        // across the whole scene, so a missing RowN object throws here, outside the try.
        for (int item = 0; item < lGameScore.Length; item++)
        {
            if (!players.ContainsKey(item) || players[item]==null)
            {
                continue;
            }
            GameObject row = GameObject.Find("Row" + item);
            UILabel _label = row.transform.FindChild("ColName").gameObject.GetComponent<UILabel>();
            _label.text = players[item];
            _label = row.transform.FindChild("ColCoin").gameObject.GetComponent<UILabel>();
            _label.text = lGameScore[item].ToString();
            _label = row.transform.FindChild("ColPrestige").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
            _label = row.transform.FindChild("ColInfo").gameObject.GetComponent<UILabel>();
            // The winner check comes first, so a seat that is both winner and provider shows the
            // winning label.
            if (item == wWinner)
            {
                _label.text = "胡牌";
            }
            else if (item == wProvideUser)
            {
                _label.text = "放冲";
            }
            else
            {
                _label.text = string.Empty;
            }
        }

        // Negative tax is shown as 0.
        labelTax.text = "本局服务费" + (lTax >= 0 ? lTax : 0).ToString() + "金币";


        // Zero gives 0; otherwise 1 + (lHuPoint - 17) / 5, with integer division truncating toward
        // zero. Examples: 17 to 21 give 1 and 27 gives 3. 12 gives 1 + (-5)/5 = 0, and 16 gives 1
        // because -1/5 truncates to 0.
        labelPoNumber.text = (lHuPoint==0 ? 0 : 1 + (lHuPoint - 17) / 5).ToString();

    }

    /// <summary>
    /// The hand is laid out only when nobody quit and a winner chair exists. The SBG hand item goes
    /// through the overload that converts it to the base item.
    /// </summary>
    public void SetGameEndData(CmdHuapaiSBG.CMD_S_GameEnd GameEndData, Dictionary<int, int> huaCardsIndex, Dictionary<int, string> players)
    {
        SetView(players, GameEndData.cbChiHuCard, GameEndData.wProvideUser, GameEndData.lGameScore,
            GameEndData.cbCardCount, GameEndData.cbCardData, GameEndData.bGoldCard, GameEndData.lTax,
            GameEndData.wChiHuUserCount, GameEndData.bIsQuit, GameEndData.wWinner,
            GameEndData.lHuPoint, GameEndData.cbHuaHandCount, GameEndData.HuCardItem.cbHuPoint);
        if (!GameEndData.bIsQuit && GameEndData.wWinner != GameConst.INVALID_CHAIR)
        {
            ShowHuCards(GameEndData.HuCardItem, huaCardsIndex);
        }
    }

    /// <summary>
    /// Same as the SBG overload, but the base hand item goes straight to the main ShowHuCards with
    /// no replacement data.
    /// </summary>
    public void SetGameEndData(CmdHuapai.CMD_S_GameEnd GameEndData, Dictionary<int, int> huaCardsIndex, Dictionary<int, string> players)
    {
        SetView(players, GameEndData.cbChiHuCard, GameEndData.wProvideUser, GameEndData.lGameScore,
            GameEndData.cbCardCount, GameEndData.cbCardData, GameEndData.bGoldCard, GameEndData.lTax,
            GameEndData.wChiHuUserCount, GameEndData.bIsQuit, GameEndData.wWinner,
            GameEndData.lHuPoint, GameEndData.cbHuaHandCount, GameEndData.HuCardItem.cbHuPoint);
        if (!GameEndData.bIsQuit && GameEndData.wWinner != GameConst.INVALID_CHAIR)
        {
            ShowHuCards(GameEndData.HuCardItem, huaCardsIndex);
        }
    }

    /// <summary>
    /// Fills the header itself instead of calling SetView, so this overload does not update the tax
    /// label or the point number.
    /// </summary>
    public void SetGameEndData(CmdHuapaiMulti.CMD_S_GameEnd GameEndData, Dictionary<int, int> huaCardsIndex, Dictionary<int, string> players)
    {
        try
        {
            if (GameEndData.bIsQuit)
            {
                labelInfo.GetComponent<UILabel>().text = "玩家退出，游戏结束";
                huCard.SetActive(false);
                huaCard.SetActive(false);
            }
            else if (GameEndData.wWinner != GameConst.INVALID_CHAIR)
            {
                labelHuPlayerName.GetComponent<UILabel>().text = players[GameEndData.wWinner];
                labelHuNumber.GetComponent<UILabel>().text = GameEndData.HuCardItem.cbHuPoint.ToString();
                if (GameEndData.cbChiHuCard != 0)
                {
                    huCard.GetComponent<Card>().Value = GameEndData.cbChiHuCard;
                    huCard.SetActive(true);
                }
                if (GameEndData.bGoldCard != 0)
                {
                    huaCard.GetComponent<Card>().Value = GameEndData.bGoldCard;
                    huaCard.SetActive(true);
                }
            }
            else
            {
                labelInfo.GetComponent<UILabel>().text = "运气都不好，本局黄牌了";
                huCard.SetActive(false);
                huaCard.SetActive(false);
            }
        }
        catch (Exception ex)
        {
            Log.Debug(ex.Message);
        }

        // Only seats with a non-zero score enter scoreDic, so a seat that scored 0 is never shown.
        Dictionary<int, long> scoreDic = new Dictionary<int, long>();
        for (int i = 0; i < GameEndData.lGameScore.Length; i++)
        {
            if (GameEndData.lGameScore[i] != 0)
            {
                scoreDic.Add(i, GameEndData.lGameScore[i]);
            }
        }
        List<int> chairID = new List<int>(scoreDic.Keys);
        int showOrder = 0;
        //先清空 
        for (int item = 0; item < 3; item++)
        {
            GameObject row = GameObject.Find("Row" + item);
            UILabel _label = row.transform.FindChild("ColName").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
            _label = row.transform.FindChild("ColCoin").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
            _label = row.transform.FindChild("ColPrestige").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
            _label = row.transform.FindChild("ColInfo").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
        }
        // Only the local player's chair passes the check. Chair keys are unique, so at most one
        // row is written and it is always Row0. If the local player scored 0, no row is filled.
        foreach (int item in chairID)
        {
            if (item != DataManager.Instance.GameData.meChairID)
            {
                continue;
            }
            GameObject row = GameObject.Find("Row" + showOrder);
            UILabel _label = row.transform.FindChild("ColName").gameObject.GetComponent<UILabel>();
            _label.text = players[item];
            _label = row.transform.FindChild("ColCoin").gameObject.GetComponent<UILabel>();
            _label.text = scoreDic[item].ToString();
            _label = row.transform.FindChild("ColPrestige").gameObject.GetComponent<UILabel>();
            _label.text = string.Empty;
            _label = row.transform.FindChild("ColInfo").gameObject.GetComponent<UILabel>();
            if (item == GameEndData.wWinner)
            {
                _label.text = "胡牌";
            }
            else if (item == GameEndData.wProvideUser)
            {
                _label.text = "放冲";
            }
            else
            {
                _label.text = string.Empty;
            }
            showOrder++;
        }
        if (!GameEndData.bIsQuit && GameEndData.wWinner != GameConst.INVALID_CHAIR)
        {
            ShowHuCards(GameEndData.HuCardItem, huaCardsIndex);
        }
    }

    /// <summary>
    /// Copies the SBG hand item field by field into a base item and passes cbLZReplace along. The
    /// arrays are assigned, not cloned, so the main overload's in-place changes to cbYaKou and
    /// cbLZReplace also change this SBG item.
    /// </summary>
    void ShowHuCards(CmdHuapaiSBG.CMD_HuCardItem huCardItem, Dictionary<int, int> huaCardsIndex)
    {
        CmdHuapai.CMD_HuCardItem _huCardItem = new CmdHuapai.CMD_HuCardItem();
        _huCardItem.cbCenterCard = huCardItem.cbCenterCard;
        _huCardItem.cbGoldCard = huCardItem.cbGoldCard;
        _huCardItem.cbHuaCardCount = huCardItem.cbHuaCardCount;
        _huCardItem.cbHuPoint = huCardItem.cbHuPoint;
        _huCardItem.cbHuScore = huCardItem.cbHuScore;
        _huCardItem.cbWeaveKind = huCardItem.cbWeaveKind;
        _huCardItem.cbYaKou = huCardItem.cbYaKou;
        ShowHuCards(_huCardItem, huaCardsIndex, huCardItem.cbLZReplace);

    }

    /// <summary>
    /// Draws one column per non-zero weave kind, left to right 35 apart, each stacked downward 20
    /// per slot from y 0. The cbYaKou cards then follow in the next column. hac is a private copy
    /// of the hua counts. Counts are consumed as cards are marked, so each counted card is marked
    /// once and the caller's dictionary is not changed.
    /// </summary>
    void ShowHuCards(CmdHuapai.CMD_HuCardItem huCardItem, Dictionary<int, int> huaCardsIndex, byte[] cbLZReplace=null)
    {
        Dictionary<int, int> hac = new Dictionary<int, int>(huaCardsIndex);
        float posx = 0;
        float posy = 0;
        for (int i = 0; i < huCardItem.cbWeaveKind.Length; i++)
        {
            if (huCardItem.cbWeaveKind[i] != 0)
            {
                IGameLogic currentGame = GameLogicHuapai.GetCurrentGameLogic();
                // Five slots preset to -1. GetCardWeave fills them by ref and may replace the
                // array.
                int[] cards = new int[]{-1, -1, -1, -1, -1};
                currentGame.GetCardWeave(huCardItem.cbWeaveKind[i], huCardItem.cbCenterCard[i], huCardItem.cbHuaCardCount[i], ref cards);
                // Weave kind 64 ORs bit 16 into single slots, each time consuming one hac count
                // for an index tied to the centre card. Even centres 0 to 6 use the centre for
                // slot 0 and centre + 2 for slot 2. Odd centres 1 to 7 use centre + 1 for slot 1.
                // Centres 10, 15, 16 and 21 use indices 0, 6, 2 and 8. Example: centre 2 with hac
                // {2:1, 4:2} marks slots 0 and 2, removes key 2 and leaves 4 at 1.
                if (huCardItem.cbWeaveKind[i] == 64)
                {
                    if (huCardItem.cbCenterCard[i] == 0 || huCardItem.cbCenterCard[i] == 2 || huCardItem.cbCenterCard[i] == 4 || huCardItem.cbCenterCard[i] == 6)
                    {
                        if (hac.ContainsKey(huCardItem.cbCenterCard[i]) && hac[huCardItem.cbCenterCard[i]] > 0)
                        {
                            cards[0] |= 16;
                            hac[huCardItem.cbCenterCard[i]]--;
                            if (hac[huCardItem.cbCenterCard[i]] <= 0)
                            {
                                hac.Remove(huCardItem.cbCenterCard[i]);
                            }
                        }
                        if (hac.ContainsKey(huCardItem.cbCenterCard[i] + 2) && hac[huCardItem.cbCenterCard[i] + 2] > 0)
                        {
                            cards[2] |= 16;
                            hac[huCardItem.cbCenterCard[i] + 2]--;
                            if (hac[huCardItem.cbCenterCard[i] + 2] <= 0)
                            {
                                hac.Remove(huCardItem.cbCenterCard[i] + 2);
                            }
                        }
                    }
                    if (huCardItem.cbCenterCard[i] == 1 || huCardItem.cbCenterCard[i] == 3 || huCardItem.cbCenterCard[i] == 5 || huCardItem.cbCenterCard[i] == 7)
                    {
                        if (hac.ContainsKey(huCardItem.cbCenterCard[i] + 1) && hac[huCardItem.cbCenterCard[i] + 1] > 0)
                        {
                            cards[1] |= 16;
                            hac[huCardItem.cbCenterCard[i] + 1]--;
                            if (hac[huCardItem.cbCenterCard[i] + 1] <= 0)
                            {
                                hac.Remove(huCardItem.cbCenterCard[i] + 1);
                            }
                        }
                    }
                    if (huCardItem.cbCenterCard[i] == 10)
                    {
                        if (hac.ContainsKey(0) && hac[0] > 0)
                        {
                            cards[1] |= 16;
                            hac[0]--;
                            if (hac[0] <= 0)
                            {
                                hac.Remove(0);
                            }
                        }
                    }
                    if (huCardItem.cbCenterCard[i] == 15)
                    {
                        if (hac.ContainsKey(6) && hac[6] > 0)
                        {
                            cards[0] |= 16;
                            hac[6]--;
                            if (hac[6] <= 0)
                            {
                                hac.Remove(6);
                            }
                        }
                    }
                    if (huCardItem.cbCenterCard[i] == 16)
                    {
                        if (hac.ContainsKey(2) && hac[2] > 0)
                        {
                            cards[1] |= 16;
                            hac[2]--;
                            if (hac[2] <= 0)
                            {
                                hac.Remove(2);
                            }
                        }
                    }
                    if (huCardItem.cbCenterCard[i] == 21)
                    {
                        if (hac.ContainsKey(8) && hac[8] > 0)
                        {
                            cards[1] |= 16;
                            hac[8]--;
                            if (hac[8] <= 0)
                            {
                                hac.Remove(8);
                            }
                        }
                    }
                }
                else if (huCardItem.cbCenterCard[i] == 0 || huCardItem.cbCenterCard[i] == 2 || huCardItem.cbCenterCard[i] == 4 || huCardItem.cbCenterCard[i] == 6 || huCardItem.cbCenterCard[i] == 8)
                {
                    // For other weave kinds at centres 0, 2, 4, 6 or 8, a hac entry makes
                    // GetCardWeave run again with the whole remaining count. This replaces the
                    // first call's slots, and the entry is removed outright rather than
                    // decremented.
                    if (hac.ContainsKey(huCardItem.cbCenterCard[i]))
                    {
                        currentGame.GetCardWeave(huCardItem.cbWeaveKind[i], huCardItem.cbCenterCard[i], hac[huCardItem.cbCenterCard[i]], ref cards);
                        hac.Remove(huCardItem.cbCenterCard[i]);
                    }
                }
                if (cards != null && cards.Length > 0)
                {
                    int lz_num = 0;
                    if (cbLZReplace != null)
                    {
                        foreach (int item in cbLZReplace)
                        {
                            if (item != 255)
                            {
                                lz_num++;
                            }
                        }
                    }
                    // Each filled slot whose card index matches one of the first two cbLZReplace
                    // entries is drawn as card 0x31 instead. That entry is set to 255 so it
                    // replaces only one card. cbLZReplace must therefore hold at least two
                    // entries.
                    for (int j = 0; j < cards.Length; j++)
                    {
                        int value = cards[j];
                        int cardIndex = currentGame.SwitchToCardIndex(value);
                        if (value >= 0)
                        {
                            //如果这两张牌中是癞子且用掉了癞子，则替换显示
                            for (int index = 0; index < 2; index++)
                            {
                                if (cbLZReplace != null && cbLZReplace[index] == cardIndex)
                                {
                                    cbLZReplace[index] = 255;
                                    cards[j] = 0x31;//癞子牌
                                    break;
                                }
                            }
                        }                        
                    }
                    // Every slot is passed to DrawCard, including ones still -1, so each column
                    // always steps down five times.
                    for (int j = 0; j < cards.Length; j++)
                    {
                        DrawCard(cards[j], posx, posy);
                        posy -= 20;
                    }
                }
                posx += 35;
                posy = 0;
            }
        }
        // cbYaKou holds card indices and is rewritten in place with card data. An even index 0 to
        // 8 with a remaining hac count also gets bit 16 and consumes one count.
        for (int i = 0; i < huCardItem.cbYaKou.Length; i++)
        {
            if (huCardItem.cbYaKou[i] == 0 || huCardItem.cbYaKou[i] == 2 || huCardItem.cbYaKou[i] == 4 || huCardItem.cbYaKou[i] == 6 || huCardItem.cbYaKou[i] == 8)
            {
                if (hac.ContainsKey(huCardItem.cbYaKou[i]) && hac[huCardItem.cbYaKou[i]] > 0)
                {
                    int value = huCardItem.cbYaKou[i];
                    huCardItem.cbYaKou[i] = (byte)(GameLogicHuapai.SwitchToCardData(value) | 16);
                    hac[value]--;
                    if (hac[value] <= 0)
                    {
                        hac.Remove(value);
                    }
                }
                else
                {
                    huCardItem.cbYaKou[i] = (byte)GameLogicHuapai.SwitchToCardData(huCardItem.cbYaKou[i]);
                }
            }
            else
            {
                huCardItem.cbYaKou[i] = (byte)GameLogicHuapai.SwitchToCardData(huCardItem.cbYaKou[i]);
            }
            DrawCard(huCardItem.cbYaKou[i], posx, posy);
            posy -= 20;
        }
    }

    /// <summary>
    /// Adds one half-scale Card under huCardsGroup at the given position and z 1, with its down
    /// object hidden.
    /// </summary>
    void DrawCard(int value, float x, float y)
    {
        GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        card = NGUITools.AddChild(huCardsGroup, card);
        card.GetComponent<Card>().Value = value;
        card.GetComponent<Card>().down.SetActive(false);
        card.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        card.transform.localPosition = new Vector3(x, y, 1);                

    }
}
