/*
 * Builds the panel that lets a player pick a si cang or wu cang card group, and sends a decline
 * when the panel is closed instead. SetCangData is the entry point: it walks the result rows,
 * works out hua and laizi counts for each card, and has DrawCards add one OperateGroup prefab per
 * group under cardGroup. DrawCards stacks the card prefabs vertically inside each group. The close
 * button, hooked up in Start, picks a close path by Global.currentGameType. That path sends
 * operate code 0, destroys the panel and raises EventGameCangOver with the same zeros.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CangPanelManager : MonoBehaviour
{
    /// <summary>
    /// Main and sub command ids shared by both close paths when they send the operate-card message.
    /// </summary>
    private const ushort MainCmdGame = 400;
    private const ushort SubOperateCard = 2;

    /// <summary>
    /// Bit flags for opCode. DrawCards tests each one with a bitwise AND to pick the label sprite,
    /// but this class itself only ever passes OpSiCang or OpWuCang.
    /// </summary>
    private const int OpWeave = 1;
    private const int OpHuOysterTeam = 2;
    private const int OpHuPureTeam = 4;
    private const int OpSiCang = 16;
    private const int OpWuCang = 32;

    public GameObject btnClose;
    /// <summary>
    /// Parent under which DrawCards adds each OperateGroup instance.
    /// </summary>
    public GameObject cardGroup;
    public GameObject BG;
    void Awake()
    {

    }
    // Use this for initialization
    void Start()
    {
        // If no close button is assigned in the inspector, no click handler is attached.
        if (btnClose != null)
        {
            UIEventListener.Get(btnClose).onClick = OnBtnCloseClick;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }

    private void OnBtnCloseClick(GameObject go)
    {
        Log.Debug("OnBtnCacnelClick");
        // Only the three Melrator-style types and SDRSBG have close behaviour; for NONE, LordLand,
        // XueLiu and any other type the click does nothing and the panel stays open.
        switch (Global.currentGameType)
        {
            case GameType.NONE:
                break;
            case GameType.SDRSDZ:
            case GameType.MELRATOR5A:
            case GameType.MELRATOR3A:
                MelratorCloseLogic();
                break;
            case GameType.SDRSBG:
                SBGCloseLogic();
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
    /// 划牌过程不可取消，只能选择偎、碰，或者不偎不碰
    //  取消界面后发送不偎牌消息
    /// </summary>
    private void MelratorCloseLogic()
    {
        //发送不偎消息
        CmdHuapai.CMD_C_CangCard cbv1 = new CmdHuapai.CMD_C_CangCard();
        // Code 0 with card 0 is the decline reply, and the same two zeros are passed to
        // EventGameCangOver below, so local listeners see the outcome that was sent.
        cbv1.cbOperateCode = 0;
        cbv1.cbOperateCard = 0;
        SocketManage.Instance.SendData(MainCmdGame, SubOperateCard, cbv1.ToArray(), true);

        // The panel is destroyed only after the message is sent; the statements after this still
        // run in this call.
        NGUITools.Destroy(gameObject);

        Resources.UnloadUnusedAssets();

        EventGameDispatcher.EventGameCangOver((int)cbv1.cbOperateCode, cbv1.cbOperateCard);
    }

    private void SBGCloseLogic()
    {
        CmdHuapaiSBG.CMD_C_CangCard cbv1 = new CmdHuapaiSBG.CMD_C_CangCard();
        cbv1.cbOperateCode = 0;
        cbv1.cbOperateCard = 0;
        // Unlike the Melrator reply, the SBG message also carries the four-to-five flag (false
        // converted to byte 0), a laizi count of 0 and 255 for the replacement, the same value
        // SetCangData treats as an empty laizi slot.
        cbv1.bFourToFive = Convert.ToByte(false);
        cbv1.cbLaiZiCount = 0;
        cbv1.cbLZReplace = 255;

        SocketManage.Instance.SendData(MainCmdGame, SubOperateCard, cbv1.ToArray(), true);

        NGUITools.Destroy(gameObject);

        Resources.UnloadUnusedAssets();

        EventGameDispatcher.EventGameCangOver(cbv1.cbOperateCode, cbv1.cbOperateCard);
    }

    /// <summary>
    /// Each result row becomes one drawn group: si cang rows are drawn with 4 cards and wu cang
    /// rows with 5. The row's card data is turned into an index for the huaCardIndex lookup and
    /// back into card data for drawing. Only the row's two laizi slots add to the laizi count.
    /// </summary>
    public void SetCangData(CangResult siCangResult, CangResult wuCangResult, Dictionary<int, int> huaCardIndex, int operateType, Dictionary<int, int> cardsIndex,int yiTiHuanCount, int[] laiZiValue)
    {
        bool four2Five = false;
        int lzReplace = 255;
        int laiziCount = 0;

        if (siCangResult.mCardCount > 0)
        {
            for (int i = 0; i < siCangResult.mCardCount; i++)
            {
                // The per-card values are reset on every row so a laizi found in one row does not
                // carry over to the next.
                four2Five = false;
                lzReplace = 255;
                laiziCount = 0;
                int cardDataIndex = GameLogicHuapai.SwitchToCardIndex(siCangResult.mCardData[i]);
                int huaCount = 0;
                // A card with no entry, or with a zero or negative count, draws no hua cards.
                if (huaCardIndex.ContainsKey(cardDataIndex) && huaCardIndex[cardDataIndex] > 0)
                {
                    huaCount = huaCardIndex[cardDataIndex];
                }
                // Each row has two laizi slots. Slots holding 255 are skipped; laiziCount counts
                // the rest and lzReplace keeps the last one. So [3,255] gives count 1 and replace
                // 3, and [255,255] gives 0 and 255.
                for (int j = 0; j < 2; j++)
                {
                    if (siCangResult.mLaiZiReplace[i, j] != 255)
                    {
                        laiziCount++;
                        lzReplace = siCangResult.mLaiZiReplace[i, j];
                    }
                }
                // The 4 is the total card count. DrawCards takes the hua and laizi cards out of
                // it, and plain cards fill the rest.
                DrawCards(OpSiCang, GameLogicHuapai.SwitchToCardData(cardDataIndex), 4, huaCount, operateType, laiziCount, four2Five, lzReplace);
            }
        }

        if (wuCangResult.mCardCount > 0)
        {
            // Same steps as the si cang loop, but each wu cang group is drawn with 5 cards.
            for (int i = 0; i < wuCangResult.mCardCount; i++)
            {
                four2Five = false;
                lzReplace = 255;
                laiziCount = 0;
                int cardDataIndex = GameLogicHuapai.SwitchToCardIndex(wuCangResult.mCardData[i]);
                int huaCount = 0;
                if (huaCardIndex.ContainsKey(cardDataIndex) && huaCardIndex[cardDataIndex] > 0)
                {
                    huaCount = huaCardIndex[cardDataIndex];
                }
                for (int j = 0; j < 2; j++)
                {
                    if (wuCangResult.mLaiZiReplace[i, j] != 255)
                    {
                        laiziCount++;
                        lzReplace = wuCangResult.mLaiZiReplace[i, j];
                    }
                }
                DrawCards(OpWuCang, GameLogicHuapai.SwitchToCardData(cardDataIndex), 5, huaCount, operateType, laiziCount, four2Five, lzReplace);
            }
        }
    }

    /// <summary>
    /// Only the keys of the two result dictionaries are read, as card indices, and their values are
    /// ignored. No laizi cards are drawn here, because DrawCards falls back to its defaults.
    /// </summary>
    public void SetCangData(Dictionary<int, int> siCangResult, Dictionary<int, int> wuCangResult, Dictionary<int, int> huaCardIndex, int operateType)
    {
        if (siCangResult.Count > 0)
        {
            Log.Debug("siCangResult.Count:" + siCangResult.Count);

            // The keys are copied into a list before iterating, and groups are drawn in the
            // dictionary's enumeration order.
            List<int> hashList1 = new List<int>(siCangResult.Keys);
            foreach (int name in hashList1)
            {
                int huaCount = 0;
                if (huaCardIndex.ContainsKey(name) && huaCardIndex[name] > 0)
                {
                    huaCount = huaCardIndex[name];
                }
                DrawCards(OpSiCang, GameLogicHuapai.SwitchToCardData(name), 4, huaCount, operateType);
            }
        }
        if (wuCangResult.Count > 0)
        {
            Log.Debug("wuCangResult.Count:" + wuCangResult.Count);

            List<int> hashList2 = new List<int>(wuCangResult.Keys);
            foreach (int name in hashList2)
            {
                int huaCount = 0;
                if (huaCardIndex.ContainsKey(name) && huaCardIndex[name] > 0)
                {
                    huaCount = huaCardIndex[name];
                }
                DrawCards(OpWuCang, GameLogicHuapai.SwitchToCardData(name), 5, huaCount, operateType);
            }
        }
    }

    /// <summary>
    /// 画出偎碰牌
    /// </summary>
    /// <param name="opCode">组合牌 用的操作类型</param>
    /// <param name="value">牌值</param>
    /// <param name="count">牌数量</param>
    private void DrawCards(int opCode, int value, int count, int huaCardCount, int operateType, int laiziCount = 0, bool four2Five = false, int lzReplace = 255)
    {
        string huaCardName = GameLogicHuapai.GetCardSpriteName(value);

        // Every call adds a new OperateGroup instance under cardGroup, so calling SetCangData
        // twice stacks a second set of groups instead of replacing the first.
        GameObject operateItem = Resources.Load("Prefabs/UI/Game/OperateGroup") as GameObject;
        operateItem = NGUITools.AddChild(cardGroup, operateItem);
        operateItem.GetComponent<OperateGroupManager>().opCode = opCode;
        operateItem.GetComponent<OperateGroupManager>().value = value;
        operateItem.GetComponent<OperateGroupManager>().cangType = operateType;
        operateItem.GetComponent<OperateGroupManager>().laiziCount = laiziCount;

        // These checks are not exclusive: when several bits are set, the last matching one decides
        // the sprite, so OpWuCang wins over OpSiCang and the zao checks win over both.
        if ((opCode & OpWeave) != 0)
        {
            operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_dui";
        }
        if ((opCode & OpSiCang) != 0)
        {
            operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_sicang";
        }
        if ((opCode & OpWuCang) != 0)
        {
            operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_wucang";
        }
        if ((opCode & OpHuOysterTeam) != 0)
        {
            operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_zao";
        }
        if ((opCode & OpHuPureTeam) != 0)
        {
            operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_zao";
        }

        // Depth starts at 5 plus count and drops by one for each card. With count 4 the label gets
        // depth 10 and the cards get 9, 8, 7 and 6, placed at Y -125, -95, -65 and -35, so a lower
        // card draws above the one placed after it.
        int depth = 5 + count;

        operateItem.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().depth = depth + 1;
        int offSetY = -125;
        for (int i = 1; i <= huaCardCount; i++)
        {
            GameObject card = (UnityEngine.GameObject)(NGUITools.AddChild(operateItem, Resources.Load("Prefabs/UI/Game/Card") as UnityEngine.GameObject));
            card.transform.localScale = new Vector3(0.8f, 0.8f);

            // For example, value 0x03 becomes 0x13, and 0x13 stays 0x13, since only the low four
            // bits are kept.
            card.GetComponent<Card>().Value = 0x10 | (value & 0x0F);//因为四墙五墙操作得到的牌值为原始值，必须加上0x10的手势标志才能得到牌的下标
            card.GetComponent<Card>().Depth = depth;
            card.GetComponent<Card>().down.SetActive(false);
            card.transform.localPosition = new Vector2(0, offSetY);
            offSetY += 30;
            depth -= 1;

        }
        // Hua, laizi and plain cards share one count. With count 4, huaCardCount 1 and laiziCount
        // 1, the group gets one hua card, one laizi card and then two plain cards, going upward.
        // If hua and laizi together reach count, no plain card is drawn.
        count = count - huaCardCount;
        for (int i = 1; i <= laiziCount; i++)
        {
            GameObject card = (UnityEngine.GameObject)(NGUITools.AddChild(operateItem, Resources.Load("Prefabs/UI/Game/Card") as UnityEngine.GameObject));
            card.transform.localScale = new Vector3(0.8f, 0.8f);

            // Every laizi card shows the card data for index 22.
            card.GetComponent<Card>().Value = GameLogicHuapai.SwitchToCardData(22);

            card.GetComponent<Card>().Depth = depth;
            card.GetComponent<Card>().down.SetActive(false);
            card.transform.localPosition = new Vector2(0, offSetY);
            offSetY += 30;
            depth -= 1;
        }
        count = count - laiziCount;
        for (int i = 1; i <= count; i++)
        {
            GameObject card = (UnityEngine.GameObject)(NGUITools.AddChild(operateItem, Resources.Load("Prefabs/UI/Game/Card") as UnityEngine.GameObject));
            card.transform.localScale = new Vector3(0.8f, 0.8f);

            card.GetComponent<Card>().Value = value;
            card.GetComponent<Card>().Depth = depth;
            card.GetComponent<Card>().down.SetActive(false);
            card.transform.localPosition = new Vector2(0, offSetY);
            offSetY += 30;
            depth -= 1;
        }
    }
}
