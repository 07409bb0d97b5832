/*
 * Turns one lobby room row into a click target. Start paints its sprites from the RoomVO. A click
 * either connects to a gold game server or switches the main UI to the tailor or match group. The
 * gold path picks a server through RoomManager, checks coins, reconnects and logs on, and relies
 * on a one-shot network-error handler to clear the loading view and explain failures.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomItemManager : MonoBehaviour
{
	public RoomVO vo;
	//房间的名称图片
	public UISprite label;
	//房间下面的标题图片
	public UISprite title;
	//是否可以点击房间
	private bool IsTouch =false;
	//如果是定制赛，此属性表示房间本身是定制赛
	public bool tailor=false;
	//如果是比赛赛，此属性表示房间本身是比赛赛
	public bool match=false;
	 public int serverType;
	//初始化调用
	void Awake(){}
	
	// Use this for initialization
	void Start ()
	{
		IsTouch=false;
		UIEventListener.Get(gameObject).onClick = OnSelfClick;
		if(vo!=null){
			// Nothing is drawn when vo is null, and an empty title hides the title sprite rather
			// than showing a blank one.
			label.spriteName=vo.label;
			if(string.IsNullOrEmpty(vo.title)){
				title.gameObject.SetActive(false);
			}
			else{
				title.spriteName=vo.title;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// the row is gone once the table is up: the table's link errors are not its connect errors
	void OnDestroy()
	{
		EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
	}
	
	/// <summary>
	/// 点击房间事件
	/// </summary>
	/// <param name="go"></param>
	private void OnSelfClick(GameObject go)
	{
		RoomManager.Instance.serverType=serverType;
		if(serverType==CmdGlobal.GAME_GENRE_GOLD)//金币赛
		{
			// The first gold click sets IsTouch, and only ResetTouchContral clears it. A repeat
			// click while it is set is ignored and starts a Utility.Wait coroutine with 2 that
			// ends in that reset.
			if(IsTouch)
			{
				StartCoroutine(Utility.Wait(2, ResetTouchContral));
				return;
			}
			IsTouch=true;
			Global.serverType=2;
			Global.currentGameType = (GameType)vo.kindID;
			Debug.Log("dsdsafasf="+Global.currentGameType);
			List<tagGameServer> servers=RoomManager.Instance.GetServers(GameServerType.Gold,vo.kindID);
			if(servers.Count==0){
				UIManage.Instance.ShowAlert("提示","未开启该类别房间",true,"确定",null);
				return;
			}
			// Random.Range with int bounds excludes the upper bound, so with three servers the
			// index is 0, 1 or 2.
			int index=UnityEngine.Random.Range(0,servers.Count);
			tagGameServer gameServer=servers[index];
			if(!RoomManager.Instance.CheckEnterCoin(gameServer.IEnterLimitScore)) return ;
			SocketManage.Instance.CloseSoket();
			// The handler is added before Connect so a connect failure reaches it; EventOnNetError
			// and OnDestroy both remove it.
			EventDispatcher.addNetErrorEventHandler(EventOnNetError);
			Global.isTailor=false;
			UIManage.Instance.ShowLoading(30);
            // Room players are kept during a table change and cleared otherwise, so the new
            // server's user list starts empty.
            if (DataManager.Instance != null && DataManager.Instance.RoomData != null
                && !Global.isChangeTable)
            {
                DataManager.Instance.RoomData.ClearPlayer();
            }
			SocketManage.Instance.Connect(Utility.Int2IP((int)gameServer.dwServerAddr),gameServer.wServerPort);
			Global.GameRoomIP=Utility.Int2IP((int)gameServer.dwServerAddr);
			Global.GameRoomPort=gameServer.wServerPort;
			SocketManage.Instance.SendData((ushort)SELVIRAMainCmd.MDM_GR_LOGON,(ushort)SELVIRASubCmd.SUB_GR_LOGON_USERID,RoomManager.Instance.LoginGameServerData(vo.kindID),true);
			
		}else if(tailor){ // the row's own flags: RoomGroup sets them apart from the vo for the extra match row
			UIManage.Instance.ShowMainGroup(MainGroup.TailorGroup);
			Global.MainUIGroupState=Global.EnumMainUIGroupState.TailorGroup;
		}else if(match){
			Global.serverType=4;
			Global.currentGameType = (GameType)vo.kindID;
			UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
			Global.MainUIGroupState=Global.EnumMainUIGroupState.MatchGroup;
		}
	}
	private void EventOnNetError(SocketEvent netError)
	{
		// One-shot: it hides the 30-second loading view shown in OnSelfClick and unsubscribes
		// itself before looking at the error.
		UIManage.Instance.HideLoading();
		EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
		if(Global.closeScoket==1)//这种情况下，是因为更换房间断开到房间的网络，应忽略重连
		{
			Global.closeScoket=0;
			return;
		}
		// Other SocketEvent values show no alert, and only a timeout also closes the socket.
		switch (netError)
		{
		case SocketEvent.ErrorConnectTimeout:	//连接超时
			SocketManage.Instance.CloseSoket();
			UIManage.Instance.ShowAlert("提示","连接超时，请稍后再试或联系客服",true,"确定",null);
			break;
		case SocketEvent.ErrorConnectClose:
		case SocketEvent.ConnectFailed:					//连接服务器错误
			UIManage.Instance.ShowAlert("提示","连接失败，请稍后再试或联系客服",true,"确定",null);
			break;
		}
	}
	private void ResetTouchContral()
	{
		IsTouch=false;
	}
}

public class UserStatusMsg
{
	private CMD_GR_UserStatus mUserStatus;
}
