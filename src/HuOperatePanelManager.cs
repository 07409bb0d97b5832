/*
 * Builds and runs a hu confirmation panel. SetHuData lays out the hand's weaves and yakou cards as
 * small card clones under mCardGroup and fills the point and score labels. The SBG overload copies
 * its item into the CmdHuapai item type and forwards its cbLZReplace array, so both game families
 * share one layout routine. The layout works on a private copy of the hua-card counts, so a count
 * can only be used up once. mGameStatus must be set before a click, because it decides which
 * message carries the claim. Either button then destroys the panel and raises the operate-over
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HuOperatePanelManager:MonoBehaviour {
    public GameObject mCardGroup;
    public GameObject mHuaCard;
    public GameObject mLabelHu;
    public GameObject mLabelPoint;
    public GameObject mNotifyCard;
    public GameObject mBtnHu;
    public GameObject mBtnCancel;
    private int mHuCard;
    /// <summary>
    /// Checked only by the hu click handlers. GS_CANG_OUT sends a cang-card message and
    /// GS_PLAYER_OUT sends an out-card message. Any other value sends nothing, but the panel still
    /// closes.
    /// </summary>
    public int mGameStatus = GameConstants.GameStatus.GS_PLAYER_OUT;
	
	/// <summary>
	/// The null checks let a prefab leave out either button without breaking the other one.
	/// </summary>
	private void Start() {
        if(mBtnHu != null){
            UIEventListener.Get(mBtnHu).onClick = UIEventBtnHuClick;
        }
        if(mBtnCancel != null){
            UIEventListener.Get(mBtnCancel).onClick = UIEventBtnCancelClick;
        }        
	}
	
	private void Update() {
	
	}

    /// <summary>
    /// The array fields are assigned, not cloned. The yakou rewrite in the main overload therefore
    /// also changes this caller's cbYaKou. Any cbLZReplace entry the layout matches is set to
    /// DELETE_LaiZi in the caller's array.
    /// </summary>
    public void SetHuData(CmdHuapaiSBG.CMD_HuCardItem huCardItem, int huCard,Dictionary<int,int> huaCardsIndex) {
        CmdHuapai.CMD_HuCardItem item = new CmdHuapai.CMD_HuCardItem();    //奇门混牌没有利子替换的数据
        item.cbCenterCard = huCardItem.cbCenterCard;
        item.cbGoldCard = huCardItem.cbGoldCard;
        item.cbHuaCardCount = huCardItem.cbHuaCardCount;
        item.cbHuPoint = huCardItem.cbHuPoint;
        item.cbHuScore = huCardItem.cbHuScore;
        item.cbWeaveKind = huCardItem.cbWeaveKind;
        item.cbYaKou = huCardItem.cbYaKou;
        SetHuData(item, huCard, huaCardsIndex, huCardItem.cbLZReplace);
    }

    /// <summary>
    /// Each weave that is not null becomes a column 40 units to the right of the previous one, with
    /// its five slots drawn 20 units apart going down. The yakou cards then go in the next free
    /// column, 30 units apart. cbLZReplace can be null, and then no slot is swapped.
    /// </summary>
    public void SetHuData(CmdHuapai.CMD_HuCardItem huCardItem, int huCard, Dictionary<int, int> huaCardsIndex, byte[] cbLZReplace=null) {
        
        // Counts are decremented and removed as cards get marked, so the layout works on a copy
        // and the caller's dictionary keeps its values.
        Dictionary<int, int> cardsIndex = new Dictionary<int, int>(huaCardsIndex);
        mHuCard = huCard;
        // The gold card comes in as an index and is converted to card data before the Card
        // component shows it.
        mHuaCard.GetComponent<Card>().Value = GameLogicHuapai.SwitchToCardData(huCardItem.cbGoldCard);
        mLabelHu.GetComponent<UILabel>().text = (huCardItem == null ? 0 : huCardItem.cbHuPoint).ToString();
        mLabelPoint.GetComponent<UILabel>().text =(huCardItem==null?0:huCardItem.cbHuScore).ToString();
        
        // These are the layout cursor. X moves on by one column per drawn weave, and Y resets to
        // the top of each column.
        var weaveX = 0f;
        var weaveY = 0f;
        for (int weave = 0; weave < huCardItem.cbWeaveKind.Length; weave++)
        {
            // CPK_NULL slots draw nothing and do not advance the column, so the drawn weaves stay
            // next to each other.
            if (huCardItem.cbWeaveKind[weave] != GameConstants.CPK_NULL)
            {
                IGameLogic logic = GameLogicHuapai.GetCurrentGameLogic();
                // GetCardWeave fills these five slots for the weave's kind, center card and hua
                // count. Slots it does not fill stay at -1.
                var cbIndex = new int[] {-1, -1, -1, -1, -1};
                logic.GetCardWeave(huCardItem.cbWeaveKind[weave], huCardItem.cbCenterCard[weave], huCardItem.cbHuaCardCount[weave], ref cbIndex);
                // For face weaves, certain center indices mark one or two slots with MASK_BOB,
                // each using one unit of a hua count. For example, center 2 checks key 2 for slot
                // 0 and key 4 for slot 2. Center 3 checks key 4 for slot 1. Centers 10, 15, 16 and
                // 21 check keys 0, 6, 2 and 8 for the slots shown.
                if (huCardItem.cbWeaveKind[weave] == GameConstants.CPK_FACE)
                {
                    if (huCardItem.cbCenterCard[weave] == 0 || huCardItem.cbCenterCard[weave] == 2 ||
                        huCardItem.cbCenterCard[weave] == 4 || huCardItem.cbCenterCard[weave] == 6)
                    {
                        if (cardsIndex.ContainsKey(huCardItem.cbCenterCard[weave]) &&
                            cardsIndex[huCardItem.cbCenterCard[weave]] > 0)
                        {
                            cbIndex[0] |= GameConstants.MASK_BOB;
                            // Decrementing and removing the key at zero stops a later weave or
                            // yakou card from claiming the same hua card.
                            cardsIndex[huCardItem.cbCenterCard[weave]]--;
                            if (cardsIndex[huCardItem.cbCenterCard[weave]] <= 0)
                            {
                                cardsIndex.Remove(huCardItem.cbCenterCard[weave]);
                            }
                        }
                        if (cardsIndex.ContainsKey(huCardItem.cbCenterCard[weave] + 2) &&
                            cardsIndex[huCardItem.cbCenterCard[weave] + 2] > 0)
                        {
                            cbIndex[2] |= GameConstants.MASK_BOB;
                            cardsIndex[huCardItem.cbCenterCard[weave] + 2]--;
                            if (cardsIndex[huCardItem.cbCenterCard[weave] + 2] <= 0)
                            {
                                cardsIndex.Remove(huCardItem.cbCenterCard[weave] + 2);
                            }
                        }
                    }

                    if (huCardItem.cbCenterCard[weave] == 1 || huCardItem.cbCenterCard[weave] == 3 ||
                        huCardItem.cbCenterCard[weave] == 5 || huCardItem.cbCenterCard[weave] == 7)
                    {
                        if (cardsIndex.ContainsKey(huCardItem.cbCenterCard[weave] + 1) &&
                            cardsIndex[huCardItem.cbCenterCard[weave] + 1] > 0)
                        {
                            cbIndex[1] |= GameConstants.MASK_BOB;
                            cardsIndex[huCardItem.cbCenterCard[weave] + 1]--;
                            if (cardsIndex[huCardItem.cbCenterCard[weave] + 1] <= 0)
                            {
                                cardsIndex.Remove(huCardItem.cbCenterCard[weave] + 1);
                            }
                        }
                    }

                    if (huCardItem.cbCenterCard[weave] == 10)
                    {
                        if (cardsIndex.ContainsKey(0) && cardsIndex[0] > 0)
                        {
                            cbIndex[1] |= GameConstants.MASK_BOB;
                            cardsIndex[0]--;
                            if (cardsIndex[0] <= 0)
                            {
                                cardsIndex.Remove(0);
                            }
                        }
                    }

                    if (huCardItem.cbCenterCard[weave] == 15)
                    {
                        if (cardsIndex.ContainsKey(6) && cardsIndex[6] > 0)
                        {
                            cbIndex[0] |= GameConstants.MASK_BOB;
                            cardsIndex[6]--;
                            if (cardsIndex[6] <= 0)
                            {
                                cardsIndex.Remove(6);
                            }
                        }
                    }

                    if (huCardItem.cbCenterCard[weave] == 16)
                    {
                        if (cardsIndex.ContainsKey(2) && cardsIndex[2] > 0)
                        {
                            cbIndex[1] |= GameConstants.MASK_BOB;
                            cardsIndex[2]--;
                            if (cardsIndex[2] <= 0)
                            {
                                cardsIndex.Remove(2);
                            }
                        }
                    }

                    if (huCardItem.cbCenterCard[weave] == 21)
                    {
                        if (cardsIndex.ContainsKey(8) && cardsIndex[8] > 0)
                        {
                            cbIndex[1] |= GameConstants.MASK_BOB;
                            cardsIndex[8]--;
                            if (cardsIndex[8] <= 0)
                            {
                                cardsIndex.Remove(8);
                            }
                        }
                    }
                }
                else
                {
                    // Other weave kinds with an even center from 0 to 8 rebuild the slots. They
                    // pass the remaining dictionary count in place of cbHuaCardCount, then drop
                    // the key, so this weave uses every remaining copy.
                    if (huCardItem.cbCenterCard[weave] == 0 || huCardItem.cbCenterCard[weave] == 2 ||
                        huCardItem.cbCenterCard[weave] == 4 || huCardItem.cbCenterCard[weave] == 6 ||
                        huCardItem.cbCenterCard[weave] == 8)
                    {
                        if (cardsIndex.ContainsKey(huCardItem.cbCenterCard[weave]))
                        {
                            logic.GetCardWeave(huCardItem.cbWeaveKind[weave], huCardItem.cbCenterCard[weave],
                                cardsIndex[huCardItem.cbCenterCard[weave]], ref cbIndex);
                            cardsIndex.Remove(huCardItem.cbCenterCard[weave]);
                        }
                    } 
                }
                //宝财神
                if (cbIndex != null && cbIndex.Length > 0)
                {
                    int nCount = 0;
                    if (cbLZReplace != null)
                    {
                        foreach (byte t in cbLZReplace)
                        {
                            if (t!=(int) GameConstants.DELETE_LaiZi)
                            {
                                nCount++;
                            }
                        }
                    }
                    // Each filled slot is converted to a card index and compared with the
                    // replacement entries. On a match, the slot is drawn as 49 and the entry is
                    // set to DELETE_LaiZi, so the same replacement cannot swap a second slot.
                    for (int i = 0; i < cbIndex.Length; i++)
                    {
                        int nCardData = cbIndex[i];
                        int cbCardIndex = logic.SwitchToCardIndex(nCardData);
                        // Slots still at -1 are never matched, but the loop below draws all five
                        // slots anyway.
                        if (nCardData >= 0)
                        {
                            for (int j = 0; j < 2; j++)
                            {
                                // Only the first two entries of cbLZReplace are compared.
                                if (cbLZReplace != null && cbLZReplace[j] == cbCardIndex)
                                {
                                    cbLZReplace[j] = (byte) GameConstants.DELETE_LaiZi;
                                    cbIndex[i] = 49;
                                    break;
                                }
                            }
                        }
                    }

                    for (int j = 0; j < cbIndex.Length; j++)
                        {
                            DrawCard(cbIndex[j], weaveX, weaveY);
                            weaveY -= 20;
                        }
                }
                // This moves on to the next column and back to its top once a weave is drawn.
                weaveX += 40;
                weaveY = 0;
            }
        }
        // Each yakou entry is rewritten in place from an index to card data. An even index from 0
        // to 8 that still has a hua count gets bit 16 added and uses up one count. For example,
        // two entries of 4 with cardsIndex[4] = 1 give SwitchToCardData(4)|16 and then plain
        // SwitchToCardData(4). Because the item's array is overwritten, an item must go through
        // SetHuData only once.
        for (int i = 0; i < huCardItem.cbYaKou.Length; i++)
        {
            if (huCardItem.cbYaKou[i] == 0 || huCardItem.cbYaKou[i] == 2 ||
                huCardItem.cbYaKou[i] == 4 || huCardItem.cbYaKou[i] == 6 ||
                huCardItem.cbYaKou[i] == 8)
            {
                if (cardsIndex.ContainsKey(huCardItem.cbYaKou[i]) &&
                    cardsIndex[huCardItem.cbYaKou[i]] > 0)
                {
                    int card = huCardItem.cbYaKou[i];
                    huCardItem.cbYaKou[i] = (byte) (GameLogicHuapai.SwitchToCardData(card) | 16);
                    cardsIndex[card]--;
                    if (cardsIndex[card] <= 0)
                    {
                        cardsIndex.Remove(card);
                    }
                }
                else
                {
                    huCardItem.cbYaKou[i] = (byte) GameLogicHuapai.SwitchToCardData(huCardItem.cbYaKou[i]);
                }
            }
            else
            {
                huCardItem.cbYaKou[i] = (byte) GameLogicHuapai.SwitchToCardData(huCardItem.cbYaKou[i]);
            }
            // Yakou cards are drawn in the column after the last weave, stacked 30 units apart.
            DrawCard(huCardItem.cbYaKou[i], weaveX, weaveY);
            weaveY -= 30;
        }
    }

    /// <summary>
    /// Only the MELRATOR and SBG game types send a hu claim. For every other type the click does nothing
    /// and the panel stays open.
    /// </summary>
    private void UIEventBtnHuClick(GameObject go)
    {
        switch (Global.currentGameType)
        {
            case GameType.NONE:
                break;
            case GameType.SDRSDZ:
            case GameType.MELRATOR5A:
            case GameType.MELRATOR3A:
                    MelratorHuLogic();
                break;
            case GameType.SDRSBG:
                    SbgHuLogic();
                break;
            case GameType.LordLand:
                break;
            case GameType.XueLiu:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The claim always uses card 0 with WIK_HU. The message is sent before the panel is destroyed.
    /// The operate-over event with WIK_HU is raised afterwards, whether or not a message was sent.
    /// </summary>
    private void MelratorHuLogic()
    {
        if (mGameStatus == GameConstants.GameStatus.GS_CANG_OUT)
        {
            CmdHuapai.CMD_C_CangCard cangCard = new CmdHuapai.CMD_C_CangCard();
            cangCard.cbOperateCard = 0;
            cangCard.cbOperateCode = (byte)GameConstants.WIK_HU;
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_CANG_CARD,
                cangCard.ToArray(), true);
        }
        if (mGameStatus == GameConstants.GameStatus.GS_PLAYER_OUT)
        {
            CmdHuapai.CMD_C_OperateCard outCard = new CmdHuapai.CMD_C_OperateCard();
            outCard.cbOperateCode = (byte)GameConstants.WIK_HU;
            outCard.cbOperateCard = 0;
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_OUT_CARD,
                outCard.ToArray(), true);
        }
        //清除胡牌界面
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
        EventGameDispatcher.EventGameOperateOver((byte)GameConstants.WIK_HU, 0);
    }

    /// <summary>
    /// This follows the same steps as the MELRATOR path but uses the SBG command types. Their extra
    /// fields get neutral values: bFourToFive false, no laizi count and cbLZReplace set to
    /// DELETE_LaiZi.
    /// </summary>
    private void SbgHuLogic()
    {
        if (mGameStatus == GameConstants.GameStatus.GS_CANG_OUT)
        {
            CmdHuapaiSBG.CMD_C_CangCard cangCard = new CmdHuapaiSBG.CMD_C_CangCard();
            cangCard.cbOperateCard = (byte)0;
            cangCard.cbOperateCode = (byte)GameConstants.WIK_HU;
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_CANG_CARD,
                cangCard.ToArray(), true);
        }
        if (mGameStatus == GameConstants.GameStatus.GS_PLAYER_OUT)
        {
            CmdHuapaiSBG.CMD_C_OperateCard outCard = new CmdHuapaiSBG.CMD_C_OperateCard();
            outCard.cbOperateCode = (byte)GameConstants.WIK_HU;
            outCard.cbOperateCard = (byte)0;
            outCard.bFourToFive = Convert.ToByte(false);
            outCard.cbLaiZiCount = (byte) 0;   //主牌癞子，屁胡提示的时候，不需要用到
            outCard.cbLZReplace = (byte) (GameConstants.DELETE_LaiZi); //肯定不是宝财神
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_OUT_CARD,
                outCard.ToArray(), true);
        }
        //清除胡牌界面
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
        EventGameDispatcher.EventGameOperateOver((byte)GameConstants.WIK_HU, 0);
    }

    /// <summary>
    /// The cancel-hu event is raised before the panel is destroyed. Operate-over then goes out with
    /// code 0 and card 0, which sets it apart from a hu claim.
    /// </summary>
    private void UIEventBtnCancelClick(GameObject go) {
        EventGameDispatcher.EventGameCancelHu();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
        EventGameDispatcher.EventGameOperateOver(0, 0);
    }

    /// <summary>
    /// The Card prefab is loaded on every call and attached as a child of mCardGroup. The clone is
    /// shown at half scale with its down object hidden, and x and y are local to the group.
    /// </summary>
    private void DrawCard(int value, float x, float y) {
        GameObject cloneObj = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        cloneObj = NGUITools.AddChild(mCardGroup as GameObject, cloneObj);
        cloneObj.GetComponent<Card>().Value = value;
        cloneObj.GetComponent<Card>().down.SetActive(false);
        cloneObj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        cloneObj.transform.localPosition = new Vector3(x, y, 1);
    }
}
