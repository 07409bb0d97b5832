/*
 * Confirms or cancels a hu claim in multi-player mode. Both buttons destroy the panel and raise
 * operate-over.
 */
using UnityEngine;

/// <summary>
/// Hu confirm panel for the multi-player mode. It sends the claim the same way as the MELRATOR path in
/// HuOperatePanelManager.
/// </summary>
public class MultiHuOperatePanelManager : MonoBehaviour {
	public GameObject mBtnHu;
	public GameObject mBtnCacenl;
    /// <summary>
    /// Decides the message on a hu click. GS_CANG_OUT sends a cang-card message and GS_PLAYER_OUT
    /// an out-card message. Other values send nothing, but the panel still closes.
    /// </summary>
    public int mGameStatus = GameConstants.GameStatus.GS_PLAYER_OUT;
	void Awake () {
		
	}
	
	void Start () {
		if(mBtnCacenl!=null){
			UIEventListener.Get(mBtnCacenl).onClick=OnBtnCancelClick;
		}
		if(mBtnHu!=null){
			UIEventListener.Get(mBtnHu).onClick=OnBtnHuClick;
		}
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// The claim uses card 0 with WIK_HU. It is sent before the panel is destroyed, and
	/// operate-over then reports WIK_HU.
	/// </summary>
	void OnBtnHuClick(GameObject go){
		if(mGameStatus==GameConstants.GameStatus.GS_CANG_OUT){
			CmdHuapai.CMD_C_CangCard cangCard=new CmdHuapai.CMD_C_CangCard();
			cangCard.cbOperateCard=0;
			cangCard.cbOperateCode=(byte)GameConstants.WIK_HU;
			SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
				(ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_CANG_CARD,
				cangCard.ToArray(), true);
		}
		if(mGameStatus==GameConstants.GameStatus.GS_PLAYER_OUT){
			CmdHuapai.CMD_C_OperateCard outCard=new CmdHuapai.CMD_C_OperateCard();
			outCard.cbOperateCode=(byte)GameConstants.WIK_HU;
			outCard.cbOperateCard=0;
			SocketManage.Instance.SendData((ushort)(int)SocketManage.Constants.MainSocketEventType.EVENT_GAME,
				(ushort)(int)SocketManage.Constants.MainSocketMessageType.SUBMAIN_SOCKET_MESSAGE_OUT_CARD,
				outCard.ToArray(), true);
		}
		//清除胡牌界面
		NGUITools.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
		EventGameDispatcher.EventGameOperateOver((byte)GameConstants.WIK_HU,0);
	}
	
	/// <summary>
	/// The cancel-hu event goes first. Operate-over is then raised with code 0 so listeners can
	/// tell a cancel from a claim.
	/// </summary>
	void OnBtnCancelClick(GameObject go){
        EventGameDispatcher.EventGameCancelHu();
		NGUITools.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
		EventGameDispatcher.EventGameOperateOver(0,0);
	}

}
