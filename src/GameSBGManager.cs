/*
 * Drives the client side of a three-seat 花牌 table. Handlers registered with EventDispatcher and
 * EventGameDispatcher turn server packets into hand-card objects, meld groups, discards, per-seat
 * countdowns and sounds, and the player's choices go back through SocketManage. Awake picks the
 * IGameLogic that maps server chairs to on-screen seats. Start binds the handlers and calls
 * EnterGame, which wipes and redraws the table. A round runs from the start-cang or start-play
 * packet through draw, action-notify, action-result and discard packets to game end. These
 * handlers share mGameStatus, mActionMask, the hand list, the hua counts, the cang index lists and
 * mWareaIndex.
 */
using UnityEngine;
using System.Collections;
using sysUtility;

public class GameSBGManager : MonoBehaviour
{
    /// <summary>
    /// 超时时间
    /// </summary>
    private const int mTimeout = 22;
	/// <summary>
	/// 手牌组数量
	/// </summary>
	public const int mCardGroupNumber = 8;
    /// <summary>
    /// 测试按钮
    /// </summary>
    public GameObject btnTest;

    /// <summary>
    /// Set by Awake only while still null, so the first manager to wake keeps it; OnDestroy does
    /// not reset it.
    /// </summary>
    private static GameSBGManager _instance;
	
	/// <summary>
	/// 游戏是否已经开始
	/// </summary>
	private bool mGameStart = false;
	/// <summary>
	/// 每个场地的服务端位置映射
	/// </summary>
	public static int[,] chairMap = new int[3, 3]{{0,2,1},{1,0,2},{2,1,0}};
	/// <summary>
	/// 游戏状态
	/// </summary>
	public int mGameStatus = GameRule.GS_MJ_FREE;
	/// <summary>
	/// 是否为同步场景
	/// </summary>
	private bool mAllowLookon = false;
	/// <summary>
	/// 游戏是否结束
	/// </summary>
	private bool mIsGameOver = false;
	/// <summary>
	/// 是否可以出牌
	/// </summary>
	private bool mCanOutCard = false;
    /// <summary>
    /// 上家
    /// </summary>
    public GamePlayer SUIPlayer = null;
    /// <summary>
    /// 下家
    /// </summary>
    public GamePlayer XUIPlayer = null;

	/// <summary>
	/// UI根节点
	/// </summary>
	public GameObject mUIRoot;
	/// <summary>
    /// 自己头像按钮
    /// </summary>
    public GameObject btnHeadImage1;
	/// <summary>
    /// 上家头像按钮
    /// </summary>
    public GameObject btnHeadImage2;
	/// <summary>
    /// 下家头像按钮
    /// </summary>
    public GameObject btnHeadImage3;
	/// <summary>
	/// UI等待提示
	/// </summary>
	public GameObject mUIWaitTips;
	/// <summary>
	/// UI准备按钮
	/// </summary>
	public GameObject mUIBtnReady;
    /// <summary>
    /// UI更多按钮
    /// </summary>
    public GameObject mUIBtnMore;
    /// <summary>
    /// UI更多按钮组
    /// </summary>
    public GameObject mUIBtnMoreGroup;
	/// <summary>
	/// UI换桌按钮
	/// </summary>
	public GameObject mUIBtnChangeTable;
	/// <summary>
	/// UI桌上换桌按钮
	/// </summary>
	public GameObject mUIBtnChangeTableOnTable;
	/// <summary>
	/// UI离开按钮
	/// </summary>
	public GameObject mUIBtnExit;
	/// <summary>
	/// UI托管按钮
	/// </summary>
	public GameObject mUIBtnTuoGuan;
	/// <summary>
	/// UI打出按钮
	/// </summary>
	public GameObject mUIBtnOutCard;
	/// <summary>
	/// UI游戏名称
	/// </summary>
	public UILabel mUILableGameChineseName;
	/// <summary>
	/// UI顶部提示
	/// </summary>
	public UILabel mUILabelTopTips;
	/// <summary>
	/// UI玩家组
	/// </summary>
	public GameObject mUIPlayerGroup;
	/// <summary>
	/// 打出的牌位置区域
	/// </summary>
	public GameObject mUIOutCardLocation;
	/// <summary>
	/// 打出的牌区域
	/// </summary>
	public GameObject mUIOutCardsArea;
	/// <summary>
	/// UI顶部倍率
	/// </summary>
	public GameObject mUILabelCellScore;
	/// <summary>
	/// UI计时器
	/// </summary>
	public GameObject[] mUITimers;
	/// <summary>
	/// UI托管面板
	/// </summary>
	public GameObject mUITuoGuanPanel;
	/// <summary>
	/// UI托管取消按钮
	/// </summary>
	public GameObject mUIBtnTuoGuanCancel;
    /// <summary>
    /// UI头像组
    /// </summary>
    public GameObject[] mUIPlayerHeads;

	/// <summary>
	/// 牌的剩余数量
	/// </summary>
	private int mCardCount = 0;
	/// <summary>
	/// 游戏数据
	/// </summary>
	private GameData gameData;
	/// <summary>
	/// 操作标志
	/// </summary>
	private int mActionMask = 0;
	/// <summary>
	/// 操作的牌
	/// </summary>
	private int mActionCard = 0;
	/// <summary>
	/// 玩家手牌集合
	/// </summary>
	private System.Collections.Generic.List<GameObject> mPlayerHandCards = new System.Collections.Generic.List<GameObject>();
	/// <summary>
	/// 玩家手牌花牌集合
	/// </summary>
	private System.Collections.Generic.Dictionary<int,int> mPlayerHandHuaCards = new System.Collections.Generic.Dictionary<int,int>();
	/// <summary>
	/// 已执行的藏牌，不包含赖子
	/// </summary>
	private System.Collections.Generic.List<int> mWuCangIndex = new System.Collections.Generic.List<int>();
	/// <summary>
	/// 已执行的杠牌，不包含赖子
	/// </summary>
	private System.Collections.Generic.List<int> mSiCangIndex = new System.Collections.Generic.List<int>();
	/// <summary>
	/// 台面上的碰牌
	/// </summary>
	private System.Collections.Generic.Dictionary<int,WareaCardGroupManager> mWareaIndex = new System.Collections.Generic.Dictionary<int,WareaCardGroupManager>();
	/// <summary>
	/// 当前选中的牌
	/// </summary>
	private GameObject mSelectedCard = null;
	/// <summary>
	/// 本地游戏逻辑
	/// </summary>
	private IGameLogic mGameLogic;
	/// <summary>
	/// 赖子数量
	/// </summary>
	private int mLaiZiCount = 0;
	/// <summary>
	/// 异提换数量
	/// </summary>
	private int mYiTiHuanCount = 0;
	/// <summary>
	/// 当前玩家名称集合
	/// </summary>
	private System.Collections.Generic.Dictionary<int, string> mPlayers = new System.Collections.Generic.Dictionary<int, string>();
	/// <summary>
	/// 玩家等待
	/// </summary>
	private bool mUserWait = true;
	/// <summary>
	/// 当前用户
	/// </summary>
	private int mCurrentUser = GameRule.INVALID_CHAIR;
	/// <summary>
	/// 庄家用户
	/// </summary>
	private int mBankerUser = GameRule.INVALID_CHAIR;
    /// <summary>
    /// 上家
    /// </summary>
    private int sPlayer = -1;
    /// <summary>
    /// 下家
    /// </summary>
    private int xPlayer = -1;
	/// <summary>
	/// 赖子值
	/// </summary>
	private int[] mLaiziValue = new int[2] {255,255} ;

	/// <summary>
	/// 获取实例
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static GameSBGManager Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// The setter only swaps the text of mUIWaitTips between the wait prompt and the choose-a-card
	/// prompt; showing or hiding the tip object is left to callers, which call SetActive
	/// separately.
	/// </summary>
	public bool UserWait {
		get {
			return mUserWait;
		}
		set{
			mUserWait = value;
			if (mUserWait) {
				mUIWaitTips.GetComponent<UILabel>().text = "请稍等。。。";
			}else{
				mUIWaitTips.GetComponent<UILabel>().text = "请选择要操作的牌";
			}
		}
	}

	/// <summary>
	/// Every write also goes to UISetSurplusCardTips, which changes the label only in the cang or
	/// play status, so a write made in the free status updates the count without touching the
	/// label.
	/// </summary>
	private int CardCount {
		get {
			return mCardCount;
		}
		set {
			mCardCount = value;
			UISetSurplusCardTips(value);
		}
	}
	/// <summary>
	/// 获取或设置庄家用户
	/// </summary>
	/// <value>
	/// The banker user.
	/// </value>
	public int BankerUser {
		get {
			return mBankerUser;
		}
		// Setting INVALID_CHAIR only stores the value; removing the banker badge is done
		// separately by UIResetBankerUser, as GameReset does right after.
		set {
			mBankerUser = value;
			if (value != GameRule.INVALID_CHAIR) {
				UISetBankerUser(value);
			}
		}
	}
	/// <summary>
	/// 获取玩家手牌花牌
	/// </summary>
	/// <value>
	/// The player hand hua card.
	/// </value>
	public System.Collections.Generic.Dictionary<int,int> PlayerHandHuaCard {
		get {
			return mPlayerHandHuaCards;
		}
	}
	/// <summary>
	/// 获取或设置选中的牌
	/// </summary>
	/// <value>
	/// The selected card.
	/// </value>
	public GameObject SelectedCard {
		get{
			return mSelectedCard;
		}
		// The setter does not assign mSelectedCard itself; UIOnSelectCard decides, and setting the
		// card that is already selected deselects it, so this works as a toggle.
		set{
			UIOnSelectCard(value);
		}
	}
	/// <summary>
	/// 获取赖子数量
	/// </summary>
	/// <value>
	/// The LaiZiCount.
	/// </value>
	public int LaiZiCount {
		get {
			return mLaiZiCount;
		}
	}
	/// <summary>
	/// 获取或设置赖子值
	/// </summary>
	/// <value>
	/// The LaiziValue.
	/// </value>
	public int[] LaiziValue {
		// Two slots for the 赖子 values, with 255 meaning empty. CangOperate, AnalyseWuCang and
		// AnalyseSiCang count the non-255 entries to choose their rules. The getter hands out the
		// live array, and GameReset replaces it with a fresh {255,255}.
		get {
			return mLaiziValue;
		}
		set {
			mLaiziValue = value;
		}
	}
	/// <summary>
	/// 设置一鹏换数量
	/// </summary>
	public int YiTiHuanCount {
		get {
			return mYiTiHuanCount;
		}
		set {
			mYiTiHuanCount = value;
		}
	}

	/// <summary>
	/// Chooses the rule object from Global.currentGameType. When the type is NONE or not one of the
	/// four listed, mGameLogic stays null, yet Start, GameReset and every chair-to-seat mapping
	/// call it without a check.
	/// </summary>
	void Awake() {	
		if (_instance == null) {
			_instance = this;
		}

		// gameData caches the shared GameData object; other handlers also read
		// DataManager.Instance.GameData directly.
		if (DataManager.Instance != null && DataManager.Instance.GameData != null) {
			gameData = DataManager.Instance.GameData;
		}
		
		if (Global.currentGameType != GameType.NONE) {
			TalkingDataGA.OnEvent("PlaySBG",null);
			switch (Global.currentGameType) {
			case GameType.MELRATOR3A:
				mGameLogic = GameLogic3A.Instance;
				break;
			case GameType.MELRATOR5A:
				mGameLogic = GameLogic5A.Instance;
				break;
			case GameType.SDRSDZ:
				mGameLogic = GameLogicSDZ.Instance;
				break;
			case GameType.SDRSBG:
				mGameLogic = GameLogicSBG.Instance;
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Handlers are bound before EnterGame because EnterGame can send the sit info, and the replies
	/// to it arrive through those handlers.
	/// </summary>
	void Start() {

        if(btnTest != null)
        {
            UIEventListener.Get(btnTest).onClick = TestEvent;
        }

		BindUIEvent();
		EnterGame();

		// mGameLogic must already be set by Awake here, or this call throws.
		mUILableGameChineseName.text = mGameLogic.GetChinesName();

		// The player is looked up by the own chair in game data, then replaced by the room-data
		// record with the same user id; that record's status is the one tested.
		GamePlayer me = gameData.playersByChairID[gameData.meChairID];
		RoomData roomData = DataManager.Instance.RoomData;
		me = roomData.GetPlayer(me.dwUserID);
		
		if (me.cbUserStatus != (byte)GameRule.UserStatus.US_READY && me.cbUserStatus != (byte)GameRule.UserStatus.US_PLAYING) {
			// A player who is neither ready nor playing gets a countdown of mTimeout seconds (22)
			// that calls TimeoutExitGame, which stands up or leaves when it fires.
			SetPlayerTimer(gameData.meChairID, mTimeout, new Timer.TimerEndEventHandler(TimeoutExitGame));
		}

        // Counts seated players whose status is ready; with two or more, the ready command is sent
        // at once. Three seated with two ready gives realPlayer 2 and CmdReady is sent; with one
        // ready, nothing is sent.
        System.Collections.Generic.List<int> chairs = new System.Collections.Generic.List<int>(gameData.playersByChairID.Keys);
        int realPlayer = 0;
        foreach (int key in chairs)
        {
            if (gameData.playersByChairID[key].cbUserStatus == (byte)GameRule.UserStatus.US_READY)
            {
                realPlayer++;
            }
        }
        if (realPlayer >= 2)
        {
            CmdReady();
        }
	}

	void Update() {

	}

    /// <summary>
    /// Handler for the optional test button. It sends a bugle message, and when the socket reports
    /// no connection it calls connect first and then sends at once without waiting.
    /// </summary>
    private void TestEvent(GameObject btn)
    {
        Debug.Log("使用喇叭");
        if (SocketManage.Instance.GetConnected())
        {
            SendUtilsPlatform.SendBugleProperty("好妹妹组合");
        }else{
            SocketManage.Instance.ConnectLoginServer();
            SendUtilsPlatform.SendBugleProperty("好妹妹组合");
        }
    }

	/// <summary>
	/// Game-data players are always cleared; room-data players are kept while a table change is
	/// under way, so the next scene still has them.
	/// </summary>
	void OnDestroy() {
		if (DataManager.Instance != null && DataManager.Instance.GameData != null) {
			DataManager.Instance.GameData.ClearPlayer();
		}
		
		if (DataManager.Instance != null && DataManager.Instance.RoomData != null && !Global.isChangeTable) {
			DataManager.Instance.RoomData.ClearPlayer();
		}
        // Each handler that BindUIEvent adds is removed here; when adding a new event, keep the
        // two lists in step.
        EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
        EventDispatcher.removeDownloadFinishEventHandler(EventDownLoadFinish);
		EventGameDispatcher.removeGameEnterGameEventHandler(EventOnGameEnter);
		EventGameDispatcher.removeDragDropCardEndEventHandler(EventOnDragDropCardEnd);
		EventGameDispatcher.removeGameSelectCardEventHandler(EventOnGameSelectCard);
		EventGameDispatcher.removeGameOperateOverEventHandler(EventOnOperateOver);
		EventGameDispatcher.removeGameCangOverEvnetHandler(EventOnCangOver);
		EventGameDispatcher.removeGameReadyEventHandler(EventOnGameReady);
		EventGameDispatcher.removeGameReturnEventHandler(EventOnGameReturn);
		EventGameDispatcher.removeGameCancelHuEventHandler(EventOnCancelHu);
		EventGameDispatcher.removeGameUserRightClickOutCardEventHandler(EventOnUserRightClickOutCard);
		EventGameDispatcher.removeGameChangeTableEventHandler(EventOnGameChangeTable);
		EventDispatcher.removeUserStatusEventHandler(EventOnUserStatus);
		EventDispatcher.removeRoomUserStatusEventHandler(EventOnUserStatus);
		EventDispatcher.removeSceneEventHandler(EventOnScene);
		EventDispatcher.removeCMD_GF_Option_EventHandler(EventOnGFOption);
		EventDispatcher.removeUserScoreEventHandler(EventOnUserScore);
		EventDispatcher.removeUserDetectSocketEventHandler(EventDetectSocket);
		EventGameDispatcher.removeGameStartPlayEventHandler(EventOnGameStartPlay);
		EventGameDispatcher.removeGameStartCangEventHandler(EventOnGameStartCang);
		EventGameDispatcher.removeGameCangResultEventHandler(EventOnGameCangResult);
		EventGameDispatcher.removeGameSendCangCardEventHandler(EventOnGameSendCangCard);
		EventGameDispatcher.removeGameSendCardEventHandler(EventOnGameSendCard);
		EventGameDispatcher.removeGameOperateNotifyEventHandler(EventOnGameOperateNotify);
		EventGameDispatcher.removeGameOperateResultEventHandler(EventOnGameOperateResult);
		EventGameDispatcher.removeGameOutCardEventHandler(EventOnGameOutCard);
		EventGameDispatcher.removeGameEndEventHandler(EventOnGameEnd);
		EventGameDispatcher.removeGameTuoGuanEventHandler(EventOnTuoGuan);
		EventDispatcher.removeGameBankRuptcyEventHandler (EventOnBankRuptcy);
		EventGameDispatcher.removeGameCangInfoEventHandler(EventOnGameCangInfo);
		
		EventDispatcher.removeSendGiftNotifyEventHandler (getGiftCallBackEvent);

		EventDispatcher.removeBuglePropertyEventHandler(BuglePropertyCallBack);

		// The socket stays open for a table change or a move to the free room, since those flows
		// have already sent requests or opened the connection the next scene uses.
		if (SocketManage.Instance != null && !Global.isChangeTable && !Global.isGotoFreeRoom) {
			SocketManage.Instance.CloseSoket();
		}
	}

	/// <summary>
	/// Shows the on-table change-table button except in private (isTailor) rooms and on the two
	/// CAILIAO server types, then wipes and rebuilds the table.
	/// </summary>
	private void EnterGame() {
		if (!Global.isTailor && Global.serverType != Global.SERVER_TYPE_CAILIAO && Global.serverType != Global.SERVER_TYPE_CAILIAO_1000) {
			mUIBtnChangeTableOnTable.SetActive(true);
		}

		GameReset();
		InitUI();
		InitPlayer();

		// The sit info is sent only in the free status. EventOnScene sets the cang or play status
		// before calling EnterGame for a resumed round, so that path skips it.
		if (mGameStatus == GameRule.GS_MJ_FREE) {
			CmdSitSuccess();
		}
	}
	/// <summary>
	/// 重置游戏
	/// </summary>
	private void GameReset() {
		// CardCount starts from the full count that the rule object reports; the start handlers
		// later subtract the dealt cards.
		CardCount = mGameLogic.GetCardCount();
		
		mGameStart = false;		
		mSelectedCard = null;
		mIsGameOver = false;
		mLaiZiCount = 0;
		mLaiziValue = new int[2] {255,255} ;
		mYiTiHuanCount = 0;
		mActionCard = 0;
		mActionMask = 0;
		BankerUser = GameRule.INVALID_CHAIR;
		
		UIResetBankerUser();
		UIShowResetCangNum();

		if (mPlayerHandCards != null && mPlayerHandCards.Count > 0) {
			mPlayerHandCards.Clear();
		}
		if (mPlayerHandHuaCards != null && mPlayerHandHuaCards.Count > 0) {
			mPlayerHandHuaCards.Clear();
		}

		mWuCangIndex.Clear();
		mSiCangIndex.Clear();
		mWareaIndex.Clear();

		mUIBtnReady.SetActive(true);
		mUIWaitTips.SetActive(false);

		// FindGameObjectsWithTag returns only active objects, so a hidden card group keeps its
		// children.
		GameObject[] cardGroups = GameObject.FindGameObjectsWithTag("GameCardGroup");
		foreach (GameObject cardGroup in cardGroups) {
			// The while loop ends because NGUITools.Destroy detaches the child from its parent at
			// once while playing. Object.Destroy alone is deferred to the end of the frame and
			// would leave childCount unchanged.
			while (cardGroup.transform.childCount > 0) {
				NGUITools.Destroy(cardGroup.transform.GetChild(0).gameObject);
			}
		}
		while (mUIOutCardLocation.transform.childCount > 0) {
			NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
		}
		while (mUIOutCardsArea.transform.childCount > 0) {
			NGUITools.Destroy(mUIOutCardsArea.transform.GetChild(0).gameObject);
		}

		// Panels made with NGUITools.AddChild keep the prefab name plus (Clone), which is how
		// these lookups find them; GameObject.Find returns only one active match.
		GameObject goTingPanel = GameObject.Find("CangPanel(Clone)");
		if (goTingPanel != null) {
			NGUITools.Destroy(goTingPanel);
		}
		
		GameObject goOpPanel = GameObject.Find("OperatePanel(Clone)");
		if (goOpPanel != null) {
			NGUITools.Destroy(goOpPanel);
		}
		
		GameObject goHuPanel = GameObject.Find("HuOperatePanel(Clone)");
		if (goHuPanel != null) {
			NGUITools.Destroy(goHuPanel);
		}

		GameObject goSettlementPanel = GameObject.Find("SettlementPanel(Clone)");
		if (goSettlementPanel != null) {
			NGUITools.Destroy(goSettlementPanel);
		}

		// Meld panels are found by seat name, Player1 to Player3.
		for (int i = 1; i <= 3; i++) {
			GameObject goPlayer = GameObject.Find("Player" + i);
			if (goPlayer != null) {
				Transform goWareaCardPanel = goPlayer.transform.FindChild("WareaCardPanel");
				if (goWareaCardPanel != null) {
					while (goWareaCardPanel.childCount > 0) {
						NGUITools.Destroy(goWareaCardPanel.GetChild(0).gameObject);
					}
				}
			}
		}

		// Frees prefab and texture assets left without references after the destroys above.
		Resources.UnloadUnusedAssets();
	}
    /// <summary>
    /// 去免费场
    /// </summary>
    public void IGotoFreeRoom()
    {
        // GotoFreeRoom yields, so it has to run as a coroutine.
        StartCoroutine(GotoFreeRoom());	
    }

	private IEnumerator GotoFreeRoom() {
		// The stand-up is sent first and given one second before anything else happens.
		CmdStandup();
		yield return new WaitForSeconds(1);
		tagGameServer gameServer = RoomManager.Instance.FreeRoomServer;
		if (gameServer == null) {
			// When no free room is open, the player has already stood up; the coroutine only shows
			// the alert and stops.
			UIManage.Instance.ShowAlert(string.Empty, "抱歉,现在没有开启免费场!", true,"确定");
			yield break;
		}
		
		// isGotoFreeRoom is set before the scene load so that OnDestroy leaves the new connection
		// open; Int2IP turns the numeric dwServerAddr into the address string that Connect takes.
		Global.isGotoFreeRoom = true;
		SocketManage.Instance.CloseSoket();	
		Global.currentGameType = GameType.MELRATOR3A;
		SocketManage.Instance.Connect(Utility.Int2IP((int)gameServer.dwServerAddr),gameServer.wServerPort);
		RoomManager.Instance.LoginGameServerData(CoolTableConfig.SERVER_HD_PUBLIC_ROOM_3A_ID);
		Global.loadSceneName = "Main";
		Application.LoadLevel("Loading");
	}
	/// <summary>
	/// 显示操作效果
	/// </summary>
	/// <param name="chair">玩家椅子数</param>
	/// <param name="opCode">动作标识</param>
	private void UIShowOperateEffect(int chair,int opCode)
	{
		// GetPlayerChair turns a server chair into the local seat number n used in the Player n
		// node names, counted from the own chair.
		chair = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		GameObject go = GameObject.Find("PlayerGroup");	
		GameObject player = go.transform.FindChild("Player" + chair).gameObject;
		Transform operateEffect = player.transform.FindChild("OperateEffect");
		if (operateEffect != null) {
			operateEffect.GetComponent<OperateEffect>().SetIcon(opCode);
		}
	}
	/// <summary>
	/// 显示藏的数量
	/// </summary>
	private void UIShowCangNum() {
	}

	/// <summary>
	/// 显示重置藏的数量
	/// </summary>
	private void UIShowResetCangNum() {
		for (int i = 1; i < 3; i++) {
			GameObject go = GameObject.Find("PlayerGroup");	
			GameObject player = go.transform.FindChild("Player" + i).gameObject;
			player.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(0);
		}
	}

	/// <summary>
	/// 显示剩余牌提示
	/// </summary>
	/// <param name="number">牌数.</param>
	private void UISetSurplusCardTips(int number) {
		// Only the cang and play statuses write the label, so the remaining-card tip never shows
		// in the free status.
		if (mGameStatus == GameRule.GS_MJ_CANG || mGameStatus == GameRule.GS_MJ_PLAY) {
			mUILabelTopTips.text = "底牌" + number + "张";
		}
	}
	/// <summary>
	/// 手牌选中事件
	/// </summary>
	/// <param name="card">Card.</param>
	private void UIOnSelectCard(GameObject card) {
		if (mSelectedCard == card) {
			mSelectedCard = null;
			card.GetComponent<ColliderCard>().UnSelectedEffect();
			UIArrangeCardGroup(card.transform.parent.gameObject,false);
		}else{
			if (mSelectedCard != null) {
				mSelectedCard.GetComponent<ColliderCard>().UnSelectedEffect();
				// The previous card may already be detached, for example by NGUITools.Destroy, so
				// its group is relaid only while it still has a parent.
				if (mSelectedCard.transform.parent != null) {
					UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject,false);				
				}
			}
			mSelectedCard = card;
			mSelectedCard.GetComponent<ColliderCard>().SelectedEffect();
			UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject,true);
		}
		
		if (mSelectedCard != null) {
			mUIBtnOutCard.SetActive(true);
		}else{
			mUIBtnOutCard.SetActive(false);
		}
	}

	/// <summary>
	/// 重置庄家显示
	/// </summary>
	private void UIResetBankerUser() {
		// Clears the badge on all three server chairs, 0 to 2.
		for(int i = 0;i <= 2;i++)
		{
			UISetBankerUser(i,false);
		}
	}
	/// <summary>
	/// 设置庄家显示
	/// </summary>
	/// <param name="chair">Chair.</param>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void UISetBankerUser(int chair,bool active = true) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		GameObject go = GameObject.Find("Player" + playerLocationIndex);
		GameObject head = go.transform.FindChild("Head").gameObject;
		if (head != null) {
			head.transform.FindChild("BankUser").gameObject.SetActive(active);
			// The badge depth is set to 5 each time it is touched.
			head.transform.FindChild("BankUser").gameObject.GetComponent<UISprite>().depth = 5;
		}
	}
	/// <summary>
	/// 发牌
	/// </summary>
	/// <param name="value">Value.</param>
	private void UISendCard(int value) {
		// A drawn card always goes into CardGroup8 (mCardGroupNumber) and is tracked in
		// mPlayerHandCards. It is then selected through SelectedCard, so it is raised and the
		// out-card button appears, and any earlier selection is dropped.
		GameObject cardGroup = GameObject.Find("CardGroup" + mCardGroupNumber);

		GameObject card = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
		card = NGUITools.AddChild(cardGroup, card);
		card.GetComponent<ColliderCard>().Value = value;
		
		mPlayerHandCards.Add(card);
		UIArrangeCardGroup(cardGroup,false);
		SelectedCard = card;
	}
	/// <summary>
	/// 玩家坐下
	/// </summary>
	/// <param name="chairID">玩家椅子</param>
	private void UIPlayerSit(int chairID) {
        // Exceptions anywhere in the sit display are caught and logged, so a missing node or
        // player record leaves the seat half drawn instead of stopping the caller's loop.
        try
        {
	        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
	        GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex);
	        GameObject goPlayerHead = goPlayer.transform.FindChild("Head").gameObject;
	        goPlayerHead.SetActive(true);
	        //如果不是自己
	        if (chairID != gameData.meChairID) {
		        goPlayerHead.transform.FindChild("Ready").gameObject.SetActive(false);
		        SetPlayerTimer(chairID, mTimeout, null);
	        }else{
		        SetPlayerTimer(chairID, mTimeout, new Timer.TimerEndEventHandler(TimeoutExitGame));
	        }

            // The name and face come from game data; the money shown comes from the room-data
            // record of the same user.
            GamePlayer p = DataManager.Instance.GameData.playersByChairID[chairID];
            GamePlayer pingTaiPlayer = DataManager.Instance.RoomData.GetPlayer(p.dwUserID);
            string gbName = Utility.GetPlatfromEncodingString(p.szName);
		    if(p.cbMemberOrder != 0)
		    {
			    goPlayerHead.transform.FindChild("VIP").gameObject.SetActive(true);
		    }
		    goPlayerHead.transform.FindChild("Name").GetComponent<UILabel>().text = gbName;

		    Transform sprTexture = goPlayerHead.transform.FindChild("HeadImg");
		    sprTexture.GetComponent<getPlayerByChair>().ChairID = chairID;
			sprTexture.GetComponent<getPlayerByChair> ().PlayLocationIndex = playerLocationIndex;
		    if (sprTexture != null) {
			    Transform img = sprTexture.FindChild("Img");
			    if (img != null) {
				    // Built-in faces are picked by gender and face id, so a female player with
				    // face 3 loads Sprites/Texture/WT03. Ids above 6 start a download instead,
				    // whose finish event reaches WaitLoad; the string built for them is not used.
				    string tStr = p.cbGender == (byte)GameRule.Gender.GENDER_FAMALE ? "WT0" : "MT0";
				    tStr += (p.wFaceID > 6 ? 1 : p.wFaceID).ToString();
				    if (p.wFaceID <= 6) {
					    img.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + tStr) as Texture;
				    }else{
					    DownLoadManager.Instance.StartDownLoadFace (p.dwUserID,p.wFaceID);
				    }
			    }
		    }

		    goPlayerHead.transform.FindChild("Money").GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(pingTaiPlayer.lScore);

		     
        }
        catch (System.Exception ex)
        {
            Log.Debug(ex.Message);
        }		
	}


	/// <summary>
	/// 玩家离开
	/// </summary>
	/// <param name="chairID">玩家椅子</param>
	private void UIPlayerFree(int chairID) {
		// Clears the name, badges and ready mark, hides the head and stops that chair's timer.
		// InitPlayer calls this for chairs 0 to 2 before sitting the known players.
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
		GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex).gameObject;
		GameObject goPlayerHead = goPlayer.transform.FindChild("Head").gameObject;
		
		goPlayerHead.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
		goPlayerHead.transform.FindChild("BankUser").gameObject.SetActive(false);
		goPlayerHead.transform.FindChild("VIP").gameObject.SetActive(false);
		goPlayerHead.SetActive(false);
		goPlayerHead.transform.FindChild("Ready").gameObject.SetActive(false);
		
		UnsetPlayerTimer(chairID);
	}
	/// <summary>
	/// 玩家准备
	/// </summary>
	/// <param name="chairID">玩家椅子</param>
	private void UIPlayerReady(int chairID) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
		GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex).gameObject;
		GameObject goPlayerHead = goPlayer.transform.FindChild("Head").gameObject;
		goPlayerHead.transform.FindChild("Ready").gameObject.SetActive(true);
		// Another player's readiness stops their countdown; the own readiness hides the ready
		// button and clears the top tip.
		if (chairID != gameData.meChairID) {
			UnsetPlayerTimer(chairID);
		}else{
			mUIBtnReady.SetActive(false);
			mUILabelTopTips.text = string.Empty;
		}
	}
	/// <summary>
	/// 玩家游戏中
	/// </summary>
	/// <param name="chairID">玩家椅子</param>
	private void UIPlayerPlay(int chairID) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
		GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex);
		GameObject goPlayerHead = goPlayer.transform.FindChild("Head").gameObject;
		goPlayerHead.transform.FindChild("Ready").gameObject.SetActive(false);
		mUIBtnChangeTableOnTable.SetActive(false);
		// The banker's countdown is left running; every other chair's countdown is stopped.
		if (chairID != BankerUser) {
			UnsetPlayerTimer(chairID);
		}
		if (chairID == gameData.meChairID) {
			mUIBtnReady.SetActive(false);
		}
	}
	/// <summary>
	/// 玩家离线
	/// </summary>
	/// <param name="chairID">椅子ID号</param>
	private void UIPlayerOffline(int chairID) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID,chairID);
		GameObject go = GameObject.Find("PlayerGroup");
		GameObject player = go.transform.FindChild("Player" + playerLocationIndex).gameObject;
	}
	/// <summary>
	/// 整理藏牌
	/// </summary>
	/// <param name="opCard">Op card.</param>
	private void UIArrangeCangCards(int opCard) {
		// Groups the cards of a cang together. It finds the first group under the CardGroup node
		// that holds a card with the same index, moves every hand card of that index into it, and
		// relays that group. If no group holds one, nothing moves.
		int index = mGameLogic.SwitchToCardIndex(opCard);

		GameObject go = GameObject.Find("CardGroup");

		System.Collections.Generic.Dictionary<GameObject,int> dic = new System.Collections.Generic.Dictionary<GameObject, int>();
		GameObject temp = null;
		if (go != null) {
			for (int i = 0; i < go.transform.childCount; i++) {
				Debug.Log("---------------------CardGroups:" + go.transform.GetChild(i).gameObject.name);
				GameObject cardGroup = go.transform.GetChild(i).gameObject;
				if (cardGroup == null) {
					continue;
				}
				for (int j = 0; j < cardGroup.transform.childCount; j++) {
					GameObject item = cardGroup.transform.GetChild(j).gameObject;
					if (item == null) {
						continue;
					}
					if (item.GetComponent<ColliderCard>().Index == index) {
						temp = cardGroup;
						break;
					}
				}
				if (temp != null) {
					break;
				}
			}
			if(temp != null) {
				foreach (GameObject card in mPlayerHandCards) {
					if (card.GetComponent<ColliderCard>().Index == index) {		
						// Reparenting through the transform needs MarkParentAsChanged so that NGUI
						// widgets pick up the new panel.
						card.transform.parent = temp.transform;
						NGUITools.MarkParentAsChanged(card);
					}
				}
				UIArrangeCardGroup(temp);
			}
		}
	}

	/// <summary>
	///整理所有牌
	/// </summary>
	private void UIArrangeAllCardGroup() {
		GameObject[] cardGroups = GameObject.FindGameObjectsWithTag("GameCardGroup");
		if (cardGroups != null && cardGroups.Length > 0) {
			foreach (GameObject cardGroup in cardGroups) {
				UIArrangeCardGroup(cardGroup,false);
			}
		}		
	}
	
	/// <summary>
	/// 整理牌组
	/// </summary>
	/// <param name="cardGroup">Card group.</param>
	private void UIArrangeCardGroup(GameObject cardGroup,bool selectedCard = false) {
		// Lays a group out as a vertical stack. Spacing is 60 when the group holds the selected
		// card; otherwise it is 40, or 30 for 6 to 8 cards and 20 for more than 8. Seven
		// unselected cards sit at y = -120, -90, ..., 60 with depths 17 down to 11, so earlier
		// cards draw above later ones.
		if (cardGroup.transform.childCount > 0) {
			float padding;
			if (selectedCard) {
				padding = 60;
			}else{
				padding = 40;
				if (cardGroup.transform.childCount > 5 && cardGroup.transform.childCount <= 8) {
					padding = 30;
				}else if (cardGroup.transform.childCount > 8) {
					padding = 20;
				}
			}

			float originX = -120;
			int depth = cardGroup.transform.childCount + 10;
			
			System.Collections.ArrayList cards = new System.Collections.ArrayList();
			for (int i = 0; i < cardGroup.transform.childCount; i++) {
				cards.Add(cardGroup.transform.GetChild(i).gameObject);
			}
			
			// Sorting decides only the stacking order; the hierarchy order of the children stays
			// as it was.
			GameLogicHuapai.SortCards(cards);
			
			foreach (GameObject item in cards) {
				Transform t = item.transform;
				
				t.localPosition = new Vector3(0,originX,1);
				// Posorign records the card's rest position after each layout.
				t.GetComponent<ColliderCard>().Posorign = t.localPosition;
				t.GetComponent<ColliderCard>().Depth = depth;
				
				originX += padding;
				depth--;
			}
		}
	}

	/// <summary>
	/// 自己出牌
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="outCardChair">Out card chair.</param>
	private void UIMyselfOutCard(GameObject card,int outCardChair) {
		int value = card.GetComponent<ColliderCard>().Value;
		// The parent is read before the destroy because NGUITools.Destroy detaches the card, after
		// which its group could no longer be reached.
		GameObject cardGroup = card.transform.parent.gameObject;
		if (SelectedCard == card) {
			mSelectedCard = null;
		}
		NGUITools.Destroy(card);
		Resources.UnloadUnusedAssets();
		UIArrangeCardGroup(cardGroup);

		mUIBtnOutCard.SetActive(false);
	}

	/// <summary>
	/// 显示操作面板
	/// </summary>
	/// <param name="resumeUser">恢复的人.</param>
	/// <param name="actionMask">动作掩码.</param>
	/// <param name="actionCard">动作的牌</param>
	private void UIShowOperatePanel(int resumeUser,int actionMask,int actionCard) {
		// Each call adds a new panel under mUIRoot at (0,120) and starts the own countdown; on
		// timeout, TimeoutOperate sends a pass and hides it.
		GameObject operatePanel = Resources.Load("Prefabs/UI/Game/OperatePanel") as GameObject;
		operatePanel = NGUITools.AddChild(mUIRoot, operatePanel);
		operatePanel.transform.localPosition = new Vector3(0,120,0);

		operatePanel.GetComponent<OperatePanelManager>().Init(resumeUser, actionMask, actionCard, mPlayerHandHuaCards);

		SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutOperate));
	}
	/// <summary>
	/// 隐藏操作面板
	/// </summary>
	private void UIHideOperatePanel() {
		// Closes the hu panel as well as the operate panel.
		GameObject operatePanel = GameObject.Find("OperatePanel(Clone)");
		if (operatePanel != null) {
			NGUITools.Destroy(operatePanel);
		}
		
		GameObject HuPanel = GameObject.Find("HuOperatePanel(Clone)");
		if (HuPanel != null) {
			NGUITools.Destroy(HuPanel);
		}
		
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// 显示胡面板
	/// </summary>
	/// <param name="huCardItem">胡牌数据</param>
	/// <param name="huCard">胡牌索引</param>
	private void UIShowHuPanel(CmdHuapaiSBG.CMD_HuCardItem huCardItem,int huCard) {
		GameObject huPanel = Resources.Load ("Prefabs/UI/Game/HuOperatePanel") as GameObject;
		huPanel = NGUITools.AddChild(mUIRoot, huPanel);
		huPanel.transform.localPosition = new Vector3 (0,120,0);

		// mGameStatus is handed to the panel before SetHuData.
		huPanel.GetComponent<HuOperatePanelManager> ().mGameStatus = mGameStatus;
		huPanel.GetComponent<HuOperatePanelManager> ().SetHuData(huCardItem, huCard, mPlayerHandHuaCards);		
		
		SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutOperate));
	}
	/// <summary>
	/// 隐藏胡操作面板
	/// </summary>
	private void UIHideHuPanel() {
		GameObject Hupanel = GameObject.Find("HuOperatePanel(Clone)");
		if (Hupanel != null) {
			NGUITools.Destroy(Hupanel);
			Resources.UnloadUnusedAssets();
		}
	}
	/// <summary>
	/// 显示藏面板
	/// </summary>
	/// <param name="siCangResult">四藏结果</param>
	/// <param name="wuCangResult">五藏结果</param>
	private void UIShowCangPanel(int userAction,int actionCard,CangResult siCangResult,CangResult wuCangResult) {
		GameObject cgPanel = Resources.Load ("Prefabs/UI/Game/CangPanel") as GameObject;
		cgPanel = NGUITools.AddChild (mUIRoot, cgPanel);
		cgPanel.transform.localPosition = new Vector3 (0,120,0);
		// Type 2 is passed in the cang phase and 1 otherwise. The panel also gets the current
		// per-index hand counts, the 异提换 count and the 赖子 values.
		int operateType = mGameStatus == GameRule.GS_MJ_CANG ? 2 : 1;
		cgPanel.GetComponent<CangPanelManager>().SetCangData(siCangResult,wuCangResult,mPlayerHandHuaCards,operateType,GetCardsInex(),mYiTiHuanCount,mLaiziValue);

		int playerLocation = mGameLogic.GetPlayerChair(gameData.meChairID,gameData.meChairID);
		// The countdown's timeout depends on the phase: TimeoutCang in cang, TimeoutOperate in
		// play, and none in any other status. Callers must set mGameStatus before reaching here.
		if (mGameStatus == GameRule.GS_MJ_CANG) {
			SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutCang));
		}else if (mGameStatus == GameRule.GS_MJ_PLAY) {
			SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutOperate));
		}
	}
	/// <summary>
	/// 隐藏藏面板
	/// </summary>
	private void UIHideCangPanel() {
		GameObject cgPanel = GameObject.Find("CangPanel(Clone)");
		if (cgPanel != null) {
			NGUITools.Destroy(cgPanel);
			Resources.UnloadUnusedAssets();
		}
	}
	/// <summary>
	/// 显示结算面板
	/// </summary>
	/// <param name="ge">Game end.</param>
	private void UIShowSettlementPanel(CmdHuapaiSBG.CMD_S_GameEnd ge) {
		// The own countdown here exits the table if the player does not ready in time.
		SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutExitGame));

		GameObject settleMentPanel = Resources.Load ("Prefabs/UI/Game/SettlementPanel") as GameObject;
		settleMentPanel = NGUITools.AddChild (mUIRoot, settleMentPanel);

		byte[] cbCardData = new byte[CmdHuapai.MaxCount];
		// cbCardData holds every chair's hand back to back, MaxCount bytes each. The winner's
		// slice starts at wWinner * MaxCount, so winner 1 reads bytes MaxCount to 2*MaxCount-1.
		// Only that hand's hua counts go to the panel.
		Memory.CopyMemory (ge.cbCardData, ge.wWinner * CmdHuapai.MaxCount, cbCardData, 0, CmdHuapai.MaxCount);
		System.Collections.Generic.Dictionary<int,int> huaCard = mGameLogic.GetHuaCard(cbCardData);

		settleMentPanel.GetComponent<SettlementPanelManager> ().SetGameEndData (ge, huaCard, mPlayers);		
	}
	/// <summary>
	/// 隐藏结算面板
	/// </summary>
	private void UIHideSettlementPanel() {
		GameObject settleMentPanel = GameObject.Find("SettlementPanel(Clone)");
		if (settleMentPanel != null) {
			NGUITools.Destroy(settleMentPanel);
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// 显示顶部倍率
	/// </summary>
	/// <param name="score">Score.</param>
	private void UISetCellScore(int score) {
		mUILabelCellScore.GetComponent<UILabel>().text = score + "倍率";
	}
	/// <summary>
	/// 显示游戏状态
	/// </summary>
	private void UISetGameStart() {
		mUIBtnReady.SetActive(false);
	}
	/// <summary>
	/// 显示游戏结束
	/// </summary>
	private void UISetGameEnd() {

	}
	/// <summary>
	/// 设置碰杠牌
	/// </summary>
	/// <param name="chair">The chair.</param>
	/// <param name="kind">Kind.</param>
	/// <param name="centerCard">Center card.</param>
	/// <param name="huaCard">Hua card.</param>
	private void UISetWarea(int chair,int kind,int centerCard,int huaCard) {
		// Adds or upgrades a meld for any chair. An existing group on that seat is reset in place
		// when it has the same card index, a peng bit in its type, and the new kind has a gang
		// bit; otherwise a new group is added at 0.4 scale.
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		GameObject go = GameObject.Find("PlayerGroup");
		GameObject player = go.transform.FindChild("Player" + playerLocationIndex).gameObject;
		GameObject wareaCardPanel = player.transform.FindChild("WareaCardPanel").gameObject;
		int index = GameLogicHuapai.SwitchToCardIndex(centerCard);
		bool EXpengei = false;
		WareaCardGroupManager wareaCardGroup = null;
		if (wareaCardPanel.transform.childCount > 0) {
			for (int i = 0; i < wareaCardPanel.transform.childCount; i++) {
				wareaCardGroup = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
				if (GameLogicHuapai.SwitchToCardIndex(wareaCardGroup.value) == index && (wareaCardGroup.wareaType & CmdHuapai.WIK_PENG) != 0 && (kind & CmdHuapai.WIK_GANG) != 0) {
					EXpengei = true;
					break;
				}
			}
		}
		if (EXpengei) {
			if(wareaCardGroup != null)
			{
				wareaCardGroup.ResetWarea(kind,centerCard,huaCard);
			}
		}else{
			GameObject wareaCardGroupPrefab = Resources.Load("Prefabs/UI/Game/WareaCardGroup") as GameObject;
			wareaCardGroupPrefab = NGUITools.AddChild(wareaCardPanel,wareaCardGroupPrefab);

			wareaCardGroupPrefab.transform.localScale = new Vector3(0.4f, 0.4f, 1);
			wareaCardGroupPrefab.GetComponent<WareaCardGroupManager>().AddWarea(kind,centerCard,huaCard);
			if (chair == gameData.meChairID) {
				// Only own melds are indexed by card index; these entries let the handlers spot a
				// peng that can be extended. Dictionary.Add throws ArgumentException if the own
				// seat already has a group under the same index.
				mWareaIndex.Add(index,wareaCardGroupPrefab.GetComponent<WareaCardGroupManager>());
			}
		}
		// The grid is repositioned at once so that the new or changed group takes its place in the
		// same frame.
		wareaCardPanel.GetComponent<UIGrid>().repositionNow = true;
		wareaCardPanel.GetComponent<UIGrid>().Reposition();
	}

	private void WaitLoad(uint userid,string path)
	{
		// Reached from EventDownLoadFinish. The user id must still be in playersByUserID, since
		// the indexer throws KeyNotFoundException otherwise; the image goes on the Img node under
		// that seat's head.
		GamePlayer user = DataManager.Instance.GameData.playersByUserID [userid];
		int chair = user.wChairID;
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex);
		Debug.Log("playerLocationIndex = "+playerLocationIndex);
		GameObject goPlayerHead = goPlayer.transform.FindChild("Head").gameObject;
		Transform goPlayerTexture = goPlayerHead.transform.FindChild("HeadImg");
		Transform img = goPlayerTexture.FindChild("Img");
		StartCoroutine(DownLoadManager.Instance.WaitLoad(path,img.gameObject));
	}

	/// <summary>
	/// 指定椅子取消计时器
	/// </summary>
	/// <param name="chair">Chair.</param>
	private void UnsetPlayerTimer(int chair) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		// mUITimers is ordered by seat: seat n uses element n-1, so seat 2 uses mUITimers[1].
		mUITimers [playerLocationIndex - 1].GetComponent<Timer> ().EndInvoke ();
	}
	/// <summary>
	/// 设置指定玩家椅子的计时器
	/// </summary>
	/// <param name="chair">椅子</param>
	/// <param name="time">时间</param>
	/// <param name="func">回调</param>
	private void SetPlayerTimer(int chair,int time,Timer.TimerEndEventHandler func = null) {
		Log.Debug ("设置时钟：" + chair);
        try
        {
	        // The mapping and the timer start are wrapped, so an unmapped chair only logs the
	        // chair and the message.
	        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
	        mUITimers[playerLocationIndex - 1].GetComponent<Timer>().TimerRun(time,func,5,"TipSound",true);
        }
        catch (System.Exception ex)
        {
            Log.Debug("*************SetPlayerTimer: chair=" + chair +"**********************");
            Log.Debug(ex.Message);
        }	
	}
	/// <summary>
	/// 初始化玩家
	/// </summary>
	private void InitPlayer() {
		for(int i = 0;i < 3;i++) {
			UIPlayerFree(i);
		}

		// Broadcast calls EndInvoke on every object in the scene that has it, stopping all
		// countdowns before the seats are redrawn.
		NGUITools.Broadcast("EndInvoke");
		if (gameData.playersByChairID != null) {
			System.Collections.Generic.List<int> chairs = new System.Collections.Generic.List<int>(gameData.playersByChairID.Keys);
			foreach (int key in chairs) {
				UIPlayerSit(key);
				// Each known player is sat first, then given the ready or playing look that their
				// stored status calls for.
				if (gameData.playersByChairID[key].cbUserStatus == (byte)GameRule.UserStatus.US_READY) {
					UIPlayerReady(key);
				}else if (gameData.playersByChairID[key].cbUserStatus== (byte)GameRule.UserStatus.US_PLAYING) {
					UIPlayerPlay(key);
				}
			}
		}
	}
	/// <summary>
	/// 初始化游戏UI
	/// </summary>
	private void InitUI() {
		// Only the free status sets anything here: the ready button is shown and the more-menu is
		// closed.
		switch (mGameStatus) {
		case GameRule.GS_MJ_FREE:
			mUIBtnReady.SetActive(true);
			mUIBtnMoreGroup.SetActive(false);
			break;
		case GameRule.GS_MJ_CANG:
			break;
		case GameRule.GS_MJ_PLAY:
			break;
		}
	}
	/// <summary>
	/// 绑定UI事件
	/// </summary>
	private void BindUIEvent() {
        // Button handlers are assigned, not added, so binding again replaces them instead of
        // stacking them; buttons not wired in the scene are skipped.
        if (mUIBtnMore != null)
        {
            UIEventListener.Get(mUIBtnMore).onClick = EventUIBtnMoreClick;
        }
        if (mUIBtnMoreGroup != null)
        {
            UIEventListener.Get(mUIBtnMoreGroup).onClick = EventUIBtnMoreGroupClick;
        }
        if (mUIBtnReady != null)
        {
            UIEventListener.Get(mUIBtnReady).onClick = EventUIBtnReadyClick;
        }
        if (mUIBtnChangeTable != null)
        {
            UIEventListener.Get(mUIBtnChangeTable).onClick = EventUIBtnChangeTableClick;
        }
        if (mUIBtnChangeTableOnTable != null)
        {
            // Both change-table buttons share one handler.
            UIEventListener.Get(mUIBtnChangeTableOnTable).onClick = EventUIBtnChangeTableClick;
        }

        if (mUIBtnOutCard != null)
        {
            UIEventListener.Get(mUIBtnOutCard).onClick = EventUIBtnOutCardClick;
        }
        if (mUIBtnExit != null)
        {
            UIEventListener.Get(mUIBtnExit).onClick = EventUIBtnExitClick;
        }
        if (mUIBtnTuoGuan != null)
        {
            UIEventListener.Get(mUIBtnTuoGuan).onClick = EventUIBtnTuoGuanClick;
        }
        if (mUIBtnTuoGuanCancel != null)
        {
            UIEventListener.Get(mUIBtnTuoGuanCancel).onClick = EventUIBtnTuoGuanCancelClick;
        }
        if (btnHeadImage1 != null)
        {
            UIEventListener.Get(btnHeadImage1).onClick = EventUIBtnHeadImage1Click;
        }
        if (btnHeadImage2 != null)
        {
            UIEventListener.Get(btnHeadImage2).onClick = EventUIBtnHeadImage2Click;
        }
        if (btnHeadImage3 != null)
        {
            UIEventListener.Get(btnHeadImage3).onClick = EventUIBtnHeadImage3Click;
        }
		EventDispatcher.addNetErrorEventHandler(EventOnNetError);
		EventDispatcher.addDownloadFinishEventHandler(EventDownLoadFinish);
		EventGameDispatcher.addGameEnterGameEventHandler(EventOnGameEnter);		
		EventGameDispatcher.addDragDropCardEndEventHandler(EventOnDragDropCardEnd);
		EventGameDispatcher.addGameSelectCardEventHandler(EventOnGameSelectCard);
		EventGameDispatcher.addGameOperateOverEventHandler (EventOnOperateOver);
		EventGameDispatcher.addGameCangOverEvnetHandler (EventOnCangOver);
		EventGameDispatcher.addGameReadyEventHandler(EventOnGameReady);
		EventGameDispatcher.addGameReturnEventHandler(EventOnGameReturn);
		EventGameDispatcher.addGameCancelHuEventHandler(EventOnCancelHu);
		EventGameDispatcher.addGameUserRightClickOutCardEventHandler(EventOnUserRightClickOutCard);
		EventGameDispatcher.addGameChangeTableEventHandler(EventOnGameChangeTable);

		// User-status events from the game and from the room both arrive at EventOnUserStatus.
		EventDispatcher.addUserStatusEventHandler(EventOnUserStatus);
		EventDispatcher.addRoomUserStatusEventHandler(EventOnUserStatus);
		EventDispatcher.addSceneEventHandler (EventOnScene);
		EventDispatcher.addCMD_GF_Option_EventHandler(EventOnGFOption);
		EventDispatcher.addUserScoreEventHandler(EventOnUserScore);
		EventDispatcher.addUserDetectSocketEventHandler(EventDetectSocket);

		EventGameDispatcher.addGameStartPlayEventHandler(EventOnGameStartPlay);
		EventGameDispatcher.addGameStartCangEventHandler(EventOnGameStartCang);
		EventGameDispatcher.addGameCangResultEventHandler(EventOnGameCangResult);
		EventGameDispatcher.addGameSendCangCardEventHandler(EventOnGameSendCangCard);
		EventGameDispatcher.addGameSendCardEventHandler(EventOnGameSendCard);
		EventGameDispatcher.addGameOperateNotifyEventHandler(EventOnGameOperateNotify);
		EventGameDispatcher.addGameOperateResultEventHandler(EventOnGameOperateResult);
		EventGameDispatcher.addGameOutCardEventHandler(EventOnGameOutCard);
		EventGameDispatcher.addGameEndEventHandler(EventOnGameEnd);
		EventGameDispatcher.addGameTuoGuanEventHandler (EventOnTuoGuan);
		EventDispatcher.addGameBankRuptcyEventHandler (EventOnBankRuptcy);

		EventGameDispatcher.addGameCangInfoEventHandler(EventOnGameCangInfo);

		EventDispatcher.addSendGiftNotifyEventHandler (getGiftCallBackEvent);

		EventDispatcher.addBuglePropertyEventHandler(BuglePropertyCallBack);
	}
	
	private void EventUIBtnExitClick(GameObject go) {
		Global.isExitRoom = true;
		// In the free status, leaving is immediate; otherwise the player confirms first, because
		// the message says leaving a running round costs points.
		if (mGameStatus == GameRule.GS_MJ_FREE) {
			TimeoutExitGame();
			Global.loadSceneName = "Main";
			Application.LoadLevel("Loading");
		}else{
			UIManage.Instance.ShowMessageBox("提示", "正在游戏中，退出将扣分，确定退出吗？",EventAffirmExit);
		}
	}
	
	private void EventAffirmExit(GameObject go) {
		// Sends the raw command pair 201, 200 and gives it three seconds before ExitGame. Invoke
		// finds ExitGame by its name string, so renaming that method breaks this without a compile
		// error.
		SocketManage.Instance.SendCmd(201, 200, true);
		Invoke("ExitGame",3);
	}
	
	private void ExitGame() {
		Global.isExitRoom = true;
		Global.loadSceneName = "Main";
		Application.LoadLevel("Loading");
	}
	
	private void EventUIBtnOutCardClick(GameObject go) {
		// A card is sent only while mCanOutCard is true and one is selected. A card of value 49 is
		// never sent from here, and TimeoutSendCard skips it too.
		if (mCanOutCard && mSelectedCard != null) {
			int sendOutCard = mSelectedCard.GetComponent<ColliderCard>().Value;
			if (sendOutCard == 49) {
				return;
			}
			mUIBtnOutCard.SetActive(false);
			Log.Debug("用户点击出牌按钮：" + sendOutCard);
			CmdOutCard(sendOutCard);
		}
	}
	
	private void EventUIBtnTuoGuanClick(GameObject go) {
		// Turning on 托管 shows the overlay and sends the request at once; the server's TuoGuan
		// packet later decides the overlay again in EventOnTuoGuan.
		mUITuoGuanPanel.SetActive(true);
		CmdTuoGuang(true);
		mUIBtnMoreGroup.SetActive(false);
	}
	
	private void EventUIBtnTuoGuanCancelClick(GameObject go) {
		mUITuoGuanPanel.SetActive(false);
		CmdTuoGuang(false);
	}
	
	//自己的头像
	private void EventUIBtnHeadImage1Click(GameObject go) {
        // Head taps open the prop panel only during play; TargetPosition records the tapped head
        // for the panel.
        if (mGameStatus == GameRule.GS_MJ_PLAY)
        {
		    Global.TargetPosition = go.transform.position;
		    GamePlayer player = gameData.playersByChairID[gameData.meChairID];
		    LoadPrefabs(player);
        }
	}
	
	//上家的头像
	private void EventUIBtnHeadImage2Click(GameObject go) {
        if (mGameStatus == GameRule.GS_MJ_PLAY)
        {
		    Global.TargetPosition = go.transform.position;
		    LoadPrefabs(SUIPlayer);
		    // PlayerTag is set after LoadPrefabs: 0 for the 上家 head, 1 for the 下家 head.
		    Global.PlayerTag = 0;
        }
		
	}
	
	//下家的头像
	private void EventUIBtnHeadImage3Click(GameObject go) {
		if (mGameStatus == GameRule.GS_MJ_PLAY)
        {
		    Global.TargetPosition = go.transform.position;
		    LoadPrefabs(XUIPlayer);
		    Global.PlayerTag = 1;
        }
	}

	/// <summary>
	/// 展示道具交易面板
	/// </summary>
	/// <param name="player">Player.</param>
	private void LoadPrefabs(GamePlayer player){
		GameObject propItem = GameObject.Find("PropItem(Clone)");
		// A panel opens only when no PropItem clone is in the scene.
		if(propItem == null) {
			UIManage.Instance.ShowPanel("Prefabs/UI/CommonProp/CommonPropPrefabs");
			PropManager.Instance.setInfo(player);
		}
	}
	
	private void EventUIBtnMoreClick(GameObject go) {
		mUIBtnMoreGroup.SetActive(true);
	}
	
	private void EventUIBtnMoreGroupClick(GameObject go) {
		mUIBtnMoreGroup.SetActive(false);
	}
	
	private void EventUIBtnReadyClick(GameObject go) {
		EventOnGameReady();
	}
	
	private void EventUIBtnChangeTableClick(GameObject go) {
		// Private rooms refuse. Otherwise a change is allowed only in the free status, while
		// changeTableEanble is true and fewer than 5 changes in a row have been made.
		// EventOnGameEnd resets the counter and the flag, so after 5 changes with no finished
		// round the alert shows.
		if (Global.isTailor) {
			UIManage.Instance.ShowAlert("提示","私人场无法换桌",true,"确定");
			return;
		}
		
		if (mGameStatus == GameRule.GS_MJ_FREE) {
			if (Global.changeTableEanble) {
				if (Global.changeTableCount < 5) {
					Global.changeTableCount++;
					// The flags are set before the coroutine starts so that OnDestroy, run by the
					// scene load, keeps room data and the socket.
					Global.isChangeTable = true;
					Global.changeTableEanble = false;
					StartCoroutine(ChangeTable());
				}else{
					UIManage.Instance.ShowAlert("提示","已连续换桌5次，请完成一盘后再换桌",true,"确定");
				}
			}
		}else{
			UIManage.Instance.ShowAlert("提示","游戏中无法换桌",true,"确定");
		}
	}
	
	private IEnumerator ChangeTable() {
		// Stands up, waits one second, sends the sit request, then reloads into Main through the
		// Loading scene.
		CmdStandup();
		yield return new WaitForSeconds(1);
		SendUtilsPlatform.SendSitRequest();
		Global.loadSceneName = "Main";
		Application.LoadLevel("Loading");
	}
	
	private void EventOnDragDropCardEnd(GameObject src,GameObject dst) {
		UIArrangeCardGroup(src,false);
		UIArrangeCardGroup(dst,false);
	}
	
	private void EventOnGameSelectCard(GameObject go) {
		SelectedCard = go;
	}
	
	private void EventOnOperateOver(int opCode,int opCard) {
		// An opCode of 0 means the player passed, so the prompt returns to waiting; the own
		// countdown stops for any code.
		if (opCode == 0) {
			UserWait = true;
		}
		CancelTimer (gameData.meChairID);
	}
	
	private void EventOnCangOver(int opCode,int opCard) {
		CancelTimer (gameData.meChairID);
	}
	
	private void EventOnGameEnter() {
		// Ignored after a game end until GameReset clears mIsGameOver, so a late enter event does
		// not wipe the settlement.
		if (!mIsGameOver) {
			EnterGame();
		}
	}

	public void EventOnGameChangeTable() {
		// The null button is harmless because the click handler never reads it.
		EventUIBtnChangeTableClick (null);
	}
	
	private void EventOnGameReady() {
		// Ready is sent first; then the table is reset to the free status, the own exit countdown
		// is stopped and the stored names are dropped. SetPlayers refills the names when the next
		// round starts.
		CmdReady();
		mGameStatus = GameRule.GS_MJ_FREE;
		GameReset();
		UnsetPlayerTimer(gameData.meChairID);
        mPlayers.Clear();
	}
	
	private void EventOnGameReturn() {
		TimeoutExitGame();
	}

	/// <summary>
	/// Builds the hand objects for a deal and spreads them over the CardGroup objects. Cards are
	/// sorted by byte value and zero bytes are skipped. Each card is created under CardGroup1,
	/// added to mPlayerHandCards and bucketed by its card index. Cards whose index equals mTimeout
	/// (22) raise mLaiZiCount. The buckets are then split into display groups in three passes.
	/// </summary>
	private void ActionDeal(byte[] cards) {
		System.Array.Sort (cards);

		System.Collections.Generic.Dictionary<int,System.Collections.ArrayList> group = new System.Collections.Generic.Dictionary<int, System.Collections.ArrayList>();
		for(int i = 0;i < cards.Length;i++) {
			if (cards[i] == 0) {
				continue;
			}
			if (GameLogicHuapai.SwitchToCardIndex(cards[i]) == mTimeout) {
				mLaiZiCount ++ ;
			}
			GameObject prefab = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
			prefab = NGUITools.AddChild(GameObject.Find("CardGroup1"),prefab);

			ColliderCard card = prefab.GetComponent<ColliderCard>();

			card.Value = cards[i];		
			mPlayerHandCards.Add(prefab);

			if (group.ContainsKey(card.Index)) {
				group[card.Index].Add(prefab);
			}else{
				group.Add(card.Index,new System.Collections.ArrayList(){prefab});
			}
		}
		
		//按牌的个数排序
		System.Collections.Generic.Dictionary<int,System.Collections.ArrayList> divide = new System.Collections.Generic.Dictionary<int, System.Collections.ArrayList>();
		int num = 0;
		System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(group.Keys);
		
		//-------刻子
		foreach (int key in keys) {
			// First pass: every index holding 3 or more cards becomes its own display group, in
			// dictionary key order.
			if (group[key].Count >= 3) {
				divide.Add(num,group[key]);
				num++;
				group.Remove(key);
			}
		}	

		//-------搭子
		int[,] dazi = new int[6,3]{{12,13,14},
			{18,19,20},
			{10,11,0},
			{2,16,17},
			{7,8,21},
			{6,9,15}
		};
		// Second pass: each row of the dazi table is a triple of indices, and when all three are
		// present in what remains, they become one display group. Each present index holds at
		// least one card, so a fully present triple always meets the 3-card check.
		for (int i = 0; i < dazi.GetLength(0); i++ ) {
			if (group.ContainsKey(dazi[i,0]) && group.ContainsKey(dazi[i,1]) && group.ContainsKey(dazi[i,2])) {
				int daziNum = group[dazi[i,0]].Count + group[dazi[i,1]].Count + group[dazi[i,2]].Count;
				if (daziNum >= 3) {
					// The stored list is the first index's own ArrayList, so the AddRange calls
					// that follow extend the group already placed in divide.
					divide.Add(num,group[dazi[i,0]]);
					group[dazi[i,0]].AddRange(group[dazi[i,1]]);
					group[dazi[i,0]].AddRange(group[dazi[i,2]]);
					num++;
					group.Remove(dazi[i,0]);
					group.Remove(dazi[i,1]);
					group.Remove(dazi[i,2]);
				}
			}
		}
		keys = new System.Collections.Generic.List<int>(group.Keys);
		int divideNum = 0;
		// Third pass: the leftovers fill consecutive groups, and a new group starts once the
		// running count passes 5. Leftover indices with 2, 2, 2 and 1 cards put the first three (6
		// cards) in one group and the last card in the next.
		foreach (int key in keys) {
			if (divide.ContainsKey(num)) {
				divide[num].AddRange(group[key]);
			}else{
				divide.Add(num,group[key]);
			}
			divideNum += group[key].Count;
			if (divideNum > 5) {
				num ++;
				divideNum = 0;
			}
		}
		
		//-------重新整理
		keys = new System.Collections.Generic.List<int>(divide.Keys);
		foreach (int key in keys) {
			// Display group k goes into CardGroup(k+1); MarkParentAsChanged lets NGUI refresh each
			// moved widget.
			string cardGroupName = "CardGroup" + (key + 1);
			GameObject cardGroup = GameObject.Find(cardGroupName);
			foreach(GameObject item in divide[key])
			{
				if (item != null) {
					item.transform.parent = cardGroup.transform;
					NGUITools.MarkParentAsChanged(item);
				}
			}
		}

		divide = null;
		group = null;
		UIArrangeAllCardGroup();

		PlayTableSound("send_card");
	}

    //网络出错
    private void EventOnNetError(SocketEvent netError)
    {
		// Confirming the alert runs SocketManage's OnDeath.
		UIManage.Instance.ShowAlert(string.Empty,"网络连接已断开，请重新进入",true,"确定",SocketManage.Instance.OnDeath);
    }
	
	public void EventOnUserStatus(CMD_GR_UserStatus userStatus) {
		// A local gameData is read from DataManager here and shadows the cached field.
		GameData gameData = DataManager.Instance.GameData;
		
		if (gameData.playersByChairID.ContainsKey((int)userStatus.dwUserID)) {
			GamePlayer p = gameData.playersByChairID[(int)userStatus.dwUserID];
			// A player found on another table ends handling here.
			if (p.wTableID != gameData.meTableID) {
				return;
			}
		}
		
		switch (userStatus.cbUserStatus) {
		case (byte)GameRule.UserStatus.US_NULL:
		case (byte)GameRule.UserStatus.US_FREE:
            // A free status that arrives while the own game score is below EnterLimitScore is
            // dropped without changing the seat.
            if (userStatus.cbUserStatus == (byte)GameRule.UserStatus.US_FREE && DataManager.Instance.UserData.gameScore < Global.EnterLimitScore)
            {
                return;
            }
            else if (gameData.playersByUserID.ContainsKey(userStatus.dwUserID))
            {
                GamePlayer removePlayer = gameData.playersByUserID[userStatus.dwUserID];
                if (removePlayer != null)
                {
                    UIPlayerFree(removePlayer.wChairID);
                    gameData.RemovePlayer(userStatus.dwUserID);
                }

                // When the removed user is the own user with no chair and no table change is under
                // way, the scene jumps straight to Main.
                if (!Global.isChangeTable && userStatus.wChairID == GameRule.INVALID_CHAIR && userStatus.dwUserID == DataManager.Instance.UserData.userID)
                {
                    Application.LoadLevel("Main");
                }
            }
			break;
		case (byte)GameRule.UserStatus.US_OFFLINE:
			if (userStatus.wTableID == gameData.meTableID && userStatus.wChairID != gameData.meChairID) {
				
				UIPlayerOffline(userStatus.wChairID);
			}
			break;
		case (byte)GameRule.UserStatus.US_PLAYING:
			if (userStatus.wTableID == gameData.meTableID) {
				UIPlayerPlay(userStatus.wChairID);
			}
			break;
		case (byte)GameRule.UserStatus.US_READY:
			if (userStatus.wTableID == gameData.meTableID) {
				UIPlayerReady(userStatus.wChairID);
			}
			break;
		case (byte)GameRule.UserStatus.US_SIT:
			if (userStatus.wTableID == gameData.meTableID) {
				// A sitting player is copied from room data into game data before the seat is
				// drawn, so UIPlayerSit finds them by chair.
				gameData.AddPlayer(DataManager.Instance.RoomData.GetPlayer(userStatus.dwUserID).Clone());
                UIPlayerSit(userStatus.wChairID);
            }
            break;
        case (byte)GameRule.UserStatus.US_LOOKON:
            break;
        }
	}

    private void EventDownLoadFinish(uint userid, string path)
    {
        Debug.Log("加载头像 ：userid = " + userid + "   path : " + path);
        WaitLoad(userid, path);
    }
    /// <summary>
    /// 场景信息包事件
    /// </summary>
    /// <param name="data"></param>
	private void EventOnScene(byte[] data) {
		// The packet layout is chosen by mGameStatus, which EventOnGFOption sets from the frame
		// option packet; without that packet, the current status or the default free status
		// decides the parse. Each branch pads or trims the bytes to the struct's Size before Init.
		switch (mGameStatus) {
		case GameRule.GS_MJ_FREE:
			data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_StatusFree.Size);
			CmdHuapaiSBG.CMD_S_StatusFree sf = new CmdHuapaiSBG.CMD_S_StatusFree ();
			sf.Init (data);
			BankerUser = sf.wBankerUser;
			mGameStatus = GameRule.GS_MJ_FREE;
			mGameStart = false;
			UISetCellScore((int)sf.lCellScore);
			break;
		case GameRule.GS_MJ_CANG:
			// Resumes a cang-phase round. The status is set before EnterGame, so EnterGame skips
			// the sit info and wipes the table; the saved hand, counts, banker and cang indices
			// are then rebuilt from the packet.
			mGameStatus = GameRule.GS_MJ_CANG;
			mGameStart = false;
			mUIBtnChangeTableOnTable.SetActive(false);
			// Asks for the per-chair cang counts; the reply arrives in EventOnGameCangInfo.
			CmdCangInfo();
			data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_StatusCang.Size);
			CmdHuapaiSBG.CMD_S_StatusCang sc = new CmdHuapaiSBG.CMD_S_StatusCang ();
			sc.Init (data);
			
			EnterGame ();

			SetPlayers ();
			mUIBtnReady.SetActive(false);
			UISetCellScore((int)sc.lCellScore);
			// CardCount is written after the status is set, so the remaining-card label updates.
			CardCount = sc.cbLeftCardCount;
			BankerUser = sc.wBankerUser;
			mCanOutCard = false;
			// Every seat's countdown is stopped before the resumed state starts any new one.
			foreach (GameObject timer in mUITimers) {
				NGUITools.Broadcast("EndInvoke",timer);
			}
			ActionDeal(sc.cbCardData);
			mPlayerHandHuaCards = mGameLogic.GetHuaCard(sc.cbCardData);

			for (int i = 1; i < sc.cbLReplace.Length; i ++) {
				mLaiziValue[i] = sc.cbLReplace[i];
			}
			
			// Zero entries and indices already listed are skipped, so each list holds an index
			// once.
			foreach(int si in sc.bSiCangIndex) {
				if (si != 0 && !mSiCangIndex.Contains(si)) {
					mSiCangIndex.Add(si);
				}
			}
			foreach (int wi in sc.bWuCangIndex) {
				if (wi != 0 && !mWuCangIndex.Contains(wi)) {
					mWuCangIndex.Add(wi);
				}
			}
			
			if (System.Convert.ToBoolean(sc.bTuoGuan[gameData.meChairID])) {
				mUITuoGuanPanel.SetActive(true);
			}
			// Only the first acting player gets a panel, and 胡 takes precedence over a cang
			// choice; everyone else sees the wait tip.
			if (sc.wFirstCurrentUser == gameData.meChairID) {
				if ((sc.cbFirstCurrentAction & CmdHuapai.WIK_HU) != 0) {
					UIShowHuPanel(sc.HuCardItem,0);
				}else if ((sc.cbFirstCurrentAction & CmdHuapai.WIK_SICANG) != 0 || (sc.cbFirstCurrentAction & CmdHuapai.WIK_WUCANG) != 0) {
					CangOperate(sc.cbFirstCurrentAction, 0);
				}
			}else{
				mUIWaitTips.SetActive(true);
				UserWait = true;
				mCanOutCard = false;
			}
			break;
		case GameRule.GS_MJ_PLAY:
			mGameStatus = GameRule.GS_MJ_PLAY;
			mGameStart = true;
			mUIBtnChangeTableOnTable.SetActive(false);
			CmdCangInfo();
			data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_StatusPlay.Size);
			CmdHuapaiSBG.CMD_S_StatusPlay sp = new CmdHuapaiSBG.CMD_S_StatusPlay ();
			sp.Init (data);
			
			EnterGame ();

			SetPlayers ();
			mUIBtnReady.SetActive(false);
			UISetCellScore((int)sp.lCellScore);
			CardCount = sp.cbLeftCardCount;
			BankerUser = sp.wBankerUser;
			mCanOutCard = false;
			foreach (GameObject timer in mUITimers) {
				NGUITools.Broadcast("EndInvoke",timer);
			}
			ActionDeal(sp.cbCardData);
			mPlayerHandHuaCards = mGameLogic.GetHuaCard(sp.cbCardData);

			foreach(int si in sp.bSiCangIndex) {
				if (si != 0 && !mSiCangIndex.Contains(si)) {
					mSiCangIndex.Add(si);
				}
			}
			foreach (int wi in sp.bWuCangIndex) {
				if (wi != 0 && !mWuCangIndex.Contains(wi)) {
					mWuCangIndex.Add(wi);
				}
			}
			
			// A card still on the table is replayed as the current out card.
			if (sp.cbOutCardData != 0) {
				AnimOutCard(sp.wOutCardUser,sp.cbOutCardData);
			}
			
			// cbDiscardCard holds three blocks of 34, one per chair. The loop takes slot i from
			// each block in turn, so i = 5 reads 5, 39 and 73, which interleaves all chairs into
			// the one discard area.
			for (int i = 0; i < 34; i++) {
				int index = 34 * 0 + i;
				if (sp.cbDiscardCard [index] != 0) {
					mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(sp.cbDiscardCard[index]);
				}
				index = 34 * 1 + i;
				if (sp.cbDiscardCard [index] != 0) {
					mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(sp.cbDiscardCard[index]);
				}
				index = 34 * 2 + i;
				if (sp.cbDiscardCard [index] != 0) {
					mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(sp.cbDiscardCard[index]);
				}
			}
			
			// WeaveItemArray holds eight melds per chair, with chair c slot i at 8c+i, so chair 2
			// slot 3 is entry 19. An entry with a zero center card or a zero kind is empty.
			for (int i = 0; i < 8; i++) {
				CmdHuapaiSBG.CMD_WeaveItem tmpWeaveItem;
				int index = 8 * 0 + i;
				tmpWeaveItem = sp.WeaveItemArray[index];
				if(tmpWeaveItem.cbCenterCard != 0 && tmpWeaveItem.cbWeaveKind != 0){
					UISetWarea(0,tmpWeaveItem.cbWeaveKind,tmpWeaveItem.cbCenterCard,tmpWeaveItem.cbHuaCardCount);
				}
				index = 8 * 1 + i;
				tmpWeaveItem = sp.WeaveItemArray[index];
				if(tmpWeaveItem.cbCenterCard != 0 && tmpWeaveItem.cbWeaveKind != 0){
					UISetWarea(1,tmpWeaveItem.cbWeaveKind,tmpWeaveItem.cbCenterCard,tmpWeaveItem.cbHuaCardCount);
				}
				index = 8 * 2 + i;
				tmpWeaveItem = sp.WeaveItemArray[index];
				if(tmpWeaveItem.cbCenterCard != 0 && tmpWeaveItem.cbWeaveKind != 0){
					UISetWarea(2,tmpWeaveItem.cbWeaveKind,tmpWeaveItem.cbCenterCard,tmpWeaveItem.cbHuaCardCount);
				}
			}
			
			if (System.Convert.ToBoolean(sp.bTuoGuan[gameData.meChairID])) {
				mUITuoGuanPanel.SetActive(true);
			}
			
			// On the own turn, an empty action mask means a plain discard with the auto-discard
			// countdown. A 胡 option clears the 胡 bit from mActionMask before the hu panel shows,
			// so any remaining 对, 招 or 开放 bits stay stored for EventOnCancelHu. For a mask of
			// HU|DUI, cancelling the hu panel then opens the operate panel with DUI.
			if (sp.wCurrentUser == gameData.meChairID) {
				mActionMask = sp.cbActionMask;
				if (sp.cbActionMask == GameRule.WIK_NULL) {
					mUIWaitTips.SetActive(true);
					UserWait = false;
					mCanOutCard = true;
					mActionMask = 0;
					mActionCard = 0;
					SetPlayerTimer(sp.wCurrentUser,mTimeout,new Timer.TimerEndEventHandler(TimeoutSendCard));
				}else if ((sp.cbActionMask & CmdHuapai.WIK_HU) != 0) {
					mActionMask = mActionMask & ~CmdHuapai.WIK_HU;
					UIShowHuPanel(sp.HuCardItem,sp.cbActionCard);
				}else if ((sp.cbActionMask & CmdHuapai.WIK_SICANG) != 0 || (sp.cbActionMask & CmdHuapai.WIK_WUCANG) != 0) {
					// Cang and the other actions are handled at once, so the stored mask is
					// cleared.
					CangOperate(sp.cbActionMask, sp.cbActionCard);
					mActionMask = 0;
				}else if ((sp.cbActionMask & CmdHuapai.WIK_DUI) != 0 || (sp.cbActionMask & CmdHuapai.WIK_ZHAO) != 0 || (sp.cbActionMask & CmdHuapai.WIK_KAIFANG) != 0) {
					UIShowOperatePanel(sp.wOutCardUser,sp.cbActionMask,sp.cbActionCard);
					mActionMask = 0;
				}
			}else{
				mUIWaitTips.SetActive(true);
				UserWait = true;
				mCanOutCard = false;
			}			
			break;
		}		
	}
	
	private void EventOnGFOption(CMD_GF_Option option) {
		// Stores the status that the next scene packet will be parsed with.
		mGameStatus = option.bGameStatus;
		mAllowLookon = option.bAllowLookon;
	}
	
	private void EventDetectSocket()
	{	
		Debug.Log("收到心跳消息退出");
		// A detect-socket event leaves the table through TimeoutExitGame.
		TimeoutExitGame();
	}

	private void EventOnUserScore(byte[] data) {
		data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
		CMD_GR_UserScore score = new CMD_GR_UserScore();
		score.Init(data);
		Log.Debug("游戏分数：" + score.UserScore.lScore);
		// Only the own score is shown. Each lookup on the way to the Money label is checked, so a
		// missing node just skips the update.
		if (score.dwUserID == DataManager.Instance.UserData.userID) {
			int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID,gameData.meChairID);
			GameObject goPlayer = GameObject.Find("Player" + playerLocationIndex);
			if (goPlayer != null) {
				Transform headTra = goPlayer.transform.FindChild("Head");
				if (headTra != null) {
					Transform moneyLabel = headTra.FindChild("Money");
					if (moneyLabel != null) {
						moneyLabel.gameObject.GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(score.UserScore.lScore);
					}
				}
			}
		}
	}

	private void EventOnBankRuptcy(CMD_GP_LowPro_Info BankerEvent)
	{
		GameObject bankRuptcyPrefab = Resources.Load ("Prefabs/UI/BankRuptcy") as GameObject;		     	
		// The bankruptcy panel hangs under the node named UI Root, not under mUIRoot.
		bankRuptcyPrefab = NGUITools.AddChild(GameObject.Find("UI Root"), bankRuptcyPrefab);
		bankRuptcyPrefab.GetComponent<BankRuptcy>().SetLowPInfo (BankerEvent.lGold,BankerEvent.ITime,GameType.SDRSBG);
	}
	
	private void EventOnGameOutCard(byte[] data) {
		data = CmdStruct.PolishingStruct (data,CmdHuapaiSBG.CMD_S_OutCard.Size);
		CmdHuapaiSBG.CMD_S_OutCard outCard = new CmdHuapaiSBG.CMD_S_OutCard ();
		outCard.Init (data);
		// For the own discard the turn ends: discarding stops, the wait prompt returns and the
		// action state is cleared.
		if (outCard.wOutCardUser == gameData.meChairID) {
			mCanOutCard = false;
			UserWait = true;
			mActionCard = 0;
			mActionMask = 0;
			
			GameObject goCard = null;
			// The selected card is used when its value matches. Otherwise the first child with
			// that value is taken, scanning CardGroup8 down to CardGroup1. When no object matches,
			// the hand and the hua counts stay unchanged.
			if (mSelectedCard != null && mSelectedCard.GetComponent<ColliderCard>().Value == outCard.cbOutCardData) {
				goCard = mSelectedCard;
			}
			if(goCard != null){
				mSelectedCard = null;
			}else{
				int index = outCard.cbOutCardData;
				for(int cardGroupNum = 8;cardGroupNum >= 1;cardGroupNum--)
				{
					GameObject cardGroup = GameObject.Find("CardGroup" + cardGroupNum);
					if(cardGroup != null)
					{
						for(int cardNum = 0;cardNum < cardGroup.transform.childCount;cardNum ++)
						{
							Transform card = cardGroup.transform.GetChild(cardNum);
							if (card != null && card.gameObject.GetComponent<ColliderCard>().Value == index)
							{
								goCard = card.gameObject;
								break;
							}
						}
						if(goCard != null)
						{
							break;
						}
					}
				}
			}
			if (goCard != null) {
				mPlayerHandCards.Remove(goCard);
				UIMyselfOutCard(goCard,gameData.meChairID);
				RemovePlayerHandHuaCard(outCard.cbOutCardData);
			}
			
			int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID,gameData.meChairID);
			// Stops the own countdown through that seat's timer object.
			NGUITools.Broadcast("EndInvoke",mUITimers[playerLocationIndex - 1]);
			
		} else {
			UnsetPlayerTimer(outCard.wOutCardUser);
		}		
		
		// Every discard, own or not, is animated and voiced with the discarding chair's gender.
		AnimOutCard (outCard.wOutCardUser,outCard.cbOutCardData);
		PlayCardSound (GameLogicHuapai.SwitchToCardIndex(outCard.cbOutCardData), outCard.wOutCardUser);
	}
	
	private void EventOnTuoGuan(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_TUO_GUAN.Size);
		CmdHuapaiSBG.CMD_S_TUO_GUAN tuoGuan = new CmdHuapaiSBG.CMD_S_TUO_GUAN ();
		tuoGuan.Init (data);
		// The overlay shows only for a packet naming the own chair; a packet for any other chair
		// hides it.
		if (tuoGuan.wChairID == gameData.meChairID) {
			mUITuoGuanPanel.SetActive(true);
		}else{
			mUITuoGuanPanel.SetActive(false);
		}
	}
	
	private void EventOnGameEnd(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_GameEnd.Size);
		CmdHuapaiSBG.CMD_S_GameEnd GameEnd = new CmdHuapaiSBG.CMD_S_GameEnd ();
		GameEnd.Init (data);
		
		// Open choice panels close first, the change-table limit resets, and mIsGameOver blocks
		// EventOnGameEnter until the next reset.
		UIHideCangPanel();
		UIHideOperatePanel();
		mUITuoGuanPanel.SetActive(false);

		Global.changeTableCount = 0;
		Global.changeTableEanble = true;
		mIsGameOver = true;
		if (!Global.isTailor && Global.serverType != Global.SERVER_TYPE_CAILIAO && Global.serverType != Global.SERVER_TYPE_CAILIAO_1000) {
			mUIBtnChangeTableOnTable.SetActive(true);
		}
		
		// The status is free before the settlement panel appears, so UISetSurplusCardTips no
		// longer writes the label.
		mGameStatus = GameRule.GS_MJ_FREE;

		UIShowSettlementPanel(GameEnd);

		// No result sound plays when the round ended by a quit. An INVALID_CHAIR winner plays
		// huangpai, a winner who is also the providing user plays zimo, and any other winner plays
		// hu. The voice uses the own chair's gender.
		if(!GameEnd.bIsQuit) {
			if(GameEnd.wWinner == GameRule.INVALID_CHAIR)
			{
				PlayTablePlayerSound("huangpai",gameData.meChairID);
			}else if(GameEnd.wWinner == GameEnd.wProvideUser)
			{
				PlayTablePlayerSound("zimo",gameData.meChairID);
			}else{
				PlayTablePlayerSound("hu",gameData.meChairID);
			}
		}
		
		System.Collections.Generic.List<int> chairs = new System.Collections.Generic.List<int>(DataManager.Instance.GameData.playersByChairID.Keys);
		// Other chairs get a plain countdown; the own countdown was already set by
		// UIShowSettlementPanel.
		foreach (int chair in chairs) {
			if (chair == gameData.meChairID) {
				continue;
			}
			SetPlayerTimer(chair, mTimeout, null);
		}

		mUILabelTopTips.text = "请点准备";
	}
	
	private void EventOnGameOperateResult(byte[] data) {
		data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_OperateResult.Size);
		CmdHuapaiSBG.CMD_S_OperateResult OperateResult = new CmdHuapaiSBG.CMD_S_OperateResult ();
		OperateResult.Init (data);

		// Any open panel closes, since the server has settled the action, and fresh cang counts
		// are requested.
		UIHideOperatePanel();
		UIHideCangPanel();		
		CmdCangInfo ();

		bool isAddGang = false;
		if (OperateResult.wOperateUser == gameData.meChairID) {
			int cardIndex = GameLogicHuapai.SwitchToCardIndex(OperateResult.cbOperateCard);
			
			//添加四藏索引
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0) {
				mSiCangIndex.Add(cardIndex);
			}
			
			//添加五藏索引
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
				//添加之前判断是否碰牌过
				System.Collections.Generic.Dictionary<int,int> dic = GetCardsInex ();
				// Exactly one hand card of the index plus an own peng meld on it means the fifth
				// card joins the peng. That card leaves the hand, the meld is upgraded and
				// isAddGang picks the sound. A count of one without such a peng records nothing.
				// With any other count, the index becomes a 五藏 and, if it was a 四藏, leaves
				// mSiCangIndex.
				if (dic.ContainsKey (cardIndex) && dic [cardIndex] == 1) {
					if (mWareaIndex.ContainsKey(cardIndex) && mWareaIndex[cardIndex].wareaType == CmdHuapai.WIK_PENG) {
						RemovePlayerHandCard(OperateResult.cbOperateCard,1,0);
						UISetWarea(gameData.meChairID,OperateResult.cbOperateCode,OperateResult.cbOperateCard,0);
						isAddGang = true;
					}
				}else{
					mWuCangIndex.Add(cardIndex);		
					if (mSiCangIndex.Contains(cardIndex)) {
						mSiCangIndex.Remove(cardIndex);
					}
				}
			}
			
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0 || (OperateResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
				// Cang cards are gathered into one group so the set shows together.
				UIArrangeCangCards(OperateResult.cbOperateCard);				
			}
			//处理对牌
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_DUI) != 0) {
				// 对, 招 and 开放 take 2, 3 and 4 hand cards of the operated index; the discard they
				// claim is cleared from the table and the meld is drawn further down.
				RemovePlayerHandCard(OperateResult.cbOperateCard, 2, 0);
			}			
			//处理招牌
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0) {
				RemovePlayerHandCard(OperateResult.cbOperateCard, 3, 0);
			}			
			//处理开牌
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0) {
				RemovePlayerHandCard(OperateResult.cbOperateCard, 4, 0);
			}			
			if ((OperateResult.cbOperateCode & CmdHuapai.WIK_HU) != 0) {
				
			}
			
			// Any nonzero own action makes it the own turn to discard, with the auto-discard
			// countdown.
			if (OperateResult.wOperateUser == gameData.meChairID && OperateResult.cbOperateCode != 0) {
				UserWait = false;
				mCanOutCard = true;
				SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutSendCard)); 
			}
		}else{
			if (OperateResult.cbOperateCode != 0) {
				// Another player's action starts their countdown, with no callback.
				SetPlayerTimer(OperateResult.wOperateUser,mTimeout);
			}
		}
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_DUI) != 0 || (OperateResult.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0 || (OperateResult.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0) {
			//清理上一玩家出牌
			GameObject cor = GameObject.Find("CurrentOutCard");
			if (cor != null) {
				NGUITools.Destroy(cor);
			}

			if (mUIOutCardLocation.transform.childCount > 0) {
				while (mUIOutCardLocation.transform.childCount > 0) {
					NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
				}
				
				Resources.UnloadUnusedAssets();
			}
			UISetWarea(OperateResult.wOperateUser,OperateResult.cbOperateCode,OperateResult.cbOperateCard,OperateResult.cbHuaCardCount);
			
		}
		//相公的状态要在前面设置
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0 && OperateResult.wOperateUser != gameData.meChairID) {
			// Another player's 五藏 counts as an added gang only when their seat has a peng meld of
			// the same index; in that case the meld is upgraded too.
			int chairID = mGameLogic.GetPlayerChair(gameData.meChairID,OperateResult.wOperateUser);
			
			GameObject go = GameObject.Find("PlayerGroup");
			GameObject goPlayer = go.transform.FindChild("Player" + chairID).gameObject;
			GameObject wareaCardPanel = goPlayer.transform.FindChild("WareaCardPanel").gameObject;
			int index = GameLogicHuapai.SwitchToCardIndex(OperateResult.cbOperateCard);
			if (wareaCardPanel.transform.childCount > 0) {
				for (int i = 0; i < wareaCardPanel.transform.childCount; i++) {
					WareaCardGroupManager wareaCardGroup = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager> ();
					if ((wareaCardGroup.wareaType & CmdHuapai.WIK_PENG) == 0) {
						continue;
					}
					if (GameLogicHuapai.SwitchToCardIndex(wareaCardGroup.value) != index) {
						continue;
					}
					isAddGang = true;
					UISetWarea (OperateResult.wOperateUser, OperateResult.cbOperateCode, OperateResult.cbOperateCard, OperateResult.cbHuaCardCount);
					break;
				}
			}
		}
		
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_DUI) != 0) {
			PlayTablePlayerSound("dui",OperateResult.wOperateUser);
			UIShowOperateEffect(OperateResult.wOperateUser,CmdHuapai.WIK_DUI);
		}
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0) {
			PlayTablePlayerSound("zhao",OperateResult.wOperateUser);
			UIShowOperateEffect(OperateResult.wOperateUser,CmdHuapai.WIK_ZHAO);
		}
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0) {
			PlayTablePlayerSound("kaifan",OperateResult.wOperateUser);
			UIShowOperateEffect(OperateResult.wOperateUser,CmdHuapai.WIK_KAIFANG);
		}
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0) {
			PlayTablePlayerSound("tong",OperateResult.wOperateUser);
			UIShowOperateEffect(OperateResult.wOperateUser,CmdHuapai.WIK_SICANG);
		}
		if ((OperateResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
			if (isAddGang) {
				PlayTablePlayerSound("ganta",OperateResult.wOperateUser);
				// An added gang uses effect code 288 instead of the 五藏 effect.
				UIShowOperateEffect(OperateResult.wOperateUser,288);
			}else{
				PlayTablePlayerSound("zhaitong",OperateResult.wOperateUser);
				UIShowOperateEffect(OperateResult.wOperateUser,CmdHuapai.WIK_WUCANG);
			}
		}
	}
	
	private void EventOnGameOperateNotify(byte[] data) {
		data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_OperateNotify.Size);
		CmdHuapaiSBG.CMD_S_OperateNotify OperateNotify = new CmdHuapaiSBG.CMD_S_OperateNotify ();
		OperateNotify.Init (data);
		
		int cardIndex = mGameLogic.SwitchToCardIndex(OperateNotify.cbActionCard);
		// A zero action mask is ignored. Otherwise the mask and card are stored, the matching
		// panel opens, and discarding stays blocked until the action resolves.
		if (OperateNotify.cbActionMask != 0) {
			mActionMask = OperateNotify.cbActionMask;
			mActionCard = OperateNotify.cbActionCard;
			if ((OperateNotify.cbActionMask & CmdHuapai.WIK_HU) != 0) {
				// The 胡 bit is dropped from the stored mask before the hu panel opens, which
				// leaves the other offered actions for EventOnCancelHu.
				mActionMask = mActionMask & ~CmdHuapai.WIK_HU;
				UIShowHuPanel(OperateNotify.HuCardItem,mActionCard);
			}else if ((mActionMask & CmdHuapai.WIK_SICANG) != 0 || (mActionMask & CmdHuapai.WIK_WUCANG) != 0) {
				// A 五藏 on an index where the own side has a peng meld is offered through the
				// operate panel as adding to the peng; every other cang goes through CangOperate.
				if ((mActionMask & CmdHuapai.WIK_WUCANG) != 0 && mWareaIndex.ContainsKey(cardIndex) && mWareaIndex[cardIndex].wareaType == CmdHuapai.WIK_PENG) {
					UIShowOperatePanel(OperateNotify.wResumeUser, OperateNotify.cbActionMask,OperateNotify.cbActionCard);
				}else{
					CangOperate(mActionMask, mActionCard);
				}
				mActionMask = 0;
				mActionCard = 0;
			}else if ((mActionMask & CmdHuapai.WIK_DUI) != 0 || (mActionMask & CmdHuapai.WIK_ZHAO) != 0 || (mActionMask & CmdHuapai.WIK_KAIFANG) != 0) {
				UIShowOperatePanel(OperateNotify.wResumeUser, OperateNotify.cbActionMask,OperateNotify.cbActionCard);
				mActionMask = 0;
				mActionCard = 0;
			}
			mCanOutCard = false;
		}
	}
	
	private void EventOnUserRightClickOutCard(int value) {
		Log.Debug("右键出牌：" + value);
		// Right-click sends the value directly, without the mCanOutCard and value-49 checks that
		// the out-card button applies.
		CmdOutCard(value);
	}
	
	private void EventOnCancelHu() {
		// Relies on the 胡 bit having been removed from mActionMask earlier. With nothing left, a
		// pass (code 0) is sent; otherwise the remaining 对/招/开放 or cang choice is offered again.
		if (mActionMask == GameRule.WIK_NULL) {
			CmdHuapaiSBG.CMD_C_OperateCard OperateCard = new CmdHuapaiSBG.CMD_C_OperateCard ();
			OperateCard.cbOperateCode = 0;
			OperateCard.cbOperateCard = 0;
			SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubOperateCard, OperateCard.ToArray(), true);
		}else if((mActionMask & CmdHuapai.WIK_DUI) != 0 || (mActionMask & CmdHuapai.WIK_ZHAO) != 0 || (mActionMask & CmdHuapai.WIK_KAIFANG) != 0) {
			UIShowOperatePanel(0,mActionMask,mActionCard);
		}else if((mActionMask & CmdHuapai.WIK_SICANG) != 0 || (mActionMask & CmdHuapai.WIK_WUCANG) != 0) {
			CangOperate(mActionMask,0);			
		}
	}
	
	private void getGiftCallBackEvent(CMD_GF_GiftNotify giftNotify)
	{
		tagPropBoxCell[] propArray = DataManager.Instance.UserData.UserPropBox.prop;
		
		GameObject goProp = null;
		// On success, the sender's own prop count drops according to gift id 1001 to 1004. A
		// PropItem then starts at the sender's head, with TargetPosition set to the receiver's
		// head. Both users must be in playersByUserID, or the indexer throws.
		if(giftNotify.bSuccess == 1)
		{
			//赠送成功
			if(giftNotify.dwSendUserID == DataManager.Instance.UserData.userID)
			{
				//自己赠送的
				switch (giftNotify.wGiftID)
				{
				case 1001:
					//玫瑰
					Global.RoseCount--;
					break;
				case 1002:
					//大拇指
					Global.ThumbCount--;
					break;
				case 1003:
					//鲜花
					Global.ShooseCount--;
					break;
				case 1004:
					//炸弹
					Global.BombCount--;
					break;
				}
			}
			
			//放道具
			goProp = Resources.Load("Prefabs/UI/CommonProp/PropItem") as GameObject;
			
			GamePlayer spUser = gameData.playersByUserID[giftNotify.dwSendUserID];
			GamePlayer rpUser = gameData.playersByUserID[giftNotify.dwRcvUserID];
			
			int spChair = mGameLogic.GetPlayerChair(gameData.meChairID, spUser.wChairID);
			int rpChair = mGameLogic.GetPlayerChair(gameData.meChairID, rpUser.wChairID);
			
			GameObject spUserObj = GameObject.Find("Player"+spChair);
			GameObject rpUserObj = GameObject.Find("Player"+rpChair);
			
			Transform spHeadTran = spUserObj.transform.FindChild("Head");
			Transform rpHeadTran = rpUserObj.transform.FindChild("Head");
			
			Transform spHeadImgTran = spHeadTran.FindChild("HeadImg");
			Transform rpHeadImgTran = rpHeadTran.FindChild("HeadImg");
			
			Global.TargetPosition = rpHeadImgTran.position;
			
			goProp = NGUITools.AddChild(spUserObj, goProp);
			goProp.transform.position = spHeadImgTran.position;
			

			goProp.GetComponent<PropItem>().setInfo(giftNotify.wGiftID);
		}else{
			//赠送失败
			UIManage.Instance.ShowAlert("","对不起道具赠送失败！",true,"确定");
		}
	}

	private void BuglePropertyCallBack(CMD_GF_BugleProperty bugle)
	{
		tagPropBoxCell[] propArray = DataManager.Instance.UserData.UserPropBox.prop;
		// The own bugle count drops when the sender name matches the own user name; every bugle
		// text is shown as a system message.
		if( Utility.GetPlatfromEncodingString(bugle.szUserName) == DataManager.Instance.UserData.username)
		{
			Global.LaBaCount--;
		}
		
		string bugleMsg = Utility.GetPlatfromEncodingString(bugle.szContext);
		Debug.Log("喇叭内容：" + bugleMsg );
		UIManage.Instance.ShowSysMsg(bugleMsg);
	}

	/// <summary>
	/// 藏数信息
	/// </summary>
	/// <param name="data">Data.</param>
	private void EventOnGameCangInfo(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapai.CMD_CANG_INFO.Size);
		CmdHuapai.CMD_CANG_INFO cangInfo = new CmdHuapai.CMD_CANG_INFO ();
		cangInfo.Init (data);
		// Counts are indexed by server chair, and each count is drawn on the seat that
		// GetPlayerChair maps it to.
		int[] _tNums = new int[CmdHuapai.GAME_PLAYER];
		for (int i = 0; i < cangInfo.cbUserCangCount.Length; i ++) {
			_tNums[i] += cangInfo.cbUserCangCount[i];
		}
		
		for (int i = 0; i < _tNums.Length; i ++) {
			Debug.Log ("更新藏数：" + _tNums [i]);
			int chairID = mGameLogic.GetPlayerChair(gameData.meChairID,i);
			GameObject go = GameObject.Find("PlayerGroup");
			GameObject player = go.transform.FindChild("Player" + chairID).gameObject;
			player.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(_tNums[i]);
		}
	}

	private void EventOnGameSendCard(byte[] data) {
		data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_SendCard.Size);
		CmdHuapaiSBG.CMD_S_SendCard SendCard = new CmdHuapaiSBG.CMD_S_SendCard ();
		SendCard.Init (data);
		
		// For the own draw, each card counts toward mLaiZiCount when its index equals mTimeout, is
		// added to the hand and the hua counts, and becomes the selected card, so the last card
		// drawn stays selected.
		if (SendCard.wCurrentUser == gameData.meChairID) {
			for (int i = 0; i < SendCard.cbSendCount; i++) {
				int value = SendCard.cbCardData[i];
				if (GameLogicHuapai.SwitchToCardIndex(value) == mTimeout) {
					mLaiZiCount ++;
				}
				UISendCard(value);
				AddPlayerHandHuaCard(value);
			}
			UserWait = false;
			mCanOutCard = true;
			
			// For a draw with actions, 胡 is stripped and shown first. A 五藏 on a single drawn card
			// that matches an own peng meld opens the operate panel as adding to the peng; other
			// cang offers go through CangOperate. A draw with no actions starts the auto-discard
			// countdown.
			if (SendCard.cbActionMask != 0) {
				mActionMask = SendCard.cbActionMask;
				mActionCard = 0;
				if ((mActionMask & CmdHuapai.WIK_HU) != 0) {
					mActionMask = mActionMask & ~CmdHuapai.WIK_HU;
					UIShowHuPanel(SendCard.HuCardItem,0);
				}else if ((mActionMask & CmdHuapai.WIK_SICANG) != 0 || (mActionMask & CmdHuapai.WIK_WUCANG) != 0) {
					if ((mActionMask & CmdHuapai.WIK_WUCANG) != 0 && SendCard.cbSendCount == 1) {
						int cardIndex = GameLogicHuapai.SwitchToCardIndex(SendCard.cbCardData[0]);
						if (mWareaIndex.ContainsKey(cardIndex) && mWareaIndex[cardIndex].wareaType == CmdHuapai.WIK_PENG) {
							//碰牌加杆
							UIShowOperatePanel(SendCard.wCurrentUser, SendCard.cbActionMask, SendCard.cbCardData[0]);
						}else{
							CangOperate(SendCard.cbActionMask,0);
						}
					}else{
						CangOperate(SendCard.cbActionMask, 0);
					}
					mActionMask = 0;
				}
			}else{
				SetPlayerTimer(SendCard.wCurrentUser,mTimeout,new Timer.TimerEndEventHandler(TimeoutSendCard));
			}
		}else{
			SetPlayerTimer(SendCard.wCurrentUser,mTimeout);
		}
		// The remaining count drops by the number of cards sent, whichever chair drew.
		CardCount -= SendCard.cbSendCount;
		UISetSurplusCardTips(CardCount);
	}

	private void EventOnGameSendCangCard(byte[] data) {
		data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_SendCangCard.Size);
		CmdHuapaiSBG.CMD_S_SendCangCard SendCangCard = new CmdHuapaiSBG.CMD_S_SendCangCard ();
		SendCangCard.Init (data);
		// Cang-phase replacement cards: the own ones join the hand like normal draws, but no turn,
		// action or countdown follows.
		if (SendCangCard.wCurrentUser == gameData.meChairID) {
			for (int i = 0; i < SendCangCard.cbSendCount; i++) {
				int value = SendCangCard.cbCardData[i];
				if (GameLogicHuapai.SwitchToCardIndex(value) == mTimeout) {
					mLaiZiCount ++;
				}
				UISendCard(value);
				AddPlayerHandHuaCard(value);
			}

		}
		

		CardCount -= SendCangCard.cbSendCount;
		UISetSurplusCardTips(CardCount);
	}
	private void EventOnGameStartPlay(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_GameStartPlay.Size);
		CmdHuapaiSBG.CMD_S_GameStartPlay GameStart = new CmdHuapaiSBG.CMD_S_GameStartPlay ();
		GameStart.Init (data);
		
		// The banker is set before the UIPlayerPlay loop, which therefore leaves the banker's
		// countdown running until the broadcast below.
		BankerUser = GameStart.wBankerUser;
		mCurrentUser = GameRule.INVALID_CHAIR;
		mGameStart = true;
		mUIBtnChangeTableOnTable.SetActive(false);
		UISetCellScore((int)GameStart.lCellScore);
		UISetGameStart();
		for (int i = 0; i <= 2; i ++) {
			UIPlayerPlay(i);
		}
		ActionDeal(GameStart.cbCardData);
		mPlayerHandHuaCards = mGameLogic.GetHuaCard(GameStart.cbCardData);
		
		// The play status is set after the deal so that the CardCount write below reaches the
		// label.
		mGameStatus = GameRule.GS_MJ_PLAY;
		
		// The dealt cards are taken off by subtracting 76 from the count set in GameReset.
		CardCount = CardCount - 76;
		UISetSurplusCardTips(CardCount);

		// All countdowns are stopped before the first turn's countdown starts below; in the
		// reverse order, the broadcast would cancel that countdown.
		NGUITools.Broadcast("EndInvoke");

		SetPlayers();

		mUIWaitTips.SetActive(true);
		
		if (GameStart.wCurrentUser == gameData.meChairID) {
			UserWait = false;
			mCanOutCard = true;
			SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutSendCard));
		}else{
			UserWait = true;
			mCanOutCard = false;
			SetPlayerTimer(GameStart.wCurrentUser,mTimeout);
		}
	}

	private void EventOnGameStartCang(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_GameStartCang.Size);
		CmdHuapaiSBG.CMD_S_GameStartCang GameStart = new CmdHuapaiSBG.CMD_S_GameStartCang ();
		GameStart.Init (data);
		
		BankerUser = GameStart.wBankerUser;
		mCurrentUser = GameRule.INVALID_CHAIR;
		mGameStart = false;
		mUIBtnChangeTableOnTable.SetActive(false);
		UISetCellScore((int)GameStart.lCellScore);
		UISetGameStart();
		for (int i = 0; i <= 2; i ++) {
			UIPlayerPlay(i);
		}
		ActionDeal(GameStart.cbCardData);
		mPlayerHandHuaCards = mGameLogic.GetHuaCard(GameStart.cbCardData);
		
		// The cang status must be set before CangOperate, since UIShowCangPanel picks TimeoutCang
		// from it.
		mGameStatus = GameRule.GS_MJ_CANG;
		
		CardCount = CardCount - 76;
		UISetSurplusCardTips(CardCount);
		
		NGUITools.Broadcast("EndInvoke");
		
		SetPlayers();
		
		if (GameStart.wFirstCurrentUser == gameData.meChairID) {	
			// Only the banker can be offered 胡 at the cang start, and here the 胡 bit stays in
			// mActionMask.
			if(GameStart.wBankerUser == gameData.meChairID && (GameStart.cbFirstCurrentAction & CmdHuapai.WIK_HU) != 0) {
				mActionMask = GameStart.cbFirstCurrentAction;
				mActionCard = 0;
				UIShowHuPanel(GameStart.HuCardItem,0);
			}else if ((GameStart.cbFirstCurrentAction & CmdHuapai.WIK_SICANG) != 0 || (GameStart.cbFirstCurrentAction & CmdHuapai.WIK_WUCANG) != 0) {
				mActionMask = GameStart.cbFirstCurrentAction;
				mActionCard = 0;
				CangOperate(mActionMask, 0);			
				mActionMask = 0;
			}
		} else {
			mUIWaitTips.SetActive(true);
			UserWait = true;
			SetPlayerTimer(GameStart.wFirstCurrentUser,mTimeout);
		}
	}
	
	private void EventOnGameCangResult(byte[] data) {
		data = CmdStruct.PolishingStruct (data, CmdHuapaiSBG.CMD_S_CangResult.Size);
		CmdHuapaiSBG.CMD_S_CangResult CangResult = new CmdHuapaiSBG.CMD_S_CangResult ();
		CangResult.Init (data);
		
		CmdCangInfo ();
		
		// Effects play for any chair; the index lists and the card arrangement change only for the
		// own chair.
		if ((CangResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0) {
			UIShowOperateEffect(CangResult.wOperateUser,CmdHuapai.WIK_SICANG);
		}
		if ((CangResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
			UIShowOperateEffect(CangResult.wOperateUser,CmdHuapai.WIK_WUCANG);
		}
		if (CangResult.wOperateUser == gameData.meChairID) {
			//添加四藏索引
			if ((CangResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0) {
				mSiCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(CangResult.cbOperateCard));
			}		
			//添加五藏索引
			if ((CangResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
				mWuCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(CangResult.cbOperateCard));
			}			
			//藏牌整理
			if ((CangResult.cbOperateCode & CmdHuapai.WIK_SICANG) != 0 || (CangResult.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0) {
				UIArrangeCangCards(CangResult.cbOperateCard);
			}
		}

		// A next action that is zero apart from 胡 ends the cang phase, and normal play begins.
		if ((CangResult.cbCurrentAction & ~CmdHuapai.WIK_HU) == 0) {
			mGameStatus = GameRule.GS_MJ_PLAY;
			mGameStart = true;
			
			mUIWaitTips.SetActive(true);
			if (CangResult.wCurrentUser == gameData.meChairID) {
				if ((CangResult.cbCurrentAction & CmdHuapai.WIK_HU) != 0) {
					mActionMask = CangResult.cbCurrentAction;
					UIShowHuPanel(CangResult.HuCardItem,0);
				}else{
					UserWait = false;
					mCanOutCard = true;
					SetPlayerTimer(gameData.meChairID,mTimeout,new Timer.TimerEndEventHandler(TimeoutSendCard));
				}
			}else{
				UserWait = true;
				mCanOutCard = false;
				SetPlayerTimer(CangResult.wCurrentUser,mTimeout);
			}
		}
		
		// Another cang turn follows: the own turn opens the choice, and another chair gets a
		// countdown.
		if (CangResult.wCurrentUser == gameData.meChairID) {
			if ((CangResult.cbCurrentAction & CmdHuapai.WIK_SICANG) != 0 || (CangResult.cbCurrentAction & CmdHuapai.WIK_WUCANG) != 0) {
				mActionMask = CangResult.cbCurrentAction;
				CangOperate(CangResult.cbCurrentAction, 0);
				mActionMask = 0;
			}
		} else {
			if ((CangResult.cbCurrentAction & CmdHuapai.WIK_SICANG) != 0 || (CangResult.cbCurrentAction & CmdHuapai.WIK_WUCANG) != 0) {
				//其它玩家是否倒计时
				SetPlayerTimer(CangResult.wCurrentUser,mTimeout);
			}
		}
		// The operating chair's countdown stops when the turn has moved to someone else.
		if (CangResult.wCurrentUser != CangResult.wOperateUser && CangResult.wOperateUser != GameRule.INVALID_CHAIR) {
			UnsetPlayerTimer(CangResult.wOperateUser);
		}
	}
	
	private void CmdCangInfo() {
		SocketManage.Instance.SendCmd((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubCangInfo, true);
	}
	
	private void CmdTuoGuang(bool isTuoGuan) {
		CmdHuapai.CMD_C_TUO_GUAN tuoGuan = new CmdHuapai.CMD_C_TUO_GUAN ();
		// The bool goes out as byte 1 or 0, together with the own chair.
		tuoGuan.bTuoGuan = System.Convert.ToByte(isTuoGuan);
		tuoGuan.wChairID = (ushort)gameData.meChairID;
		SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubTuoGuan, tuoGuan.ToArray(), true);
	}
	
	private void CmdStandup() {
		SocketManage.Instance.SendCmd(SocketCmd.MDM_GR_USER, SocketCmd.SUB_GR_USER_STANDUP, true);
	}
	
	private void CmdLeaveGame() {
		SocketManage.Instance.SendCmd(SocketCmd.MDM_GR_USER, SocketCmd.SUB_GR_USER_LEFT_GAME_REQ, true);
	}
	
	private void CmdLeaveRoom() {
	}
	
	private void CmdReady() {
		SocketManage.Instance.SendCmd(SocketCmd.MDM_GF_FRAME, SocketCmd.SUB_GF_USER_READY, true);
	}
	
	private void CmdSitSuccess() {
		// Sent only in the free status, with look-on off, the device id and MD5Tool's output for
		// the stored password.
		if(mGameStatus == GameRule.GS_MJ_FREE)
		{		
			CMD_GF_Info info = new CMD_GF_Info();
			info.bAllowLookon = System.Convert.ToByte(false);
			info.szComputerID = Device.GetDeviceUniqueIdentifier();
			info.szPass = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();
			SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_FRAME, (ushort)SocketCmd.SUB_GF_INFO, info.ToArray(), true);
		}
	}
	
	private void CmdOutCard(int value) {
		try {
			Log.Debug("发送出牌命令：" + value);
			mUIBtnOutCard.SetActive(false);
			
			//发送出牌命令
			CmdHuapaiSBG.CMD_C_OutCard OutCard = new CmdHuapaiSBG.CMD_C_OutCard ();
			// Convert.ToByte throws OverflowException for values outside 0 to 255. The empty catch
			// swallows it, so nothing is sent and the out button stays hidden.
			OutCard.cbCardData = System.Convert.ToByte(value);
			SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubOutCard, OutCard.ToArray(), true);
		}catch(System.Exception) {
		}
	}
	/// <summary>
	/// 将玩家昵称集合更新
	/// </summary>
	private void SetPlayers() {
		// Names are refreshed by chair for the settlement panel; names of chairs that left stay
		// until EventOnGameReady clears the map.
		System.Collections.Generic.List<int> chairs = new System.Collections.Generic.List<int>(gameData.playersByChairID.Keys);
		foreach (int chair in chairs) {
			if (mPlayers.ContainsKey(chair)) {
				mPlayers[chair] = Utility.GetPlatfromEncodingString(gameData.playersByChairID[chair].szName);
			}else{
				mPlayers.Add(chair,Utility.GetPlatfromEncodingString(gameData.playersByChairID[chair].szName));
			}
		}
	}

	/// <summary>
	/// 取消计时器
	/// </summary>
	/// <param name="chair">Chair.</param>
	private void CancelTimer(int chair) {
		int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
		// Uses the same seat-to-timer mapping as UnsetPlayerTimer.
		mUITimers [playerLocationIndex - 1].GetComponent<Timer> ().EndInvoke ();	
	}

	public void AddPlayerHandHuaCard(int cardData) {
		// Only nonzero cards whose color bits equal CT_CHARACTER are counted, keyed by card index.
		if (cardData != 0 && (cardData & CmdHuapai.MASK_COLOR) == CmdHuapai.CT_CHARACTER) {
			//合并进入缓存
			int cardIndex = GameLogicHuapai.SwitchToCardIndex (cardData);
			if (mPlayerHandHuaCards.ContainsKey (cardIndex)) {
				mPlayerHandHuaCards [cardIndex]++;
			} else {
				mPlayerHandHuaCards.Add (cardIndex, 1);
			}
		}
	}

	public void RemovePlayerHandHuaCard(int cardData) {
		if (cardData != 0 && (cardData & CmdHuapai.MASK_COLOR) == CmdHuapai.CT_CHARACTER) {
			int cardIndex = GameLogicHuapai.SwitchToCardIndex (cardData);
			// The count drops by one and the key is removed once it reaches 0; an index that is
			// not present is ignored.
			if (mPlayerHandHuaCards.ContainsKey (cardIndex)) {
				mPlayerHandHuaCards [cardIndex] --;
				if (mPlayerHandHuaCards[cardIndex] <= 0) {
					mPlayerHandHuaCards.Remove(cardIndex);
				}
			}
		}
	}

	/// <summary>
	/// 玩家超时退出游戏
	/// </summary>
	private void TimeoutExitGame() {
		// Sends stand-up in the free status and leave-game otherwise; the scene is not changed
		// here.
		if (mGameStatus == GameRule.GS_MJ_FREE) {
			CmdStandup();
		}else{
			CmdLeaveGame();
		}
		
		Global.isExitRoom = true;
	}
	/// <summary>
	/// 玩家超时发牌
	/// </summary>
	private void TimeoutSendCard() {
		bool isContinue = false;
		// Auto-discard: scans CardGroup8 down to CardGroup1 in child order and sends the first
		// card whose value is not 49. A hand holding only such cards sends nothing.
		for(int cardGroupNum = 8;cardGroupNum >= 1;cardGroupNum--) {
			GameObject cardGroup = GameObject.Find("CardGroup" + cardGroupNum);
			if (cardGroup == null) {
				continue;
			}
			if (cardGroup.transform.childCount > 0) {
				for (int cardNum = 0; cardNum < cardGroup.transform.childCount; cardNum++) {
					GameObject card = cardGroup.transform.GetChild(cardNum).gameObject;
					int value = card.GetComponent<ColliderCard>().Value;
					if (value == 49) {
						continue;
					}
					CmdOutCard(value);
					isContinue = true;
					break;
				}
			}
			if (isContinue) {
				break;
			}
		}
	}
	/// <summary>
	/// 玩家超时藏牌
	/// </summary>
	private void TimeoutCang() {
		// Sends a pass (code 0, card 0) for the cang choice and closes the panel.
		CmdHuapaiSBG.CMD_C_CangCard CangCard = new CmdHuapaiSBG.CMD_C_CangCard ();
		CangCard.cbOperateCode = 0;
		CangCard.cbOperateCard = 0;
		
		SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubCangCard, CangCard.ToArray(), true);
		
		UIHideCangPanel();
	}
	/// <summary>
	/// 玩家超时操作
	/// </summary>
	private void TimeoutOperate() {
		// Sends a pass for the pending action and closes the operate and hu panels.
		CmdHuapaiSBG.CMD_C_OperateCard OperateCard = new CmdHuapaiSBG.CMD_C_OperateCard ();
		OperateCard.cbOperateCode = 0;
		OperateCard.cbOperateCard = 0;
		
		SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubOperateCard, OperateCard.ToArray(), true);
		
		UIHideOperatePanel();
	}
	/// <summary>
	/// 删除玩家手牌
	/// </summary>
	/// <param name="value">值</param>
	/// <param name="count">数量</param>
	/// <param name="huaCount">花牌数量</param>
	private void RemovePlayerHandCard(int value,int count,int huaCount) {
		// Takes up to count cards of the value's index from mPlayerHandCards in insertion order;
		// when fewer are present, it removes what there is. Collecting first and removing
		// afterwards avoids changing the list inside its own foreach, which would throw
		// InvalidOperationException.
		int index = GameLogicHuapai.SwitchToCardIndex(value);
		int number = 0;
		System.Collections.Generic.List<GameObject> goCards = new System.Collections.Generic.List<GameObject>();
		Log.Debug ("-----------RemovePlayerHandCard cardIndex=" + index);
		foreach (GameObject card in mPlayerHandCards) {
			if (card.GetComponent<ColliderCard>() == null) {
				continue;
			}
			if (card.GetComponent<ColliderCard>().Index == index) {
				goCards.Add(card);
				number++;
			}
			if (number >= count) {
				break;
			}
		}

		foreach(GameObject card in goCards){
			mPlayerHandCards.Remove(card);
			NGUITools.Destroy(card);
		}
		Resources.UnloadUnusedAssets();
		UIArrangeAllCardGroup();
	}

	private void CangOperate(int userAction,int actionCard)
	{
		// Builds the cang offer from the hand; indices that are already 五藏 are dropped entirely
		// before analysis.
		System.Collections.Generic.Dictionary<int,int> cardsIndex = GetCardsInex();
		foreach(int si in mWuCangIndex) {
			if (cardsIndex.ContainsKey(si)) {
				cardsIndex.Remove(si);
			}
		}
		
		CangResult wuCangResult = new CangResult ();		
		// 五藏 is analysed before the 四藏 cards are taken out, so a 四藏 index whose fifth card has
		// arrived still counts 5 and can be offered as 五藏.
		AnalyseWuCang(cardsIndex,ref wuCangResult);
		
		// The 四藏 cards already committed are then subtracted. With two equal 赖子 values, the 赖子
		// index loses 2 and others lose 4. With two different values or one value, an index equal
		// to a 赖子 value loses 3 and others lose 4. With no 赖子, every index loses 4. An index
		// holding fewer is dropped. With no 赖子, a 四藏 index holding 5 keeps 1 and one holding 4
		// keeps 0.
		int NumLaiziValue = 0;
		foreach(int item in mLaiziValue) {
			if(item != 255)
			{
				NumLaiziValue ++;
			}
		}
		
		if(NumLaiziValue == 2)
		{
			if (mLaiziValue [0] == mLaiziValue [1]) {
				//四藏牌处理
				foreach(int si in mSiCangIndex) {
					if(mLaiziValue[0] == si)
					{
						if (cardsIndex.ContainsKey (si)) {
							if (cardsIndex [si] >= 2) {
								cardsIndex [si] -= 2;
							} else {
								cardsIndex.Remove (si);
							}
						}
					}
					else
					{
						if (cardsIndex.ContainsKey (si)) {
							if (cardsIndex [si] >= 4) {
								cardsIndex [si] -= 4;
							} else {
								cardsIndex.Remove(si);
							}
						}
					}
				}
			}else if(mLaiziValue[0] != mLaiziValue[1]) {
				foreach(int si in mSiCangIndex) {
					if(mLaiziValue[0] == si || mLaiziValue[1] == si)
					{
						if (cardsIndex.ContainsKey (si)) {
							if (cardsIndex [si] >= 3) {
								cardsIndex [si] -= 3;
							} else {
								cardsIndex.Remove (si);
							}
						}
					}
					else
					{
						if (cardsIndex.ContainsKey (si)) {
							if(cardsIndex[si] >= 4) {
								cardsIndex[si] -= 4;
							}else {
								cardsIndex.Remove(si);
							}
						}
					}
				}
			}
		}
		else if(NumLaiziValue == 1)
		{
			foreach(int si in mSiCangIndex) {
				if(mLaiziValue[0] == si)
				{
					if (cardsIndex.ContainsKey (si)) {
						if (cardsIndex [si] >= 3) {
							cardsIndex [si] -= 3;
						} else {
							cardsIndex.Remove (si);
						}
					}
				}else
				{
					if (cardsIndex.ContainsKey (si)) {
						if (cardsIndex [si] >= 4) {
							cardsIndex [si] -= 4;
						} else {
							cardsIndex.Remove(si);
						}
					}
				}
			}
		}else if(NumLaiziValue == 0)
		{
			foreach(int si in mSiCangIndex) {
				if (cardsIndex.ContainsKey (si)) {
					if(cardsIndex[si] >= 4) {
						cardsIndex[si] -= 4;
					}else {
						cardsIndex.Remove(si);
					}
				}
			}
		}
		
		CangResult siCangResult = new CangResult ();
		AnalyseSiCang(cardsIndex,ref siCangResult);

		// With nothing to offer, the phase's pass is sent at once and the own countdown is
		// stopped, so no empty panel shows.
		if (siCangResult.mCardCount > 0 || wuCangResult.mCardCount > 0)
		{
			UIShowCangPanel(userAction, actionCard, siCangResult, wuCangResult);
		}else{
			if (mGameStatus == GameRule.GS_MJ_CANG) {
				TimeoutCang();
				UnsetPlayerTimer(gameData.meChairID);
			}else if (mGameStatus == GameRule.GS_MJ_PLAY) {
				TimeoutOperate();
				UnsetPlayerTimer(gameData.meChairID);
			}
		}
	}
	
	/// <summary>
	/// Counts hand objects by ColliderCard.Index into a new map on each call, so callers may change
	/// the result freely.
	/// </summary>
	public System.Collections.Generic.Dictionary<int,int> GetCardsInex() {
		System.Collections.Generic.Dictionary<int,int> cardsIndex = new System.Collections.Generic.Dictionary<int,int>();
		foreach (GameObject card in mPlayerHandCards) {
			if (cardsIndex.ContainsKey(card.GetComponent<ColliderCard>().Index)) {
				cardsIndex[card.GetComponent<ColliderCard>().Index]++;
			}else{
				cardsIndex.Add(card.GetComponent<ColliderCard>().Index,1);
			}
		}
		return cardsIndex;
	}
	
	/// <summary>
	/// Fills result with 五藏 candidates; CangOperate reads only result.mCardCount and ignores the
	/// returned mask. laizi is the number of index-mTimeout cards beyond the set 赖子 values, and
	/// count is the number of set values.
	/// </summary>
	private int AnalyseWuCang(System.Collections.Generic.Dictionary<int,int> cardsIndex,ref CangResult result) {
		int cbActionMask = 0;
		int laizi = 0;
		if (cardsIndex.ContainsKey (mTimeout)) {
			laizi = cardsIndex[mTimeout];
		}
		for (int i = 0; i < 2; i++) {
			if (mLaiziValue[i] != 255) {
				laizi--;
			}
		}
		
		int count = 0;
		for (int i = 0; i < 2; i++) {
			if (mLaiziValue[i] != 255) {
				count ++;
			}
		}
		// Indices 2, 4 and 6 get 赖子 handling, and the rule that applies depends on how many 赖子
		// values are set and whether two of them are equal.
		if (count == 2 ) {
			if (mLaiziValue [0] == mLaiziValue [1]) {
				System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(cardsIndex.Keys);
				foreach(int key in keys) {
					//处理红中，发财，白板与赖子相同的情况
					if (key == 2 || key == 4 || key == 6) {
						// With two equal values, the 赖子 index itself needs 3 copies and records
						// both replacement slots as the 赖子; any of 2, 4 or 6 with exactly 5 copies
						// is a plain entry.
						if(cardsIndex[key] >= 3 && mLaiziValue[0] == key) {
							cbActionMask |= CmdHuapai.WIK_WUCANG;
							result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(mLaiziValue[0]);
							result.mLaiZiReplace[result.mCardCount,0] = mLaiziValue[0];
							result.mLaiZiReplace[result.mCardCount,1] = mLaiziValue[0];
							result.mCardCount ++;
						}
						else if(cardsIndex[key] == 5) {
							cbActionMask |= CmdHuapai.WIK_WUCANG;
							result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
							result.mLaiZiReplace[result.mCardCount,0] = 255;
							result.mLaiZiReplace[result.mCardCount,1] = 255;
							result.mCardCount ++;
						}
					}
				}
				//红中，发财，白板不为赖子
				int laiZiCardIndex = 255;
				// When the 赖子 index is already a 四藏, the other two of 2, 4 and 6 are checked for
				// enough copies, and each hit is recorded with both replacement slots set to that
				// index.
				foreach(int si in mSiCangIndex) {
					if(mLaiziValue[0] == si)
					{
						laiZiCardIndex = si;
						break;
					}
				}
				//当两个赖子为红中时
				if(mLaiziValue[0] == 2 && laiZiCardIndex == 2) {
					if (cardsIndex.ContainsKey(4) && cardsIndex[4] >= 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(4);
						result.mLaiZiReplace[result.mCardCount,0] = 4;
						result.mLaiZiReplace[result.mCardCount,1] = 4;
						result.mCardCount ++;
					}
					if (cardsIndex.ContainsKey(6) && cardsIndex[6] > 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(6);
						result.mLaiZiReplace[result.mCardCount,0] = 6;
						result.mLaiZiReplace[result.mCardCount,1] = 6;
						result.mCardCount ++;
					}					
				}
				//当两个赖子为发财时
				if(mLaiziValue[0] == 4 && laiZiCardIndex == 4) {
					if (cardsIndex.ContainsKey(2) && cardsIndex[2] >= 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(2);
						result.mLaiZiReplace[result.mCardCount,0] = 2;
						result.mLaiZiReplace[result.mCardCount,1] = 2;
						result.mCardCount ++;
					}
					if (cardsIndex.ContainsKey(6) && cardsIndex[6] >= 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(6);
						result.mLaiZiReplace[result.mCardCount,0] = 6;
						result.mLaiZiReplace[result.mCardCount,1] = 6;
						result.mCardCount ++;
					}		
				}
				//当两个赖子为白板时
				if(mLaiziValue[0] == 6 && laiZiCardIndex == 6) {
					if (cardsIndex.ContainsKey(2) && cardsIndex[2] >= 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(2);
						result.mLaiZiReplace[result.mCardCount,0] = 2;
						result.mLaiZiReplace[result.mCardCount,1] = 2;
						result.mCardCount ++;
					}
					if (cardsIndex.ContainsKey(4) && cardsIndex[4] >= 3) {
						cbActionMask |= CmdHuapai.WIK_WUCANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(4);
						result.mLaiZiReplace[result.mCardCount,0] = 4;
						result.mLaiZiReplace[result.mCardCount,1] = 4;
						result.mCardCount ++;
					}		
				}
			}else if(mLaiziValue[0] != mLaiziValue[1]) {
				//处理红中，发财，白板与赖子相同的情况
				System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(cardsIndex.Keys);
				foreach(int key in keys) {
					//处理红中，发财，白板与赖子相同的情况
					if (key == 2 || key == 4 || key == 6) {
						// With two different values, a key equal to either value needs 4 copies
						// and records that 赖子 in slot 0. A second pass adds a plain entry for a
						// key with exactly 5 copies, once for each value that differs from it.
						for (int i = 0; i < 2; i++) {
							if(cardsIndex[key] >= 4 && mLaiziValue[i] == key) {
								cbActionMask |= CmdHuapai.WIK_WUCANG;
								result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(mLaiziValue[i]);
								result.mLaiZiReplace[result.mCardCount,0] = mLaiziValue[i];
								result.mCardCount ++;
							}
						}
					}
				}
				foreach(int key in keys) {
					//处理红中，发财，白板与赖子相同的情况
					if (key == 2 || key == 4 || key == 6) {
						for (int i = 0; i < 2; i++) {
							if(mLaiziValue[i] != key && cardsIndex[key] == 5) {
								cbActionMask |= CmdHuapai.WIK_WUCANG;
								result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
								result.mLaiZiReplace[result.mCardCount,0] = 255;
								result.mLaiZiReplace[result.mCardCount,1] = 255;
								result.mCardCount ++;
							}
						}
					}
				}
			}	
		}else if(count == 1) {
			System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(cardsIndex.Keys);
			foreach(int key in keys) {
				//处理红中，发财，白板与赖子相同的情况
				if(key == 2 || key == 4 || key == 6) {
					if(key == 2 && mLaiziValue[0] == 2 || key == 4 && mLaiziValue[0] == 4 || key == 6 && mLaiziValue[0] == 6)
					{
						// With one value, the matching key is offered for each i from 0 to laizi
						// when it holds at least 4 - i copies, and slot 1 is filled when i is 1.
						// Other keys need 5 - i copies. A negative laizi skips these loops.
						for (int i = 0; i <= laizi; i++) {
							if(cardsIndex[key] >= 5 - i - 1) {
								cbActionMask |= CmdHuapai.WIK_WUCANG;
								result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(mLaiziValue[0]);
								result.mLaiZiReplace[result.mCardCount,0] = mLaiziValue[0];
								if(i == 1)
								{
									result.mLaiZiReplace[result.mCardCount,1] = mLaiziValue[0];
								}
								result.mCardCount ++;
							}
						}
					}else{
						for (int i = 0; i <= laizi; i++) {
							if(cardsIndex[key] >= 5 - i) {
								cbActionMask |= CmdHuapai.WIK_WUCANG;
								result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
								if(key == 1)
								{
									result.mLaiZiReplace[result.mCardCount,0] = key;
								}
								result.mCardCount ++;
							}
						}
					}
				}
			}			
		}else if(count == 0) {
			System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(cardsIndex.Keys);
			foreach(int key in keys) {
				//处理红中，发财，白板与赖子相同的情况
				if(key == 2 || key == 4 || key == 6) {
					// With no values set, key k is offered for each i up to laizi when it has at
					// least 5 - i copies, with the first i slots holding k. Two extra
					// index-mTimeout cards and three of index 4 give one entry at i = 2 with both
					// slots 4.
					for (int i = 0; i <= laizi; i++) {
						if(cardsIndex[key] >= 5 - i) {
							cbActionMask |= CmdHuapai.WIK_WUCANG;
							result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
							for(int j = 0;j < i;j ++)
							{
								result.mLaiZiReplace[result.mCardCount,j] = key;
							}
							result.mCardCount ++;
						}
					}
				}
			}
		}
		
		System.Collections.Generic.List<int> keys2 = new System.Collections.Generic.List<int>(cardsIndex.Keys);
		foreach(int key in keys2) {
			// Any other index with exactly 5 copies is a plain 五藏.
			if (cardsIndex[key] == 5 && key != 2 && key != 4 && key != 6) {
				cbActionMask = CmdHuapai.WIK_WUCANG;
				result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
				result.mLaiZiReplace[result.mCardCount,0] = 255;
				result.mLaiZiReplace[result.mCardCount,1] = 255;
				result.mCardCount ++;
			}
		}
		
		//处理碰牌杆牌
		if (mWareaIndex.Count > 0) {
			System.Collections.Generic.List<int> keysWarea = new System.Collections.Generic.List<int>(mWareaIndex.Keys);
			foreach(int key in keysWarea){
				if (mWareaIndex.ContainsKey(key) && mWareaIndex[key].wareaType == CmdHuapai.WIK_PENG && cardsIndex.ContainsKey(key) && cardsIndex[key] == 1) {
					cbActionMask |= CmdHuapai.WIK_WUCANG;
					result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
					result.mLaiZiReplace[result.mCardCount,0] = 255;
					result.mLaiZiReplace[result.mCardCount,1] = 255;
					result.mCardCount ++;
				}
			}
		}
		return cbActionMask;
	}
	
	/// <summary>
	/// Fills result with 四藏 candidates, with laizi computed as in AnalyseWuCang. Indices 2, 4 and 6
	/// may use extra 赖子 cards: one entry is added for each i from 0 to laizi where the count is at
	/// least 4 - i, with the first i slots holding the index. With laizi 1 and four of index 6,
	/// entries for both i = 0 and i = 1 are added. When laizi is negative, those three indices are
	/// never listed. Any other index needs 4 copies.
	/// </summary>
	private int AnalyseSiCang(System.Collections.Generic.Dictionary<int,int> cardsIndex,ref CangResult result) {
		int cbActionMask = 0;
		int laizi = 0;
		if (cardsIndex.ContainsKey (mTimeout)) {
			laizi = cardsIndex[mTimeout];
		}
		foreach(int item in mLaiziValue)
		{
			if(item != 255)
			{
				laizi --;
			}
		}
		
		System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(cardsIndex.Keys);
		foreach(int key in keys) {
			if (key == 2 || key == 4 || key == 6) {
				for (int i = 0; i <= laizi; i++) {
					if(cardsIndex[key] >= 4 - i) {
						cbActionMask |= CmdHuapai.WIK_SICANG;
						result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
						for(int j = 0;j < i;j ++)
						{
							result.mLaiZiReplace[result.mCardCount,j] = key;
						}
						result.mCardCount ++;
					}
				}
			}else{
				if(cardsIndex[key] >= 4) {
					cbActionMask |= CmdHuapai.WIK_SICANG;
					result.mCardData[result.mCardCount] = GameLogicHuapai.SwitchToCardData(key);
					result.mLaiZiReplace[result.mCardCount,0] = 255;
					result.mLaiZiReplace[result.mCardCount,1] = 255;
					result.mCardCount ++;
				}
			}
		}
		
		return cbActionMask;
	}
	
	private void AnimOutCard(int outCardChair,int value) {
		Log.Debug("***********AnimOutCard**************" + "(outCardChair:)" + outCardChair + "(value:)" + value);
		int sourceChairID = mGameLogic.GetPlayerChair(gameData.meChairID,outCardChair);
		Vector3 source = mUIPlayerGroup.transform.FindChild("Player" + sourceChairID).localPosition;
		Vector3 target = mUIOutCardLocation.transform.localPosition;
		// Whatever still sits in the out-card location is moved into the discard area and
		// destroyed before the new card flies in.
		if (mUIOutCardLocation.transform.childCount > 0) {
			while (mUIOutCardLocation.transform.childCount > 0) {
				GameObject obj = mUIOutCardLocation.transform.GetChild(0).gameObject;
				mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(obj.GetComponent<Card>().Value);
				NGUITools.Destroy(obj);
			}
			Resources.UnloadUnusedAssets();
		}
		
		GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
		card = NGUITools.AddChild(mUIRoot,card);
		// The name is how EventOnGameOperateResult finds this card with GameObject.Find, both
		// during the move and after the card is parked.
		card.name = "CurrentOutCard";
		card.transform.localPosition = source;
		card.GetComponent<Card>().Value = value;
		card.GetComponent<Card>().CardAniType = Card.AniType.OutCard;
		
		// iTween moves the card in local space over 0.5 s after a 0.1 s delay. On completion it
		// calls AnimOutCardComplete on this object by name and passes the card, so renaming that
		// method breaks the callback without a compile error.
		Hashtable moveArgs = new Hashtable();
		moveArgs.Add("time",0.5f);
		moveArgs.Add("islocal",true);
		moveArgs.Add("position",target);
		moveArgs.Add("delay",0.1f);
		moveArgs.Add("EaseType",iTween.EaseType.linear);
		moveArgs.Add("oncomplete","AnimOutCardComplete");
		moveArgs.Add("oncompletetarget",this.gameObject);
		moveArgs.Add("oncompleteparams",card.gameObject);
		iTween.MoveTo(card,moveArgs);
	}
	
	private void AnimOutCardComplete(GameObject card) {
		// The card may already have been destroyed by an action that claimed it before the move
		// ended, so a null check guards the reparent into the out-card location.
		if (card != null) {
			card.transform.parent = mUIOutCardLocation.transform;
			NGUITools.MarkParentAsChanged(card);
		}
	}
	
	private void Test()
	{
		GameObject go = GameObject.Find("Player2");
		GameObject g = go.transform.FindChild("WareaCardGroup").gameObject;
	}

	private void PlayCardSound(int index, int chair) {
		int gender = 0;
		// The indexer throws KeyNotFoundException for a chair not in playersByChairID; the null
		// check covers only a stored null.
		GamePlayer p = gameData.playersByChairID [chair];
		if (p != null) {
			gender = p.cbGender;
		}
		int ran = NGUITools.RandomRange (1, 100);
		string sex;
		switch(gender)
		{
		case (int)GameRule.Gender.GENDER_MALE://0
			sex = "Card/Boy/";
			break;
		case (int)GameRule.Gender.GENDER_FAMALE://1
			sex = "Card/Girl/";
			break;
		default:
			sex = "Card/Boy/";
			break;
			
		}
		// Voice choice by roll: 16/17, 10/11 and 9/21 play eff1, eff2 or eff3 on a roll of 30 or
		// less. A roll of 90 or more plays eff5, and a roll of 80 to 89 plays eff4 for the listed
		// indices. Otherwise the file is named by the index. A male index 10 with roll 25 plays
		// Card/Boy/eff2; index 5 with roll 50 plays Card/Boy/5.
		if ((index == 16 || index == 17) && ran <= 30)
		{  
			sex += "eff1";
		}else if ((index == 10 || index == 11) && ran <= 30){
			sex += "eff2";
		}else if ((index == 9 || index == 21) && ran <= 30){
			sex += "eff3";
		}else if (ran >= 90 && ran <= 100)
		{
			sex += "eff5";
		}else if(ran >= 80 && ran <= 90 && (index==2|| index==4||index==6||index==12||index==13||index==14||index==18||index==19||index==20))
		{
			sex += "eff4";
		}else{
			sex += index ;
		}
		
		SoundManager.Instance.PlayEfSound( sex );
		
	}
	
	private void PlayTableSound(string soundName) {
		soundName = "Table/" + soundName;
		SoundManager.Instance.PlayEfSound(soundName);
	}
	
	private void PlayTablePlayerSound(string soundName, int chair) {
		int gender = 0;
		GamePlayer p = gameData.playersByChairID[chair];
		if (p != null) {
			gender = p.cbGender;
		}
		string sex = string.Empty;
		switch (gender) {
		case (int)GameRule.Gender.GENDER_MALE:
			sex = "Table/Boy/";
			break;
		case (int)GameRule.Gender.GENDER_FAMALE:
			sex = "Table/Girl/";
			break;
		default:
			sex = "Table/Boy/";
			break;
		}
		
		int ran = NGUITools.RandomRange(1,100);
		// On a roll of 30 or less, dui becomes b1 or b2 by a second roll, zhao, tong and zhaitong
		// become b3, and other names stay as they are; above 30 the name is used unchanged. A hu
		// for a female chair plays Table/Girl/hu either way.
		if (ran <= 30) {
			if (string.Equals(soundName, "dui")) {
				ran = NGUITools.RandomRange (1, 100);
				if (ran >= 1 && ran <= 50) {
					sex += "b1";
				}else{
					sex += "b2";
				}
			}else if (string.Equals(soundName, "zhao")) {
				sex += "b3";
			}else if (string.Equals(soundName, "tong")) {
				sex += "b3";
			}else if (string.Equals(soundName, "zhaitong")) {
				sex += "b3";
			}else{
				sex += soundName;
			}
		}else{
			sex += soundName;
		}
		Log.Debug("soundFile:" + sex);
		SoundManager.Instance.PlayEfSound(sex);		
	}
	
	private void AddLog(string log) {
	}

	private string GetDebugCardDataString(int value) {
		try {
			// Formats a nonzero card as value:index:name, for debug output; a zero or a failed
			// lookup gives an empty string.
			if (value != 0) {
				return value + ":" + GameLogicHuapai.SwitchToCardIndex(value) + ":" + GameLogicHuapai.GetChineseName(value) + ",";
			}else{
				return string.Empty;
			}
		}catch(System.Exception) {
			return string.Empty;
		}
	}
	
	private string GetDebugCardIndexString(int index) {
		return GetDebugCardDataString(GameLogicHuapai.SwitchToCardData(index));
	}
	
	private string GetDebugHuItem(CmdHuapaiSBG.CMD_HuCardItem HuCardItem) {
		// Builds a multi-line dump of a 胡 item for logging, turning index lists back into card
		// data for readable names.
		string hu = "HuCardItem.cbCenterCard:";
		foreach (int item in HuCardItem.cbCenterCard) {
			hu += GetDebugCardIndexString(item);
		}
		hu += "\n";
		hu += "HuCardItem.cbGoldCard:" + HuCardItem.cbGoldCard + "\n";
		hu += "HuCardItem.cbHuaCardCount:";
		foreach (int item in HuCardItem.cbHuaCardCount) {
			hu += GetDebugCardIndexString(item);
		}
		hu += "\n";
		hu += "HuCardItem.cbHuPoint:" + HuCardItem.cbHuPoint + "\n";
		hu += "HuCardItem.cbHuScore:" + HuCardItem.cbHuScore + "\n";
		hu += "HuCardItem.cbWeaveKind:";
		foreach (int item in HuCardItem.cbWeaveKind) {
			hu += item + ",";
		}
		hu += "\n";
		hu += "HuCardItem.cbYaKou:";
		foreach (int item in HuCardItem.cbYaKou) {
			hu += GetDebugCardIndexString(item);
		}
		hu += "\n";
		return hu;
	}
}
