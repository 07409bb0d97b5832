/*
 * Tracks the player's session on a game room server. Awake keeps the first instance as the shared
 * Instance, Start subscribes handlers to EventDispatcher room events and OnDestroy removes them.
 * Status, arrival, logon and score events keep DataManager's RoomData current. When the local user
 * gets a seat, the players at that table are cloned into GameData and the Loading scene is started
 * for the game type in Global.currentGameType, while statuses that arrive with no game manager
 * present are queued and replayed from Update. It also builds the logon packet, filters server
 * lists by room kind and runs the low-coin flow of safe box, relief claim or free room.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using sysUtility;

public class RoomManager : MonoBehaviour {

    private static RoomManager _instance;
	 /// <summary>
	 /// Written by RoomItemManager on each click and by UserLogonError on a redirect. The status,
	 /// score and logon handlers compare it against AureoleServerType values.
	 /// </summary>
	 public int serverType;
	//免费的服务器对象
	public tagGameServer FreeRoomServer;
	//进入游戏的金币
	private long Limitcoin;
	//比赛赛的总局数
	private int totalRound;
	//比赛赛胜局数
	private int winRound;
    /// <summary>
    /// Holds statuses that arrived while none of the four game managers existed. UserStatusEvent
    /// fills it and HandleUserStatusQueue drains it under m_locker_UserStatusQueue.
    /// </summary>
    private Queue<CMD_GR_UserStatus> m_UserStatusQueue = new Queue<CMD_GR_UserStatus>();
    private static readonly object m_locker_UserStatusQueue = new object();

	public static RoomManager Instance{
        get { return _instance; }
    }
	
	// Awake is called when the script instance is being loaded.
	void Awake() {
        // Only the first instance becomes Instance; a later one leaves it unchanged but still
        // subscribes its own handlers in Start.
        if (_instance == null)
        {
            _instance = this;
        }
    }
    // Use this for initialization
    void Start() {
        Log.Debug("Room Manager Start");
        EventDispatcher.addUserSitFailedEventHandler(UserSitFailed);
        EventDispatcher.addUserStatusEventHandler(UserStatusEvent);
        EventDispatcher.addUserComeEventHandler(UserComeEvent);
        EventDispatcher.addUserLogonFinishEventHandler(UserLogonFinish);
        EventDispatcher.addUserLogonErrorEventHandler(UserLogonError);
        EventDispatcher.addSystemMessageEventHandler(SystemMessage);
        EventDispatcher.addUserScoreEventHandler(UserScore);
    }
    void Update()
    {
        // Runs every frame so queued statuses are replayed as soon as a game scene's manager
        // appears.
        HandleUserStatusQueue();
    }

	void OnDestroy ()
	{
        m_UserStatusQueue.Clear();
        EventDispatcher.removeUserSitFailedEventHandler(UserSitFailed);
        EventDispatcher.removeUserStatusEventHandler(UserStatusEvent);
        EventDispatcher.removeUserComeEventHandler(UserComeEvent);
        EventDispatcher.removeUserLogonFinishEventHandler(UserLogonFinish);
        EventDispatcher.removeUserLogonErrorEventHandler(UserLogonError);
        EventDispatcher.removeSystemMessageEventHandler(SystemMessage);
        EventDispatcher.removeUserScoreEventHandler(UserScore);
    }

    private void HandleUserStatusQueue()
    {
        lock (m_locker_UserStatusQueue)
        {
            if (null != m_UserStatusQueue && m_UserStatusQueue.Count > 0)
            {
                // At most one status is dequeued per frame, and only once any of the four game
                // managers exists. It is re-raised through EventRoomUserStatus for that scene, so
                // five queued statuses take five frames to replay.
                if (null != GameMELRATORManager.Instance ||
                    null != GameMatchManager.Instance ||
                    null != GameMultiManager.Instance ||
                    null != GameSBGManager.Instance)
                {
                    CMD_GR_UserStatus userStatus = m_UserStatusQueue.Dequeue();
                    EventDispatcher.EventRoomUserStatus(userStatus);
                }
            }
        }
    }

    private void UserSitFailed(byte[] data)
    {
        // The sit-failed payload is read with the logon-error layout, which supplies
        // szErrorDescribe for the alert.
        CMD_GR_LogonError sitFailed = new CMD_GR_LogonError();
        sitFailed.Init(data);

        UIManage.Instance.HideLoading();
		// The room connection is dropped and isExitRoom set before the alert, and confirming the
		// alert loads the Main scene.
		SocketManage.Instance.CloseSoket();
		Global.isExitRoom=true;
		UIManage.Instance.ShowAlert(string.Empty,Utility.GetPlatfromEncodingString(sitFailed.szErrorDescribe), true, "确定", new UIEventListener.VoidDelegate((GameObject go) =>
		{
			Application.LoadLevel("Main");
		}));
    }

    private void UserComeEvent(GamePlayer player)
    {
        RoomData roomData = DataManager.Instance.RoomData;
        GamePlayer gamePlayer = roomData.GetPlayer(player.dwUserID);
        // Replacing an existing entry means a user who arrives twice keeps a single record holding
        // the newest data.
        if (gamePlayer != null)	//存在则先删除
        {
            roomData.RemovePlayer(player.dwUserID);
        }
        roomData.AddPlayer(player);

    }

    private void UserStatusEvent(CMD_GR_UserStatus userStatus)
    {
        Log.Debug("RoomManager-用户状态：dwUserID=" + userStatus.dwUserID + ",cbUserStatus=" + userStatus.cbUserStatus + ",wChairID = " + userStatus.wChairID + ",wTableID=" + userStatus.wTableID);

        RoomData roomData = DataManager.Instance.RoomData;

        // Statuses for users that RoomData doesn't hold are dropped here, so they are never queued
        // either.
        GamePlayer player = roomData.GetPlayer(userStatus.dwUserID);
		if (player == null)
        {
            return;
        }
		
		// A user with no status is removed from the room. Any other status updates status, chair
		// and table on the stored player and then runs the three seat checks below in order.
		if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_NO_STATUS)	//用户离开状态
		{
			roomData.RemovePlayer (userStatus.dwUserID);
		}
		else	//有效状态
		{
			player.cbUserStatus = userStatus.cbUserStatus;
			player.wChairID = userStatus.wChairID;
			player.wTableID = userStatus.wTableID;
            roomData.SetPlayer(userStatus.dwUserID, player);

            GameData gameData = DataManager.Instance.GameData;
            //用户坐下
            if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_SIT)
            {
                // First check: the local user sat in a room that is neither Match nor RunMatch.
                // The loading view is hidden, GameData is rebuilt from the room players at the
                // same table, and the scene for currentGameType is loaded through Loading unless
                // its manager already exists. For example, sitting at table 5 in an SDRSDZ room
                // copies the table-5 players and sets loadSceneName to GameMulti when
                // GameMultiManager is absent.
                if (userStatus.dwUserID == DataManager.Instance.UserData.userID
					&& serverType!=(int)AureoleServerType.Match&&serverType!=(int)AureoleServerType.RunMatch)
                {
					if(Global.isTailor&&SRRoomManager.Instance!=null) SRRoomManager.Instance.loadContral=1;
					
					UIManage.Instance.HideLoading();

                    gameData.ClearPlayer();

                    Dictionary<uint, GamePlayer> dict =  roomData.GetRoomPlayers();
                    // Keys are taken into a list before iterating, and only players whose wTableID
                    // equals the new seat's table are added.
                    List<uint> keys = new List<uint>(dict.Keys);
                    foreach (var key in keys)
                    {
                        GamePlayer p = dict[key];
                        if (p.wTableID == userStatus.wTableID)
                        {
                            gameData.AddPlayer(p.Clone());
                        }
                    }

                    gameData.meChairID = userStatus.wChairID;
                    gameData.meTableID = userStatus.wTableID;
                    switch (Global.currentGameType)
                    {
                        case GameType.NONE:
                            break;

                        case GameType.MELRATOR5A:
                        case GameType.MELRATOR3A:
                            if (GameMELRATORManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "Game";

                                Application.LoadLevel("Loading");
                            }
                            break;

                        case GameType.SDRSDZ:
                            if (GameMultiManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameMulti";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.SDRSBG:
                            if (GameSBGManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameSBG";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.LordLand:
                            break;
                        case GameType.XueLiu:
                            break;
                        case GameType.Chat://聊天场
					{
						// Chat opens the ChatRoom prefab through UIManage.ShowScene instead of
						// loading a level.
						UIManage.Instance.ShowScene("Prefabs/UI/Main/ChatRoom");
						break;
					}
                        
                    }
						
                }
            }
			//用户坐下
            if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_SIT || userStatus.cbUserStatus == (byte)GameUserStatus.USER_READY || userStatus.cbUserStatus == (byte)GameUserStatus.USER_LOOKON)
            {
                //启动游戏已比赛开始的画面发送的CommonRule是不做处理，等收到坐下的用户消息时才做启动游戏的
                if (userStatus.dwUserID == DataManager.Instance.UserData.userID
                    && serverType == (int)AureoleServerType.RunMatch)
                {
					//如果当前加载成功收到用户状态消息，提示比赛已开始，说出去前要将加载界面关闭，因为加载时不会处理几关闭界面
					if(Global.isTailor&&SRRoomManager.Instance!=null) SRRoomManager.Instance.loadContral=1;
					// Second check: in a RunMatch room the local user's sit, ready or lookon
					// status rebuilds GameData the same way, and MELRATOR types load GameMatch
					// when GameMatchManager is absent.
					UIManage.Instance.HideLoading();
                    Debug.Log("比赛准备完成");
                    gameData.ClearPlayer();

                    Dictionary<uint, GamePlayer> dict = roomData.GetRoomPlayers();
                    List<uint> keys = new List<uint>(dict.Keys);
                    foreach (var key in keys)
                    {
                        GamePlayer p = dict[key];
                        if (p.wTableID == userStatus.wTableID)
                        {
                            gameData.AddPlayer(p.Clone());
                        }
                    }

                    gameData.meChairID = userStatus.wChairID;
                    gameData.meTableID = userStatus.wTableID;
                    switch (Global.currentGameType)
                    {
                        case GameType.NONE:
                            break;

                        case GameType.MELRATOR5A:
                        case GameType.MELRATOR3A:
                            if (serverType == (int)AureoleServerType.RunMatch)	//表示比赛赛
                            {
                                if (GameMatchManager.Instance == null)
                                {
                                    Log.Debug("*************切换游戏场景********************");
                                    Global.lastSceneName = "Main";
                                    Global.loadSceneName = "GameMatch";
                                    Application.LoadLevel("Loading");
                                }
                            }
                            else
                            {
                                if (GameMELRATORManager.Instance == null)
                                {
                                    Global.lastSceneName = "Main";
                                    Global.loadSceneName = "Game";

                                    Application.LoadLevel("Loading");
                                }
                            }
                            break;

                        case GameType.SDRSDZ:
                            if (GameMultiManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameMulti";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.SDRSBG:
                            if (GameSBGManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameSBG";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.LordLand:
                            break;
                        case GameType.XueLiu:
                            break;
				    	case GameType.Chat://聊天场
					{
						UIManage.Instance.ShowScene("Prefabs/UI/Main/ChatRoom");
						break;
					}
                    }

                    
                }
            }

			//用户准备或坐下
            if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_SIT || userStatus.cbUserStatus == (byte)GameUserStatus.USER_READY)
            {
                // Third check, for Match rooms. A sit or ready that the local user already holds
                // in GameData, with the same chair and table while GameMatchManager runs, is
                // ignored. Otherwise GameData is rebuilt and MELRATOR types load GameMatch without
                // checking for a running match scene. Both ways the method returns, so these
                // statuses are never queued.
                if (userStatus.dwUserID == DataManager.Instance.UserData.userID
                    && (serverType == (int)AureoleServerType.Match))    //表示定时赛
                {
                    if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_READY
                        || userStatus.cbUserStatus == (byte)GameUserStatus.USER_SIT)
                    {
                        if (GameMatchManager.Instance != null
                            && gameData.playersByUserID.ContainsKey(userStatus.dwUserID))
                        {
                            GamePlayer p = gameData.playersByUserID[userStatus.dwUserID];
                            if (p.wChairID == userStatus.wChairID && p.wTableID == userStatus.wTableID)
                            {
                                return;
                            }
                        }
                    }
                    Debug.Log("定时赛比赛准备完成");

                    gameData.ClearPlayer();

                    Dictionary<uint, GamePlayer> dict = roomData.GetRoomPlayers();
                    List<uint> keys = new List<uint>(dict.Keys);
                    foreach (var key in keys)
                    {
                        GamePlayer p = dict[key];
                        if (p.wTableID == userStatus.wTableID)
                        {
                            gameData.AddPlayer(p.Clone());
                        }
                    }

                    gameData.meChairID = userStatus.wChairID;
                    gameData.meTableID = userStatus.wTableID;
                    switch (Global.currentGameType)
                    {
                        case GameType.NONE:
                            break;

                        case GameType.MELRATOR5A:
                        case GameType.MELRATOR3A:
                            if (serverType == (int)AureoleServerType.Match)	//表示比赛赛
                            {
                                Log.Debug("*************切换游戏场景********************");
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameMatch";

                                Application.LoadLevel("Loading");
                            }
                            else
                            {
                                if (GameMELRATORManager.Instance == null)
                                {
                                    Global.lastSceneName = "Main";
                                    Global.loadSceneName = "Game";

                                    Application.LoadLevel("Loading");
                                }
                            }
                            break;

                        case GameType.SDRSDZ:
                            if (GameMultiManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameMulti";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.SDRSBG:
                            if (GameSBGManager.Instance == null)
                            {
                                Global.lastSceneName = "Main";
                                Global.loadSceneName = "GameSBG";

                                Application.LoadLevel("Loading");
                            }
                            break;
                        case GameType.LordLand:
                            break;
                        case GameType.XueLiu:
                            break;
				    	case GameType.Chat://聊天场
					{
						break;
					}
                    }
                    return;
                }
            }
			
			
			// Statuses reaching this point are queued for HandleUserStatusQueue only while no game
			// manager exists. When Global.serverType is Match, standup and no-status are dropped
			// instead of queued.
			if (GameMELRATORManager.Instance == null && GameMatchManager.Instance == null && GameMultiManager.Instance == null && GameSBGManager.Instance == null)
			{
				if (Global.serverType == (int)AureoleServerType.Match)
				{
					if (userStatus.cbUserStatus == (byte)GameUserStatus.USER_NO_STATUS
                        || userStatus.cbUserStatus == (byte)GameUserStatus.USER_STANDUP)
					{
						return;
					}
				}
                lock (m_locker_UserStatusQueue)
                {
                    m_UserStatusQueue.Enqueue(userStatus);
                }
			}
				
		}
    }
	//处理换桌
	private IEnumerator ChangeTable(CMD_GR_UserStatus userStatus,GameData gameData,RoomData roomData)
	{
		if(GameMatchManager.Instance!=null)
		{
			yield return new WaitForSeconds(25);
		}
	}
	//开始运行游戏
	private IEnumerator RunGame()
	{
        if (DataManager.Instance.GameData.playersByChairID.Count < 3)
        {
			yield return new WaitForSeconds(1);
		}
	}

    private void UserLogonError(CMD_GR_LogonError logonError)
    {
		//定制赛时，取得服务器信息，进入其所属的游戏类型的定制赛房间
		
		if(logonError.wKindID>0&&logonError.wServerID>0){
			Dictionary<int ,List<tagGameServer>> listGameServer=DataManager.Instance.listGameServer;
			List<tagGameServer> servers=listGameServer[(int)logonError.wKindID];
			foreach(tagGameServer server in servers)
			{
				if(server.wServerID==logonError.wServerID)
				{
					SocketManage.Instance.CloseSoket();
					SocketManage.Instance.Connect(Utility.Int2IP((int)server.dwServerAddr), server.wServerPort);
					Instance.serverType=server.wServerType;
					Global.serverType=server.wServerType;
					Global.currentGameType=(GameType)server.wKindID;
					// Room level 1 is the same level GetServers uses for GameServerType.Tailor,
					// and this branch only ever sets the flag.
					if(server.cbRoomLev==1) Global.isTailor=true;
					// Server type 4 switches to the match group, the same value RoomItemManager
					// writes to Global.serverType for its match row.
					if(server.wServerType==4)
					{
						UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
						Global.MainUIGroupState=Global.EnumMainUIGroupState.MatchGroup;
					}
					SocketManage.Instance.SendData((ushort)SELVIRAMainCmd.MDM_GR_LOGON,(ushort)SELVIRASubCmd.SUB_GR_LOGON_USERID,LoginGameServerData(server.wKindID),true);
					break;
				}
			}
		}else{
			string str = Utility.GetPlatfromEncodingString(logonError.szErrorDescribe);
			Log.Debug(str);
			UIManage.Instance.ShowAlert("提示", str, true, "确定", null);
			UIManage.Instance.HideLoading();
		}
    }

    private void UserScore(byte[] data)
    {
        // The raw payload goes through CmdStruct.PolishingStruct with CMD_GR_UserScore.Size before
        // Init reads it.
        data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
        CMD_GR_UserScore userScore = new CMD_GR_UserScore();
        userScore.Init(data);
        Log.Debug("游戏分数：" + userScore.UserScore.lScore);		
		if(userScore.dwUserID == DataManager.Instance.UserData.userID)
		{
			DataManager.Instance.UserData.gameScore=userScore.UserScore.lScore;
			// Only inside a match scene does a score below Global.EnterLimitScore trigger action.
			// If score plus bank gold is still short, the client reconnects to the login server
			// and asks for relief info; otherwise it offers the safe box. With a limit of 1000 and
			// a score of 400, bank 500 gives 900 and takes the first path, while bank 700 gives
			// 1100 and shows the prompt.
			if(userScore.UserScore.lScore<Global.EnterLimitScore && null != GameMatchManager.Instance)
			{
                if (userScore.UserScore.lScore + DataManager.Instance.UserData.BankGold < Global.EnterLimitScore)
                {
                    SocketManage.Instance.CloseSoket();
                    SocketManage.Instance.ConnectLoginServer();
                    SendUtilsPlatform.SendGetLowPorInfo();
                }
                else
                    UIManage.Instance.ShowMessageBox("提示", "现金不够了,是否去保险箱取？", LoadMainAndShowSafeBox, ExitGame);
			}
			// In Match rooms the counters follow the server's tallies: 3 wins, 2 losses and 1 draw
			// give 6 total rounds with 3 won.
			if(serverType == (int)AureoleServerType.Match)
			{
				winRound = userScore.UserScore.lWinCount;
				totalRound = userScore.UserScore.lWinCount+userScore.UserScore.lLostCount+userScore.UserScore.lDrawCount;
			}
		}
        // Every user's score, not just the local one, is copied onto their RoomData entry when
        // both RoomData and that player exist.
        RoomData roomData = DataManager.Instance.RoomData;
        if (roomData == null)
        {
            return;
        }

        GamePlayer player = roomData.GetPlayer(userScore.dwUserID);
        if (player == null)
        {
            return;
        }
        player.lScore = userScore.UserScore.lScore;
    }
	//比赛赛总共玩的局数
	public int TotleRound
	{
		get {return totalRound;}
		set {totalRound = value;}
	}
	
	//比赛赛胜利的局数
	public int WinRound
	{
		get {return winRound;}
		set {winRound = value;}
	}
    /// <summary>
    /// Confirm callback of UserScore's safe-box prompt. ExitGame below is its cancel callback,
    /// which drops the connection and loads Main through Loading.
    /// </summary>
    private void LoadMainAndShowSafeBox(GameObject go)
    {
        UIManage.Instance.HideMessageBox();
        MatchManager.Instance.LoadMainAndShowSafeBox();
    }
    private void ExitGame(GameObject go)
    {
        SocketManage.Instance.CloseSoket();
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    private void UserLogonFinish(GamePlayer player)
    {
        Log.Warning("UserLogonFinish");
        RoomData roomData = DataManager.Instance.RoomData;
        GameData gameData = DataManager.Instance.GameData;
		
		if(serverType == (int)AureoleServerType.Match)	//表示比赛赛
		{
			// Match rooms reset the round counters from the logon record, using the same sum as
			// UserScore.
			TotleRound = player.lWinCount+player.lLostCount+player.lDrawCount;
			winRound = player.lWinCount;
		}
        
		//可能断线后重新登录后，Table号与Chair号有变化
        if (player.wChairID != ushort.MaxValue && player.wTableID != ushort.MaxValue)
		{
			if(Global.isTailor&&SRRoomManager.Instance!=null) SRRoomManager.Instance.loadContral=1;
            // A valid chair and table means the user is already seated. The user's RoomData entry
            // is cloned without a null check, so RoomData must already hold the user; every room
            // player at that table follows.
            gameData.meChairID = player.wChairID;
            gameData.meTableID = player.wTableID;
            gameData.AddPlayer(roomData.GetPlayer(player.dwUserID).Clone());
            List<uint> keys = new List<uint>(roomData.GetRoomPlayers().Keys);
            foreach (var key in keys)
			{
				GamePlayer p = roomData.GetPlayer(key);
                if (p.wTableID == gameData.meTableID)
				{
					gameData.AddPlayer(p.Clone());
				}
			}
            // The scene switch runs only while GameMELRATORManager is absent, and SDRSBG loads its
            // scene without checking GameSBGManager, unlike the other types.
            if (GameMELRATORManager.Instance == null)
            {
                switch (Global.currentGameType)
                {
                    case GameType.NONE:
                        break;

                    case GameType.MELRATOR5A:
                    case GameType.MELRATOR3A:
				    	//如果是比赛赛
				    	if(serverType == (int)AureoleServerType.Match)
				    	{
				    		if (GameMatchManager.Instance == null)
	                        {
	                            Global.lastSceneName = "Main";
	                            Global.loadSceneName = "GameMatch";
	                            Application.LoadLevel("Loading");
	                        }
				    	}else{
	                        if (GameMELRATORManager.Instance == null)
	                        {
	                            Global.lastSceneName = "Main";
	                            Global.loadSceneName = "Game";

	                            Application.LoadLevel("Loading");
	                        }
				    	}
                        break;

                    case GameType.SDRSDZ:
                        if (GameMultiManager.Instance == null)
                        {
                            Global.lastSceneName = "Main";
                            Global.loadSceneName = "GameMulti";

                            Application.LoadLevel("Loading");
                        }
                        break;
                    case GameType.SDRSBG:
                        Global.lastSceneName = "Main";
                        Global.loadSceneName = "GameSBG";
                        Application.LoadLevel("Loading");
                        break;
                    case GameType.LordLand:
                        break;
                    case GameType.XueLiu:
                        break;
                }
            }
        }
        else		//表示没有桌子和椅子号则请求进入房间,比赛，定时进，游戏房间正在比赛不能进。
        {
            // Without a seat, GameData is emptied and a sit request is sent, except in RunMatch,
            // tailor or chat rooms, where no request goes out.
            DataManager.Instance.GameData.ClearPlayer();
			if(Global.serverType!=(int)AureoleServerType.RunMatch&&!Global.isTailor&&Global.currentGameType!=GameType.Chat)//比赛赛和定制赛无此消息
			{
                Debug.Log("请求上桌:");
                SendUtilsPlatform.SendSitRequest();	//请求上桌
			}
        }
    }

    private void SystemMessage(CMD_GR_Message message)
    {
        bool closeRoom = false;
        // wMessageType is a bit mask. Either close flag closes the socket, shows szContent and
        // loads Main, and any other message is ignored.
        if ((message.wMessageType & (ushort)SELVIRAServerMessageID.SMT_CLOSE_GAME) != 0)
        {
            closeRoom = true;
        }
        else if ((message.wMessageType & (ushort)SELVIRAServerMessageID.SMT_CLOSE_ROOM) != 0)
        {
            closeRoom = true;
        }
        if (closeRoom)
        {
            SocketManage.Instance.CloseSoket();
            Debug.Log("--LoadMain--");
            UIManage.Instance.ShowAlert("提示", Utility.GetPlatfromEncodingString(message.szContent), true, "确定", null);
            Application.LoadLevel("Main");
        }
    }
    /// <summary>
    /// Confirm callback of the free-room prompt in getLowProInfo. The socket is closed even when
    /// FreeRoomServer is null, and in that case only an alert follows.
    /// </summary>
    public void GotoFreeRoom(GameObject go)
    {
        UIManage.Instance.HideMessageBox();
        SocketManage.Instance.CloseSoket();
        if (FreeRoomServer != null)
        {
            Global.currentGameType = GameType.MELRATOR3A;

            SocketManage.Instance.Connect(Utility.Int2IP((int)FreeRoomServer.dwServerAddr), FreeRoomServer.wServerPort);
            // The free room always logs on as kind 3001 and sets the game type to MELRATOR3A.
            SocketManage.Instance.SendData((ushort)SELVIRAMainCmd.MDM_GR_LOGON, (ushort)SELVIRASubCmd.SUB_GR_LOGON_USERID, LoginGameServerData(3001), true);
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "抱歉，现在未开启免费房间", true, "确定", null);
        }
    }
    /// <summary>
    /// Builds the CMD_GR_LogonByUserID packet behind every room logon here. The process version
    /// comes from listGameKind[KindID].dwMaxVersion, so KindID must be a key there. The device ID
    /// comes from Device, and the password is the MD5Tool result for the stored one.
    /// </summary>
    public byte[] LoginGameServerData(int KindID)
    {
		
        CMD_GR_LogonByUserID userID = new CMD_GR_LogonByUserID();
        userID.dwLabbyVersion = 393227u;
        userID.dwProcessVersion = DataManager.Instance.listGameKind[KindID].dwMaxVersion;
        userID.dwDeviceType = (uint)DeviceType.Android;
        userID.szComputerID = Device.GetDeviceUniqueIdentifier();
        userID.dwUserID = DataManager.Instance.UserData.userID;
        userID.szPassWord = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();
        Log.Debug("DataManager.Instance.UserData.userID:" + DataManager.Instance.UserData.userID);
        return userID.ToArray();
     }

	/// <summary>
	/// Checks the enter coin.检查进入游戏房的进入限制金额
	/// </summary>
	/// <returns><c>true</c>, if enter coin was checked, <c>false</c> otherwise.</returns>
	public bool CheckEnterCoin(long limitcoin)
	{
		// Returns true when gameScore covers the limit; otherwise it returns false after acting.
		// An open MatchCertPanel clone is destroyed, then either the safe box is offered if score
		// plus bank reaches the limit, or the client reconnects to the login server and asks for
		// relief info, which getLowProInfo answers once. With a limit of 500, a score of 200 and
		// bank 400, the sum of 600 reaches 500 and gives the safe-box prompt.
		Limitcoin = limitcoin;
		if(DataManager.Instance.UserData.gameScore<limitcoin)
		{
			if(GameObject.Find("MatchCertPanel(Clone)")!=null)
			{
				NGUITools.Destroy(GameObject.Find("MatchCertPanel(Clone)"));
			}
			if((DataManager.Instance.UserData.gameScore + DataManager.Instance.UserData.BankGold) >= limitcoin)
				UIManage.Instance.ShowMessageBox("提示","您的金币少于"+limitcoin+",无法进入房间,是否去保险箱取钱",ShowSafeBox,null);
			else
			{
				SocketManage.Instance.CloseSoket();
				SocketManage.Instance.ConnectLoginServer();
				EventDispatcher.addGameBankRuptcyEventHandler(getLowProInfo);
				SendUtilsPlatform.SendGetLowPorInfo();
			}
			return false;
		}
		return true;
	}
	private void getLowProInfo(CMD_GP_LowPro_Info result)
	{
		// Removes itself first so it handles a single reply. A positive ITime leads to the
		// free-room prompt, and zero or less leads to the relief-claim prompt.
		EventDispatcher.removeGameBankRuptcyEventHandler(getLowProInfo);
		if(result.ITime > 0)
		{
					UIManage.Instance.ShowMessageBox("提示","您的金币少于"+Limitcoin+",无法进入房间,是否进入免费房间？",GotoFreeRoom,null);
		}
		else
		{
			UIManage.Instance.ShowMessageBox("提示","您的金币少于"+Limitcoin+"无法进入房间,是否领取低保？",GetLowPro,null);
		}
    }
	//发送领取低保
	private void GetLowPro(GameObject btn)
	{
			// Reconnects to the login server and sends the claim, registering EventGetLowProResult
			// for one reply.
			UIManage.Instance.HideMessageBox();
			SocketManage.Instance.ConnectLoginServer();
			EventDispatcher.addGetLowProEventHandler(EventGetLowProResult);
			SendUtilsPlatform.SendGetLowPor();
	}
	//领取低保结果事件
	private void EventGetLowProResult(CMD_GP_LowPro_Return result)
	{
		EventDispatcher.removeGetLowProEventHandler(EventGetLowProResult);
		// A return value of 0 is success and refreshes user info through RequestUserInfo; anything
		// else shows the server's szDescribeString.
		if(result.cbReturnValue==0)
		{
			UIManage.Instance.ShowAlert("提示","领取成功",true,"确定",null);
			DataManager.Instance.RequestUserInfo();
		}else{
			UIManage.Instance.ShowAlert("提示",Utility.GetPlatfromEncodingString(result.szDescribeString),true,"确定",null);
		}
	}
	/// <summary>
	/// Confirm callback of CheckEnterCoin's safe-box prompt.
	/// </summary>
	private void ShowSafeBox(GameObject go)
	{
		UIManage.Instance.HideMessageBox();
		UIManage.Instance.ShowPanel("Prefabs/UI/SafeBox/SafeBox");
	}
	/// <summary>
	/// Gets the servers.获取属于某个游戏类型的多个服务器
	/// </summary>
	/// <returns>The servers.</returns>
	/// <param name="kindID">Kind I.</param>
	public List<tagGameServer> GetServers(GameServerType type,int kindID){
		// Filters listGameServer[kindID] by room kind. Gold, Tailor, Free and Chat need a Normal
		// server type with room level 0, 1, 2 and 3 respectively, while Match and MatchT only
		// compare the server type. Any exception, such as a missing kind key, is logged and an
		// empty list returned, so callers see Count 0 just as for a kind with no matching servers.
		try{
		Dictionary<int ,List<tagGameServer>> listGameServer=DataManager.Instance.listGameServer;
		List<tagGameServer> servers=listGameServer[kindID];
		List<tagGameServer> returnServer=new List<tagGameServer>();
		foreach(tagGameServer server in servers)
		{
			switch (type)
			{
			case GameServerType.Gold:
				if(server.cbRoomLev==0&&server.wServerType==(int)AureoleServerType.Normal)
				{
					returnServer.Add(server);
				}
				break;
			case GameServerType.Match:
				if(server.wServerType==(int)AureoleServerType.Match)
				{
					returnServer.Add(server);
				}
				break;
            case GameServerType.MatchT:
                if (server.wServerType == (int)AureoleServerType.RunMatch)
                {
                    returnServer.Add(server);
                }
                break;
			case GameServerType.Tailor:
				if(server.cbRoomLev==1&&server.wServerType==(int)AureoleServerType.Normal)
				{
					returnServer.Add(server);
				}
				break;
				
			case GameServerType.Free:
				if(server.cbRoomLev==2 && server.wServerType == (int)AureoleServerType.Normal)
				{
					returnServer.Add(server);
				}
				break;
			case GameServerType.Chat:
				if(server.cbRoomLev==3 && server.wServerType == (int)AureoleServerType.Normal)
				{
					returnServer.Add(server);
				}
				break;
			default:
				break;
			}
		}
		return returnServer;
		}catch(Exception e){
			Debug.Log(e.Message);
		}
		List<tagGameServer> returnServer1=new List<tagGameServer>();
		return returnServer1;
	}
	
	//判断两个用户是否在同一游戏桌
    public bool IsOnSameTable(string userid)
    {
        Debug.Log("发送语音的玩家id" + userid);
        GamePlayer player2 = DataManager.Instance.RoomData.GetPlayer(DataManager.Instance.UserData.userID);
        // userid must parse with Convert.ToInt32, which throws on a non-numeric string. False is
        // returned when either user is missing from RoomData; otherwise the result is whether
        // their wTableID values match.
        GamePlayer player1 = DataManager.Instance.RoomData.GetPlayer((uint)Convert.ToInt32(userid));
        if (player2 != null && player1 != null)
        {
            if (player2.wTableID == player1.wTableID)
            {
                return true;
            }
            else
                return false;
        }
        else return false;
    }
}
