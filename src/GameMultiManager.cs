/*
 * Runs the client side of one multi-seat card table. It turns server messages into board changes
 * and sends the local player's choices back to the server. Awake picks an IGameLogic from
 * Global.currentGameType, and Start registers every dispatcher handler before EnterGame resets the
 * board, so handlers are attached when any reply arrives. Each handler parses a byte payload into
 * a CmdHuapaiMulti struct, then updates shared state: mGameStatus, the hand-card objects, the
 * flower-card counts, the declared four/five index lists, the own-meld lookup and the pending
 * action mask. Countdowns go through SetPlayerTimer, and their Timeout* callbacks act for an idle
 * player while raising TimeoutCount, which can switch on automatic play.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using sysUtility;

public class GameMultiManager : MonoBehaviour
{
    /// <summary>
    /// Countdown length passed to TimeFireLine.TimerRun for most turns, panels and post-game waits;
    /// UIPlayerSit uses 27 instead when a seat fills.
    /// </summary>
    private const int mTimeout = 17;

    /// <summary>
    /// Number of hand columns named CardGroup1..CardGroup3; out-card lookup and the automatic
    /// discard search them from the highest number down to 1.
    /// </summary>
    public const int mCardGroupNumber = 3;
    /// <summary>
    /// Seat slot count; reset and banker-marker code loop over objects named Player1..Player8, so
    /// the scene needs all eight.
    /// </summary>
    public const int mPlayerNumber = 8;
    /// <summary>
    /// Set only by the first instance to run Awake; a later instance leaves it pointing at the
    /// first one.
    /// </summary>
    private static GameMultiManager _instance;

    private bool mGameStart;
    /// <summary>
    /// Holds GS_HP_FREE, GS_HP_CANG or GS_HP_PLAY. EventOnGFOption, the scene, start and end
    /// messages write it, and it decides which scene struct EventOnScene parses, which timeout
    /// callback a panel uses and whether exit or table change is allowed.
    /// </summary>
    public int mGameStatus;
    private bool mAllowLookon;
    /// <summary>
    /// Set when the end message arrives and cleared by GameReset; while set, EventOnGameEnter will
    /// not re-enter and wipe the settlement view.
    /// </summary>
    private bool mIsGameOver;

    /// <summary>
    /// Gate for EventUIBtnOutCardClick: true only while the server has handed the local seat a
    /// discard turn.
    /// </summary>
    private bool mCanOutCard;

    /// <summary>
    /// The setter only swaps the tip text; callers show or hide mUIWaitTips separately, so setting
    /// this has no visible effect while that object is inactive.
    /// </summary>
    private bool mUserWait = true;
    public bool UserWait
    {
        get
        {
            return mUserWait;
        }
        set
        {
            mUserWait = value;
            if (mUserWait)
            {
                mUIWaitTips.GetComponent<UILabel>().text = "请稍等。。。";
            }
            else
            {
                mUIWaitTips.GetComponent<UILabel>().text = "请选择要操作的牌";
            }
        }
    }
    private int mCardCount;
    /// <summary>
    /// The setter also refreshes the top tip, but UISetSurplusCardTips writes only in the cang or
    /// play phase, so assignments made in the free phase change the count silently.
    /// </summary>
    private int CardCount
    {
        get
        {
            return mCardCount;
        }
        set
        {
            mCardCount = value;
            UISetSurplusCardTips(value);
        }
    }

    private int mBankerUser = GameConst.INVALID_CHAIR;
    /// <summary>
    /// Assigning INVALID_CHAIR stores the value without touching any marker, which is why GameReset
    /// follows it with UIResetBankerUser.
    /// </summary>
    public int BankerUser
    {
        get
        {
            return mBankerUser;
        }
        set
        {
            mBankerUser = value;
            if (value != GameConst.INVALID_CHAIR)
            {
                UISetBankerUser(value);
            }
        }
    }
    private int mCurrentUser = GameConst.INVALID_CHAIR;
   

    public GameObject mUIRoot;
    public GameObject mUIWaitTips;
    public GameObject mUIBtnReady;
    public GameObject mUIBtnMore;
    public GameObject mUIBtnMoreGroup;
    public GameObject mUIBtnTuoGuan;
    public GameObject mUIBtnChangeTable;
    public GameObject mUIBtnChangeTableOnTable;
    public GameObject mUIBtnExit;
    public GameObject mUIBtnOutCard;
    public UILabel mUILableGameChineseName;
    public UILabel mUILabelTopTips;
    public GameObject mUIPlayerGroup;
    public GameObject mUIOutCardLocation;
    public GameObject mUIOutCardsArea;
    public GameObject mUILabelCellScore;
    public GameObject[] mUITimers;
    public GameObject mUITuoGuanPanel;
    public GameObject mUIBtnTuoGuanCancel;
    public GameObject[] mUIPlayerHeads;

    /// <summary>
    /// Every ColliderCard object in the local hand, whichever CardGroup it is parented to.
    /// ActionDeal and UISendCard add to it; the out-card handler and RemovePlayerHandCard remove
    /// from it; GetCardsInex counts from it.
    /// </summary>
    private List<GameObject> mPlayerHandCards = new List<GameObject>();
    /// <summary>
    /// Card index mapped to how many hand cards pass the (value &amp; 240) == 16 test. Each deal
    /// replaces it through GetHuaCard, single draws and discards adjust it, and entries are removed
    /// when they reach zero.
    /// </summary>
    private Dictionary<int, int> mPlayerHandHuaCards = new Dictionary<int, int>();
    public Dictionary<int, int> PlayerHandHuaCard
    {
        get 
        {
            return mPlayerHandHuaCards;
        }
    }
    /// <summary>
    /// Card indexes the local player has already declared at five (this list) or four (next list).
    /// CangOperate drops them before looking for new declarations, and restored scene data skips
    /// zeros and duplicates.
    /// </summary>
    private List<int> mWuCangIndex = new List<int>();
    private List<int> mSiCangIndex = new List<int>();
    /// <summary>
    /// Own meld groups keyed by card index, filled only for the local chair in UISetWarea. A group
    /// of wareaType 2 plus exactly one matching hand card is what makes a five-declaration an
    /// extension rather than a new set.
    /// </summary>
    private Dictionary<int, WareaCardGroupManager> mWareaIndex = new 
        Dictionary<int, WareaCardGroupManager>();

    /// <summary>
    /// Chair mapped to decoded player name. SetPlayers fills it at game start or restore,
    /// EventOnGameReady clears it, and both settlement panels receive it.
    /// </summary>
    private Dictionary<int, string> mPlayers = new Dictionary<int, string>();

    private GameData gameData;
  
    /// <summary>
    /// Last action mask and card offered by the server. The hu branch keeps the mask, with only its
    /// low seven bits, so that EventOnCancelHu can reopen the remaining options after hu is
    /// declined.
    /// </summary>
    private int mActionMask;
    private int mActionCard;
   

    public static GameMultiManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private GameObject mSelectedCard;

    /// <summary>
    /// The setter does not assign directly. UIOnSelectCard toggles, so setting the card that is
    /// already selected deselects it. Code that must clear the selection without that effect writes
    /// mSelectedCard instead.
    /// </summary>
    public GameObject SelectedCard
    {
        get
        {
            return mSelectedCard;
        }
        set
        {
            UIOnSelectCard(value);
        }
    }

    private IGameLogic mGameLogic;

    private int mTimeoutCount;
    /// <summary>
    /// The setter calls UIShowTuoGuanPanel, so every timeout callback that increments this can turn
    /// on automatic play. UIHideTuoGuanPane writes the field directly to reset it without
    /// re-triggering.
    /// </summary>
    public int TimeoutCount
    {
        get
        {
            return mTimeoutCount;
        }
        set
        {
            mTimeoutCount = value;
            UIShowTuoGuanPanel();
        }
    }
    /// <summary>
    /// When true, panels that would start a countdown act at once through the matching Timeout*
    /// method, or accept hu, instead of waiting.
    /// </summary>
    private bool mTuoGuan;
    /// <summary>
    /// Set when the local seat wins in EventOnTableCard; exit and table change then behave as in
    /// the free phase even though mGameStatus has not changed yet.
    /// </summary>
    private bool mIsWined;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // gameData is dereferenced without checks in Start and almost every handler, so they
        // depend on this being set here.
        if (DataManager.Instance != null
            && DataManager.Instance.GameData != null)
        {
            gameData = DataManager.Instance.GameData;
        }

        // An unknown or unlisted game type leaves mGameLogic null, and Start calls it right away,
        // so a listed type is a precondition for this scene.
        if (Global.currentGameType != GameType.UNKNOW)
        {
            TalkingDataGA.OnEvent("PlaySDZ", null);
            switch (Global.currentGameType)
            {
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

    void Start()
    {
        // Binding precedes EnterGame because EnterGame may send the sit-success info, and the
        // replies must find their handlers already registered.
        BindUIEvent();
        EnterGame();

        mUILableGameChineseName.text = mGameLogic.GetChinesName();

        // The seat record comes from game data, then is replaced by the room-list record for the
        // same user ID, so the status checked below comes from room data.
        GamePlayer player = gameData.playersByChairID[gameData.meChairID];
        RoomData roomData = DataManager.Instance.RoomData;
        player = roomData.GetPlayer(player.dwUserID);
        // Statuses 3 and 5 are the two that InitPlayer draws as ready and playing. Any other
        // status starts the local countdown, which ends in TimeoutExitGame.
        if (player.cbUserStatus != 3 && player.cbUserStatus != 5)
	    {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);
	    }

        // Keys are copied into a list before the loop. Example: with four seats already at status
        // 3, readyCount reaches 4 and CmdReady is sent without the button being pressed.
        List<int> chairIDs = new List<int>(gameData.playersByChairID.Keys);
        int readyCount = 0;
        foreach (int chair in chairIDs)
        {
            if (gameData.playersByChairID[chair].cbUserStatus == 3)
            {
                readyCount++;
            }
        }

        if (readyCount >= 4)
        {
            CmdReady();
        }
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Game-data players are always dropped, but room-data players are kept during a table
        // change because the next scene is entered with the same room data.
        if (DataManager.Instance != null
            && DataManager.Instance.GameData != null)
        {
            DataManager.Instance.GameData.ClearPlayer();
        }

        if (DataManager.Instance != null
            && DataManager.Instance.RoomData != null
            && !Global.isChangeTable)
        {
            DataManager.Instance.RoomData.ClearPlayer();
        }

        // This list must stay in step with BindUIEvent, handler for handler, so that no dispatcher
        // keeps a delegate to this destroyed component.
        EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
        EventDispatcher.removeDownloadFinishEventHandler(EventDownLoadFinish);
        EventGameDispatcher.removeGameEnterGameEventHandler(EventOnGameEnter);
        EventGameDispatcher.removeDragDropCardEndEventHandler(EventOnDragDropCardEnd);
        EventGameDispatcher.removeGameSelectCardEventHandler(EventOnGameSelectCard);
        EventGameDispatcher.removeGameOperateOverEventHandler(EventOnOperateOver);
        EventGameDispatcher.removeGameCangOverEvnetHandler(EventOnCangOver);
        EventGameDispatcher.removeGameReadyEventHandler(EventOnGameReady);
        EventGameDispatcher.removeGameReturnEventHandler(EventOnGameReturn);
        EventGameDispatcher.removeGameExitEventHandler(EventOnGameExit);
        EventGameDispatcher.removeGameCancelHuEventHandler(EventOnCancelHu);
        EventGameDispatcher.removeGameUserRightClickOutCardEventHandler(EventOnUserRightClickOutCard);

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
        EventGameDispatcher.removeGameTableCardEventHandler(EventOnTableCard);
        EventGameDispatcher.removeGameEndScoreEventHandler(EventOnGameEndScore);
        EventDispatcher.removeGameBankRuptcyEventHandler(EventOnBankRuptcy);
        EventGameDispatcher.removeGameCangInfoEventHandler(EventOnGameCangInfo);
        EventDispatcher.removeSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.removeBuglePropertyEventHandler(BuglePropertyCallBack);

        // The socket survives table changes and free-room moves, which reuse or replace the
        // connection themselves; otherwise leaving the scene closes it.
        if (SocketManage.Instance != null 
            && !Global.isChangeTable
            && !Global.isGotoFreeRoom)
        {
            SocketManage.Instance.CloseSoket();
        }
    }

    //进入游戏
    void EnterGame()
    {
        // The on-table change button appears only outside private tables, the match server type
        // and server type 16.
        if (!Global.isTailor
            && Global.serverType != GameConst.SERVER_TYPE_MATCH
            && Global.serverType != 16)
        {
            mUIBtnChangeTableOnTable.SetActive(true);
        }

        // Reset runs before InitUI and InitPlayer so that stale cards, panels and markers are gone
        // before seats are redrawn.
        GameReset();

        InitUI();
        InitPlayer();

        // Sit-success info goes out only in the free phase; during a restore the scene message
        // drives the board instead.
        if (mGameStatus == CmdHuapaiMulti.GS_HP_FREE)
        {
            CmdSitSuccess();
        }
    }

    void GameReset()
    {
        // Restores the full card count from the game logic; in the free phase the setter leaves
        // the tip text unchanged.
        CardCount = mGameLogic.GetCardCount();

        mGameStart = false;
        mSelectedCard = null;
        mIsGameOver = false;
        mActionCard = 0;
        mActionMask = 0;
        mTuoGuan = false;
        mTimeoutCount = 0;
        mIsWined = false;

        BankerUser = GameConst.INVALID_CHAIR;
        UIResetBankerUser();
        UIShowResetCangNum();

        // Clearing an empty collection is harmless, so these guards only skip a no-op call.
        if (mPlayerHandCards != null && mPlayerHandCards.Count > 0)
        {
            mPlayerHandCards.Clear();
        }

        if (mPlayerHandHuaCards != null && mPlayerHandHuaCards.Count > 0)
        {
            mPlayerHandHuaCards.Clear();
        }

        // The declared-set lists and own-meld lookup must be empty before a new deal, or
        // CangOperate would hide fresh options.
        mWuCangIndex.Clear();
        mSiCangIndex.Clear();
        mWareaIndex.Clear();

        mUIBtnReady.SetActive(true);
        mUIWaitTips.SetActive(false);

        // Children are removed by repeatedly taking child 0, which relies on NGUITools.Destroy
        // detaching the object at once; a deferred destroy would leave childCount unchanged and
        // the loop would never end.
        GameObject[] cardGroup = GameObject.FindGameObjectsWithTag("GameCardGroup");
        foreach (GameObject disCardGroup in cardGroup)
        {
            while (disCardGroup.transform.childCount > 0)
            {
                NGUITools.Destroy(disCardGroup.transform.GetChild(0).gameObject);
            }
        }

        while (mUIOutCardLocation.transform.childCount > 0)
        {
            NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
        }

        while (mUIOutCardsArea.transform.childCount > 0)
        {
            NGUITools.Destroy(mUIOutCardsArea.transform.GetChild(0).gameObject);
        }

        // Panels are found by their "(Clone)" names because they are created by instantiating
        // prefabs through NGUITools.AddChild.
        GameObject cangPanel = GameObject.Find("CangPanel(Clone)");
        if (cangPanel != null)
        {
            NGUITools.Destroy(cangPanel);
        }

        GameObject operatePanel = GameObject.Find("OperatePanel(Clone)");
        if (operatePanel != null)
        {
            NGUITools.Destroy(operatePanel);
        }

        GameObject huOperatePanel = GameObject.Find("HuOperatePanel(Clone)");
        if (huOperatePanel != null)
        {
            NGUITools.Destroy(huOperatePanel);
        }

        GameObject settlementPanel = GameObject.Find("SettlementPanel(Clone)");
        if (settlementPanel != null)
        {
            NGUITools.Destroy(settlementPanel);
        }

        // For each of Player1..Player8 this empties the meld panel and hides the hu icon. A found
        // player is assumed to have a Head child, since its result is used without a check.
        for (int i = 1; i <= mPlayerNumber; i++)
        {
            GameObject player = GameObject.Find("Player" + i);
            if (player != null)
            {
                Transform wareaCardPanel = player.transform.FindChild("WareaCardPanel");
                if (wareaCardPanel != null)
                {
                    while (wareaCardPanel.childCount > 0)
                    {
                        NGUITools.Destroy(wareaCardPanel.GetChild(0).gameObject);
                    }
                }

                Transform head = player.transform.FindChild("Head");

                Transform huIcon = head.FindChild("HuIcon");
                if (huIcon != null)
                {
                    huIcon.gameObject.SetActive(false);
                }
            }
        }

        // Frees assets that the many destroyed instances above may have left unreferenced.
        Resources.UnloadUnusedAssets();
    }

    public void IGotoFreeRoom()
    {
        StartCoroutine(GotoFreeRoom());
    }

    IEnumerator GotoFreeRoom()
    {
        // Stands up first and waits one second before closing the socket, giving the stand-up
        // command time to be sent on the old connection.
        CmdStandup();
        yield return new WaitForSeconds(1f);
        tagGameServer server = RoomManager.Instance.FreeRoomServer;
        if (server == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "抱歉,现在没有开启免费场!", true, "确定");
        }
        else
        {
            // Setting this before the scene load keeps OnDestroy from closing the connection
            // opened just below.
            Global.isGotoFreeRoom = true;
            SocketManage.Instance.CloseSoket();
            Global.currentGameType = GameType.MELRATOR3A;
		    SocketManage.Instance.Connect(Utility.Int2IP((int)server.dwServerAddr), server.wServerPort);

            // The free room always loads as game type MELRATOR3A.
            RoomManager.Instance.LoginGameServerData(3001);

            Global.loadSceneName = "Main";
            Application.LoadLevel("Loading");
        }
    }
    
	void UIShowOperateEffect(int chair, int opCode)
    {
    }

    void UIShowResetCangNum()
    {
        // Zeroes the CangNum label of slots Player1 through Player7 under PlayerGroup; each must
        // exist with a Head/CangNum child.
        for (int i = 1; i < 8; i++)
        {
            GameObject player = GameObject.Find("PlayerGroup");
            GameObject playerLocation = player.transform.FindChild("Player" + i).gameObject;
            playerLocation.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(0);
        }
    }

    void UIShowCangNum()
    {

    }

    void UIShowTuoGuanPanel()
    {
        // Turns on automatic play once TimeoutCount reaches two. The count is reset only by
        // UIHideTuoGuanPane, so two timeouts anywhere since the last cancel are enough. Example:
        // the first timeout leaves the count at 1 and nothing happens; the second makes it 2 and
        // shows the panel.
        if (!mTuoGuan && mTimeoutCount >= 2)
        {
            mTuoGuan = true;
            mUITuoGuanPanel.SetActive(true);
        }
    }

    void UIHideTuoGuanPane()
    {
        // Cancelling clears both the flag and the count, so the next two timeouts are needed to
        // re-enable automatic play.
        mUITuoGuanPanel.SetActive(false);

        mTuoGuan = false;
        mTimeoutCount = 0;
    }

    void UISetSurplusCardTips(int number)
    {
        // Outside the cang and play phases the label keeps whatever text it had, for example the
        // ready prompt set at game end.
        if (mGameStatus == CmdHuapaiMulti.GS_HP_CANG || mGameStatus == CmdHuapaiMulti.GS_HP_PLAY)
        {
            mUILabelTopTips.text = "底牌" + number + "张";
        }
    }

    void UIOnSelectCard(GameObject card)
    {
        // A second tap on the same card deselects it and closes the column back to normal spacing;
        // a tap on another card first lowers the old one and rearranges its column, if it still
        // has a parent.
        if (mSelectedCard == card)//判断是否是第二次点击
        {
            mSelectedCard = null;
            card.GetComponent<ColliderCard>().UnSelectedEffect();
            UIArrangeCardGroup(card.transform.parent.gameObject);
        }
        else
        {
            if (mSelectedCard != null)
            {
                mSelectedCard.GetComponent<ColliderCard>().UnSelectedEffect();
                if (mSelectedCard.transform.parent != null)
                {
                    UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject);
                }
            }

            mSelectedCard = card;
            mSelectedCard.GetComponent<ColliderCard>().SelectedEffect();
            // Passing true spreads the column at 60 units so the raised card does not cover its
            // neighbours.
            UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject, true);
        }

        // The out-card button is visible exactly when some card is selected after the toggle.
        if (mSelectedCard != null)
        {
            mUIBtnOutCard.SetActive(true);
        }
        else
        {
            mUIBtnOutCard.SetActive(false);
        }
    }

    void UIResetBankerUser()
    {
        // Each call hides all eight banker markers and then sets one slot inactive, so the net
        // effect is that no marker is shown.
        for (int i = 0; i <= 2; i++)
        {
            UISetBankerUser(i, false);
        }
    }

    void UISetBankerUser(int chair, bool active = true)
    {
        GameObject player;
        GameObject head;
        // Clears every seat's marker first so that only one banker marker is ever visible after
        // this call.
        for (int i = 1; i <= mPlayerNumber; i++)
        {
            player = GameObject.Find("Player" + i);
            head = player.transform.FindChild("Head").gameObject;
            if (head != null)
            {
                head.transform.FindChild("BankUser").gameObject.SetActive(false);
            }
        }

        // GetPlayerChair turns a server chair into a 1-based screen slot relative to the local
        // chair, which is why results are used with "Player" + index here and index - 1 into
        // mUITimers.
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        player = GameObject.Find("Player" + playerLocationIndex);
        head = player.transform.FindChild("Head").gameObject;
        if (head != null)
        {
            head.transform.FindChild("BankUser").gameObject.SetActive(active);
            // Depth 5 keeps the marker drawn above the other head sprites.
            head.transform.FindChild("BankUser").gameObject.GetComponent<UISprite>().depth = 5;
        }
    }

    void UISendCard(int value)
    {
        // Drawn cards always land in CardGroup3. Assigning a new object through SelectedCard
        // selects it, since it can never equal the current selection, so the out-card button
        // appears at once.
        GameObject CardGroup = GameObject.Find("CardGroup3");
        GameObject temp = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
        temp = NGUITools.AddChild(CardGroup, temp);
        temp.GetComponent<ColliderCard>().Value = value;
        mPlayerHandCards.Add(temp);

        UIArrangeCardGroup(CardGroup);
        SelectedCard = temp;
    }

    //用户进入游戏桌子，用户已经有了数据
    void UIPlayerSit(int chairID)
    {
        // Any failure, such as a missing child, a player record absent from room data or a missing
        // component, is logged and swallowed so that one bad seat does not stop the message
        // handler.
        try
        {
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
            GameObject player = GameObject.Find("Player" + playerLocationIndex);
            GameObject head = player.transform.FindChild("Head").gameObject;

            head.SetActive(true);

            // Other seats get a plain countdown; the local seat's countdown ends in
            // TimeoutExitGame if the player never gets ready.
            if (chairID != gameData.meChairID)
            {
                head.transform.FindChild("Ready").gameObject.SetActive(false);
                SetPlayerTimer(chairID, 27);
            }
            else
            {
                SetPlayerTimer(chairID, 27, TimeoutExitGame);
            }

            GamePlayer otherPlayer = DataManager.Instance.GameData.playersByChairID[chairID];
            if (otherPlayer.cbMemberOrder != 0)
            {
                head.transform.FindChild("VIP").gameObject.SetActive(true);
            }

            GamePlayer roomPlayer = DataManager.Instance.RoomData.GetPlayer(otherPlayer.dwUserID);
            string name = Utility.GetPlatfromEncodingString(otherPlayer.szName);
            head.transform.FindChild("Name").GetComponent<UILabel>().text = name;
            var headImg = head.transform.FindChild("HeadImg");
            headImg.GetComponent<getPlayerByChair>().ChairID = chairID;
            headImg.GetComponent<getPlayerByChair>().PlayLocationIndex = playerLocationIndex;

            if (headImg != null)
            {
                var img = headImg.FindChild("Img");
                if (img != null)
                {
                    // Face IDs up to 6 use a bundled texture named by gender and number. Example:
                    // gender 1 with face 3 gives "WT03", and any other gender with face 2 gives
                    // "MT02". Larger IDs start a download whose completion arrives in
                    // EventDownLoadFinish and then WaitLoad.
                    string head_url = otherPlayer.cbGender == 1 ? "WT0" : "MT0";
                    int newImageIndex = otherPlayer.wFaceID > 6 ? 1 : otherPlayer.wFaceID;
                    head_url += newImageIndex;
                    if (otherPlayer.wFaceID <= 6)
                    {
                        img.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + head_url) as Texture;
                    }
                    else
                    {
                        DownLoadManager.Instance.StartDownLoadFace(otherPlayer.dwUserID, otherPlayer.wFaceID);
                    }
                }
            }

            // The money label shows the room-data score, not the game-data copy.
            head.transform.FindChild("Money").GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(roomPlayer.lScore);
        }
        catch (Exception e)
        {
            Log.Debug(e.Message);
        }
    }

    void UIPlayerFree(int chairID)
    {
        // Works for empty chairs as well: InitPlayer calls it for chairs 0 to 7 to blank every
        // slot before the known players are seated again.
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("Player" + playerLocationIndex).gameObject;
        GameObject head = player.transform.FindChild("Head").gameObject;

        head.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
        head.transform.FindChild("BankUser").gameObject.SetActive(false);
        head.transform.FindChild("VIP").gameObject.SetActive(false);
        head.SetActive(false);

        head.transform.FindChild("Ready").gameObject.SetActive(false);

        UnsetPlayerTimer(chairID);
    }

    void UIPlayerReady(int chairID)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("Player" + playerLocationIndex).gameObject;
        GameObject head = player.transform.FindChild("Head").gameObject;

        head.transform.FindChild("Ready").gameObject.SetActive(true);

        // Readying the local seat also hides the ready button and clears the top tip that
        // EventOnGameEnd set.
        if (chairID != gameData.meChairID)
        {
            UnsetPlayerTimer(chairID);
        }
        else
        {
            mUIBtnReady.SetActive(false);
            mUILabelTopTips.text = string.Empty;
            UnsetPlayerTimer(gameData.meChairID);
        }
    }

    void UIPlayerPlay(int chairID)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("Player" + playerLocationIndex);
        GameObject head = player.transform.FindChild("Head").gameObject;

        head.transform.FindChild("Ready").gameObject.SetActive(false);
        mUIBtnChangeTableOnTable.SetActive(false);

        // Only the banker's countdown keeps running when a seat switches to playing.
        if (chairID != BankerUser)
        {
            UnsetPlayerTimer(chairID);
        }

        if (chairID == gameData.meChairID)
        {
            mUIBtnReady.SetActive(false);
        }
    }

    void UIPlayerOffline(int chairID)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("PlayerGroup");
        GameObject head = player.transform.FindChild("Player" + playerLocationIndex).gameObject;
    }


    void UIArrangeCangCards(int opCard)
    {
        // Finds the first hand column that already holds a card of the declared index, then moves
        // every hand card of that index into it. Example: two copies in CardGroup1 and two in
        // CardGroup3 end up together in whichever of those columns comes first among CardGroup's
        // children.
        int index = mGameLogic.SwitchToCardIndex(opCard);
        GameObject cardsGroup = GameObject.Find("CardGroup");
        Dictionary<GameObject, int> counter = new Dictionary<GameObject, int>();
        GameObject targetCardGroup = null;
        if (cardsGroup != null)
        {
            for (int i = 0; i < cardsGroup.transform.childCount; i++)
            {
                Debug.Log("---------------------CardGroups:" + cardsGroup.transform.GetChild(i).gameObject.name);
                GameObject cardGroup = cardsGroup.transform.GetChild(i).gameObject;
                if (cardGroup == null)
                {
                    continue;
                }

                for (int j = 0; j < cardGroup.transform.childCount; j++)
                {
                    GameObject card = cardGroup.transform.GetChild(j).gameObject;
                    if (card == null)
                    {
                        continue;
                    }

                    // Matching uses Index, not Value, so different card values that map to the
                    // same index are gathered together.
                    if (card.GetComponent<ColliderCard>().Index == index)
                    {
                        targetCardGroup = cardGroup;
                        break;
                    }
                }

                if (targetCardGroup != null)
                {
                    break;
                }
            }

            if (targetCardGroup != null)
            {
                foreach (GameObject card in mPlayerHandCards)
                {
                    if (card.GetComponent<ColliderCard>().Index == index)
                    {
                        card.transform.parent = targetCardGroup.transform;
                        NGUITools.MarkParentAsChanged(card);
                    }
                }

                UIArrangeCardGroup(targetCardGroup);
            }
        }
    }

    void UIArrangeAllCardGroup()
    {
        GameObject[] cardGroups = GameObject.FindGameObjectsWithTag("GameCardGroup");
        if (cardGroups != null && cardGroups.Length > 0)
        {
            foreach (GameObject cardGroup in cardGroups)
            {
                UIArrangeCardGroup(cardGroup);
            }
        }
    }

    /// <summary>
    /// Cards are stacked along local Y despite the variable name. Spacing is 60 for the column with
    /// the selected card, otherwise 40, 30 for 6–8 cards and 20 for more than 8. Example: 7 cards,
    /// none selected, sit at y = -80, -50, ..., 100 with depths 17 down to 11, so earlier cards
    /// draw on top.
    /// </summary>
    void UIArrangeCardGroup(GameObject cardGroup, bool selectedCard = false)
    {
        if (cardGroup.transform.childCount > 0)
        {
            float posxOffset;
            if (selectedCard)
            {
                posxOffset = 60.0f;
            }
            else
            {
                posxOffset = 40.0f;
                if (cardGroup.transform.childCount > 5 && cardGroup.transform.childCount <= 8)
                {
                    posxOffset = 30.0f;
                }
                else if (cardGroup.transform.childCount > 8)
                {
                    posxOffset = 20.0f;
                }
            }

            float posx = -80;
            int depth = cardGroup.transform.childCount + 10;
            System.Collections.ArrayList cardList = new System.Collections.ArrayList();
            for (int i = 0; i < cardGroup.transform.childCount; i++)
            {
                cardList.Add(cardGroup.transform.GetChild(i).gameObject);
            }

            // Cards are positioned in the order returned by GameLogicHuapai.SortCards, not in
            // child order.
            GameLogicHuapai.SortCards(cardList);
            foreach (GameObject c in cardList)
            {
                Transform tmpCard = c.transform;
                tmpCard.localPosition = new Vector3(0, posx, 1);
                // Posorign keeps the resting position, presumably so ColliderCard can return the
                // card there after a drag or selection effect.
                tmpCard.GetComponent<ColliderCard>().Posorign = tmpCard.localPosition;
                tmpCard.GetComponent<ColliderCard>().Depth = depth;
                posx += posxOffset;
                --depth;
            }
        }
    }

    void UIMyselfOutCard(GameObject card, int outCardChair)
    {
        int value = card.GetComponent<ColliderCard>().Value;
        // The parent is captured before the card is destroyed so that its column can be re-laid
        // out afterwards.
        GameObject cardGroup = card.transform.parent.gameObject;

        // The field is cleared directly because assigning through SelectedCard would toggle the
        // selection instead.
        if (SelectedCard == card)
        {
            mSelectedCard = null;
        }

        NGUITools.Destroy(card);
        Resources.UnloadUnusedAssets();

        UIArrangeCardGroup(cardGroup);

        mUIBtnOutCard.SetActive(false);
    }

    void UIShowOperatePanel(int resumeUser, int actionMask, int actionCard)
    {
        GameObject panel = Resources.Load("Prefabs/UI/Game/OperatePanel") as GameObject;
        panel = NGUITools.AddChild(mUIRoot, panel);
        panel.transform.localPosition = new Vector3(0, 120, 0);

        panel.GetComponent<OperatePanelManager>().Init(resumeUser, actionMask, actionCard, mPlayerHandHuaCards);

        // In automatic mode TimeoutOperate sends a pass and destroys the panel created just above,
        // in the same frame.
        if (mTuoGuan)
        {
            TimeoutOperate();
        }
        else
        {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    void UIHideOperatePanel()
    {
        GameObject operatePanel = GameObject.Find("OperatePanel(Clone)");
        if (operatePanel != null)
        {
            NGUITools.Destroy(operatePanel);
        }

        // The multi-hu panel is removed here as well, so a chosen claim or a pass also closes any
        // open hu prompt.
        operatePanel = GameObject.Find("MultiHuOperatePanel(Clone)");
        if (operatePanel != null)
        {
            NGUITools.Destroy(operatePanel);
        }

        Resources.UnloadUnusedAssets();
    }

    void UIShowHuPanel(CmdHuapai.CMD_HuCardItem huCardItem, int huCard)
    {
        GameObject panel = Resources.Load("Prefabs/UI/Game/MultiHuOperatePanel") as GameObject;
        panel = NGUITools.AddChild(mUIRoot, panel);
        panel.transform.localPosition = new Vector3(215, 0, 0);
        panel.GetComponent<MultiHuOperatePanelManager>().mGameStatus = mGameStatus;

        // Automatic mode accepts hu through CmdOperate rather than passing.
        if (mTuoGuan)
        {
            CmdOperate(CmdHuapai.WIK_HU);
        }
        else
        {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    void UIHideHuPanel()
    {
        GameObject huOperatePanel = GameObject.Find("MultiHuOperatePanel(Clone)");
        if (huOperatePanel != null)
        {
            NGUITools.Destroy(huOperatePanel);
            Resources.UnloadUnusedAssets();
        }
    }

    void UIShowCangPanel(int userAction, int actionCard,
        Dictionary<int,int> siCangResult,
        Dictionary<int,int> wuCangResult)
    {
        GameObject panel = Resources.Load("Prefabs/UI/Game/CangPanel") as GameObject;
        panel = NGUITools.AddChild(mUIRoot, panel);
        panel.transform.localPosition = new Vector3(0, 120, 0);

        // The panel gets mode 2 in the cang phase and 1 otherwise. The countdown callback likewise
        // depends on the phase; in any other phase the panel opens with no countdown at all.
        int userActionType = mGameStatus == CmdHuapaiMulti.GS_HP_CANG ? 2 : 1;

        panel.GetComponent<CangPanelManager>().SetCangData(siCangResult, wuCangResult, mPlayerHandHuaCards, userActionType);

        if (mGameStatus == CmdHuapaiMulti.GS_HP_CANG)
        {
            if (mTuoGuan)
            {
                TimeoutCang();
            }
            else
            {
                SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutCang);
            }
        }
        else if (mGameStatus == CmdHuapaiMulti.GS_HP_PLAY)
        {
            if (mTuoGuan)
            {
                TimeoutOperate();
            }
            else
            {
                SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutOperate);
            }
        }
    }

    void UIHideCangPanel()
    {
        GameObject cangPanel = GameObject.Find("CangPanel(Clone)");
        if (cangPanel != null)
        {
            NGUITools.Destroy(cangPanel);
            Resources.UnloadUnusedAssets();
        }
    }

    //处理游戏结束消息
    void UIShowMultiGameSettlementPanel(CmdHuapaiMulti.CMD_S_GameEnd ge)
    {
        // Starts the local exit countdown so a player who ignores the results is stood up or
        // removed by TimeoutExitGame.
        SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);

        GameObject panel = Resources.Load("Prefabs/UI/Game/MultiGameSettlementPanel") as GameObject;
        panel = NGUITools.AddChild(mUIRoot, panel);
        panel.GetComponent<MultiGameSettlementPanelManager>().Display(ge, mPlayers);
    }

    //处理游戏结束消息
    void UIShowSettlementPanel(CmdHuapaiMulti.CMD_S_GameEnd ge)
    {
        SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);

        GameObject panel = Resources.Load("Prefabs/UI/Game/SettlementPanel") as GameObject;
        panel = NGUITools.AddChild(mUIRoot, panel);
        panel.GetComponent<SettlementPanelManager>().SetGameEndData(ge, mPlayerHandHuaCards, mPlayers);
    }

    void UIHideSettlementPanel()
    {
        GameObject huOperatePanel = GameObject.Find("SettlementPanel(Clone)");
        if (huOperatePanel != null)
        {
            NGUITools.Destroy(huOperatePanel);
            Resources.UnloadUnusedAssets();
        }
    }

    void UISetCellScore(int score)
    {
        mUILabelCellScore.GetComponent<UILabel>().text = score + "倍率";
    }

    void UISetGameStart()
    {
        mUIBtnReady.SetActive(false);
    }


    void UISetGameEnd()
    {
    }

    void UISetWarea(int chair, int kind, int centerCard, int huaCard)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        GameObject playerGroup = GameObject.Find("PlayerGroup");
        GameObject player = playerGroup.transform.FindChild("Player" + playerLocationIndex).gameObject;

        GameObject wareaCardPanel = player.transform.FindChild("WareaCardPanel").gameObject;

        // A new meld merges into an existing group on the same seat only when that group has the
        // same card index and a WIK_PENG bit, and the new kind has a WIK_GANG bit. Otherwise a
        // fresh group is added at 40% scale.
        int cindex = GameLogicHuapai.SwitchToCardIndex(centerCard);
        bool merageWarea = false;
        WareaCardGroupManager wareaToMerageWith = null;
        if (wareaCardPanel.transform.childCount > 0)
        {
            for (int i = 0; i < wareaCardPanel.transform.childCount; i++)
            {
                wareaToMerageWith = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                if (GameLogicHuapai.SwitchToCardIndex(wareaToMerageWith.value) == cindex
                    && (wareaToMerageWith.wareaType & CmdHuapai.WIK_PENG) != 0
                    && (kind & CmdHuapai.WIK_GANG) != 0)
                {
                    merageWarea = true;
                    break;
                }
            }
        }

        if (merageWarea)
        {
            if (wareaToMerageWith != null)
            {
                wareaToMerageWith.ResetWarea(kind, centerCard, huaCard);
            }
        }
        else
        {
            GameObject wareaCards = Resources.Load("Prefabs/UI/Game/WareaCardGroup") as GameObject;
            wareaCards = NGUITools.AddChild(wareaCardPanel, wareaCards);
            wareaCards.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);

            wareaCards.GetComponent<WareaCardGroupManager>().AddWarea(kind, centerCard, huaCard);

            // Only the local seat's new groups enter mWareaIndex; merged groups keep their
            // original entry.
            if (chair == gameData.meChairID)
            {
                mWareaIndex.Add(cindex, wareaCards.GetComponent<WareaCardGroupManager>());
            }
        }

        // Forces the grid to lay out the new or changed group immediately instead of on a later
        // frame.
        wareaCardPanel.GetComponent<UIGrid>().repositionNow = true;
        wareaCardPanel.GetComponent<UIGrid>().Reposition();
    }

    void WaitLoad(uint userid, string path)
    {
        // Resolves the downloaded face to a seat through playersByUserID, so the user must still
        // be at the table when the download finishes.
        GamePlayer player = DataManager.Instance.GameData.playersByUserID[userid];
        int playerChairId = player.wChairID;
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, playerChairId);
        GameObject playerGroup = GameObject.Find("Player" + playerLocationIndex);
        Debug.Log("playerLocationIndex = " + playerLocationIndex);
        GameObject head = playerGroup.transform.FindChild("Head").gameObject;
        Transform headImg = head.transform.FindChild("HeadImg");
        Transform img = headImg.FindChild("Img");
        StartCoroutine(DownLoadManager.Instance.WaitLoad(path, img.gameObject));
    }

    void UnsetPlayerTimer(int chair)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        // Slots are 1-based, hence the -1 into the timer array.
        mUITimers[playerLocationIndex - 1].GetComponent<TimeFireLine>().EndInvoke();
    }

    void SetPlayerTimer(int chair, int time, TimeFireLine.TimerEndEventHandler func = null)
    {
        try
        {
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
            // The callback, if any, runs when the countdown expires; passing null gives a purely
            // visual countdown.
            mUITimers[playerLocationIndex - 1].GetComponent<TimeFireLine>().TimerRun(time, func, 5, "TipSound");
        }
        catch (Exception e)
        {
            Log.Debug("*************SetPlayerTimer: chair=" + chair 
                + "**********************");
            Log.Debug(e.Message);
        }
    }

    void InitPlayer()
    {
        // Every chair 0–7 is blanked and all timers stopped before known players are redrawn, so a
        // seat left empty since the last round does not keep an old name or countdown.
        for (int i = 0; i < 8; i++)
        {
            UIPlayerFree(i);
        }

        // NGUITools.Broadcast sends EndInvoke to every active object, stopping all seat timers at
        // once.
        NGUITools.Broadcast("EndInvoke");

        if (gameData.playersByChairID != null)
        {
            List<int> chairIDs = new List<int>(gameData.playersByChairID.Keys);
            foreach (int chair in chairIDs)
            {
                UIPlayerSit(chair);
                if (gameData.playersByChairID[chair].cbUserStatus == 3)
                {
                    UIPlayerReady(chair);
                }
                else if (gameData.playersByChairID[chair].cbUserStatus == 5)
                {
                    UIPlayerPlay(chair);
                }
            }
        }
    }

    void InitUI()
    {
        switch (mGameStatus)
        {
            case CmdHuapaiMulti.GS_HP_FREE:
                mUIBtnReady.SetActive(true);
                mUIBtnMoreGroup.SetActive(false);
                break;
            case CmdHuapaiMulti.GS_HP_CANG:
                break;
            case CmdHuapaiMulti.GS_HP_PLAY:
                break;
        }

    }


    /// <summary>
    /// UIEventListener.onClick is assigned, not added to, so calling this twice does not stack
    /// button handlers. Both change-table buttons share one handler.
    /// </summary>
    void BindUIEvent()
    {
        if (mUIBtnTuoGuan != null)
        {
            UIEventListener.Get(mUIBtnTuoGuan).onClick = EventUIBtnTuoGuanClick;
        }

        if (mUIBtnTuoGuanCancel != null)
        {
            UIEventListener.Get(mUIBtnTuoGuanCancel).onClick = EventUIBtnTuoGuanCancelClick;
        }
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

        EventDispatcher.addNetErrorEventHandler(EventOnNetError);
        EventDispatcher.addDownloadFinishEventHandler(EventDownLoadFinish);
        EventGameDispatcher.addGameEnterGameEventHandler(EventOnGameEnter);
        EventGameDispatcher.addDragDropCardEndEventHandler(EventOnDragDropCardEnd);
        EventGameDispatcher.addGameSelectCardEventHandler(EventOnGameSelectCard);
        EventGameDispatcher.addGameOperateOverEventHandler(EventOnOperateOver);
        EventGameDispatcher.addGameCangOverEvnetHandler(EventOnCangOver);
        EventGameDispatcher.addGameReadyEventHandler(EventOnGameReady);
        EventGameDispatcher.addGameReturnEventHandler(EventOnGameReturn);
        EventGameDispatcher.addGameExitEventHandler(EventOnGameExit);
        EventGameDispatcher.addGameCancelHuEventHandler(EventOnCancelHu);
        EventGameDispatcher.addGameUserRightClickOutCardEventHandler(EventOnUserRightClickOutCard);

        EventDispatcher.addUserStatusEventHandler(EventOnUserStatus);
        EventDispatcher.addRoomUserStatusEventHandler(EventOnUserStatus);
        EventDispatcher.addSceneEventHandler(EventOnScene);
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
        EventGameDispatcher.addGameTableCardEventHandler(EventOnTableCard);
        EventGameDispatcher.addGameEndScoreEventHandler(EventOnGameEndScore);
        EventDispatcher.addGameBankRuptcyEventHandler(EventOnBankRuptcy);
        EventGameDispatcher.addGameCangInfoEventHandler(EventOnGameCangInfo);
        EventDispatcher.addSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.addBuglePropertyEventHandler(BuglePropertyCallBack);
    }

    //退出游戏
    void EventUIBtnExitClick(GameObject go)
    {
        Global.isExitRoom = true;
        // Leaving from the free phase or after winning stands up and returns to the main scene at
        // once, resetting the change-table allowance; leaving mid-game first asks the player to
        // confirm, because quitting costs score.
        if (mGameStatus == CmdHuapaiMulti.GS_HP_FREE || mIsWined)
        {
            CmdStandup();
            Global.changeTableCount = 0;
            Global.changeTableEanble = true;
            Global.loadSceneName = "Main";
            Application.LoadLevel("Loading");
        }
        else
        {
            UIManage.Instance.ShowMessageBox("提示", "正在游戏中，退出将扣分，确定退出吗？",
                EventAffirmExit);
        }
    }

    void EventAffirmExit(GameObject go)
    {
        // 发送离开游戏消息
        SocketManage.Instance.SendCmd(201, 200);
        // Invoke finds ExitGame by its string name, so renaming that method would silently stop
        // the delayed scene change.
        Invoke("ExitGame",3.0f);
    }

    void ExitGame()
    {
        Global.isExitRoom = true;
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    //点击出牌
    void EventUIBtnOutCardClick(GameObject go)
    {
        
        // The button is hidden before sending, but the card stays in the hand until
        // EventOnGameOutCard confirms the discard.
        if (mCanOutCard && mSelectedCard != null)
        {
            mUIBtnOutCard.SetActive(false);
            int value = mSelectedCard.GetComponent<ColliderCard>().Value;
            CmdOutCard(value);
        }
    }

    //托管
    void EventUIBtnTuoGuanClick(GameObject go)
    {
        // Enabling automatic play by button leaves TimeoutCount unchanged, unlike the timeout
        // path.
        mTuoGuan = true;
        mUITuoGuanPanel.SetActive(true);
        mUIBtnMoreGroup.SetActive(false);
    }

    //取消托管
    void EventUIBtnTuoGuanCancelClick(GameObject go)
    {
        UIHideTuoGuanPane();
    }

    void EventUIBtnMoreClick(GameObject go)
    {
        mUIBtnMoreGroup.SetActive(true);
    }

    void EventUIBtnMoreGroupClick(GameObject go)
    {
        mUIBtnMoreGroup.SetActive(false);
    }

    void EventUIBtnReadyClick(GameObject go)
    {
        EventOnGameReady();
    }

    void EventUIBtnChangeTableClick(GameObject go)
    {
        // Private tables always refuse. Otherwise a change is allowed in the free phase or after
        // winning, while the allowance flag is set and fewer than five changes have been made in a
        // row. Example: the fifth change raises the count to 5, so a sixth press shows the alert.
        // A press while the flag is false does nothing.
        if (Global.isTailor)
        {
            UIManage.Instance.ShowAlert("提示", "私人场无法换桌", true, "确定");
        }
        else
        {
            if (mGameStatus == CmdHuapaiMulti.GS_HP_FREE || mIsWined)
            {
                if (Global.changeTableEanble)
                {
                    if (Global.changeTableCount < 5)
                    {
                        Global.changeTableCount++;
                        Global.isChangeTable = true;
						// Cleared here and restored at game end, on a win or on a free-phase exit,
						// so repeated taps cannot start a second change.
						Global.changeTableEanble = false;
                        StartCoroutine(ChangeTable());
                    }
                    else
                    {
                        UIManage.Instance.ShowAlert("提示", "已连续换桌5次，请完成一盘后再换桌", true, "确定");
                    }
                }
            }
            else
            {
                UIManage.Instance.ShowAlert("提示", "游戏中无法换桌", true, "确定");
            }
        }
    }

    IEnumerator ChangeTable()
    {
        // Stands up, waits one second, then asks to sit again; the Loading scene then leads back
        // into Main for the new table.
        CmdStandup();
        yield return new WaitForSeconds(1f);
        SendUtilsPlatform.SendSitRequest();

        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    void EventOnDragDropCardEnd(GameObject src, GameObject dst)
    { 
        // Both the source and the target column are re-laid out after a drag between columns.
        UIArrangeCardGroup(src);
        UIArrangeCardGroup(dst);
    }

    void EventOnGameSelectCard(GameObject go)
    {
        SelectedCard = go;
    }

    void EventOnOperateOver(int opCode, int opCard)
    {
        // A pass (code 0) returns the player to waiting; any operation cancels the local
        // countdown, which CmdOperate triggers through EventGameOperateOver.
        if (opCode == 0)
        {
            UserWait = true;
        }

        CancelTimer(gameData.meChairID);
    }

    void EventOnCangOver(int opCode, int opCard)
    {
        CancelTimer(gameData.meChairID);
    }
   
    void EventOnGameEnter()
    {
        // Ignored once the game has ended, so a late enter message does not reset the board while
        // the settlement is showing.
        if (!mIsGameOver)
        {
            EnterGame();
        }
    }
   
    void EventOnUserContinue()
    {
        UnsetPlayerTimer(gameData.meChairID);
    }

    void EventOnUserRightClickOutCard(int value)
    {
        CmdOutCard(value);
    }

    void EventOnGameReady()
    {
        // The ready command goes out first, then the board is reset to the free phase; GameReset
        // also destroys any open settlement panel.
        CmdReady();
        mGameStatus = CmdHuapaiMulti.GS_HP_FREE;
        GameReset();
        UnsetPlayerTimer(gameData.meChairID);
        mPlayers.Clear();
    }

    void EventOnGameReturn()
    {
        Global.isChangeTable = true;
        StartCoroutine(ChangeTable());
    }

    void EventOnGameExit()
    {
        //计时器退出
        TimeoutExitGame();
    }

    void ActionDeal(byte[] cards)
    {
        // Sorts ascending by value, skips zero entries, creates a card object under CardGroup1 for
        // each, and buckets them by Index.
        Array.Sort(cards);
        //将卡牌分为两类，3张一组和剩余散牌
        Dictionary<int, ArrayList> baseCards = new Dictionary<int,ArrayList>();
        for(int i=0; i<cards.Length; i++)
        {
            if(cards[i] == 0)
            {
                continue;
            }

            GameObject temp = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
            temp = NGUITools.AddChild(GameObject.Find("CardGroup1"), temp);
            ColliderCard card = temp.GetComponent<ColliderCard>();
            card.Value = cards[i];

            mPlayerHandCards.Add(temp);

            if(baseCards.ContainsKey(card.Index))
            {
                baseCards[card.Index].Add(temp);
            }
            else
            {
                baseCards.Add(card.Index, new ArrayList(){temp});
            }
        }

        //将同组牌进行归组
        Dictionary<int, ArrayList> myGroupsListss = new Dictionary<int, ArrayList>();
        int index0 = 0;
        List<int> baseCardsKeys = new List<int>(baseCards.Keys);

        // Pass one: every index with three or more copies becomes its own group, taking numbers
        // from 0 upward.
        foreach(int i in baseCardsKeys)
        {
            if(baseCards[i].Count >= 3)
            {
                myGroupsListss.Add(index0, baseCards[i]);
                ++index0;
                baseCards.Remove(i);
            }
        }

        int[,] cardHua = new int[,]
        {
            {12,13,14},
            {18,19,20},
            {10,11,0},
            {2,16,17},
            {7,8,21},
            {6,9,15}
        };

        // Pass two: each fixed triple of indexes whose three members are all still present is
        // merged into a single group and removed from the leftovers.
        for(int i=0; i<6; i++)
        {
            if(baseCards.ContainsKey(cardHua[i,0]) && baseCards.ContainsKey(cardHua[i,1]) && baseCards.ContainsKey(cardHua[i,2]))
            {
                int keep = baseCards[cardHua[i,0]].Count + baseCards[cardHua[i,1]].Count + baseCards[cardHua[i,2]].Count;
                if(keep >= 3)
                {
                    myGroupsListss.Add(index0, baseCards[cardHua[i,0]]);
                    myGroupsListss[index0].AddRange(baseCards[cardHua[i,1]]);
                    myGroupsListss[index0].AddRange(baseCards[cardHua[i,2]]);

                    ++index0;

                    baseCards.Remove(cardHua[i,0]);
                    baseCards.Remove(cardHua[i,1]);
                    baseCards.Remove(cardHua[i,2]);
                }
            }
        }

        baseCardsKeys = new List<int>(baseCards.Keys);

        // Pass three packs the leftovers in key order into one group until its running count
        // exceeds 2, then starts the next. Example: leftovers with 1, 1 and 2 cards give totals 1,
        // 2 and 4; the third bucket closes the group and later buckets go into the next one.
        int total = 0;
        foreach(int i in baseCardsKeys)
        {
            if(myGroupsListss.ContainsKey(index0))
            {
                myGroupsListss[index0].AddRange(baseCards[i]);
            }
            else
            {
                myGroupsListss.Add(index0, baseCards[i]);
            }

            total += baseCards[i].Count;
            if(total > 2)
            {
                ++index0;
                total = 0;
            }
        }

        // Group number n is placed under the object named "CardGroup" + (n + 1), so the scene
        // needs a column for every group this deal produces.
        baseCardsKeys = new List<int>(myGroupsListss.Keys);
        foreach(int i in baseCardsKeys)
        {
            string strName = "CardGroup" + (i + 1);
            GameObject cardGroup = GameObject.Find(strName);
            foreach(GameObject gg in myGroupsListss[i])
            {
                if(gg != null)
                {
                    gg.transform.parent = cardGroup.transform;
                    NGUITools.MarkParentAsChanged(gg);
                }
            }
        }

        myGroupsListss = null;
        baseCards = null;
        // Parenting alone leaves positions unchanged, so every column is re-laid out at the end.
        UIArrangeAllCardGroup();
		PlayTableSound ("send_card");
    }

    void EventOnNetError(SocketEvent netError)
    {
        // The only action on the alert is SocketManage.Instance.OnDeath.
        UIManage.Instance.ShowAlert(string.Empty, "网络连接已断开，请重新进入", true, "确定", SocketManage.Instance.OnDeath);
    }

    public void EventOnUserStatus(CMD_GR_UserStatus userStatus)
    {
        //桌子玩家
        GameData gameData = DataManager.Instance.GameData;

        if (gameData.playersByChairID.ContainsKey((int)userStatus.dwUserID))//判断用户是否是该桌玩家
        {
            GamePlayer player = gameData.playersByChairID[(int)userStatus.dwUserID];
            if (player.wTableID != gameData.meTableID)
            {
                return;
            }
        }

        switch (userStatus.cbUserStatus)
        {
            case 0:
            case 1:
                // Status 0, or status 1 for a player whose score still meets the entry limit,
                // removes a known user from the seat and from game data. If that user is the local
                // one with no chair and no table change is under way, the scene returns to Main.
                if (userStatus.cbUserStatus == 1
                    && DataManager.Instance.UserData.gameScore < Global.EnterLimitScore)
                {
                }
                else
                {
                    if (gameData.playersByUserID.ContainsKey(userStatus.dwUserID))//判断用户是否是该桌玩家
                    {
                        GamePlayer existPlayer = gameData.playersByUserID[userStatus.dwUserID];
                        if (existPlayer != null)
                        {
                            UIPlayerFree(existPlayer.wChairID);
                            gameData.RemovePlayer(userStatus.dwUserID);
                        }

                        if (!Global.isChangeTable
                            && userStatus.wChairID == GameConst.INVALID_CHAIR
                            && userStatus.dwUserID == DataManager.Instance.UserData.userID)
                        {
                            Global.loadSceneName = "Main";
                            Application.LoadLevel("Loading");
                        }
                    }
                }

                break;
            // The remaining statuses act only on the local table: 6 marks another seat offline, 5
            // playing, 3 ready, and 2 copies the room record into game data before drawing the
            // seat; 4 is ignored.
            case 6:
                if (userStatus.wTableID == gameData.meTableID && userStatus.wChairID != gameData.meChairID)
                {
                    UIPlayerOffline(userStatus.wChairID);
                }
                break;
            case 5:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    UIPlayerPlay(userStatus.wChairID);
                }
                break;
            case 3:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    UIPlayerReady(userStatus.wChairID);
                }
                break;
            case 2:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    gameData.AddPlayer(DataManager.Instance.RoomData.GetPlayer(userStatus.dwUserID).Clone());
                    UIPlayerSit(userStatus.wChairID);
                }
                break;
            case 4:
                break;
        }
    }

    void EventDownLoadFinish(uint userid, string path)
    {
        Debug.Log("加载头像 ：userid = " + userid + "   path : " + path);
        WaitLoad(userid, path);
    }

    void EventOnScene(byte[] data)
    {        
        // Restores the table after entering or reconnecting. The branch follows mGameStatus, which
        // EventOnGFOption must already have set; the scene struct itself does not pick the phase.
        switch (mGameStatus)
        {
            case CmdHuapaiMulti.GS_HP_FREE:
                Log.Debug("CmdHuapaiMulti.GS_HP_FREE");
                data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_StatusFree.Size);
                CmdHuapaiMulti.CMD_S_StatusFree freeData = new CmdHuapaiMulti.CMD_S_StatusFree();
                freeData.Init(data);
                BankerUser = freeData.wBankerUser;
                mGameStatus = CmdHuapaiMulti.GS_HP_FREE;
                mGameStart = false;
                UISetCellScore((int)freeData.lCellScore);
                break;
            case CmdHuapaiMulti.GS_HP_CANG:
                Log.Debug("CmdHuapaiMulti.GS_HP_CANG");
                mGameStatus = CmdHuapaiMulti.GS_HP_CANG;
                mGameStart = false;

                // Asks for fresh per-seat declaration counts; the answer arrives later in
                // EventOnGameCangInfo.
                CmdCangInfo();//发送获取藏信息命令

                data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_StatusCang.Size);
                CmdHuapaiMulti.CMD_S_StatusCang cgData = new CmdHuapaiMulti.CMD_S_StatusCang();
                cgData.Init(data);

                // EnterGame resets the board, which also resets CardCount and BankerUser, so both
                // are assigned only after it.
                EnterGame();

                SetPlayers();
                mUIBtnReady.SetActive(false);
                mUIBtnChangeTableOnTable.SetActive(false);

                UISetCellScore((int)cgData.lCellScore);
                CardCount = cgData.cbLeftCardCount;

                BankerUser = cgData.wBankerUser;

                mCanOutCard = false;

                foreach (GameObject timer in mUITimers)
                {
                    NGUITools.Broadcast("EndInvoke", timer);
                }

                // The hand is rebuilt from the snapshot, and the flower counts are replaced
                // wholesale from the same data.
                ActionDeal(cgData.cbCardData);
                mPlayerHandHuaCards = mGameLogic.GetHuaCard(cgData.cbCardData);

                //其他玩家藏
                foreach (int i in cgData.bSiCangIndex)
                {
                    if (i != 0 && !mSiCangIndex.Contains(i))
                    {
                        mSiCangIndex.Add(i);
                    }
                }

                foreach (int i in cgData.bWuCangIndex)
                {
                    if (i != 0 && !mWuCangIndex.Contains(i))
                    {
                        mWuCangIndex.Add(i);
                    }
                }

                // If the snapshot says the local seat acts first, the hu panel takes priority over
                // declaration choices; any other seat leaves the local player waiting.
                if (cgData.wFirstCurrentUser == gameData.meChairID)
                {
                    if ((cgData.cbFirstCurrentAction & CmdHuapai.WIK_HU) != 0)
                    {
                        UIShowHuPanel(cgData.HuCardItem, 0);
                    }
                    else if ((cgData.cbFirstCurrentAction & CmdHuapai.WIK_SICANG) != 0
                        || (cgData.cbFirstCurrentAction & CmdHuapai.WIK_WUCANG) != 0)
                    {
                        CangOperate(cgData.cbFirstCurrentAction, 0);
                    }
                }
                else
                {
                    mUIWaitTips.SetActive(true);
                    UserWait = true;
                    mCanOutCard = false;
                }

                break;
            case CmdHuapaiMulti.GS_HP_PLAY:
                Log.Debug("CmdHuapaiMulti.GS_HP_PLAY");
                mGameStatus = CmdHuapaiMulti.GS_HP_PLAY;
                mGameStart = true;

                CmdCangInfo();//发送获取藏信息命令
                
                data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_StatusPlay.Size);
                CmdHuapaiMulti.CMD_S_StatusPlay pdata = new CmdHuapaiMulti.CMD_S_StatusPlay();
                pdata.Init(data);

                EnterGame();

                SetPlayers();
                mUIBtnReady.SetActive(false);
                mUIBtnChangeTableOnTable.SetActive(false);

                UISetCellScore((int)pdata.lCellScore);
                CardCount = pdata.cbLeftCardCount;

                BankerUser = pdata.wBankerUser;

                mCanOutCard = false;
                foreach (GameObject timer in mUITimers)
                {
                    NGUITools.Broadcast("EndInvoke", timer);
                }

                // Restores the hu icon for every chair flagged in bHu; a missing player, head or
                // icon object only skips that chair.
                for(int i = 0; i < pdata.bHu.Length; ++i)
                {
                    if(Convert.ToBoolean(pdata.bHu[i]))
                    {
                        int playerLocation = mGameLogic.GetPlayerChair(gameData.meChairID, i);
                        GameObject player = GameObject.Find("Player" + playerLocation);
                        if(player == null)
                        {
                            continue;
                        }

                        Transform head = player.transform.FindChild("Head");
                        if(head == null)
                        {
                            continue;
                        }

                        Transform huIcon = head.FindChild("HuIcon");
                        if(huIcon == null)
                        {
                            continue;
                        }

                        huIcon.gameObject.SetActive(true);
                    }
                }

                ActionDeal(pdata.cbCardData);
                mPlayerHandHuaCards = mGameLogic.GetHuaCard(pdata.cbCardData);

                //其他玩家藏
                foreach (int i in pdata.bSiCangIndex)
                {
                    if (i != 0 && !mSiCangIndex.Contains(i))
                    {
                        mSiCangIndex.Add(i);
                    }
                }

                foreach (int i in pdata.bWuCangIndex)
                {
                    if (i != 0 && !mWuCangIndex.Contains(i))
                    {
                        mWuCangIndex.Add(i);
                    }
                }

                if (pdata.cbOutCardData != 0)
                {
                    AnimOutCard(pdata.wOutCardUser, pdata.cbOutCardData);
                }

                // Discards are stored as three blocks of 34, one per chair, and are added
                // interleaved: card i of chair 0, then chair 1, then chair 2. Zero entries are
                // skipped.
                for (int i = 0; i < 34; ++i)
                {
                    int index = 0 + i;
                    if (pdata.cbDiscardCard[index] != 0)
                    {
                        mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(pdata.cbDiscardCard[index]);
                    }

                    index = 34 + i;
                    if (pdata.cbDiscardCard[index] != 0)
                    {
                        mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(pdata.cbDiscardCard[index]);
                    }

                    index = 68 + i;
                    if (pdata.cbDiscardCard[index] != 0)
                    {
                        mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(pdata.cbDiscardCard[index]);
                    }
                }

                // Melds are three blocks of 8, one per chair, and only entries with a nonzero
                // center card and kind are drawn.
                for (int i = 0; i < 8; ++i)
                {
                    CmdHuapaiMulti.CMD_WeaveItem wi;

                    int index = 0 + i;
                    wi = pdata.WeaveItemArray[index];
                    if (wi != null && wi.cbCenterCard != 0 && wi.cbWeaveKind != 0)
                    {
                        UISetWarea(0, wi.cbWeaveKind, wi.cbCenterCard, wi.cbHuaCardCount);
                    }

                    index = 8 + i;
                    wi = pdata.WeaveItemArray[index];
                    if (wi != null && wi.cbCenterCard != 0 && wi.cbWeaveKind != 0)
                    {
                        UISetWarea(1, wi.cbWeaveKind, wi.cbCenterCard, wi.cbHuaCardCount);
                    }

                    index = 16 + i;
                    wi = pdata.WeaveItemArray[index];
                    if (wi != null && wi.cbCenterCard != 0 && wi.cbWeaveKind != 0)
                    {
                        UISetWarea(2, wi.cbWeaveKind, wi.cbCenterCard, wi.cbHuaCardCount);
                    }
                }

                if (pdata.wCurrentUser == gameData.meChairID)
                {
                    mActionMask = pdata.cbActionMask;

                    // A zero mask means a plain discard turn, with TimeoutSendCard as the
                    // fallback. Otherwise the hu panel wins over declarations, and declarations
                    // win over the other claims; every branch except hu clears the stored mask.
                    if (pdata.cbActionMask == 0)
                    {
                        mUIWaitTips.SetActive(true);
                        UserWait = false;
                        mCanOutCard = true;
                        mActionMask = 0;
                        mActionCard = 0;
                        SetPlayerTimer(pdata.wCurrentUser, mTimeout, TimeoutSendCard);
                    }
                    else if ((pdata.cbActionMask & CmdHuapai.WIK_HU) != 0)
                    {
                        mActionMask = mActionMask & 127;
                        UIShowHuPanel(pdata.HuCardItem, pdata.cbActionCard);
                    }
                    else if ((pdata.cbActionMask & CmdHuapai.WIK_SICANG) != 0
                        || (pdata.cbActionMask & CmdHuapai.WIK_WUCANG) != 0)
                    {
                        CangOperate(pdata.cbActionMask, pdata.cbActionCard);
                        mActionMask = 0;
                    }
                    else if ((pdata.cbActionMask & CmdHuapai.WIK_ZHAO) != 0
                        || (pdata.cbActionMask & CmdHuapai.WIK_KAIFANG) != 0
                        || (pdata.cbActionMask & CmdHuapai.WIK_DUI) != 0)
                    {
                        UIShowOperatePanel(pdata.wOutCardUser, pdata.cbActionMask, pdata.cbActionCard);
                        mActionMask = 0;
                    }
                }
                else
                {
                    mUIWaitTips.SetActive(true);
                    UserWait = true;
                    mCanOutCard = false;
                }
                break;
        }
    }

    void EventOnGFOption(CMD_GF_Option option)
    {
        // Sets the phase that EventOnScene later relies on.
        mGameStatus = option.bGameStatus;
        mAllowLookon = option.bAllowLookon;
    }

    void EventDetectSocket()
    {
        Debug.Log("收到心跳消息退出");
        // A detect-socket message is handled like the exit countdown expiring.
        TimeoutExitGame();
    }

    void EventOnUserScore(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
        CMD_GR_UserScore up = new CMD_GR_UserScore();
        up.Init(data);

        Log.Debug("游戏分数：" + up.UserScore.lScore);
        // Only the local player's money label is refreshed; scores of other users are logged only.
        if (up.dwUserID == DataManager.Instance.UserData.userID)
        {
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, gameData.meChairID);
            GameObject player = GameObject.Find("Player" + playerLocationIndex);
            if (player != null)
            {
                Transform head = player.transform.FindChild("Head");
                if (head != null)
                {
                    Transform label = head.transform.FindChild("Money");
                    if (label != null)
                    {
                        label.gameObject.GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(up.UserScore.lScore);
                    }
                }
            }
        }
    }

    void EventOnBankRuptcy(CMD_GP_LowPro_Info BankerEvent)
    {
        Debug.Log("接受破产补助信息");
        GameObject BankerRuptcy = Resources.Load("Prefabs/UI/BankRuptcy") as GameObject;
        BankerRuptcy = NGUITools.AddChild(GameObject.Find("UI Root"), BankerRuptcy);
        // The game type passed on is always SDRSDZ, whatever type this table runs.
        BankerRuptcy.GetComponent<BankRuptcy>().SetLowPInfo(BankerEvent.lGold, BankerEvent.ITime, GameType.SDRSDZ);
    }

    //out card
    void EventOnGameOutCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_OutCard.Size);
        CmdHuapaiMulti.CMD_S_OutCard op = new CmdHuapaiMulti.CMD_S_OutCard();
        op.Init(data);

        // For the local discard, the selected card is preferred when its Value matches exactly.
        // Otherwise CardGroup3 down to CardGroup1 are searched, taking the last matching child in
        // the first column that has one.
        if (op.wOutCardUser == gameData.meChairID)
        {
            mCanOutCard = false;
            UserWait = true;

            mActionCard = 0;
            mActionMask = 0;

            GameObject selected = null;
            if (mSelectedCard != null && mSelectedCard.GetComponent<ColliderCard>().Value == op.cbOutCardData)
            {
                selected = mSelectedCard;
            }

            if (selected != null)
            {
                mSelectedCard = null;
            }
            else
            {
                int value = op.cbOutCardData;
                GameObject cardGroup;
                for (int i = mCardGroupNumber; i >= 1; --i)
                {
                    cardGroup = GameObject.Find("CardGroup" + i);
                    if (cardGroup != null)
                    {
                        for (int j = 0; j < cardGroup.transform.childCount; ++j)
                        {
                            Transform child = cardGroup.transform.GetChild(j);
                            if (child != null
                                && child.gameObject.GetComponent<ColliderCard>().Value == value)
                            {
                                selected = child.gameObject;
                            }
                        }

                        if (selected != null)
                        {
                            break;
                        }
                    }
                }
            }

            // Once found, the card leaves the hand list and the scene, the flower counts drop by
            // one, and the discard is animated to the center.
            if (selected != null)
            {
                mPlayerHandCards.Remove(selected);
                UIMyselfOutCard(selected, DataManager.Instance.GameData.meChairID);

                RemovePlayerHandHuaCard(op.cbOutCardData);
                //发声
                AnimOutCard(op.wOutCardUser, op.cbOutCardData);
                PlayCardSound(GameLogicHuapai.SwitchToCardIndex(op.cbOutCardData), op.wOutCardUser);
            }

            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, gameData.meChairID);

            // The local countdown is stopped whether or not a matching card was found.
            NGUITools.Broadcast("EndInvoke", mUITimers[playerLocationIndex - 1]);
        }
        else
        {
            UnsetPlayerTimer(op.wOutCardUser);
            AnimOutCard(op.wOutCardUser, op.cbOutCardData);
            PlayCardSound(GameLogicHuapai.SwitchToCardIndex(op.cbOutCardData), op.wOutCardUser);
        }
    }

    void EventOnTableCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_GameEnd.Size);
        CmdHuapaiMulti.CMD_S_GameEnd ge = new CmdHuapaiMulti.CMD_S_GameEnd();
        ge.Init(data);

        // On a local win the hand columns are emptied and the player is marked as winner, which
        // unlocks exit and table change before the phase changes.
        if (ge.wWinner == gameData.meChairID)
        {
            if (!Global.isTailor 
                && Global.serverType != GameConst.SERVER_TYPE_MATCH
                && Global.serverType != 16)
            {
                mUIBtnChangeTableOnTable.SetActive(true);
            }

            UIHideCangPanel();
            UIHideOperatePanel();
            UserWait = true;
            mCanOutCard = false;
            mIsWined = true;
            Global.changeTableCount = 0;
            Global.changeTableEanble = true;

            GameObject[] cardGroup = GameObject.FindGameObjectsWithTag("GameCardGroup");
            foreach (GameObject disCardGroup in cardGroup)
            {
                while (disCardGroup.transform.childCount > 0)
                {
                    NGUITools.Destroy(disCardGroup.transform.GetChild(0).gameObject);
                }
            }
        }

        // When the winner did not provide the winning card, the card lying in the center is
        // cleared.
        if(ge.wWinner != ge.wProvideUser)
        {
            while (mUIOutCardLocation.transform.childCount > 0)
            {
                NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0));
            }
            Resources.UnloadUnusedAssets();
        }

        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, ge.wWinner);
        GameObject player = GameObject.Find("Player" + playerLocationIndex);
        if (player != null)
        {
            Transform wareaCardPanel = player.transform.FindChild("WareaCardPanel");
            if (wareaCardPanel != null)
            {
                while (wareaCardPanel.childCount > 0)
                {
                    NGUITools.Destroy(wareaCardPanel.GetChild(0).gameObject);
                }
                Resources.UnloadUnusedAssets();

                // The winner's meld panel is rebuilt from HuCardItem. Flower counts come from the
                // local dictionary when the winner is the local seat; otherwise they are counted
                // from that chair's 36-byte slice of cbCardData, using the same (b & 240) == 16
                // test.
                CmdHuapai.CMD_HuCardItem huItem = ge.HuCardItem;
                Dictionary<int, int> winCardHandHuaCards;
                if (ge.wWinner == gameData.meChairID)
                {
                    winCardHandHuaCards = new Dictionary<int, int>(mPlayerHandHuaCards);
                }
                else
                {
                    winCardHandHuaCards = new Dictionary<int, int>();

                    byte[] winCardData = new byte[36];
                    Memory.CopyMemory(ge.cbCardData, ge.wWinner * 36,
                        winCardData, 0, 36);
                    foreach (byte b in winCardData)
                    {
                        if (b != 0 && (b & 240) == 16)
                        {
                            int cbIndex = GameLogicHuapai.SwitchToCardIndex(b);
                            if (winCardHandHuaCards.ContainsKey(cbIndex))
                            {
                                winCardHandHuaCards[cbIndex]++;
                            }
                            else
                            {
                                winCardHandHuaCards.Add(cbIndex, 1);
                            }
                        }
                    }
                }

                float posx = 0;
                float posy = 0;

                // Each nonzero weave kind becomes a column: GetCardWeave fills up to five values,
                // with -1 meaning an empty slot, and the cards stack downward 20 units apart. Each
                // following column moves 40 units to the right.
                for (int i = 0; i < huItem.cbWeaveKind.Length; ++i)
                {
                    if (huItem.cbWeaveKind[i] != 0)
                    {
                        IGameLogic logic = GameLogicHuapai.GetCurrentGameLogic();
                        int[] cardData = new int[] { -1, -1, -1, -1, -1 };
                        logic.GetCardWeave(huItem.cbWeaveKind[i], huItem.cbCenterCard[i],
                            huItem.cbHuaCardCount[i], ref cardData);

                        // For kind 64, specific card slots get bit 4 set (| 16) when a matching
                        // flower count remains, and each use lowers that count, so one flower copy
                        // marks at most one slot.
                        if (huItem.cbWeaveKind[i] == 64)
                        {
                            if (huItem.cbCenterCard[i] == 0
                                || huItem.cbCenterCard[i] == 2
                                || huItem.cbCenterCard[i] == 4
                                || huItem.cbCenterCard[i] == 6)
                            {
                                if (winCardHandHuaCards.ContainsKey(huItem.cbCenterCard[i])
                                    && winCardHandHuaCards[huItem.cbCenterCard[i]] > 0)
                                {
                                    cardData[0] = cardData[0] | 16;
                                    --winCardHandHuaCards[huItem.cbCenterCard[i]];
                                    if (winCardHandHuaCards[huItem.cbCenterCard[i]] <= 0)
                                    {
                                        winCardHandHuaCards.Remove(huItem.cbCenterCard[i]);
                                    }
                                }
                                if (winCardHandHuaCards.ContainsKey(huItem.cbCenterCard[i] + 2)
                                    && winCardHandHuaCards[huItem.cbCenterCard[i] + 2] > 0)
                                {
                                    cardData[2] = cardData[2] | 16;
                                    --winCardHandHuaCards[huItem.cbCenterCard[i] + 2];
                                    if (winCardHandHuaCards[huItem.cbCenterCard[i] + 2] <= 0)
                                    {
                                        winCardHandHuaCards.Remove(huItem.cbCenterCard[i] + 2);
                                    }
                                }
                            }
                            if (huItem.cbCenterCard[i] == 1
                                || huItem.cbCenterCard[i] == 3
                                || huItem.cbCenterCard[i] == 5
                                || huItem.cbCenterCard[i] == 7)
                            {
                                if (winCardHandHuaCards.ContainsKey(huItem.cbCenterCard[i] + 1)
                                    && winCardHandHuaCards[huItem.cbCenterCard[i] + 1] > 0)
                                {
                                    cardData[1] = cardData[1] | 16;
                                    --winCardHandHuaCards[huItem.cbCenterCard[i] + 1];
                                    if (winCardHandHuaCards[huItem.cbCenterCard[i] + 1] <= 0)
                                    {
                                        winCardHandHuaCards.Remove(huItem.cbCenterCard[i] + 1);
                                    }
                                }
                            }
                            if (huItem.cbCenterCard[i] == 10
                                && winCardHandHuaCards.ContainsKey(0)
                                && winCardHandHuaCards[0] > 0)
                            {
                                cardData[1] = cardData[1] | 16;
                                --winCardHandHuaCards[0];
                                if (winCardHandHuaCards[0] <= 0)
                                {
                                    winCardHandHuaCards.Remove(0);
                                }
                            }
                            if (huItem.cbCenterCard[i] == 15
                                && winCardHandHuaCards.ContainsKey(6)
                                && winCardHandHuaCards[6] > 0)
                            {
                                cardData[0] = cardData[0] | 16;
                                --winCardHandHuaCards[6];
                                if (winCardHandHuaCards[6] <= 0)
                                {
                                    winCardHandHuaCards.Remove(6);
                                }
                            }
                            if (huItem.cbCenterCard[i] == 16
                                && winCardHandHuaCards.ContainsKey(2)
                                && winCardHandHuaCards[2] > 0)
                            {
                                cardData[1] = cardData[1] | 16;
                                --winCardHandHuaCards[2];
                                if (winCardHandHuaCards[2] <= 0)
                                {
                                    winCardHandHuaCards.Remove(2);
                                }
                            }
                            if (huItem.cbCenterCard[i] == 21
                                && winCardHandHuaCards.ContainsKey(8)
                                && winCardHandHuaCards[8] > 0)
                            {
                                cardData[1] = cardData[1] | 16;
                                --winCardHandHuaCards[8];
                                if (winCardHandHuaCards[8] <= 0)
                                {
                                    winCardHandHuaCards.Remove(8);
                                }
                            }
                        }
                        else if (huItem.cbCenterCard[i] == 0
                                || huItem.cbCenterCard[i] == 2
                                || huItem.cbCenterCard[i] == 4
                                || huItem.cbCenterCard[i] == 6
                                || huItem.cbCenterCard[i] == 8)
                        {
                            if (winCardHandHuaCards.ContainsKey(huItem.cbCenterCard[i]))
                            {
                                logic.GetCardWeave(huItem.cbWeaveKind[i], huItem.cbCenterCard[i],
                                    winCardHandHuaCards[huItem.cbCenterCard[i]], ref cardData);
                                winCardHandHuaCards.Remove(huItem.cbCenterCard[i]);
                            }
                        }

                        if (cardData != null && cardData.Length > 0)
                        {
                            for (int j = 0; j < cardData.Length; ++j)
                            {
                                int card = cardData[j];
                                int index = logic.SwitchToCardIndex(card);
                                if (card >= 0)
                                {
                                    GameObject wareaCards = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
                                    wareaCards = NGUITools.AddChild(wareaCardPanel.gameObject, wareaCards);
                                    wareaCards.GetComponent<Card>().Value = card;
                                    wareaCards.GetComponent<Card>().down.SetActive(false);
                                    wareaCards.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                                    wareaCards.transform.localPosition = new Vector3(posx, posy, 1);
                                    posy -= 20;
                                }
                            }
                        }

                        posx += 40;
                        posy = 0;
                    }
                }

                // YaKou indexes are turned into card data in place on the parsed struct, with bit
                // 4 added when a flower copy remains for indexes 0–8 even, and drawn in the column
                // after the last weave.
                for (int i = 0; i < huItem.cbYaKou.Length; ++i)
                {
                    if (huItem.cbYaKou[i] == 0
                    || huItem.cbYaKou[i] == 2
                    || huItem.cbYaKou[i] == 4
                    || huItem.cbYaKou[i] == 6
                    || huItem.cbYaKou[i] == 8)
                    {
                        if (winCardHandHuaCards.ContainsKey(huItem.cbYaKou[i])
                            && winCardHandHuaCards[huItem.cbYaKou[i]] > 0)
                        {
                            int yaKouIndex = huItem.cbYaKou[i];
                            huItem.cbYaKou[i] = (byte)(GameLogicHuapai.SwitchToCardData(yaKouIndex) | 16);
                            --winCardHandHuaCards[yaKouIndex];
                            if (winCardHandHuaCards[yaKouIndex] <= 0)
                            {
                                winCardHandHuaCards.Remove(yaKouIndex);
                            }
                        }
                        else
                        {
                            huItem.cbYaKou[i] = (byte)GameLogicHuapai.SwitchToCardData(huItem.cbYaKou[i]);
                        }
                    }
                    else
                    {
                        huItem.cbYaKou[i] = (byte)GameLogicHuapai.SwitchToCardData(huItem.cbYaKou[i]);
                    }

                    GameObject wareaCards = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
                    wareaCards = NGUITools.AddChild(wareaCardPanel.gameObject, wareaCards);
                    wareaCards.GetComponent<Card>().Value = huItem.cbYaKou[i];
                    wareaCards.GetComponent<Card>().down.SetActive(false);
                    wareaCards.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                    wareaCards.transform.localPosition = new Vector3(posx, posy, 1);
                    posy -= 20;
                }
            }


            if (player == null)
            {
                return;
            }

            if (player.transform.FindChild("Head") == null)
            {
                return;
            }

            GameObject head = player.transform.FindChild("Head").gameObject;
            if (head.transform.FindChild("HuIcon") == null)
            {
                return;
            }

            GameObject huIcon = head.transform.FindChild("HuIcon").gameObject;
            huIcon.SetActive(true);
            UnsetPlayerTimer(ge.wWinner);


            // The sound plays only when the hand did not end by a quit, and always uses the local
            // seat's gender.
            if (!ge.bIsQuit)
            {
                if (ge.wWinner == GameConst.INVALID_CHAIR)
                {
                    PlayTablePlayerSound("huangpai", gameData.meChairID);
                }
                else if (ge.wWinner == ge.wProvideUser)
                {
                    PlayTablePlayerSound("zimo", gameData.meChairID);
                }
                else
                {
                    PlayTablePlayerSound("hu", gameData.meChairID);

                }
            }


        }

    }

    void EventOnGameEndScore(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_GameEndScore.Size);
        CmdHuapaiMulti.CMD_S_GameEndScore gr = new CmdHuapaiMulti.CMD_S_GameEndScore();
        gr.Init(data);

        // Each chair with a nonzero score gets a fresh money animation, replacing a child named
        // MoneyNumberAnim if one exists; winners also get the star animation.
        for (int i = 0; i < gr.lGameScore.Length; ++i)
        {
            long score = gr.lGameScore[i];
            if (score != 0)
            {
                int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, i);
                GameObject player = GameObject.Find("Player" + playerLocationIndex);
                if (player != null)
                {
                    Transform moneyNumberAnim = player.transform.FindChild("MoneyNumberAnim");
                    if (moneyNumberAnim != null)
                    {
                        NGUITools.Destroy(moneyNumberAnim.gameObject);
                        Resources.UnloadUnusedAssets();
                    }

                    if (score != 0)
                    {
                        GameObject anim = Resources.Load("Prefabs/Anims/MoneyNumberAnim") as GameObject;
                        anim = NGUITools.AddChild(player, anim);
                        anim.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
                        anim.GetComponent<MoneyNumberAnim>().PlayAnimation((int)score);
                    }

                    if (score > 0)
                    {
                        GameObject anim = Resources.Load("Prefabs/Anims/AnimYellowStart") as GameObject;
                        anim = NGUITools.AddChild(player, anim);
                    }
                }
            }
        }
    }

    //处理游戏结束消息
    void EventOnGameEnd(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_GameEnd.Size);
        CmdHuapaiMulti.CMD_S_GameEnd ge = new CmdHuapaiMulti.CMD_S_GameEnd();
        ge.Init(data);

        // Closes automatic play and all option panels first, then shows the multi-seat settlement,
        // frees the change-table allowance and starts a countdown on every other seat.
        UIHideTuoGuanPane();
        UIHideCangPanel();
        UIHideOperatePanel();

        Global.changeTableCount = 0;
        Global.changeTableEanble = true;

        UIShowMultiGameSettlementPanel(ge);
        // Game over blocks EventOnGameEnter from resetting the board until the player presses
        // ready.
        mIsGameOver = true;
        mGameStatus = CmdHuapaiMulti.GS_HP_FREE;
        if (!Global.isTailor
            && Global.serverType != GameConst.SERVER_TYPE_MATCH
            && Global.serverType != 16)
        {
            mUIBtnChangeTableOnTable.SetActive(true);
        }

        List<int> chairIDs = new List<int>(DataManager.Instance.GameData.playersByChairID.Keys);
        foreach (int chair in chairIDs)
        {
            if (chair == gameData.meChairID)
            {
                continue;
            }

            SetPlayerTimer(chair, mTimeout);
        }

        mUILabelTopTips.text = "请点准备";
    }


    void EventOnGameOperateResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.
            CMD_S_OperateResult.Size);
        CmdHuapaiMulti.CMD_S_OperateResult or = new CmdHuapaiMulti.
            CMD_S_OperateResult();
        or.Init(data);

        UIHideOperatePanel();
        UIHideCangPanel();
        // Declaration counts are requested again after every operation so the head labels stay
        // current.
        CmdCangInfo();

        bool merageWarea = false;
        if (or.wOperateUser == gameData.meChairID)
        {
            int cbCardIndex = GameLogicHuapai.SwitchToCardIndex(or.cbOperateCard);

            //更新四藏索引
            if ((or.cbOperateCode & CmdHuapai.WIK_SICANG) != 0)
            {
                mSiCangIndex.Add(cbCardIndex);
            }
            //更新五藏索引
            if ((or.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
            {
                Dictionary<int, int> cardsIndex = GetCardsInex();
                if (cardsIndex.ContainsKey(cbCardIndex)
                    && cardsIndex[cbCardIndex] == 1)
                {
                    if (mWareaIndex.ContainsKey(cbCardIndex)
                        && mWareaIndex[cbCardIndex].wareaType == 2)
                    {
                        RemovePlayerHandCard(or.cbOperateCard, 1, 0);

                        UISetWarea(gameData.meChairID, or.cbOperateCode,
                            or.cbOperateCard, 0);
                        merageWarea = true;
                    }
                }
                else
                {
                    mWuCangIndex.Add(cbCardIndex);
                    if (mSiCangIndex.Contains(cbCardIndex))
                    {
                        mSiCangIndex.Remove(cbCardIndex);
                    }
                }
            }

            //开藏或者五藏时重新排列
            if ((or.cbOperateCode & CmdHuapai.WIK_SICANG) != 0
                || (or.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
            {
                UIArrangeCangCards(or.cbOperateCard);
            }

            // Claims consume matching hand cards by index: 2 for WIK_DUI, 3 for WIK_ZHAO and 4 for
            // WIK_KAIFANG.
            if ((or.cbOperateCode & CmdHuapai.WIK_DUI) != 0)
            {
                RemovePlayerHandCard(or.cbOperateCard, 2, 0);
            }
            if ((or.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0)
            {
                RemovePlayerHandCard(or.cbOperateCard, 3, 0);
            }
            if ((or.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0)
            {
                RemovePlayerHandCard(or.cbOperateCard, 4, 0);
            }
                
            if ((or.cbOperateCode & CmdHuapai.WIK_HU) != 0)
            {
                Log.Debug("***********自己胡牌********************");
            }

            // Any nonzero operation gives the local seat a discard turn; the discard countdown
            // starts even after a pass.
            if (or.wOperateUser == gameData.meChairID && or.cbOperateCode != 0)
            {
                UserWait = false;
                mCanOutCard = true;
            }
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            if ((or.cbOperateCode & CmdHuapai.WIK_HU) != 0)
            {
                Log.Debug("***********胡牌********************wOperateUser:"
                    + or.wOperateUser);
            }
            SetPlayerTimer(or.wOperateUser, mTimeout);
        }

        //去掉当前桌面牌
        if ((or.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0
                    || (or.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0
                    || (or.cbOperateCode & CmdHuapai.WIK_DUI) != 0)
        {
            GameObject currentOutCard = GameObject.Find("CurrentOutCard");
            if (currentOutCard != null)
            {
                NGUITools.Destroy(currentOutCard);
            }

            if (mUIOutCardLocation.transform.childCount > 0)
            {
                while(mUIOutCardLocation.transform.childCount > 0)
                {
                    
                    NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
                }
                Resources.UnloadUnusedAssets();
            }

            UISetWarea(or.wOperateUser, or.cbOperateCode,
                        or.cbOperateCard, or.cbHuaCardCount);
        }

        // Another seat's five-declaration is shown as an extension only if that seat already has a
        // meld with bit 2 in wareaType and the same card index; this also decides which sound
        // plays below.
        if((or.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0 
            && or.wOperateUser != gameData.meChairID)
        {
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, or.wOperateUser);
            GameObject playerGroup = GameObject.Find("PlayerGroup");
            GameObject player = playerGroup.transform.FindChild("Player" + playerLocationIndex).gameObject;
            
            GameObject wareaCardPanel = player.transform.FindChild("WareaCardPanel").gameObject;
            
            int cindex = GameLogicHuapai.SwitchToCardIndex(or.cbOperateCard);
            if(wareaCardPanel.transform.childCount > 0)
            {
                for (int i = 0; i < wareaCardPanel.transform.childCount; i++)
                {
                    WareaCardGroupManager tempWarea = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                    if ((tempWarea.wareaType & 2) == 0)
                    {
                        continue;
                    }
                    if (GameLogicHuapai.SwitchToCardIndex(tempWarea.value) != cindex)
                    {
                        continue;
                    }

                    merageWarea = true;
                    UISetWarea(or.wOperateUser, or.cbOperateCode,
                        or.cbOperateCard, or.cbHuaCardCount);
                    break;
                }
            }
        }

        //发声
        if ((or.cbOperateCode & CmdHuapai.WIK_DUI) != 0)
        {
            PlayTablePlayerSound("dui", or.wOperateUser);
            UIShowOperateEffect(or.wOperateUser, CmdHuapai.WIK_DUI);
        }
        if ((or.cbOperateCode & CmdHuapai.WIK_ZHAO) != 0)
        {
            PlayTablePlayerSound("zhao", or.wOperateUser);
            UIShowOperateEffect(or.wOperateUser, CmdHuapai.WIK_ZHAO);
        }
        if ((or.cbOperateCode & CmdHuapai.WIK_KAIFANG) != 0)
        {
            PlayTablePlayerSound("kaifan", or.wOperateUser);
            UIShowOperateEffect(or.wOperateUser, CmdHuapai.WIK_KAIFANG);
        }
        if ((or.cbOperateCode & CmdHuapai.WIK_SICANG) != 0)
        {
            PlayTablePlayerSound("tong", or.wOperateUser);
            UIShowOperateEffect(or.wOperateUser, CmdHuapai.WIK_SICANG);
        }
        if ((or.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
        {
            // A merged five-declaration plays "ganta" with effect code 288; a plain one plays
            // "zhaitong".
            if (merageWarea)
            {
                PlayTablePlayerSound("ganta", or.wOperateUser);
                UIShowOperateEffect(or.wOperateUser, 288);
            }
            else
            {
                PlayTablePlayerSound("zhaitong", or.wOperateUser);
                UIShowOperateEffect(or.wOperateUser, CmdHuapai.WIK_WUCANG);
            }
        }
    }

    void EventOnGameOperateNotify(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.
            CMD_S_OperateNotify.Size);
        CmdHuapaiMulti.CMD_S_OperateNotify nt = new CmdHuapaiMulti.
            CMD_S_OperateNotify();
        nt.Init(data);

        int cbCardIndex = mGameLogic.SwitchToCardIndex(nt.cbActionCard);

        // A zero mask changes nothing. Otherwise the hu panel takes priority with the mask kept
        // for EventOnCancelHu; declarations and claims clear the stored mask once their panel is
        // shown.
        if (nt.cbActionMask != 0)
        {
            mActionMask = nt.cbActionMask;
            mActionCard = nt.cbActionCard;

            if ((nt.cbActionMask & CmdHuapai.WIK_HU) != 0)
            {
                mActionMask = mActionMask & 127;
                UIShowHuPanel(nt.HuCardItem, mActionCard);
            }
            else if ((mActionMask & CmdHuapai.WIK_SICANG) != 0
                || (mActionMask & CmdHuapai.WIK_WUCANG) != 0)
            {
                // A five-declaration that would extend an own wareaType 2 meld goes through the
                // operate panel instead of the declaration panel.
                if ((mActionMask & CmdHuapai.WIK_WUCANG) != 0 
                    && mWareaIndex.ContainsKey(cbCardIndex)
                    && mWareaIndex[cbCardIndex].wareaType == 2)
                {
                    UIShowOperatePanel(nt.wResumeUser, nt.cbActionMask, nt.cbActionCard);
                }
                else
                {
                    CangOperate(mActionMask, mActionCard);
                }

                mActionMask = 0;
                mActionCard = 0;
            }
            else if ((mActionMask & CmdHuapai.WIK_DUI) != 0
                || (mActionMask & CmdHuapai.WIK_ZHAO) != 0
                || (mActionMask & CmdHuapai.WIK_KAIFANG) != 0)
            {
                UIShowOperatePanel(nt.wResumeUser, nt.cbActionMask, nt.cbActionCard);
                mActionMask = 0;
                mActionCard = 0;
            }
            // Any offered action suspends discarding until the player resolves it.
            mCanOutCard = false;
        }
    }

    void EventOnCancelHu()
    {
        // After hu is declined, a zero stored mask sends a pass; otherwise the claim panel or the
        // declaration choices reopen for the kept mask.
        if (mActionMask == 0)
        {
            CmdHuapaiMulti.CMD_C_OperateCard loc = new CmdHuapaiMulti.CMD_C_OperateCard();
            loc.cbOperateCode = 0;
            loc.cbOperateCard = 0;
            SocketManage.Instance.SendData(400, 3, loc.ToArray());
        }
        else if ((mActionMask & CmdHuapai.WIK_DUI) != 0
            || (mActionMask & CmdHuapai.WIK_ZHAO) != 0
            || (mActionMask & CmdHuapai.WIK_KAIFANG) != 0)
        {
            UIShowOperatePanel(0, mActionMask, mActionCard);
        }
        else if ((mActionMask & CmdHuapai.WIK_SICANG) != 0
            || (mActionMask & CmdHuapai.WIK_WUCANG) != 0)
        {
            CangOperate(mActionMask, 0);
        }
    }

    void EventOnGameCangInfo(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_CANG_INFO.Size);
        CmdHuapaiMulti.CMD_CANG_INFO ci = new CmdHuapaiMulti.CMD_CANG_INFO();
        ci.Init(data);

        // Counts are copied into a fixed eight-slot array and written to the CangNum label of each
        // chair's screen slot.
        int[] cangInfo = new int[8];
        for (int i = 0; i < ci.cbUserCangCount.Length; ++i)
        {
            cangInfo[i] += ci.cbUserCangCount[i];
        }

        for (int i = 0; i < cangInfo.Length; ++i)
        {
            Debug.Log("更新藏数：" + cangInfo[i]);
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, i);
            GameObject player = GameObject.Find("PlayerGroup");
            GameObject playerLocation = player.transform.FindChild("Player" + playerLocationIndex).gameObject;
            playerLocation.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(cangInfo[i]);
        }
    }

    void EventOnGameSendCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_SendCard.Size);
        CmdHuapaiMulti.CMD_S_SendCard sc = new CmdHuapaiMulti.CMD_S_SendCard();
        sc.Init(data);

        // Each drawn card is added to the hand, selected and counted for flowers, and the local
        // seat gets a discard turn.
        if (sc.wCurrentUser == gameData.meChairID)
        {
            for (int i = 0; i < sc.cbSendCount; ++i)
            {
                int cardData = sc.cbCardData[i];

                //发牌效果
                UISendCard(cardData);
                AddPlayerHandHuaCard(cardData);
            }

            UserWait = false;
            mCanOutCard = true;

            // With an action offered, the panel chosen starts its own countdown. A single drawn
            // card that completes a five over an own wareaType 2 meld goes to the operate panel;
            // other declarations go to CangOperate.
            if (sc.cbActionMask != 0)
            {
                mActionMask = sc.cbActionMask;
                mActionCard = 0;

                if ((sc.cbActionMask & CmdHuapai.WIK_HU) != 0)
                {
                    mActionMask = mActionMask & 127;
                    UIShowHuPanel(sc.HuCardItem, mActionCard);
                }
                else if ((sc.cbActionMask & CmdHuapai.WIK_SICANG) != 0
                    || (sc.cbActionMask & CmdHuapai.WIK_WUCANG) != 0)
                {
                    if ((sc.cbActionMask & CmdHuapai.WIK_WUCANG) != 0
                        && sc.cbSendCount == 1)
                    {
                        int cbCardIndex = GameLogicHuapai.SwitchToCardIndex(sc.cbCardData[0]);
                        if (mWareaIndex.ContainsKey(cbCardIndex)
                            && mWareaIndex[cbCardIndex].wareaType == 2)
                        {
                            UIShowOperatePanel(sc.wCurrentUser, sc.cbActionMask, sc.cbCardData[0]);
                        }
                        else
                        {
                            CangOperate(sc.cbActionMask, 0);
                        }
                    }
                    else
                    {
                        CangOperate(sc.cbActionMask, 0);
                    }

                    mActionMask = 0;
                }
            }
            else
            {
                // With no action, automatic play discards at once and still raises TimeoutCount;
                // otherwise the discard countdown starts.
                if (mTuoGuan)
                {
                    TimeoutSendCard();
                }
                else
                {
                        SetPlayerTimer(sc.wCurrentUser, mTimeout, TimeoutSendCard);
                }
            }
        }
        else
        {
            SetPlayerTimer(sc.wCurrentUser, mTimeout);
        }

        // The setter already refreshes the tip, so the explicit call repeats the same text.
        CardCount -= sc.cbSendCount;
        UISetSurplusCardTips(CardCount);
    }

    void EventOnGameSendCangCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_SendCangCard.Size);
        CmdHuapaiMulti.CMD_S_SendCangCard sc = new CmdHuapaiMulti.CMD_S_SendCangCard();
        sc.Init(data);

        // Cards handed out during the declaration phase only fill the hand; no turn or countdown
        // starts here.
        if (sc.wCurrentUser == gameData.meChairID)
        {
            for (int i = 0; i < sc.cbSendCount; ++i)
            {
                int cardData = sc.cbCardData[i];
                UISendCard(cardData);
                AddPlayerHandHuaCard(cardData);
            }
        }

        CardCount -= sc.cbSendCount;
        UISetSurplusCardTips(CardCount);
    }

    void EventOnGameStartPlay(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_GameStartPlay.Size);
        CmdHuapaiMulti.CMD_S_GameStartPlay gs = new CmdHuapaiMulti.CMD_S_GameStartPlay();
        gs.Init(data);

        BankerUser = gs.wBankerUser;
        mCurrentUser = GameConst.INVALID_CHAIR;
        mGameStart = true;

        mUIBtnChangeTableOnTable.SetActive(false);

        UISetCellScore((int)gs.lCellScore);
        UISetGameStart();
        ActionDeal(gs.cbCardData);
        mPlayerHandHuaCards = mGameLogic.GetHuaCard(gs.cbCardData);

        // The phase is set before the tip refresh because UISetSurplusCardTips writes only in the
        // cang or play phase.
        mGameStatus = CmdHuapaiMulti.GS_HP_PLAY;

        UISetSurplusCardTips(CardCount);

        NGUITools.Broadcast("EndInvoke");
        // SetPlayers must run first because the deduction uses mPlayers.Count. Example: a count of
        // 100 with three names gives 100 - 12 - 1 = 87.
        SetPlayers();
        CardCount = CardCount - 4 * mPlayers.Count - 1;

        mUIWaitTips.SetActive(true);
        // The local seat either gets the discard turn with TimeoutSendCard as fallback, or waits
        // while the current seat's countdown runs.
        if (gs.wCurrentUser == gameData.meChairID)
        {
            UserWait = false;
            mCanOutCard = true;
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            UserWait = true;
            mCanOutCard = false;
            SetPlayerTimer(gs.wCurrentUser, mTimeout);
        }
    }

    void EventOnGameStartCang(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_GameStartCang.Size);
        CmdHuapaiMulti.CMD_S_GameStartCang gs = new CmdHuapaiMulti.CMD_S_GameStartCang();
        gs.Init(data);

        BankerUser = gs.wBankerUser;
        mCurrentUser = GameConst.INVALID_CHAIR;
        mGameStart = false;

        mUIBtnChangeTableOnTable.SetActive(false);

        UISetCellScore((int)gs.lCellScore);
        UISetGameStart();
        ActionDeal(gs.cbCardData);
        mPlayerHandHuaCards = mGameLogic.GetHuaCard(gs.cbCardData);

        mGameStatus = CmdHuapaiMulti.GS_HP_CANG;

        UISetSurplusCardTips(CardCount);

        NGUITools.Broadcast("EndInvoke");
        SetPlayers();
        CardCount = CardCount - 4 * mPlayers.Count - 1;

        // When the local seat acts first, hu is offered only if it is also the banker and the hu
        // bit is set; otherwise declaration choices open if either declaration bit is set.
        if (gs.wFirstCurrentUser == gameData.meChairID)
        {
            if (gs.wBankerUser == gameData.meChairID
                && (gs.cbFirstCurrentAction & CmdHuapai.WIK_HU) != 0)
            {
                mActionMask = gs.cbFirstCurrentAction;
                mActionCard = 0;
                UIShowHuPanel(gs.HuCardItem, 0);
            }
            else if ((gs.cbFirstCurrentAction & CmdHuapai.WIK_SICANG) != 0
                || (gs.cbFirstCurrentAction & CmdHuapai.WIK_WUCANG) != 0)
            {
                mActionMask = gs.cbFirstCurrentAction;
                mActionCard = 0;
                CangOperate(mActionMask, 0);
                mActionMask = 0;
            }
        }
        else
        {
            mUIWaitTips.SetActive(true);
            UserWait = true;
            SetPlayerTimer(gs.wFirstCurrentUser, mTimeout);
        }
    }

    void EventOnGameCangResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapaiMulti.CMD_S_CangResult.Size);
        CmdHuapaiMulti.CMD_S_CangResult cl = new CmdHuapaiMulti.CMD_S_CangResult();
        cl.Init(data);

        CmdCangInfo();

        // Effects are requested for every seat, but only the local seat's declarations update the
        // index lists and regroup hand cards.
        if ((cl.cbOperateCode & CmdHuapai.WIK_SICANG) != 0)
        {
            UIShowOperateEffect(cl.wOperateUser, CmdHuapai.WIK_SICANG);
        }
        if ((cl.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
        {
            UIShowOperateEffect(cl.wOperateUser, CmdHuapai.WIK_WUCANG);
        }

        if (cl.wOperateUser == gameData.meChairID)
        {
            if ((cl.cbOperateCode & CmdHuapai.WIK_SICANG) != 0)
            {
                mSiCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(cl.cbOperateCard));
            }
            if ((cl.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
            {
                mWuCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(cl.cbOperateCard));
            }
            if ((cl.cbOperateCode & CmdHuapai.WIK_SICANG) != 0
                || (cl.cbOperateCode & CmdHuapai.WIK_WUCANG) != 0)
            {
                UIArrangeCangCards(cl.cbOperateCard);
            }
        }

        // When the declaration phase ends, play begins. The local seat moves first only if it is
        // both current and banker, taking the hu panel when bBankerHu is set.
        if (cl.bFinishCang)
        {
            mGameStatus = CmdHuapaiMulti.GS_HP_PLAY;
            mGameStart = true;
            mUIWaitTips.SetActive(true);

            if (cl.wCurrentUser == gameData.meChairID && gameData.meChairID == mBankerUser)
            {
                if (cl.bBankerHu)
                {
                    mActionMask = mActionMask & 127;
                    UIShowHuPanel(cl.HuCardItem, 0);
                }
                else
                {
                    UserWait = false;
                    mCanOutCard = true;
                    SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
                }
            }
            else
            {
                UserWait = true;
                mCanOutCard = false;
                SetPlayerTimer(cl.wCurrentUser, mTimeout);
            }
        }

        // Independently of the phase change, a pending declaration for the current seat opens
        // choices locally or starts that seat's countdown.
        if(cl.wCurrentUser == gameData.meChairID)
        {
            if((cl.cbCurrentAction & CmdHuapai.WIK_SICANG) != 0 
            || (cl.cbCurrentAction & CmdHuapai.WIK_WUCANG) != 0)
            {
                mActionMask = cl.cbCurrentAction;
                CangOperate(cl.cbCurrentAction, 0);
                mActionMask = 0;
            }
        }
        else
        {
            if((cl.cbCurrentAction & CmdHuapai.WIK_SICANG) != 0
            || (cl.cbCurrentAction & CmdHuapai.WIK_WUCANG) != 0)
            {
                SetPlayerTimer(cl.wCurrentUser, mTimeout);
            }
        }

        // The operator's countdown stops when the turn has passed to someone else.
        if (cl.wCurrentUser != cl.wOperateUser && cl.wOperateUser != GameConst.INVALID_CHAIR)
        {
            UnsetPlayerTimer(cl.wOperateUser);
        }
    }

    /**接受服务器端赠送消息回调函数
     * */
    void getGiftCallBackEvent(CMD_GF_GiftNotify giftNotify)
    {
        UserData userdata = DataManager.Instance.UserData;
        tagPropBoxCell[] propboxcells = userdata.UserPropBox.prop;
        GameObject item = null;
        // When the sender is the local user, the matching gift counter drops for IDs 1001–1004.
        // The prop then flies from the sender's head image toward the receiver's, and both users
        // must be present in playersByUserID.
        if (giftNotify.bSuccess == 1) //赠送成功
        {
            //判断自己的玩家发送成功
            if (giftNotify.dwSendUserID == DataManager.Instance.UserData.userID)
            {
                switch (giftNotify.wGiftID)
                {
                    case 1001:
                        --Global.RoseCount;
                        break;
                    case 1002:
                        --Global.ThumbCount;
                        break;
                    case 1003:
                        --Global.ShooseCount;
                        break;
                    case 1004:
                        --Global.BombCount;
                        break;
                    default:
                        break;
                }

            }
            item = Resources.Load("Prefabs/UI/CommonProp/PropItem") as GameObject;

            
            GamePlayer player1 = gameData.playersByUserID[giftNotify.dwSendUserID];//发送者
            GamePlayer player2 = gameData.playersByUserID[giftNotify.dwRcvUserID];//接收者

            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, player1.wChairID);
            int playerLoactionIndex2 = mGameLogic.GetPlayerChair(gameData.meChairID, player2.wChairID);

            GameObject gameObject1 = GameObject.Find("Player" + playerLocationIndex);
            GameObject gameObject2 = GameObject.Find("Player" + playerLoactionIndex2);

            Transform tran1 = gameObject1.transform.FindChild("Head");
            Transform tran2 = gameObject2.transform.FindChild("Head");

            Transform tran1Img = tran1.FindChild("HeadImg");
            Transform tran2Img = tran2.FindChild("HeadImg");

            Global.TargetPosition = tran2Img.transform.position;
            item = NGUITools.AddChild(gameObject1, item);

            item.transform.position = tran1Img.position;

            item.GetComponent<PropItem>().setInfo(giftNotify.wGiftID);


        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "对不起道具赠送失败！", true, "确定");
        }
    }

    //喇叭道具处理
    void BuglePropertyCallBack(CMD_GF_BugleProperty bugle)
    {
        UserData userdata = DataManager.Instance.UserData;
        tagPropBoxCell[] propboxcells = userdata.UserPropBox.prop;
        // The bugle counter drops only when the decoded sender name equals the local username;
        // every message is shown as a system message.
        if (Utility.GetPlatfromEncodingString(bugle.szUserName) == DataManager.Instance.UserData.username)
        {
            Global.LaBaCount--;
        }
        string buglecontext = Utility.GetPlatfromEncodingString(bugle.szContext);
        Debug.Log("喇叭内容：" + buglecontext);
        UIManage.Instance.ShowSysMsg(buglecontext);
    }


    void CmdCangInfo()
    {
        SocketManage.Instance.SendCmd(400, 10);
    }

    void CmdStandup()
    {
        SocketManage.Instance.SendCmd(202, 103);
    }

    void CmdLeaveGame()
    {
        SocketManage.Instance.SendCmd(202, 104);
    }

    void CmdLeaveRoom()
    {
     
    }

    void CmdReady()
    {
        SocketManage.Instance.SendCmd(401, 2);
    }

    void CmdSitSuccess()
    {
        // Sends the device identifier and an MD5 of the stored password, only in the free phase.
        if (mGameStatus == CmdHuapaiMulti.GS_HP_FREE)
        {
            CMD_GF_Info info = new CMD_GF_Info();
            info.bAllowLookon = Convert.ToByte(false);
            info.szComputerID = Device.GetDeviceUniqueIdentifier();
            info.szPass = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();

            SocketManage.Instance.SendData(401, 1, info.ToArray());
        }
    }

    void CmdOperate(int opCode, int opCard = 0)
    {
        CmdHuapai.CMD_C_OperateCard oc = new CmdHuapai.CMD_C_OperateCard();
        oc.cbOperateCode = (byte)opCode;
        oc.cbOperateCard = (byte)opCard;

        // After sending, the hu panel or the operate panel closes, and EventGameOperateOver
        // reaches EventOnOperateOver, which stops the local countdown.
        SocketManage.Instance.SendData(400, 3, oc.ToArray());
        
        if(opCode == CmdHuapai.WIK_HU)
        {
            UIHideHuPanel();
        }
        else
        {
            UIHideOperatePanel();
        }

        EventGameDispatcher.EventGameOperateOver(opCode, opCard);
    }

    void CmdOutCard(int value)
    {
        try
        {
            CmdHuapaiMulti.CMD_C_OutCard oc = new CmdHuapaiMulti.CMD_C_OutCard();
            // Convert.ToByte throws for values outside 0–255; the catch drops that exception and
            // nothing is sent.
            oc.cbCardData = Convert.ToByte(value);

            SocketManage.Instance.SendData(400, 1, oc.ToArray());
        }
        catch (System.Exception)
        {

        }
    }

    void SetPlayers()
    {
        // Inserts or overwrites the decoded name for every seated chair; chairs that left are not
        // removed.
        List<int> chairIDS = new List<int>(gameData.playersByChairID.Keys);
        foreach (int chairID in chairIDS)
        {
            if (mPlayers.ContainsKey(chairID))
            {
                mPlayers[chairID] =
                    Utility.GetPlatfromEncodingString(gameData.playersByChairID[chairID].szName);
            }
            else
            {
                mPlayers.Add(chairID,
                    Utility.GetPlatfromEncodingString(gameData.playersByChairID[chairID].szName));
            }
        }
    }

    void CancelTimer(int chair)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        mUITimers[playerLocationIndex - 1].GetComponent<TimeFireLine>().EndInvoke();
    }

    public void AddPlayerHandHuaCard(int cardData)
    {
        // Only nonzero values whose bits 4–7 equal 1 are counted. Example: 21 & 240 = 16, so it is
        // counted, while 37 & 240 = 32, so it is not.
        if (cardData != 0 && (cardData & 240) == 16)
        {
            int cindex = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(cindex))
            {
                mPlayerHandHuaCards[cindex]++;
            }
            else
            {
                mPlayerHandHuaCards.Add(cindex, 1);
            }
        }
    }

    public void RemovePlayerHandHuaCard(int cardData)
    {
        // Mirrors AddPlayerHandHuaCard; values that fail the bit test or have no entry are
        // ignored, and an entry is removed once its count reaches zero.
        if (cardData != 0 && (cardData & 240) == 16)
        {
            int cindex = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(cindex))
            {
                mPlayerHandHuaCards[cindex]--;

                if (mPlayerHandHuaCards[cindex] <= 0)
                {
                    mPlayerHandHuaCards.Remove(cindex);
                }
            }
        }
    }

    void TimeoutExitGame()
    {
        // Stands up in the free phase and leaves the game otherwise; the scene change is left to
        // later server messages or other handlers.
        if (mGameStatus == CmdHuapaiMulti.GS_HP_FREE)
        {
            CmdStandup();
        }
        else
        {
            CmdLeaveGame();
        }

        Global.isExitRoom = true;
    }

    void TimeoutSendCard()
    {
        bool isOutCardFinished = false;

        // Discards the first child of the highest-numbered non-empty column, checking CardGroup3
        // first. The inner loop never goes past its first child.
        for (int i = mCardGroupNumber; i >= 1; --i)
        {
            GameObject cardGroup = GameObject.Find("CardGroup" + i);
            if (cardGroup == null)
            {
                continue;
            }

            if (cardGroup.transform.childCount > 0)
            {
                for (int j = 0; j < cardGroup.transform.childCount; ++j)
                {
                    GameObject card = cardGroup.transform.GetChild(j).gameObject;
                    int value = card.GetComponent<ColliderCard>().Value;

                    CmdOutCard(value);//出牌
                    isOutCardFinished = true;
                    break;
                }
            }

            if (isOutCardFinished)
            {
                break;
            }
        }

        // Every automatic discard counts toward the two timeouts that enable automatic play.
        TimeoutCount++;
    }

    void TimeoutCang()
    {
        // Sends a zero declaration code, meaning no declaration, and closes the declaration panel.
        CmdHuapaiMulti.CMD_C_CangCard loc = new CmdHuapaiMulti.CMD_C_CangCard();
        loc.cbOperateCode = 0;
        loc.cbOperateCard = 0;

        TimeoutCount++;
        SocketManage.Instance.SendData(400, 2, loc.ToArray());
        UIHideCangPanel();
    }

    void TimeoutOperate()
    {
        // Sends a zero operation code, a pass, and closes the operate panels.
        CmdHuapaiMulti.CMD_C_OperateCard loc = new CmdHuapaiMulti.CMD_C_OperateCard();
        loc.cbOperateCode = 0;
        loc.cbOperateCard = 0;

        TimeoutCount++;

        SocketManage.Instance.SendData(400, 3, loc.ToArray());
        UIHideOperatePanel();
    }

    void RemovePlayerHandCard(int value, int count, int huaCount)
    {
        // Removes up to count hand cards matching the index, in hand-list order, then re-lays out
        // every column.
        int index = GameLogicHuapai.SwitchToCardIndex(value);
        int rc = 0;
        List<GameObject> tempArray = new List<GameObject>();
        foreach (GameObject card in mPlayerHandCards)
        {
            if (card.GetComponent<ColliderCard>().Index == index)
            {
                tempArray.Add(card);
                ++rc;
            }

            if (rc >= count)
            {
                break;
            }
        }

        foreach (GameObject card in tempArray)
        {
            mPlayerHandCards.Remove(card);
            NGUITools.Destroy(card);
        }

        Resources.UnloadUnusedAssets();

        UIArrangeAllCardGroup();
    }

    void CangOperate(int userAction, int actionCard)
    {
        // Five-declarations are looked for after removing indexes already declared at five, and
        // four-declarations after also removing those declared at four. Example: five undeclared
        // copies of one index appear in both results, since a count of 5 passes both tests.
        Dictionary<int, int> cardsIndex = GetCardsInex();
        foreach (int index in mWuCangIndex)
        {
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }

        Dictionary<int, int> wuCangResult = new Dictionary<int, int>();
        AnalyseWuCang(cardsIndex, ref wuCangResult);

        foreach (int index in mSiCangIndex)
        {
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }

        Dictionary<int, int> siCangResult = new Dictionary<int, int>();
        AnalyseSiCang(cardsIndex, ref siCangResult);

        // With nothing to declare, the phase's pass is sent at once and the local countdown stops,
        // so no empty panel appears.
        if (siCangResult.Count > 0 || wuCangResult.Count > 0)
        {
            UIShowCangPanel(userAction, actionCard, siCangResult, wuCangResult);
        }
        else
        {
            if (mGameStatus == CmdHuapaiMulti.GS_HP_CANG)
            {
                TimeoutCang();
                UnsetPlayerTimer(gameData.meChairID);
            }
            else if (mGameStatus == CmdHuapaiMulti.GS_HP_PLAY)
            {
                TimeoutOperate();
                UnsetPlayerTimer(gameData.meChairID);
            }
        }
    }


    /// <summary>
    /// Builds a histogram of hand-card indexes from mPlayerHandCards.
    /// </summary>
    Dictionary<int, int> GetCardsInex()
    {
        Dictionary<int, int> cardsIndex = new Dictionary<int, int>();
        foreach (GameObject card in mPlayerHandCards)
        {
            if (cardsIndex.ContainsKey(card.GetComponent<ColliderCard>().Index))
            {
                cardsIndex[card.GetComponent<ColliderCard>().Index]++;
            }
            else
            {
                cardsIndex.Add(card.GetComponent<ColliderCard>().Index, 1);
            }
        }

        return cardsIndex;
    }

    int AnalyseWuCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int actionMask = 0;

        List<int> cardsKeys = new List<int>(cardsIndex.Keys);

        foreach (int index in cardsKeys)
        {
            // A five-declaration is offered for exactly five copies in hand, or for a single copy
            // that matches an own wareaType 2 meld.
            if (cardsIndex[index] == 5)
            {
                if (result.ContainsKey(index))
                {
                    result[index]++;
                }
                else
                {
                    result.Add(index, 1);
                }
                actionMask |= CmdHuapai.WIK_WUCANG;
            }
        }

        if (mWareaIndex.Count > 0)
        {
            List<int> wareaKeys = new List<int>(mWareaIndex.Keys);
            foreach (int index in wareaKeys)
            {
                if (mWareaIndex[index].wareaType == 2
                    && cardsIndex.ContainsKey(index)
                    && cardsIndex[index] == 1)
                {
                    if (result.ContainsKey(index))
                    {
                        result[index]++;
                    }
                    else
                    {
                        result.Add(index, 1);
                    }
                }
            }
        }

        return actionMask;
    }

    int AnalyseSiCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int actionMask = 0;

        List<int> cardsKeys = new List<int>(cardsIndex.Keys);

        foreach (int index in cardsKeys)
        {
            // Four or more copies qualify, so an index with five copies also qualifies here unless
            // it was removed earlier.
            if (cardsIndex[index] >= 4)
            {
                if (result.ContainsKey(index))
                {
                    result[index]++;
                }
                else
                {
                    result.Add(index, 1);
                }
                actionMask |= CmdHuapai.WIK_SICANG;
            }
        }

        return actionMask;
    }

    void AnimOutCard(int outCardChair, int value)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, outCardChair);
        Vector3 srcPos = mUIPlayerGroup.transform.FindChild("Player" + playerLocationIndex).localPosition;

        Vector3 dstPos = mUIOutCardLocation.transform.localPosition;

        // Any card still in the center is moved into the discard area before the new card starts
        // its flight.
        if (mUIOutCardLocation.transform.childCount > 0)
        {
            while (mUIOutCardLocation.transform.childCount > 0)
            {
                GameObject card = mUIOutCardLocation.transform.GetChild(0).gameObject;
                mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(card.GetComponent<Card>().Value);

                NGUITools.Destroy(card);
            }

            Resources.UnloadUnusedAssets();
        }

        GameObject temp = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        temp = NGUITools.AddChild(mUIRoot, temp);
        // The name lets EventOnGameOperateResult find and destroy the card while it is still
        // animating after a claim.
        temp.name = "CurrentOutCard";

        temp.transform.localPosition = srcPos;
        temp.GetComponent<Card>().Value = value;
        temp.GetComponent<Card>().CardAniType = Card.AniType.OutCard;//动画类型

        // iTween moves the card from the seat slot to the center over 0.5 units after a 0.1 delay,
        // then calls AnimOutCardComplete on this object with the card.
        Hashtable args = new Hashtable();
        args.Add("time", 0.5f);
        args.Add("islocal", true);
        args.Add("position", dstPos);
        args.Add("delay", 0.1f);
        args.Add("EaseType", iTween.EaseType.linear);
        args.Add("oncomplete", "AnimOutCardComplete");
        args.Add("oncompletetarget", this.gameObject);
        args.Add("oncompleteparams", temp);
        iTween.MoveTo(temp, args);
    }

    void AnimOutCardComplete(GameObject card)
    {
        // The card may have been destroyed mid-flight by a claim, in which case it compares equal
        // to null and is left alone.
        if (card != null)
        {
            card.transform.parent = mUIOutCardLocation.transform;
            NGUITools.MarkParentAsChanged(card);
        }
    }

    void Test()
    {
        GameObject player = GameObject.Find("Player2");
        GameObject card = player.transform.FindChild("WareaCardGroup").gameObject;
    }


    void PlayCardSound(int index, int chair)
    {
        int iGender = 0;
        // Chairs missing from game data play nothing. Gender 1 picks the girl folder and any other
        // value the boy folder.
        if(!gameData.playersByChairID.ContainsKey(chair))
        {
            return;
        }

        GamePlayer player = gameData.playersByChairID[chair];

        if (player != null)
        {
            iGender = player.cbGender;
        }

        int iMax = 100;
        int iMin = 1;
        // NGUITools.RandomRange includes both ends, so ir is 1 to 100. Special sounds are checked
        // in order: index-specific 30% variants, then rolls of 90 and up, then 80–89 for the
        // listed indexes. Example: index 16 with roll 25 plays eff1; index 12 with roll 85 plays
        // eff4; index 12 with roll 50 plays "12".
        int ir = NGUITools.RandomRange(iMin, iMax);

        string soundFile;
        switch (iGender)
        {
            case 0:
            default:
                soundFile = "Card/Boy/";
                break;
            case 1:
                soundFile = "Card/Girl/";
                break;
        }

        if ((index == 16 || index == 17) && ir <= 30)
        {
            soundFile += "eff1";
        }
        else if ((index == 10 || index == 11) && ir <= 30)
        {
            soundFile += "eff2";
        }
        else if ((index == 9 || index == 21) && ir <= 30)
        {
            soundFile += "eff3";
        }
        else if (ir >= 90 && ir <= 100)
        {
            soundFile += "eff5";
        }
        else if (ir >= 80 && ir <= 90
            && (index == 2 || index == 4 || index == 6
                || index == 12 || index == 13 || index == 14
                || index == 18 || index == 19 || index == 20))
        {
            soundFile += "eff4";
        }
        else
        {
            soundFile += index;
        }

        SoundManager.Instance.PlayEfSound(soundFile);
    }

    void PlayTableSound(string soundName)
    {
        soundName = "Table/" + soundName;
        SoundManager.Instance.PlayEfSound(soundName);
    }

    void PlayTablePlayerSound(string soundName, int chair)
    {
        int iGender = 0;
        // The chair must be present, since the dictionary indexer throws otherwise. With a 30%
        // roll, "dui" picks b1 or b2 evenly, the three listed names map to b3, and other names
        // keep their own file.
        GamePlayer player = gameData.playersByChairID[chair];

        if (player != null)
        {
            iGender = player.cbGender;
        }

        string soundFile = string.Empty;
        switch (iGender)
        {
            case 0:
            default:
                soundFile = "Table/Boy/";
                break;
            case 1:
                soundFile = "Table/Girl/";
                break;
        }
        int ir = NGUITools.RandomRange(1, 100);
        if (ir <= 30)
        {
            if (string.Equals(soundName, "dui"))
            {
                ir = NGUITools.RandomRange(1, 100);
                if (ir >= 1 && ir <= 50)
                {
                    soundFile += "b1";
                }
                else
                {
                    soundFile += "b2";
                }

            }
            else if(string.Equals(soundName, "zhao") || string.Equals(soundName, "tong")
                 ||string.Equals(soundName, "zhaitong"))
            {
                soundFile += "b3";
            }
            else
            {
                soundFile += soundName;
            }
        }
        else
        {
            soundFile += soundName;

        }

        Log.Debug("soundFile:" + soundFile);

        SoundManager.Instance.PlayEfSound(soundFile);
    }

    void AddLog(string log)
    { 
    }

    string GetDebugCardDataString(int value)
    {
        try
        {
            // Returns "value:index:name," for nonzero values and an empty string for zero or on
            // any exception.
            if (value != 0)
            {
                return value + ":" + GameLogicHuapai.SwitchToCardIndex(value) + ":" 
                    + GameLogicHuapai.GetChineseName(value) + ",";
            }
            else
            {
                return string.Empty;
            }

        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    string GetDebugCardIndexString(int index)
    {
        return GetDebugCardDataString(GameLogicHuapai.SwitchToCardData(index));
    }

    string GetDebugHuItem(CmdHuapai.CMD_HuCardItem HuCardItem)
    {
        // Center cards, flower counts and YaKou entries are converted from index to card data
        // before formatting, while weave kinds are printed as raw numbers.
        string log = "HuCardItem.cbCenterCard:";
        foreach (int cbCenterCard in HuCardItem.cbCenterCard)
        {
            log += GetDebugCardIndexString(cbCenterCard); 
        }
        log += "\n";

        log += "HuCardItem.cbGoldCard:" + HuCardItem.cbGoldCard + "\n";
        log += "HuCardItem.cbHuaCardCount:";
        foreach (int cbHuaCardCount in HuCardItem.cbHuaCardCount)
        {
            log += GetDebugCardIndexString(cbHuaCardCount);
        }
        log += "\n";

        log += "HuCardItem.cbHuPoint:" + HuCardItem.cbHuPoint + "\n";
        log += "HuCardItem.cbHuScore:" + HuCardItem.cbHuScore + "\n";

        log += "HuCardItem.cbWeaveKind:";
        foreach (int cbWeaveKind in HuCardItem.cbWeaveKind)
        {
            log = log + cbWeaveKind + ",";
        }
        log += "\n";

        log += "HuCardItem.cbYaKou:";
        foreach (int cbYaKou in HuCardItem.cbYaKou)
        {
            log += GetDebugCardIndexString(cbYaKou);
        }
        log += "\n";

        return log;
    }
}
