/*
 * Handles a click on one operation option. The creator sets opCode, value, cangType and laiziCount
 * beforehand. cangType 1 sends an out-card message and cangType 2 a cang-card message, each
 * carrying opCode and value and followed by operate-over. The SBG path also fills the laizi
 * replacement fields. It reads the hand counts, YiTiHuanCount and LaiziValue from GameSBGManager
 * and can write the updated slots and count back. Either way the click destroys the object two
 * levels up, removing the whole group of options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OperateGroupManager : MonoBehaviour {
	
	public int opCode;
	public int value;
	public int cangType;
    /// <summary>
    /// Caps how many LaiziValue slots a peng or gang may fill. It is also sent as cbLaiZiCount on
    /// the out-card path.
    /// </summary>
    public int laiziCount;
	void  Awake () {
		
	}
	
	void  Start () {
		UIEventListener.Get(this.gameObject).onClick=OnSelfClick;
	}
	
	void  Update () {
	
	}
	
	void OnSelfClick(GameObject go){
		// Only the MELRATOR and SBG types act on a click. For other types the click does nothing and
		// the group is not destroyed.
		switch (Global.currentGameType)
		{
			case GameType.NONE:
				break;
			case GameType.SDRSDZ:
			case GameType.MELRATOR5A:
			case GameType.MELRATOR3A:
				MELRATORLogic();
				break;
            case GameType.SDRSBG:
                SBGLogic();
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
    /// Every message starts with cbLZReplace at DELETE_LaiZi and bFourToFive false. These are
    /// changed only when the laizi conditions below hold.
    /// </summary>
    private void SBGLogic()
    {
        if (cangType == 1)
        {
            CmdHuapaiSBG.CMD_C_OperateCard outCard = new CmdHuapaiSBG.CMD_C_OperateCard();
            outCard.cbOperateCode = Convert.ToByte(opCode);
            outCard.cbOperateCard = Convert.ToByte(value);
            outCard.cbLZReplace = (byte)GameConstants.DELETE_LaiZi;
            //给四变五的数据初始化
            outCard.bFourToFive = Convert.ToByte(false);

            if (opCode == GameConstants.WIK_PENG || opCode == GameConstants.WIK_GANG)
            {
                Dictionary<int, int> mCardsIndex = GameSBGManager.Instance.GetCardsInex();
                int count = GameSBGManager.Instance.YiTiHuanCount;
                var laiziValue = GameSBGManager.Instance.LaiziValue;
                // The first branch applies when the hand holds more of key 0x16 than YiTiHuanCount
                // and the next LaiziValue slot is still DELETE_LaiZi, meaning unused.
                if (mCardsIndex.ContainsKey(0x16) && mCardsIndex[0x16] > count&&
                    laiziValue[count] == (byte) GameConstants.DELETE_LaiZi)
                {
                    if (opCode == GameConstants.WIK_PENG || opCode == GameConstants.WIK_GANG)
                    {
                        int cbCardIndex=GameLogicHuapai.SwitchToCardIndex(value);
                        // Only card indices 2, 4 and 6 become a replacement. Other values leave
                        // cbLZReplace at DELETE_LaiZi.
                        if(cbCardIndex==2||cbCardIndex==4||cbCardIndex==6)
                        {
                            outCard.cbLZReplace=Convert.ToByte(GameLogicHuapai.SwitchToCardIndex(value));
                            // Slots are filled from count upward, stopping once count reaches
                            // laiziCount. For example, count 0, laiziCount 2 and index 4 give
                            // LaiziValue [4, 4] and YiTiHuanCount 2.
                            for (int i = 0; i < laiziCount; i++)
                            {
                                if(count>=laiziCount)
                                {
                                    break;
                                }
                                laiziValue[count] = outCard.cbLZReplace;
                                count++;
                            }
                            GameSBGManager.Instance.LaiziValue = laiziValue;
                            GameSBGManager.Instance.YiTiHuanCount = count;
                        }
                    }
                }
                else
                {
                    // The second branch is a gang with exactly two of key 0x16, both already
                    // recorded with the same value. Both slots are rewritten to this card's index
                    // when it is 2, 4 or 6. bFourToFive is set to true for any index.
                    if (mCardsIndex.ContainsKey(0x16) && mCardsIndex[0x16] == count && count == 2 &&
                        laiziValue[0] == laiziValue[1]&&opCode==GameConstants.WIK_GANG)
                    {
                        int cbCardIndex=GameLogicHuapai.SwitchToCardIndex(value);
                        if (cbCardIndex == 2 || cbCardIndex == 4 || cbCardIndex == 6)
                        {
                            outCard.cbLZReplace = Convert.ToByte(GameLogicHuapai.SwitchToCardIndex(value));
                            for (int i = 0; i < laiziCount; i++)
                            {
                                laiziValue[0] = outCard.cbLZReplace;
                                laiziValue[1] = outCard.cbLZReplace;
                            }
                            GameSBGManager.Instance.LaiziValue = laiziValue;
                        }
                        outCard.bFourToFive=Convert.ToByte(true);
                    }
                }
            }
            // The laizi count is sent for every out-card operation, not only for peng or gang.
            outCard.cbLaiZiCount = Convert.ToByte(laiziCount);
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_OUT_CARD,
                outCard.ToArray(), true);
            EventGameDispatcher.EventGameOperateOver(opCode, value);
        }
        else if (cangType == 2)
        {
            CmdHuapaiSBG.CMD_C_CangCard cangCard = new CmdHuapaiSBG.CMD_C_CangCard();
            cangCard.cbOperateCard = Convert.ToByte(value);
            cangCard.cbOperateCode = Convert.ToByte(opCode);
            cangCard.bFourToFive = Convert.ToByte(false);
            cangCard.cbLZReplace = (byte) (GameConstants.DELETE_LaiZi);
            cangCard.cbLaiZiCount = (byte)0;

            Dictionary<int, int> mCardsIndex = GameSBGManager.Instance.GetCardsInex();
            // The loop body runs at most once. The first check leaves early unless the hand holds
            // key 0x16 with a count of 0, 1 or 2.
            while(true){
                if (!mCardsIndex.ContainsKey(0x16) ||
                    (!((mCardsIndex[0x16] == 0 || mCardsIndex[0x16] == 1 || mCardsIndex[0x16] == 2))))
                {
                    break;
                }
                int count = GameSBGManager.Instance.YiTiHuanCount;
                var laiziValue = GameSBGManager.Instance.LaiziValue;
                // This uses the same slot logic as the out-card path. Here the four-to-five branch
                // also needs laiziCount to be 2, and it does not write LaiziValue back to the
                // manager.
                if (mCardsIndex[0x16] > count && laiziValue[count] == (byte) GameConstants.DELETE_LaiZi)
                {
                    if (opCode == GameConstants.WIK_PENG || opCode==GameConstants.WIK_GANG)
                    {
                        int cbCardIndex=GameLogicHuapai.SwitchToCardIndex(value);
                        if (cbCardIndex == 2 || cbCardIndex == 4 || cbCardIndex == 6)
                        {
                            cangCard.cbLZReplace = Convert.ToByte(GameLogicHuapai.SwitchToCardIndex(value));
                            for (int i = 0; i < laiziCount; i++)
                            {
                                if (count >= laiziCount)
                                {
                                    break;
                                }
                                laiziValue[count] = cangCard.cbLZReplace;
                                count++;
                            }
                            GameSBGManager.Instance.LaiziValue = laiziValue;
                            GameSBGManager.Instance.YiTiHuanCount = count;
                        }
                    }
                }
                else
                {
                    if (mCardsIndex[0x16] == count && count == 2
                        && laiziValue[0] == laiziValue[1] && opCode == GameConstants.WIK_GANG && laiziCount==2)
                    {
                        int cbCardIndex=GameLogicHuapai.SwitchToCardIndex(value);
                        if (cbCardIndex == 2 || cbCardIndex == 4 || cbCardIndex == 6)
                        {
                            cangCard.cbLZReplace = Convert.ToByte(GameLogicHuapai.SwitchToCardIndex(value));
                            for (int i = 0; i < laiziCount; i++)
                            {
                                laiziValue[0] = cangCard.cbLZReplace;
                                laiziValue[1] = cangCard.cbLZReplace;
                            }
                        }
                        cangCard.bFourToFive = Convert.ToByte(true);
                    }
                }
                break;
            }
            // cbLaiZiCount stays 0 on the cang path.
            SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_CANG_CARD,
                cangCard.ToArray(), true);
            EventGameDispatcher.EventGameOperateOver(opCode, value);
        }
        // This runs for any cangType. A value other than 1 or 2 sends nothing, but the group is
        // still removed.
        NGUITools.Destroy(transform.parent.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The MELRATOR messages carry only the operation code and card. No laizi fields or shared
    /// state are involved.
    /// </summary>
    private void MELRATORLogic()
    {
        if (cangType == 1)
        {
            CmdHuapai.CMD_C_OperateCard outCard = new CmdHuapai.CMD_C_OperateCard();
            outCard.cbOperateCode = Convert.ToByte(opCode);
            outCard.cbOperateCard = Convert.ToByte(value);
            SocketManage.Instance.SendData((ushort) (int) SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort) (int) SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_OUT_CARD,
                outCard.ToArray(), true);
            //清除操作按钮
            EventGameDispatcher.EventGameOperateOver(opCode, value);
        }
        else if (cangType == 2)
        {
            CmdHuapai.CMD_C_CangCard cangCard = new CmdHuapai.CMD_C_CangCard();
            cangCard.cbOperateCard = Convert.ToByte(value);
            cangCard.cbOperateCode = Convert.ToByte(opCode);
            SocketManage.Instance.SendData((ushort) (int) SocketManage.Constants.MainSocketEventType.EVENT_GAME,
                (ushort) (int) SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_CANG_CARD,
                cangCard.ToArray(), true);
            //清除原有操作按钮
            EventGameDispatcher.EventGameOperateOver(opCode, value);
        }
        // Removing the grandparent takes away the whole option group, so only one option per group
        // can be chosen.
        NGUITools.Destroy(this.transform.parent.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }
}
