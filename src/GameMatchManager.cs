/*
 * Runs one three-player card table in match mode. Awake picks a game-logic singleton from
 * Global.currentGameType, and Start binds NGUI buttons and dispatcher events, resets the table and
 * seats the players. Server messages arrive as byte arrays in the EventOn* handlers, which parse
 * them into CmdHuapai structs, update shared state and rebuild the NGUI scene. That shared state
 * covers mGameStatus, the hand card objects, hua card counts, the Cang index lists, mWareaIndex
 * and the pending action mask. Player choices go back to the server through the Cmd* methods on
 * SocketManage. Per-seat countdowns call Timeout* methods that send default answers, and auto-play
 * (mTuoGuan) sends those answers at once instead of waiting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using sysUtility;

public class GameMatchManager : MonoBehaviour
{


    /// <summary>
    /// Countdown length passed to Timer.TimerRun by each SetPlayerTimer call in this class, so
    /// changing it changes every seat's turn, panel and exit countdown together.
    /// </summary>
    private const int mTimeout = 22;     // 超时时间
    public const int mCardGroupNumber = 8; // 牌组个数
    /// <summary>
    /// Seat count. InitPlayer frees seats 0 to mPlayerNumber-1, and EventOnGameCangInfo sizes its
    /// per-seat array with it. Other loops here use the literals 0..2 or 1..3 instead.
    /// </summary>
    public const int mPlayerNumber = 3; // 玩家数

    // 实例
    public static GameMatchManager _instance;
    /// <summary>
    /// Points at the first GameMatchManager whose Awake ran. Awake never overwrites a non-null
    /// _instance, so a second copy in the scene leaves it pointing at the first.
    /// </summary>
    public static GameMatchManager Instance { get { return _instance; } }

    private bool mGameStart;  // 游戏是否开始
    /// <summary>
    /// Holds the table phase as a TableStatus value (FREE, SEND or PLAY). EventOnGFOption stores
    /// the server's value and EventOnScene branches on it, so the option message must be handled
    /// before the scene message. The start, Cang-result and ready handlers move it along during a
    /// hand.
    /// </summary>
    public int mGameStatus; // 游戏状态
    /// <summary>
    /// Starts true, but this default does not touch the label; only writes through the UserWait
    /// property change the text.
    /// </summary>
    private bool mUserWait = true; // 玩家等待

    /// <summary>
    /// A write swaps the wait label's text between a please-wait message and a choose-a-card
    /// prompt. It never shows or hides mUIWaitTips, so callers that need the label visible pair it
    /// with SetActive(true), as EventOnScene and the start handlers do.
    /// </summary>
    public bool UserWait
    {
        get { return mUserWait; }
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

    private bool mAllowLookon;  // 是否允许旁观
    private bool mIsGameOver;  // 游戏是否结束
    /// <summary>
    /// Gate read by EventUIBtnOutCardClick. It is set true when a send-card, start-play,
    /// operate-result, Cang-result or scene message makes this seat the one to discard. It is
    /// cleared by a notify, by my own echoed discard and by waiting states.
    /// </summary>
    private bool mCanOutCard; // 是否能出牌

    // UI对象
    public GameObject mUIRoot; // UI根节点
    public GameObject mUIWaitTips; //等待提示
    public GameObject mUIBtnReady; // 准备按钮
    public GameObject mUIBtnMore; // 更多按钮
    public GameObject mUIBtnMoreGroup; // 更多按钮组
    public GameObject mUIBtnChangeTable; // 换桌按钮
    public GameObject mUIBtnTuoGuan; // 托管按钮
    public GameObject mUIBtnExit; // 退出按钮
    public GameObject mUIBtnOutCard; // 出牌按钮
    public UILabel mUILableGameChineseName; // 游戏中文名
    public UILabel mUILabelTopTips; // 顶部提示
    public GameObject mUIPlayerGroup; // 玩家节点组
    public GameObject mUIOutCardLocation; // 当前出牌点位置
    public GameObject mUIOutCardsArea; // 已出牌区
    public GameObject mUILabelCellScore; // 游戏底分
    public GameObject[] mUITimers; // 定时器
    public GameObject mUITuoGuanPanel; // 托管面板
    public GameObject mUIBtnTuoGuanCancel; // 托管面板取消托管
    public GameObject[] mUIPlayerHeads; // 玩家头像组
    public GameObject mUIMatchInfo; // 比赛信息


    int mCardCount; // 剩余牌数
    /// <summary>
    /// Clamps negative writes to zero. For example, 3 cards left minus a send of 5 stores 0. Each
    /// write repaints the top tip through UISetSurplusCardTips, which only draws while the status
    /// is SEND or PLAY.
    /// </summary>
    private int CardCount
    {
        get { return mCardCount; }
        set
        {
            if (value < 0) mCardCount = 0;
            else mCardCount = value;
            UISetSurplusCardTips(mCardCount);
        }
    }

    private int mBankerUser = GameConst.INVALID_CHAIR; // 庄家
    /// <summary>
    /// The setter lights the banker icon only for a valid chair and never switches off the previous
    /// banker's icon. Turning icons off happens in GameReset through UIResetBankerUser.
    /// </summary>
    public int BankerUser
    {
        get { return mBankerUser; }
        set
        {
            mBankerUser = value;
            if (value != GameConst.INVALID_CHAIR)
            {
                UISetBankerUser(value);
            }
        }
    }

    private int mCurrentUser = GameConst.INVALID_CHAIR; //当前玩家

    /// <summary>
    /// Returns the live dictionary, not a copy, keyed by card index with a count per index. The
    /// start and scene handlers reassign the field to whatever GetHuaCard returns, so a reference
    /// taken before a new hand may not be the one the manager keeps updating.
    /// </summary>
    public Dictionary<int, int> PlayerHandHuaCard
    { get { return mPlayerHandHuaCards; } }


    /// <summary>
    /// 玩家数据
    /// </summary>
    GameData gameData;

    /// <summary>
    /// 玩家手牌对象
    /// </summary>
    List<GameObject> mPlayerHandCards = new List<GameObject>();

    /// <summary>
    /// 选中的牌
    /// </summary>
    private GameObject mSelectedCard;
    /// <summary>
    /// The setter never assigns the field directly; it goes through UIOnSelectCard, which toggles.
    /// Assigning the card that is already selected therefore deselects it, and assigning another
    /// card moves the highlight.
    /// </summary>
    public GameObject SelectedCard
    {
        get { return mSelectedCard; }
        set { UIOnSelectCard(value); }
    }

    /// <summary>
    /// 玩家手牌中的花牌<下标，个数>
    /// </summary>
    Dictionary<int, int> mPlayerHandHuaCards = new Dictionary<int, int>();

    /// <summary>
    /// Action bits from the latest send-card, notify, scene or start-Cang message. Most handlers
    /// zero it right after opening a panel. The Hu path keeps the value, masked with 0x7F, so
    /// EventOnCancelHu can reopen the remaining choice, and EventOnGameOutCard clears it.
    /// </summary>
    int mActionMask = 0x0000;     // 动作类型
    /// <summary>
    /// Card tied to the pending action. Send-card and start-Cang store 0 here, and a notify stores
    /// its cbActionCard; EventOnCancelHu reuses it when reopening the operate panel.
    /// </summary>
    int mActionCard = 0x0000;     // 动作牌
    /// <summary>
    /// Chosen once in Awake. Nearly every seat lookup passes through its GetPlayerChair, which
    /// turns a server chair into the numeric suffix of the PlayerN objects; the timer slot is that
    /// value minus one.
    /// </summary>
    private IGameLogic mGameLogic; // 游戏逻辑


    /// <summary>
    /// Card indexes this seat has declared with ACTION_TONG. CangOperate drops them before offering
    /// choices, and GameReset empties the list.
    /// </summary>
    List<int> mWuCangIndex = new List<int>(); //五王的Index列表(不会变)
    /// <summary>
    /// Card indexes declared with ACTION_XIA_CANG. An index moves from here to mWuCangIndex when an
    /// own TONG on it succeeds in EventOnGameOperateResult.
    /// </summary>
    List<int> mSiCangIndex = new List<int>(); //保存已经叫过藏的四支数据
    /// <summary>
    /// Holds only this seat's Warea groups, keyed by the card index of their centre card.
    /// UISetWarea adds an entry when it creates a new group for my chair, and Dictionary.Add
    /// requires that index not to be a key yet.
    /// </summary>
    Dictionary<int, WareaCardGroupManager> mWareaIndex = new Dictionary<int, WareaCardGroupManager>(); //所有闲的索引

    int mTimeoutCount;    // 超时计数
    /// <summary>
    /// Assigning the property, unlike writing the field as GameReset and UIHideTuoGuanPane do, runs
    /// UIShowTuoGuanPanel. A value of 2 or more then turns auto-play on.
    /// </summary>
    public int TimeoutCount
    {
        get { return mTimeoutCount; }
        set
        {
            mTimeoutCount = value;
            UIShowTuoGuanPanel();
        }
    }

    /// <summary>
    /// While true, the panel methods answer at once with the default reply instead of starting a
    /// countdown. UIShowOperatePanel and UIShowCangPanel (in PLAY) call TimeoutOperate,
    /// UIShowCangPanel in SEND calls TimeoutCang, UIShowHuPanel sends CmdOperate(0x80), and a plain
    /// send-card calls TimeoutSendCard.
    /// </summary>
    bool mTuoGuan; // 托管

    /// <summary>
    /// 玩家列表
    /// </summary>
    Dictionary<int, string> mPlayers = new Dictionary<int, string>();

    /// <summary>
    /// Registers the instance and fetches GameData before Start runs, so the field is ready for
    /// EnterGame. The game type then decides which logic singleton drives card indexes and seat
    /// mapping.
    /// </summary>
    void Awake()
    {
        if (_instance == null) _instance = this;

        // If DataManager or its GameData is missing, gameData stays null, and Start reads it
        // without a check.
        if (DataManager.Instance != null && DataManager.Instance.GameData!=null)
            this.gameData = DataManager.Instance.GameData;

        // For GameType.UnKnow, or any type outside the four cases, mGameLogic stays null. Start
        // and most helpers dereference it, so this scene needs one of those four types.
        if (Global.currentGameType != GameType.UnKnow)
        {
            TalkingDataGA.OnEvent("PlayMatch", null);
            switch (Global.currentGameType)
            {
                case GameType.MELRATOR3A:
                    this.mGameLogic = GameLogic3A.Instance;
                    break;
                case GameType.MELRATOR5A:
                    this.mGameLogic = GameLogic5A.Instance;
                    break;
                case GameType.SDRSDZ:
                    this.mGameLogic = GameLogicSDZ.Instance;
                    break;
                case GameType.SDRSBG:
                    this.mGameLogic = GameLogicSBG.Instance;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    void Start()
    {
        // BindUIEvent runs first so that dispatcher handlers are in place before EnterGame resets
        // and seats the table. GetChinesName needs mGameLogic, which Awake has already set.
        this.BindUIEvent();

        this.EnterGame();

        mUILableGameChineseName.text = this.mGameLogic.GetChinesName();

        // My seat is checked twice: first in GameData by chair, then in RoomData by user id,
        // because the status byte compared below is read from the RoomData copy.
        if (gameData.playersByChairID.ContainsKey(gameData.meChairID))
        {
            GamePlayer me = gameData.playersByChairID[gameData.meChairID];
            if (me == null) return;
            RoomData roomData = DataManager.Instance.RoomData;

            me = roomData.GetPlayer(me.dwUserID);
            if (me == null)
                return;

            // A player who is neither ready nor playing gets the exit countdown on their own seat.
            // If it runs out, TimeoutExitGame stands them up and loads the MatchWait scene.
            if (me.cbUserStatus != (byte)UserStatus.US_READY && me.cbUserStatus != (byte)UserStatus.US_PLAYING)
            {
                SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);
            }
        }
    }

    /// <summary>
    /// 帧更新
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 销毁时
    /// </summary>
    void OnDestroy()
    {
        // Every registration made in BindUIEvent has a matching removal here, so the dispatchers
        // stop calling into this destroyed object. A new event must be added in both places.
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
        EventGameDispatcher.removeGameChangeTableEventHandler(TimeoutExitGame);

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
        EventGameDispatcher.removeGameCangInfoEventHandler(EventOnGameCangInfo);

        EventDispatcher.removeSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.removeBuglePropertyEventHandler(BuglePropertyCallBack);
    }

    /// <summary>
    ///  进入游戏，变量或者结构体或者数组重用的时候全都要清理
    /// </summary>
    void EnterGame()
    {
        // The order matters. GameReset clears state and scene objects, InitUI sets buttons for the
        // current mGameStatus, and InitPlayer frees all seats before seating the players GameData
        // knows.
        this.GameReset();
        this.InitUI();
        this.InitPlayer();
        if (mGameStatus == TableStatus.TABLE_STATUS_FREE)
        {
            // Only a free table sends the game info, and CmdSitSuccess repeats the same status
            // check inside.
            CmdSitSuccess();
        }
    }

    /// <summary>
    ///  游戏重置（重新开一局时）
    /// </summary>
    void GameReset()
    {
        // Resets CardCount to the full count from the game logic; the start handlers later
        // subtract the undealt constants from it. While the status is FREE, this write does not
        // repaint the tip.
        this.CardCount = this.mGameLogic.GetCardCount();
        mGameStart = false;
        mSelectedCard = null;
        this.mIsGameOver = false;
        this.mActionCard = 0x0000;
        this.mActionMask = 0x0000;
        mTuoGuan = false;
        // Writes the field directly, not TimeoutCount, so the auto-play panel is not re-evaluated
        // during a reset.
        mTimeoutCount = 0;

        // With INVALID_CHAIR the BankerUser setter skips the UI, which is why UIResetBankerUser
        // follows and switches off all three banker icons explicitly.
        BankerUser = GameConst.INVALID_CHAIR;

        UIResetBankerUser();

        UIShowResetCangNum();

        // Clearing the list only drops references; the card objects themselves are destroyed below
        // through their GameCardGroup-tagged parents.
        if (mPlayerHandCards != null && mPlayerHandCards.Count > 0)
        {
            mPlayerHandCards.Clear();
        }

        if (mPlayerHandHuaCards != null && mPlayerHandHuaCards.Count > 0)
        {
            mPlayerHandHuaCards.Clear();
        }

        // The Cang and Warea bookkeeping is emptied here. EventOnScene therefore restores the
        // server's Cang indexes after calling EnterGame, never before.
        mWuCangIndex.Clear();

        mSiCangIndex.Clear();

        mWareaIndex.Clear();

        mUIBtnReady.SetActive(true);
        mUIWaitTips.SetActive(false);

        GameObject[] cardGroups = GameObject.FindGameObjectsWithTag("GameCardGroup");
        foreach (GameObject go in cardGroups)
        {
            // The loop stops because NGUITools.Destroy detaches the child from its parent before
            // destroying it. A plain Object.Destroy is deferred to the end of the frame, so
            // childCount would not drop and the loop would not end.
            while (go.transform.childCount > 0)
                NGUITools.Destroy(go.transform.GetChild(0).gameObject);
        }

        while (mUIOutCardLocation.transform.childCount > 0)
        {
            NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
        }

        while (mUIOutCardsArea.transform.childCount > 0)
        {
            NGUITools.Destroy(mUIOutCardsArea.transform.GetChild(0).gameObject);
        }

        // These names match the instances created from the CangPanel, OperatePanel, HuOperatePanel
        // and SettlementPanel prefabs. Unity gives an instantiated object its prefab name plus
        // "(Clone)".
        GameObject cangPanel = GameObject.Find("CangPanel(Clone)");
        if (cangPanel != null) NGUITools.Destroy(cangPanel);

        GameObject operatePanel = GameObject.Find("OperatePanel(Clone)");
        if (operatePanel != null) NGUITools.Destroy(operatePanel);

        GameObject huOperatePanel = GameObject.Find("HuOperatePanel(Clone)");
        if (huOperatePanel != null) NGUITools.Destroy(huOperatePanel);

        GameObject settlementPanel = GameObject.Find("SettlementPanel(Clone)");
        if (settlementPanel != null) NGUITools.Destroy(settlementPanel);

        // Clears the Warea panels of view positions Player1 to Player3 directly by name, without
        // mapping chairs, because all three are emptied.
        for (int i = 1; i <= 3; i++)
        {
            GameObject go = GameObject.Find("Player" + i);
            if (go != null)
            {
                Transform wareaCardPanel = go.transform.FindChild("WareaCardPanel");
                if (wareaCardPanel != null)
                {
                    while (wareaCardPanel.childCount > 0)
                        NGUITools.Destroy(wareaCardPanel.GetChild(0).gameObject);
                }
            }
        }
        // Runs after a round of destroys so that assets loaded for the old hand's cards and panels
        // can be released.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 显示操作特效
    /// </summary>
    /// <param name="chair"></param>
    /// <param name="opCode"></param>
    private void UIShowOperateEffect(int chair, int opCode)
    {
        // Converts the server chair to a view position before searching PlayerGroup; the
        // OperateEffect child is optional and is skipped when absent.
        chair = mGameLogic.GetPlayerChair(gameData.meChairID, chair);

        GameObject playerGroup = GameObject.Find("PlayerGroup");
        GameObject playerObj = playerGroup.transform.FindChild("Player" + chair).gameObject;
        Transform operateEffectRoot = playerObj.transform.FindChild("OperateEffect");
        if (operateEffectRoot != null)
        {
            operateEffectRoot.GetComponent<OperateEffect>().SetIcon(opCode);
        }
    }

    /// <summary>
    /// 刷新藏牌数量
    /// </summary>
    private void UIShowCangNum()
    {

    }

    private void UIShowResetCangNum()
    {
        for (int i = 1; i <= 3; i++)
        {
            GameObject playerGroup = GameObject.Find("PlayerGroup");
            GameObject playerObj = playerGroup.transform.FindChild("Player" + i).gameObject;

            // Zeroes the Cang counter shown on each of the three view positions;
            // EventOnGameCangInfo later fills in the real counts.
            playerObj.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(0);
        }
    }

    /// <summary>
    /// 显示托管面板
    /// </summary>
    private void UIShowTuoGuanPanel()
    {
        // Fires once per activation. For example, at a count of 1 nothing happens; at 2 the panel
        // opens and mTuoGuan turns true; at 3 nothing new happens because mTuoGuan is already set.
        if (!mTuoGuan && mTimeoutCount >= 2)
        {
            mTuoGuan = true;
            mUITuoGuanPanel.SetActive(true);
        }
    }
    /// <summary>
    /// 隐藏托管面板
    /// </summary>
    private void UIHideTuoGuanPane()
    {
        // Also zeroes the timeout count, so auto-play needs two more counted timeouts, or another
        // button press, to come back.
        mUITuoGuanPanel.SetActive(false);
        mTuoGuan = false;
        mTimeoutCount = 0;
    }

    /// <summary>
    /// 设置顶部提示剩余牌数
    /// </summary>
    /// <param name="number"></param>
    private void UISetSurplusCardTips(int number)
    {
        // The tip is left untouched in FREE, which is why the start handlers set the new status
        // before assigning CardCount and then call this again.
        if (mGameStatus == TableStatus.TABLE_STATUS_SEND || mGameStatus == TableStatus.TABLE_STATUS_PLAY)
        {
            mUILabelTopTips.text = "底牌" + number + "张";
        }
    }

    /// <summary>
    /// 选择卡牌时
    /// </summary>
    /// <param name="card"></param>
    void UIOnSelectCard(GameObject card)
    {
        // Clicking the selected card unselects it and restores its group's normal spacing.
        // Clicking another card first unselects and re-lays the old one; its parent may be null if
        // it was just detached.
        if (mSelectedCard == card)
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
                    UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject);
            }
            mSelectedCard = card;
            mSelectedCard.GetComponent<ColliderCard>().SelectedEffect();
            // Passing true makes UIArrangeCardGroup use the wide 60 spacing for the whole group
            // that holds the selection.
            UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject, true);
        }

        // The discard button mirrors the selection. Pressing it still needs mCanOutCard, checked
        // in EventUIBtnOutCardClick.
        if (mSelectedCard != null)
        {
            mUIBtnOutCard.SetActive(true);
        }
        else
        {
            mUIBtnOutCard.SetActive(false);
        }
    }


    /// <summary>
    /// 重置庄家头像
    /// </summary>
    void UIResetBankerUser()
    {
        // Loops over server chairs 0 to 2, and UISetBankerUser maps each one to its view position.
        for (int i = 0; i <= 2; i++)
        {
            UISetBankerUser(i, false);
        }
    }


    /// <summary>
    /// 设置庄家头像
    /// </summary>
    /// <param name="chair"></param>
    void UISetBankerUser(int chair, bool active = true)
    {
        // The icon depth is forced to 5 each time the icon is shown or hidden.
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        GameObject player = GameObject.Find("Player" + playerLocationIndex);

        GameObject userHead = player.transform.FindChild("Head").gameObject;
        if (userHead != null)
        {
            userHead.transform.FindChild("BankUser").gameObject.SetActive(active);
            userHead.transform.FindChild("BankUser").gameObject.GetComponent<UISprite>().depth = 5;
        }
    }

    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="value"></param>
    void UISendCard(int value)
    {
        // Drawn cards are always created under CardGroup8, and that group is re-laid out
        // immediately. TimeoutSendCard searches from CardGroup8 downwards, so these cards are the
        // first auto-discard candidates.
        GameObject srcObject = GameObject.Find("CardGroup8");
        GameObject cardObject = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
        cardObject = NGUITools.AddChild(srcObject, cardObject);
        cardObject.GetComponent<ColliderCard>().Value = value;
        mPlayerHandCards.Add(cardObject);
        UIArrangeCardGroup(srcObject);
        // Selecting the new card highlights it and shows the discard button. When several cards
        // arrive in one message, each selection replaces the previous one, so the last card stays
        // selected.
        SelectedCard = cardObject;
    }

    /// <summary>
    /// 玩家坐下
    /// </summary>
    /// <param name="chairID"></param>
    void UIPlayerSit(int chairID)
    {
        try
        {
            // Exceptions from any lookup below are logged and rethrown to the caller, unlike
            // UIPlayerPlay, which swallows them.
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);

            GameObject player = GameObject.Find("Player" + playerLocationIndex);
            GameObject userHead = player.transform.FindChild("Head").gameObject;

            userHead.SetActive(true);

            // Other seats get a plain countdown with no callback. My own seat gets
            // TimeoutExitGame, so sitting without readying sends me back to MatchWait.
            if (chairID != gameData.meChairID)
            {
                userHead.transform.FindChild("Ready").gameObject.SetActive(false);
                SetPlayerTimer(chairID, mTimeout);
            }
            else
            {
                SetPlayerTimer(chairID, mTimeout, TimeoutExitGame);
            }

            // The head can show before the player's data exists; in that case the method stops
            // after the timer, and the name, avatar and money stay as they were.
            if (!DataManager.Instance.GameData.playersByChairID.ContainsKey(chairID)) return;
            GamePlayer roomGP = DataManager.Instance.GameData.playersByChairID[chairID];
            if (roomGP == null) return;

            //设置会员等级图标
            if (roomGP.cbMemberOrder != 0)
            {
                userHead.transform.FindChild("VIP").gameObject.SetActive(true);
            }

            GamePlayer player2 = DataManager.Instance.RoomData.GetPlayer(roomGP.dwUserID);
            if (player2 == null) return;

            string name = Utility.GetPlatfromEncodingString(roomGP.szName);
            userHead.transform.FindChild("Name").GetComponent<UILabel>().text = name;

            Transform head = userHead.transform.FindChild("HeadImg");
            head.GetComponent<getPlayerByChair>().ChairID = chairID;
            head.GetComponent<getPlayerByChair>().PlayLocationIndex = playerLocationIndex;
            if (head != null)
            {
                Transform icon = head.FindChild("Img");
                if (icon != null)
                {
                    // Face ids up to 6 load a bundled texture named from gender and id; for
                    // example, a female with id 3 gives "WT03". Higher ids start a download
                    // instead, which EventDownLoadFinish applies later through WaitLoad.
                    string path = (roomGP.cbGender == GenderType.Female) ? "WT0" : "MT0";
                    int index = ((int)roomGP.wFaceID) > 6 ? 1 : (int)roomGP.wFaceID;
                    path += index.ToString();
                    if (roomGP.wFaceID <= 6)
                    {
                        icon.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + path) as Texture;
                    }
                    else
                    {
                        DownLoadManager.Instance.StartDownLoadFace(roomGP.dwUserID, roomGP.wFaceID);
                    }

                }
            }

            // Money comes from the RoomData copy of the player (player2), not from the GameData
            // entry used for the name and face.
            userHead.transform.FindChild("Money").GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(player2.lScore);
        }
        catch (System.Exception ex)
        {
            Log.Debug(ex.Message);
            throw;
        }
    }

    /// <summary>
    /// 玩家起立
    /// </summary>
    /// <param name="chairID"></param>
    void UIPlayerFree(int chairID)
    {
        // Clears name, banker and VIP marks, hides the head and stops that seat's countdown.
        // InitPlayer runs it for every seat before re-seating.
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("Player" + playerLocationIndex).gameObject;
        GameObject userHead = player.transform.FindChild("Head").gameObject;

        userHead.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
        userHead.transform.FindChild("BankUser").gameObject.SetActive(false);
        userHead.transform.FindChild("VIP").gameObject.SetActive(false);
        userHead.SetActive(false);
        userHead.transform.FindChild("Ready").gameObject.SetActive(false);
        UnsetPlayerTimer(chairID);
    }

    /// <summary>
    /// 玩家准备
    /// </summary>
    /// <param name="chairID"></param>
    void UIPlayerReady(int chairID)
    {
        // Marks the seat ready and stops its countdown. For my own seat it also hides the ready
        // button and blanks the top tip.
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject player = GameObject.Find("Player" + playerLocationIndex).gameObject;
        GameObject userHead = player.transform.FindChild("Head").gameObject;

        userHead.transform.FindChild("Ready").gameObject.SetActive(true);
        if (chairID != gameData.meChairID)
        {
            UnsetPlayerTimer(chairID);
        }
        else
        {
            mUIBtnReady.SetActive(false);
            mUILabelTopTips.text = string.Empty;
        }
        UnsetPlayerTimer(chairID);
    }
    /// <summary>
    /// 玩家游戏中
    /// </summary>
    /// <param name="chairID"></param>
    void UIPlayerPlay(int chairID)
    {
        try
        {
            // Any exception ends the call silently, so a missing Player or Head object leaves the
            // remaining steps undone without an error.
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
            GameObject player = GameObject.Find("Player" + playerLocationIndex);
            GameObject userHead = player.transform.FindChild("Head").gameObject;

            userHead.transform.FindChild("Ready").gameObject.SetActive(false);
            // The banker's countdown keeps running, while other seats' timers stop when the hand
            // starts.
            if (chairID != BankerUser)
            {
                UnsetPlayerTimer(chairID);
            }
            if (chairID == gameData.meChairID)
            {
                mUIBtnReady.SetActive(false);
            }
        }
        catch (System.Exception)
        { }
    }

    /// <summary>
    /// 离线
    /// </summary>
    /// <param name="chairID"></param>
    void UIPlayerOffline(int chairID)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject playerGroup = GameObject.Find("PlayerGroup");
        GameObject player = playerGroup.transform.FindChild("Player" + playerLocationIndex).gameObject;
    }
    /// <summary>
    /// 牌组整理
    /// </summary>
    /// <param name="opCard"></param>
    private void UIArrangeCangCards(int opCard)
    {
        // Finds the first hand group under the CardGroup parent that already holds a card with the
        // declared card's index. It then moves every hand card of that index into that group, so a
        // declared Cang sits together.
        int pos = mGameLogic.SwitchToCardIndex(opCard);
        GameObject cardGroups = GameObject.Find("CardGroup");
        Dictionary<GameObject, int> counts = new Dictionary<GameObject, int>();
        GameObject goalGroup = null;

        if (cardGroups != null)
        {
            for (int i = 0; i < cardGroups.transform.childCount; i++)
            {
                Debug.Log("---------------------CardGroups:" + cardGroups.transform.GetChild(i).gameObject.name);
                GameObject group = cardGroups.transform.GetChild(i).gameObject;
                if (group == null || group.transform.childCount <= 0) continue;

                for (int j = 0; j < group.transform.childCount; j++)
                {
                    GameObject card = group.transform.GetChild(j).gameObject;
                    if (card == null) continue;

                    // The break leaves the inner loop and the goalGroup check then leaves the
                    // outer one, so the earliest group in child order wins even if the index is
                    // spread over several groups.
                    if (card.GetComponent<ColliderCard>().Index == pos)
                    {
                        goalGroup = group;
                        break;
                    }
                }

                if (goalGroup != null)
                {
                    break;
                }
            }
        }

        if (goalGroup != null)
        {
            // Reparented cards need MarkParentAsChanged so NGUI recalculates their panel; the
            // target group is re-laid out afterwards.
            foreach (GameObject go in mPlayerHandCards)
            {
                if (go.GetComponent<ColliderCard>().Index == pos)
                {
                    go.transform.parent = goalGroup.transform;
                    NGUITools.MarkParentAsChanged(go);
                }
            }

            UIArrangeCardGroup(goalGroup);
        }
    }

    /// <summary>
    /// 把牌组整理一遍
    /// </summary>
    private void UIArrangeAllCardGroup()
    {
        // Every object tagged GameCardGroup is re-laid out, including empty ones, for which
        // UIArrangeCardGroup does nothing.
        GameObject[] cardGroups = GameObject.FindGameObjectsWithTag("GameCardGroup");
        if (cardGroups != null && cardGroups.Length > 0)
        {
            for (int i = 0; i < cardGroups.Length; i++)
            {
                UIArrangeCardGroup(cardGroups[i]);
            }
        }
    }

    /// <summary>
    /// 整理牌组
    /// </summary>
    /// <param name="cardGroup"></param>
    void UIArrangeCardGroup(GameObject cardGroup, bool selectedCard = false)
    {
        // The spacing depends on the card count unless the group holds the selection. For example,
        // 4 cards use 40, 7 cards use 30 and 10 cards use 20, and a selected group uses 60.
        if (cardGroup.transform.childCount > 0)
        {
            float cardGroupInterval; //牌与牌之间的间距
            if (selectedCard)
            {
                cardGroupInterval = 60;
            }
            else
            {
                cardGroupInterval = 40;
                if (cardGroup.transform.childCount > 5 && cardGroup.transform.childCount <= 8)
                {
                    cardGroupInterval = 30;
                }
                else if (cardGroup.transform.childCount > 8)
                {
                    cardGroupInterval = 20;
                }
            }

            // Despite its name, this value is the local Y coordinate. For example, 7 unselected
            // cards sit at -120, -90, ..., 60.
            float cardPosX = -120;
            // Depth starts at count+10 and drops by one per card; for 7 cards the depths are 17
            // down to 11, so the first card in sorted order draws on top.
            int depth = cardGroup.transform.childCount + 10;
            System.Collections.ArrayList cards = new System.Collections.ArrayList();
            for (int i = 0; i < cardGroup.transform.childCount; i++)
            {
                cards.Add(cardGroup.transform.GetChild(i).gameObject);
            }
            // Sorting uses GameLogicHuapai.SortCards on the ArrayList, not the child order, so the
            // transform order and the screen order can differ.
            GameLogicHuapai.SortCards(cards);
            foreach (GameObject go in cards)
            {
                Transform tf = go.transform;
                tf.localPosition = new Vector3(0, cardPosX, 1);
                tf.GetComponent<ColliderCard>().Posorign = tf.localPosition;
                tf.GetComponent<ColliderCard>().Depth = depth;
                cardPosX += cardGroupInterval;
                depth--;
            }
        }
    }

    /// <summary>
    /// 出牌
    /// </summary>
    /// <param name="value"></param>
    void UIMyselfOutCard(GameObject card, int outCardChair)
    {
        // The parent group is captured before the destroy because NGUITools.Destroy detaches the
        // card, after which its parent would be null.
        int value = card.GetComponent<ColliderCard>().Value;
        GameObject cardGroup = card.transform.parent.gameObject;

        // The field is cleared rather than the SelectedCard property, since the property toggles
        // through UIOnSelectCard and would run selection effects on a card about to be destroyed.
        if (SelectedCard == card)
        {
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
    /// <param name="resumeUser"></param>
    /// <param name="actionMask"></param>
    void UIShowOperatePanel(int resumeUser, int actionMask, int actionCard)
    {

        // Creates the panel under mUIRoot, 120 units up, and passes it the hua card dictionary so
        // it can count hua cards for the action.
        GameObject resPanel = Resources.Load("Prefabs/UI/Game/OperatePanel") as GameObject;
        resPanel = NGUITools.AddChild(mUIRoot, resPanel);
        resPanel.transform.localPosition = new Vector3(0, 120, 0);
        resPanel.GetComponent<OperatePanelManager>().Init(resumeUser, actionMask, actionCard, mPlayerHandHuaCards);
        // In auto-play, TimeoutOperate answers with code 0 at once and destroys the panel just
        // created. Otherwise the countdown calls TimeoutOperate when it ends.
        if (mTuoGuan)
        {
            TimeoutOperate();
        }
        else
        {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    /// <summary>
    /// 隐藏操作面板
    /// </summary>
    void UIHideOperatePanel()
    {
        GameObject go = GameObject.Find("OperatePanel(Clone)");
        if (go != null) NGUITools.Destroy(go);


        go = GameObject.Find("HuOperatePanel(Clone)");
        if (go != null) NGUITools.Destroy(go);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 显示胡面板
    /// </summary>
    void UIShowHuPanel(CmdHuapai.CMD_HuCardItem huCardItem, int huCard)
    {
        // Copies mGameStatus into the Hu panel before giving it the Hu data; the hand's hua counts
        // are passed as well.
        GameObject resPanel = Resources.Load("Prefabs/UI/Game/HuOperatePanel") as GameObject;
        resPanel = NGUITools.AddChild(mUIRoot, resPanel);
        resPanel.transform.localPosition = new Vector3(0, 120, 0);
        resPanel.GetComponent<HuOperatePanelManager>().mGameStatus = mGameStatus;
        resPanel.GetComponent<HuOperatePanelManager>().SetHuData(huCardItem, huCard, mPlayerHandHuaCards, null);
        // In auto-play it answers with CmdOperate(0x80), the code for which CmdOperate hides the
        // Hu panel instead of the operate panel. Otherwise the countdown ends in TimeoutOperate,
        // which sends code 0.
        if (mTuoGuan)
        {
            CmdOperate(0x80);
        }
        else
        {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    /// <summary>
    /// 隐藏胡面板
    /// </summary>
    void UIHideHuPanel()
    {
        GameObject go = GameObject.Find("HuOperatePanel(Clone)");
        if (go != null)
        {
            NGUITools.Destroy(go);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 显示藏面板
    /// </summary>
    /// <param name="siCangResult"></param>
    /// <param name="wuCangResult"></param>
    void UIShowCangPanel(int userAction, int actionCard, Dictionary<int, int> siCangResult, Dictionary<int, int> wuCangResult)
    {
        // userAction and actionCard are not passed on; the panel gets only the two candidate
        // dictionaries, the hua counts and a type.
        GameObject resPanel = Resources.Load("Prefabs/UI/Game/CangPanel") as GameObject;
        resPanel = NGUITools.AddChild(mUIRoot, resPanel);
        resPanel.transform.localPosition = new Vector3(0, 120, 0);

        // Type 2 marks the Cang-sending phase (SEND); any other status gives 1.
        int type = (mGameStatus == TableStatus.TABLE_STATUS_SEND) ? 2 : 1;

        resPanel.GetComponent<CangPanelManager>().SetCangData(siCangResult, wuCangResult, mPlayerHandHuaCards, type);
        int currPlayer = mGameLogic.GetPlayerChair(gameData.meChairID, gameData.meChairID);

        // The default answer depends on the phase: SEND replies through TimeoutCang with a Cang
        // command, and PLAY replies through TimeoutOperate with an operate command. Any other
        // status starts no timer.
        if (mGameStatus == TableStatus.TABLE_STATUS_SEND)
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
        else if (mGameStatus == TableStatus.TABLE_STATUS_PLAY)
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

    /// <summary>
    /// 隐藏藏面板
    /// </summary>
    void UIHideCangPanel()
    {
        GameObject go = GameObject.Find("CangPanel(Clone)");
        if (go != null)
        {
            NGUITools.Destroy(go);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 显示结算面板
    /// </summary>
    void UIShowSettlementPanel(CmdHuapai.CMD_S_GameEnd ge)
    {
        // The exit countdown starts before the panel is built, so an idle player is sent to
        // MatchWait even while viewing the results.
        SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);

        GameObject resPanel = Resources.Load("Prefabs/UI/Game/SettlementPanel") as GameObject;
        resPanel = NGUITools.AddChild(mUIRoot, resPanel);

        SettlementPanelManager settlementPanel = resPanel.GetComponent<SettlementPanelManager>();

        byte[] handCardData = new byte[36];
        // Each player's cards take 36 bytes of cbCardData, and only the winner's block is copied.
        // For example, winner 2 starts at byte 72. If wWinner is 0xffff (a draw) the offset is out
        // of range: CopyMemory logs it and the hand stays empty.
        Memory.CopyMemory(ge.cbCardData, ge.wWinner * handCardData.Length, handCardData, 0, handCardData.Length);
        // The hua counts are computed from the winner's 36-byte block only; the other seats' hands
        // are not read.
        Dictionary<int, int> playerHuaCard = mGameLogic.GetHuaCard(handCardData);
        settlementPanel.SetGameEndData(ge, playerHuaCard, mPlayers);

        // After a hand with no winner, the remaining card count is shown as zero.
        if (ge.wWinner == GameConst.INVALID_CHAIR)
            CardCount = 0;
    }

    /// <summary>
    /// 隐藏结算面板
    /// </summary>
    void UIHideSettlementPanel()
    {
        GameObject go = GameObject.Find("SettlementPanel(Clone)");
        if (go != null)
        {
            NGUITools.Destroy(go);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 显示匹配界面
    /// </summary>
    void UIShowMatchWait()
    {
        GameObject goPanel = Resources.Load("Prefabs/UI/Main/MatchWaitPanel") as GameObject;
        goPanel = NGUITools.AddChild(mUIRoot, goPanel);
    }

    void UIHideMatchWait()
    {
        // Hiding the match-wait view also removes any settlement panel still open.
        UIHideSettlementPanel();

        GameObject go = GameObject.Find("MatchWaitPanel(Clone)");
        if (go != null)
        {
            NGUITools.Destroy(go);
            Resources.UnloadUnusedAssets();
        }
    }


    /// <summary>
    /// 设置倍率
    /// </summary>
    /// <param name="score"></param>
    void UISetCellScore(int score)
    {
        this.mUILabelCellScore.GetComponent<UILabel>().text = score + "倍率";
    }

    /// <summary>
    /// 开局
    /// </summary>
    void UISetGameStart()
    {
        mUIBtnReady.SetActive(false);
    }

    void UISetGameEnd()
    {

    }

    //获得比赛信息
    void UISetMatchInfo()
    {
        // Match info is filled only on a match server; otherwise the panel is left as it is.
        if (RoomManager.Instance.serverType != GameConst.SERVER_TYPE_MATCH) return;
        mUIMatchInfo.GetComponent<MatchInfoPanelManager>().setMatchInfo(RoomManager.Instance.TotleRound, RoomManager.Instance.WinRound);
    }

    /// <summary>
    /// 放牌
    /// </summary>
    void UISetWarea(int chair, int kind, int centerCard, int huaCard)
    {
        // Draws a meld (Warea group) on a seat's Warea panel, keyed by the card index of
        // centreCard.
        int viewId = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        GameObject playerGroup = GameObject.Find("PlayerGroup");
        GameObject player = playerGroup.transform.FindChild("Player" + viewId).gameObject;
        GameObject wareaCardPanel = player.transform.FindChild("WareaCardPanel").gameObject;
        int index = GameLogicHuapai.SwitchToCardIndex(centerCard);
        bool exist = false;
        WareaCardGroupManager areaGroup = null;
        if (wareaCardPanel.transform.childCount > 0)
        {
            for (int i = 0; i < wareaCardPanel.transform.childCount; i++)
            {
                areaGroup = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                // An existing group is reused only when three things hold: its card index matches,
                // its type includes the Wei bit, and the new kind includes ACTION_TONG. For
                // example, a TONG on a card whose Wei group is already on the table resets that
                // group in place, while a second DUI of the same index adds a new group.
                if (GameLogicHuapai.SwitchToCardIndex(areaGroup.value) == index && (areaGroup.wareaType & (int)WareaType.Wei) != 0 && (kind & (int)BiLinDefine.ACTION_TONG) != 0)
                {
                    exist = true;
                    break;
                }
            }
        }
        if (exist)
        {
            if (areaGroup != null) areaGroup.ResetWarea(kind, centerCard, huaCard);
        }
        else
        {
            GameObject wareaCardGroup = Resources.Load("Prefabs/UI/Game/WareaCardGroup") as GameObject;
            // New groups are created at 0.4 scale inside the seat's Warea panel, and UIGrid lays
            // them out below.
            wareaCardGroup = NGUITools.AddChild(wareaCardPanel, wareaCardGroup);
            wareaCardGroup.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            wareaCardGroup.GetComponent<WareaCardGroupManager>().AddWarea(kind, centerCard, huaCard);

            // Only my own seat's new groups go into mWareaIndex, which the TONG checks in the
            // notify, send-card and Cang code use.
            if (chair == gameData.meChairID)
                mWareaIndex.Add(index, wareaCardGroup.GetComponent<WareaCardGroupManager>());
        }
        // Setting repositionNow and calling Reposition makes the grid update immediately rather
        // than on its next update.
        wareaCardPanel.GetComponent<UIGrid>().repositionNow = true;
        wareaCardPanel.GetComponent<UIGrid>().Reposition();
    }


    /// <summary>
    /// 加载网络下载的资源
    /// </summary>
    /// <param name="name"></param>
    void WaitLoad(uint userid, string path)
    {

        // The user must still be in playersByUserID, since the indexer is used without a
        // ContainsKey check. The texture is applied by a coroutine on DownLoadManager's WaitLoad.
        GamePlayer gp = DataManager.Instance.GameData.playersByUserID[userid];
        int chairid = gp.wChairID;
        int playLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairid);
        GameObject player = GameObject.Find("Player" + playLocationIndex);

        Debug.Log("playerLocationIndex = " + playLocationIndex);

        GameObject userHead = player.transform.FindChild("Head").gameObject;
        Transform head = userHead.transform.FindChild("HeadImg");
        Transform icon = head.FindChild("Img");
        StartCoroutine(DownLoadManager.Instance.WaitLoad(path, icon.gameObject));
    }

    /// <summary>
    /// 销毁玩家定时器
    /// </summary>
    /// <param name="chair"></param>
    void UnsetPlayerTimer(int chair)
    {
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        // View positions are numbered from 1 while mUITimers is zero-based, so position 1 uses
        // mUITimers[0].
        mUITimers[playerLocationIndex - 1].GetComponent<Timer>().EndInvoke();
    }

    /// <summary>
    /// 设置玩家定时器
    /// </summary>
    /// <param name="chair"></param>
    void SetPlayerTimer(int chair, int time, Timer.TimerEndEventHandler func = null)
    {
        try
        {
            // Uses the same position-to-slot mapping as UnsetPlayerTimer. Here any exception, such
            // as an index outside mUITimers, is logged and swallowed.
            int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
            mUITimers[playerLocationIndex - 1].GetComponent<Timer>().TimerRun(time, func, GameConst.ALERT_DIME, "TipSound",true);
        }
        catch (System.Exception ex)
        {
            Log.Debug("*************SetPlayerTimer: chair=" + chair + "**********************");
            Log.Debug(ex.Message);
        }
    }
    /// <summary>
    /// 初始化玩家状态
    /// </summary>
    void InitPlayer()
    {
        // Frees seats 0 to 2 first so heads from a previous table are cleared, then broadcasts
        // EndInvoke to stop running countdowns.
        for (int i = 0; i < mPlayerNumber; i++) UIPlayerFree(i);
        NGUITools.Broadcast("EndInvoke");

        //玩家入座 
        if (gameData.playersByChairID != null)
        {
            // Iterates a copy of the chair keys, and UIPlayerSit restarts the countdown for each
            // seated player.
            List<int> tableList = new List<int>(gameData.playersByChairID.Keys);
            foreach (int i in tableList)
            {
                UIPlayerSit(i);
            }
        }

    }
    /// <summary>
    /// 初始化游戏界面
    /// </summary>
    void InitUI()
    {
        // Only the free state changes buttons: the ready button shows and the more-group closes.
        // The send and play states rely on the scene handlers.
        switch (mGameStatus)
        {

            // 游戏未开始
            case TableStatus.TABLE_STATUS_FREE:
                this.mUIBtnReady.SetActive(true);
                this.mUIBtnMoreGroup.SetActive(false);
                break;
            // 发牌状态
            case TableStatus.TABLE_STATUS_SEND:
                break;
            // 游戏状态
            case TableStatus.TABLE_STATUS_PLAY:
                break;
        }
        this.UISetMatchInfo();
    }

    /// <summary>
    /// 绑定UI事件，ngui
    /// </summary>
    void BindUIEvent()
    {

        //托管按钮事件
        if (mUIBtnTuoGuan != null)
        {
            // onClick is assigned with =, not +=, so binding again replaces the handler rather
            // than stacking it.
            UIEventListener.Get(mUIBtnTuoGuan).onClick = EventUIBtnTuoGuanClick;
        }

        //托管取消按钮事件
        if (mUIBtnTuoGuanCancel != null)
        {
            UIEventListener.Get(mUIBtnTuoGuanCancel).onClick = EventUIBtnTuoGuanCancelClick;
        }

        //更多按钮事件
        if (mUIBtnMore != null)
        {
            UIEventListener.Get(mUIBtnMore).onClick = EventUIBtnMoreClick;
        }

        //更多按钮组事件
        if (mUIBtnMoreGroup != null)
        {
            UIEventListener.Get(mUIBtnMoreGroup).onClick = EventUIBtnMoreGroupClick;
        }

        //准备按钮事件
        if (this.mUIBtnReady != null)
        {
            UIEventListener.Get(this.mUIBtnReady).onClick = this.EventUIBtnReadyClick;
        }

        //换桌按钮事件
        if (mUIBtnChangeTable != null)
        {
            UIEventListener.Get(mUIBtnChangeTable).onClick = this.EventUIBtnChangeTableClick;
        }

        //出牌按钮事件
        if (mUIBtnOutCard != null)
        {
            UIEventListener.Get(mUIBtnOutCard).onClick = EventUIBtnOutCardClick;
        }

        //退出按钮事件
        if (mUIBtnExit != null)
        {
            UIEventListener.Get(mUIBtnExit).onClick = this.EventUIBtnExitClick;
        }


        // 绑定ok事件
        EventDispatcher.addNetErrorEventHandler(EventOnNetError);
        EventDispatcher.addDownloadFinishEventHandler(EventDownLoadFinish);

        EventGameDispatcher.addGameEnterGameEventHandler(EventOnGameEnter);
        EventGameDispatcher.addDragDropCardEndEventHandler(EventOnDragDropCardEnd);
        EventGameDispatcher.addGameSelectCardEventHandler(EventOnGameSelectCard);
        EventGameDispatcher.addGameOperateOverEventHandler(EventOnOperateOver);
        EventGameDispatcher.addGameCangOverEvnetHandler(EventOnCangOver);
        EventGameDispatcher.addGameReadyEventHandler(EventOnGameReady);
        EventGameDispatcher.addGameReturnEventHandler(EventOnGameReturn);
        EventGameDispatcher.addGameCancelHuEventHandler(EventOnCancelHu);
        EventGameDispatcher.addGameUserRightClickOutCardEventHandler(EventOnUserRightClickOutCard);
        // The change-table event is routed to TimeoutExitGame, which stands the player up and
        // loads MatchWait.
        EventGameDispatcher.addGameChangeTableEventHandler(TimeoutExitGame);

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
        EventGameDispatcher.addGameCangInfoEventHandler(EventOnGameCangInfo);

        EventDispatcher.addSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.addBuglePropertyEventHandler(BuglePropertyCallBack);
    }

    /// <summary>
    /// 点击退出按钮
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnExitClick(GameObject go)
    {

        // At a free table the player leaves at once; during a hand a confirmation box warns that
        // leaving costs points, and confirming calls EventAffirmExit.
        if (mGameStatus == TableStatus.TABLE_STATUS_FREE)
        {
            this.ExitGame();
        }
        else
        {
            UIManage.Instance.ShowMessageBox("提示", "正在游戏中，退出将扣分，确定退出吗？", EventAffirmExit);
        }


    }

    /// <summary>
    /// 确认退出比赛
    /// </summary>
    /// <param name="go"></param>
    void EventAffirmExit(GameObject go)
    {
        // Sends command 201/200 first; ExitGame is called by name three seconds later, so renaming
        // ExitGame would silently break this Invoke.
        SocketManage.Instance.SendCmd(201, 200, false);
        //等待游戏发出的离开请求
        Invoke("ExitGame", 3.0f);
    }

    void ExitGame()
    {
        // Sends the leave-game command and closes the socket 1.5 s later; counted from the
        // confirmation, the scene change comes about 4.5 s after the click.
        CmdLeaveGame();
        Invoke("ExitGameAndGotoMain", 1.5f);
    }

    /// <summary>
    /// 执行退出游戏回到大厅
    /// </summary>
    void ExitGameAndGotoMain()
    {
        // Closes the socket, sets the exit flags and target scene "Main" in Global, then loads the
        // Loading scene.
        SocketManage.Instance.CloseSoket();
        Global.isExitRoom = true;
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// 点出牌按钮事件
    /// </summary>
    /// <param name="go"></param>
    private void EventUIBtnOutCardClick(GameObject go)
    {
        // Both the discard permission and a selection are needed. The card stays in the hand until
        // the server's out-card message reaches EventOnGameOutCard, which removes it.
        if (mCanOutCard && mSelectedCard != null)
        {
            mUIBtnOutCard.SetActive(false);
            int value = mSelectedCard.GetComponent<ColliderCard>().Value;
            CmdOutCard(value);
        }
        else
        { //非法操作
        }
    }


    /// <summary>
    /// 点击托管按钮事件
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnTuoGuanClick(GameObject go)
    {
        // Turns auto-play on directly, without the two-timeout threshold used by
        // UIShowTuoGuanPanel.
        mTuoGuan = true;
        this.mUITuoGuanPanel.SetActive(true);

        mUIBtnMoreGroup.SetActive(false);
    }

    /// <summary>
    /// 取消托管按钮事件
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnTuoGuanCancelClick(GameObject go)
    {
        this.UIHideTuoGuanPane();
    }

    /// <summary>
    /// 点击更多按钮事件
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnMoreClick(GameObject go)
    {
        this.mUIBtnMoreGroup.SetActive(true);
    }

    /// <summary>
    /// 点击更多按钮组事件
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnMoreGroupClick(GameObject go)
    {
        this.mUIBtnMoreGroup.SetActive(false);
    }

    /// <summary>
    /// 准备按钮事件
    /// 
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnReadyClick(GameObject go)
    {
        // The ready button and the dispatcher's ready event share the same handler.
        this.EventOnGameReady();
    }

    /// <summary>
    /// 换桌按钮事件
    /// </summary>
    /// <param name="go"></param>
    void EventUIBtnChangeTableClick(GameObject go)
    {
        // Shows an alert and sends nothing. During a hand the alert says tables cannot be changed;
        // on a free match table it says the system assigns tables.
        if (mGameStatus == TableStatus.TABLE_STATUS_FREE)
        {
            if (RoomManager.Instance.serverType == GameConst.SERVER_TYPE_MATCH)
            {
                UIManage.Instance.ShowAlert("提示", "比赛由系统自动配桌", true, "确定");
            }
        }
        else
        {
            UIManage.Instance.ShowAlert("提示", "游戏中无法换桌", true, "确定");
        }
    }

    /// <summary>
    /// 当卡牌被拖动结束时 
    /// </summary>
    /// <param name="go"></param>
    void EventOnDragDropCardEnd(GameObject src, GameObject dst)
    {
        // A dragged card has changed parents, so both the source and the destination groups are
        // re-laid out.
        this.UIArrangeCardGroup(src);
        this.UIArrangeCardGroup(dst);
    }

    /// <summary>
    /// 当卡牌被选择时
    /// </summary>
    /// <param name="go"></param>
    void EventOnGameSelectCard(GameObject go)
    {
        this.SelectedCard = go;
    }

    /// <summary>
    /// 操作结束时
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="opCard"></param>
    void EventOnOperateOver(int opCode, int opCard)
    {
        // Raised by CmdOperate after each sent operation. Code 0, the default reply the timeout
        // paths send, puts the player back into waiting; my countdown is cancelled in every case.
        if (opCode == 0)
            UserWait = true;
        this.CancelTimer(gameData.meChairID);
    }

    /// <summary>
    /// 放牌结束时
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="opCard"></param>
    void EventOnCangOver(int opCode, int opCard)
    {
        this.CancelTimer(gameData.meChairID);
    }

    /// <summary>
    /// 游戏进入时
    /// </summary>
    void EventOnGameEnter()
    {
        // Ignored after EventOnGameEnd sets mIsGameOver, until a later GameReset clears the flag.
        if (!mIsGameOver)
            EnterGame();
    }

    /// <summary>
    /// 玩家准备
    /// </summary>
    void EventOnGameReady()
    {
        // The ready command goes to the server only when Global.serverType is the match type;
        // other callers of RoomManager check RoomManager.Instance.serverType instead.
        if (Global.serverType == GameConst.SERVER_TYPE_MATCH)
        {
            //比赛
            CmdReady();
        }

        // Readying locally also returns the table to FREE, clears the board and my countdown, and
        // forgets the previous hand's player names.
        mGameStatus = TableStatus.TABLE_STATUS_FREE;
        GameReset();
        UnsetPlayerTimer(gameData.meChairID);
        mPlayers.Clear();
    }

    void EventOnGameReturn()
    {
        // Leaving through the return event goes straight to MatchWait after standing up.
        TimeoutExitGame();
    }

    /// <summary>
    /// 手牌整理
    /// </summary>
    /// <param name="cards"></param>
    void ActionDeal(byte[] cards)
    {
        // Sorts the raw card bytes ascending, skips zero entries, creates one ColliderCard per
        // card under CardGroup1 and buckets the cards by their card index before regrouping them.
        Array.Sort(cards);

        Dictionary<int, ArrayList> cardsGroup = new Dictionary<int, ArrayList>();

        //整理出3-1重牌
        for (int i = 0; i < cards.Length; i++)
        {
            // A zero byte marks an empty slot in the dealt array and produces no card.
            if (cards[i] == 0) continue;
            GameObject go = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
            go = NGUITools.AddChild(GameObject.Find("CardGroup1"), go) as GameObject;

            ColliderCard cc = go.GetComponent<ColliderCard>();
            cc.Value = cards[i];
            mPlayerHandCards.Add(go);
            // Buckets are lists of card objects per card index; the same ArrayList objects are
            // later reused and extended as groups.
            if (cardsGroup.ContainsKey(cc.Index))
            {
                cardsGroup[cc.Index].Add(go);
            }
            else
            {
                cardsGroup.Add(cc.Index, new ArrayList() { go });
            }
        }

        Dictionary<int, ArrayList> group = new Dictionary<int, ArrayList>();
        int groupIndex = 0;

        // 收集提牌
        List<int> removeKeys = new List<int>(cardsGroup.Keys);
        foreach (int key in removeKeys)
        {
            // Any index with three or more cards becomes its own group first, in key order.
            if (cardsGroup[key].Count >= 3)
            {
                group.Add(groupIndex, cardsGroup[key]);
                groupIndex++;
                cardsGroup.Remove(key);
            }
        }

        //收集对门
        int[,] duiMen = { { 12, 13, 14 }, { 18, 19, 20 }, { 10, 11, 0 }, { 2, 16, 17 }, { 7, 8, 21 }, { 6, 9, 15 } };
        // Each of the six fixed index triples is merged into one group when all three indexes are
        // still present after the step above.
        for (int d = 0; d < 6; d++)
        {
            if (cardsGroup.ContainsKey(duiMen[d, 0])
                && cardsGroup.ContainsKey(duiMen[d, 1])
                && cardsGroup.ContainsKey(duiMen[d, 2]))
            {
                int count = cardsGroup[duiMen[d, 0]].Count + cardsGroup[duiMen[d, 1]].Count + cardsGroup[duiMen[d, 2]].Count;
                if (count >= 3)
                {
                    group.Add(groupIndex, cardsGroup[duiMen[d, 0]]);
                    group[groupIndex].AddRange(cardsGroup[duiMen[d, 1]]);
                    group[groupIndex].AddRange(cardsGroup[duiMen[d, 2]]);
                    groupIndex++;
                    cardsGroup.Remove(duiMen[d, 0]);
                    cardsGroup.Remove(duiMen[d, 1]);
                    cardsGroup.Remove(duiMen[d, 2]);
                }
            }
        }

        //收集单牌
        removeKeys = new List<int>(cardsGroup.Keys);
        int iCnt = 0;
        // The leftover buckets are packed into groups in key order. A group closes once its
        // running count passes 5: for bucket sizes 1, 2, 2, 1 the counts go 1, 3, 5, 6, so that
        // group ends at six cards.
        foreach (int key in removeKeys)
        {
            if (group.ContainsKey(groupIndex))
            {
                group[groupIndex].AddRange(cardsGroup[key]);
            }
            else
            {
                group.Add(groupIndex, cardsGroup[key]);
            }

            iCnt += cardsGroup[key].Count;
            // The count is checked after adding a whole bucket, so a group can exceed five cards
            // rather than splitting a bucket.
            if (iCnt > 5)
            {
                groupIndex++;
                iCnt = 0;
            }
        }

        //分配牌到各个牌组
        removeKeys = new List<int>(group.Keys);
        foreach (int key in removeKeys)
        {
            // Group k goes to CardGroup(k+1), so the deal assumes no more groups than the
            // CardGroup1 to CardGroup8 objects in the scene.
            string nameStr = "CardGroup" + (key + 1);
            GameObject cardGroup = GameObject.Find(nameStr);

            foreach (GameObject go in group[key])
            {
                if (go != null)
                {
                    go.transform.parent = cardGroup.transform;
                    NGUITools.MarkParentAsChanged(go);
                }
            }
        }
        group = null;
        cardsGroup = null;

        // After all cards are reparented, every tagged group is sorted and spaced, and the deal
        // sound plays.
        UIArrangeAllCardGroup();
        PlayTableSound("send_card");
    }

    /// <summary>
    /// 当网络连接出错
    /// </summary>
    /// <param name="netError"></param>
    void EventOnNetError(SocketEvent netError)
    {
        // The alert's OK button calls SocketManage.Instance.OnDeath.
        UIManage.Instance.ShowAlert(string.Empty, "网络连接已断开，请重新进入", true, "确定", SocketManage.Instance.OnDeath);
    }

    IEnumerator ExitTable(CMD_GR_UserStatus userStatus)
    {
        // Waits five seconds before freeing the seat, then acts only if the user is still in
        // playersByUserID.
        yield return new WaitForSeconds(5.0f);
        if (gameData.playersByUserID.ContainsKey(userStatus.dwUserID))
        {
            GamePlayer player = gameData.playersByUserID[userStatus.dwUserID];
            if (player != null)
            {
                UIPlayerFree(player.wChairID);
                gameData.RemovePlayer(userStatus.dwUserID);
            }
            // When the departing user is me and the chair is INVALID_CHAIR, the scene switches to
            // MatchWait.
            if (userStatus.wChairID == GameConst.INVALID_CHAIR && userStatus.dwUserID == DataManager.Instance.UserData.userID)
            {
                Application.LoadLevel("MatchWait");
            }
        }
    }

    /// <summary>
    /// 当玩家状态改变时
    /// </summary>
    /// <param name="userStatus"></param>
    public void EventOnUserStatus(CMD_GR_UserStatus userStatus)
    {
        Log.Debug("GameMELRATORManager-用户状态：" + "dwUserID=" + userStatus.dwUserID + ",cbUserStatus=" + userStatus.cbUserStatus + ",wChairID = " + userStatus.wChairID + ",wTableID=" + userStatus.wTableID);
        // Reads GameData again into a local that hides the field of the same name; both come from
        // DataManager.
        GameData gameData = DataManager.Instance.GameData;
        if (gameData.playersByChairID.ContainsKey((int)userStatus.dwUserID))
        {
            GamePlayer gp = gameData.playersByChairID[(int)userStatus.dwUserID];
            Log.Debug("name=" + Utility.GetPlatfromEncodingString(gp.szName));
            if (gp == null || gp.wTableID != gameData.meTableID) return;
        }
        // 退出桌子
        switch (userStatus.cbUserStatus)
        {
            // NULL and FREE statuses free the seat through the delayed ExitTable coroutine rather
            // than at once.
            case (byte)UserStatus.US_NULL:
            case (byte)UserStatus.US_FREE:
                StartCoroutine(ExitTable(userStatus));
                break;
            // 掉线状态
            case (byte)UserStatus.US_OFFLINE:
                if (userStatus.wTableID == gameData.meTableID && userStatus.wChairID != gameData.meChairID)
                {
                    UIPlayerOffline(userStatus.wChairID);
                }
                break;
            // 游戏状态
            case (byte)UserStatus.US_PLAYING:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    UIPlayerPlay(userStatus.wChairID);
                }
                break;
            // 准备状态
            case (byte)UserStatus.US_READY:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    // A player reported ready before being known is cloned from RoomData and
                    // added, so UIPlayerSit can find their data.
                    if (!gameData.playersByChairID.ContainsKey((int)userStatus.wChairID))
                    {
                        GamePlayer gp = DataManager.Instance.RoomData.GetPlayer(userStatus.dwUserID).Clone();
                        gameData.AddPlayer(gp);
                    }
                    UIPlayerSit(userStatus.wChairID);
                    UIPlayerReady(userStatus.wChairID);
                }
                break;
            // 坐下状态
            case (byte)UserStatus.US_SIT:
                if (userStatus.wTableID == gameData.meTableID)
                {
                    // SIT always adds a clone from RoomData before seating; GameData.AddPlayer
                    // decides how a repeat entry is handled.
                    GamePlayer gp = DataManager.Instance.RoomData.GetPlayer(userStatus.dwUserID).Clone();
                    gameData.AddPlayer(gp);
                    UIPlayerSit(userStatus.wChairID);
                }
                break;
            default:
                break;
        }
    }

    void EventDownLoadFinish(uint userid, string path)
    {
        Debug.Log("加载头像 ：userid = " + userid + "   path : " + path);
        // Download completion for a face image is routed to WaitLoad, which looks the user up and
        // sets the head texture.
        WaitLoad(userid, path);
    }

    /// <summary>
    /// 当游戏场景消息时
    /// </summary>
    /// <param name="data"></param>
    void EventOnScene(byte[] data)
    {
        // Rebuilds the whole table after (re)joining, branching on the status stored by
        // EventOnGFOption.
        switch (mGameStatus)
        {
            case TableStatus.TABLE_STATUS_FREE:
                {
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusFree.Size);
                    CmdHuapai.CMD_S_StatusFree statusFree = new CmdHuapai.CMD_S_StatusFree();
                    statusFree.Init(data);
                    this.BankerUser = statusFree.wBankerUser;

                    mGameStatus = TableStatus.TABLE_STATUS_FREE;
                    this.mGameStart = false;
                    this.UISetCellScore((int)statusFree.lCellScore);
                    break;
                }
            case TableStatus.TABLE_STATUS_SEND:
                {
                    // The Cang-sending phase: the status is set before EnterGame so that InitUI
                    // and CmdSitSuccess treat the table as busy.
                    mGameStatus = TableStatus.TABLE_STATUS_SEND;
                    this.mGameStart = false;
                    // Requests fresh per-seat Cang counts; the answer arrives in
                    // EventOnGameCangInfo.
                    this.CmdCangInfo();
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusCang.Size);
                    CmdHuapai.CMD_S_StatusCang statusCang = new CmdHuapai.CMD_S_StatusCang();
                    statusCang.Init(data);
                    // EnterGame clears hands and Cang lists, so the hand and the Cang indexes are
                    // restored from the struct only after this call.
                    EnterGame();
                    SetPlayers();
                    this.mUIBtnReady.SetActive(false);
                    this.UISetCellScore((int)statusCang.lCellScore);
                    this.CardCount = statusCang.cbLeftCardCount;
                    this.BankerUser = statusCang.wBankerUser;
                    this.mCanOutCard = false;

                    foreach (GameObject t in mUITimers) NGUITools.Broadcast("EndInvoke", t);
                    // ActionDeal rebuilds the hand objects, and the hua counts are recomputed from
                    // the same byte array right after.
                    ActionDeal(statusCang.cbCardData);
                    mPlayerHandHuaCards = mGameLogic.GetHuaCard(statusCang.cbCardData);
                    //记录藏
                    foreach (int index in statusCang.bSiCangIndex)
                    {
                        // Zero marks an unused slot, and entries already in the list are skipped,
                        // so each Cang index is recorded once.
                        if (index != 0 && !this.mSiCangIndex.Contains(index))
                            this.mSiCangIndex.Add(index);
                    }
                    foreach (int index in statusCang.bWuCangIndex)
                    {
                        if (index != 0 && !this.mWuCangIndex.Contains(index))
                            this.mWuCangIndex.Add(index);
                    }


                    // Only the seat the server names as first gets a prompt: Hu takes priority,
                    // then XIA_CANG or TONG. Other seats wait with the wait label shown.
                    if (statusCang.wFirstCurrentUser == gameData.meChairID)
                    {
                        if ((statusCang.cbFirstCurrentAction & (int)BiLinDefine.ACTION_HU_PAI) != 0)
                        {
                            UIShowHuPanel(statusCang.HuCardItem, 0);
                        }
                        else if ((statusCang.cbFirstCurrentAction & (int)BiLinDefine.ACTION_XIA_CANG) != 0
                            || (statusCang.cbFirstCurrentAction & (int)BiLinDefine.ACTION_TONG) != 0)
                        {
                            CangOperate(statusCang.cbFirstCurrentAction, 0);
                        }
                    }
                    else
                    {

                        mUIWaitTips.SetActive(true);
                        // Sets the please-wait text on the label made visible just above.
                        UserWait = true;
                        mCanOutCard = false;
                    }


                    break;
                }
            case TableStatus.TABLE_STATUS_PLAY:
                {
                    // The play phase: the same restore order as SEND, plus the current card, the
                    // discard area, the Warea groups and my pending action.
                    mGameStatus = TableStatus.TABLE_STATUS_PLAY;
                    this.mGameStart = true;
                    this.CmdCangInfo();
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusPlay.Size);
                    CmdHuapai.CMD_S_StatusPlay statusPlay = new CmdHuapai.CMD_S_StatusPlay();
                    statusPlay.Init(data);
                    EnterGame();
                    SetPlayers();
                    this.mUIBtnReady.SetActive(false);
                    this.UISetCellScore((int)statusPlay.lCellScore);
                    this.CardCount = statusPlay.cbLeftCardCount;
                    this.BankerUser = statusPlay.wBankerUser;

                    this.mCanOutCard = false;

                    foreach (GameObject t in mUITimers) NGUITools.Broadcast("EndInvoke", t);
                    ActionDeal(statusPlay.cbCardData);
                    mPlayerHandHuaCards = mGameLogic.GetHuaCard(statusPlay.cbCardData);
                    //记录藏
                    foreach (int index in statusPlay.bSiCangIndex)
                    {
                        if (index != 0 && !this.mSiCangIndex.Contains(index))
                            this.mSiCangIndex.Add(index);
                    }
                    foreach (int index in statusPlay.bWuCangIndex)
                    {
                        if (index != 0 && !this.mWuCangIndex.Contains(index))
                            this.mWuCangIndex.Add(index);
                    }

                    // Replays the card currently on the table, flying from its owner's seat.
                    if (statusPlay.cbOutCardData != 0)
                    {
                        AnimOutCard(statusPlay.wOutCardUser, statusPlay.cbOutCardData);
                    }

                    //记录打出牌
                    for (int i = 0; i < 34; i++)
                    {
                        // Discards are stored as 3 seats × 34 slots, with slot i of seat s at
                        // s*34+i. Each pass of i adds seat 0, 1 and 2 in turn; for example i=5
                        // reads 5, 39 and 73.
                        int iIndex = 0 * 34 + i;
                        if (statusPlay.cbDiscardCard[iIndex] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(statusPlay.cbDiscardCard[iIndex]);
                        }

                        iIndex = 1 * 34 + i;
                        if (statusPlay.cbDiscardCard[iIndex] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(statusPlay.cbDiscardCard[iIndex]);
                        }

                        iIndex = 2 * 34 + i;
                        if (statusPlay.cbDiscardCard[iIndex] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(statusPlay.cbDiscardCard[iIndex]);
                        }
                    }

                    //画出闲
                    for (int i = 0; i < 8; i++)
                    {
                        // Warea groups are stored as 3 seats × 8 entries at s*8+i, so i=2 reads 2,
                        // 10 and 18. An entry is drawn only when both its centre card and its kind
                        // are non-zero.
                        CmdHuapai.CMD_WeaveItem weaveItem;
                        int iIndex;

                        //0号座位
                        iIndex = 0 * 8 + i;
                        weaveItem = statusPlay.WeaveItemArray[iIndex];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(0, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }

                        //1号座位
                        iIndex = 1 * 8 + i;
                        weaveItem = statusPlay.WeaveItemArray[iIndex];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(1, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }

                        //2号座位
                        iIndex = 2 * 8 + i;
                        weaveItem = statusPlay.WeaveItemArray[iIndex];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(2, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }
                    }

                    //进入出牌阶段
                    if (statusPlay.wCurrentUser == gameData.meChairID)
                    {
                        // With no pending action, my turn is a plain discard: the choose-a-card
                        // text is shown, discarding is allowed and the countdown ends in
                        // TimeoutSendCard.
                        mActionMask = statusPlay.cbActionMask;
                        if (statusPlay.cbActionMask == 0)
                        {
                            mUIWaitTips.SetActive(true);
                            UserWait = false;
                            this.mCanOutCard = true;
                            this.mActionMask = 0x0000;
                            this.mActionCard = 0x0000;
                            SetPlayerTimer(statusPlay.wCurrentUser, mTimeout, TimeoutSendCard);
                        }
                        else
                        {
                            if (((statusPlay.cbActionMask & (int)BiLinDefine.ACTION_HU_PAI) != 0))
                            {
                                // The Hu path keeps the masked action so a cancelled Hu can fall
                                // back to the other actions; the Cang and other paths clear the
                                // mask after opening their panel.
                                mActionMask = mActionMask & 0x7F;
                                UIShowHuPanel(statusPlay.HuCardItem, statusPlay.cbActionCard);
                            }
                            else if ((statusPlay.cbActionMask & (int)BiLinDefine.ACTION_XIA_CANG) != 0
                                || (statusPlay.cbActionMask & (int)BiLinDefine.ACTION_TONG) != 0
                                )
                            {
                                CangOperate(statusPlay.cbActionMask, statusPlay.cbActionCard);
                                mActionMask = 0;
                            }
                            else if ((statusPlay.cbActionMask & (int)BiLinDefine.ACTION_ZHAO) != 0
                                || (statusPlay.cbActionMask & (int)BiLinDefine.ACTION_KAI_FAN) != 0
                                || (statusPlay.cbActionMask & (int)BiLinDefine.ACTION_DUI) != 0)
                            {
                                UIShowOperatePanel(statusPlay.wOutCardUser, statusPlay.cbActionMask, statusPlay.cbActionCard);
                                mActionMask = 0;
                            }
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
    }

    /// <summary>
    /// 收到游戏配置
    /// </summary>
    /// <param name="option"></param>
    void EventOnGFOption(CMD_GF_Option option)
    {
        // Only stores the status and look-on flag; the scene message that follows uses mGameStatus
        // to choose its layout.
        mGameStatus = option.bGameStatus;
        mAllowLookon = option.bAllowLookon;
    }

    void EventDetectSocket()
    {
        Debug.Log("收到心跳消息退出");
        // A socket-detect event leaves the game through ExitGame, the same path as the exit button
        // on a free table.
        this.ExitGame();
    }

    /// <summary>
    /// 当用户分数改变时
    /// </summary>
    /// <param name="data"></param>
    void EventOnUserScore(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
        CMD_GR_UserScore userScore = new CMD_GR_UserScore();
        userScore.Init(data);
        Log.Debug("游戏分数：" + userScore.UserScore.lScore);
        // Only my own score updates a label, and the lookup stops quietly at any missing Player,
        // Head or Money object.
        if (userScore.dwUserID == DataManager.Instance.UserData.userID)
        {
            int playLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, gameData.meChairID);
            GameObject player = GameObject.Find("Player" + playLocationIndex);

            if (player != null)
            {
                Transform userHead = player.transform.FindChild("Head");
                if (userHead != null)
                {
                    Transform userMoney = userHead.FindChild("Money");
                    if (userMoney != null)
                    {
                        userMoney.gameObject.GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(userScore.UserScore.lScore);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 玩家出牌
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameOutCard(byte[] data)
    {

        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OutCard.Size);
        CmdHuapai.CMD_S_OutCard outCard = new CmdHuapai.CMD_S_OutCard();
        outCard.Init(data);
        // My own discard: lock discarding, clear pending actions, then find the card object to
        // remove.
        if (outCard.wOutCardUser == gameData.meChairID)
        {
            this.mCanOutCard = false;
            UserWait = true;
            this.mActionCard = 0x0000;
            this.mActionMask = 0x0000;
            GameObject card = null;
            // The selected card is used only when its value matches the server's card; the
            // right-click and timeout paths can discard a card other than the selected one.
            if (this.mSelectedCard != null && this.mSelectedCard.GetComponent<ColliderCard>().Value == outCard.cbOutCardData)
            {
                card = this.mSelectedCard;
            }
            if (card != null)
            {
                this.mSelectedCard = null;
            }
            else
            {
                // Otherwise the search runs from CardGroup8 down to CardGroup1 and takes the first
                // child with that exact value.
                int value = outCard.cbOutCardData;
                for (int i = 8; i >= 1; i--)
                {
                    GameObject group = GameObject.Find("CardGroup" + i);
                    if (group != null)
                    {
                        for (int j = 0; j < group.transform.childCount; j++)
                        {
                            Transform tf = group.transform.GetChild(j);
                            if (tf != null && tf.gameObject.GetComponent<ColliderCard>().Value == value)
                            {
                                card = tf.gameObject;
                                break;
                            }
                        }
                    }
                    if (card != null) break;
                }
            }
            if (card != null)
            {
                // The card leaves the hand list, its object is destroyed and its group re-laid
                // out, and its hua count is reduced.
                this.mPlayerHandCards.Remove(card);
                this.UIMyselfOutCard(card, DataManager.Instance.GameData.meChairID);
                this.RemovePlayerHandHuaCard(outCard.cbOutCardData);
            }

            int currPlayer = mGameLogic.GetPlayerChair(gameData.meChairID, gameData.meChairID);
            NGUITools.Broadcast("EndInvoke", this.mUITimers[currPlayer - 1]);
        }
        else
        {
            // Another seat's discard stops that seat's countdown; the card animation and sound run
            // for every seat.
            UnsetPlayerTimer(outCard.wOutCardUser);
        }
        // AnimOutCard first moves any card still at the out-card spot into the discard area.
        AnimOutCard(outCard.wOutCardUser, outCard.cbOutCardData);
        PlayCardSound(GameLogicHuapai.SwitchToCardIndex(outCard.cbOutCardData), outCard.wOutCardUser);
    }

    /// <summary>
    /// 当游戏结束时
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameEnd(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameEnd.Size);
        CmdHuapai.CMD_S_GameEnd ge = new CmdHuapai.CMD_S_GameEnd();
        ge.Init(data);

        //玩家是否退出
        bool isLeft = ge.bIsQuit;

        // Closes auto-play and any open Cang, operate or Hu panel before the settlement panel
        // appears.
        UIHideTuoGuanPane();
        UIHideCangPanel();
        UIHideOperatePanel();

        // Blocks EventOnGameEnter until a later GameReset clears the flag.
        mIsGameOver = true;
        UIShowSettlementPanel(ge);
        if (!isLeft)
        {
            // No sound plays when a player quit. Otherwise a hand with no winner plays "huangpai",
            // a win with the winner as provider plays "zimo", and any other win plays "hu", all in
            // my seat's voice.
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

    /// <summary>
    /// 当动作被执行时
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameOperateResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateResult.Size);
        CmdHuapai.CMD_S_OperateResult opr = new CmdHuapai.CMD_S_OperateResult();
        opr.Init(data);

        // Closes the panels and asks for new Cang counts before applying the result, since a
        // result ends any choice the panels offered.
        this.UIHideOperatePanel();
        this.UIHideCangPanel();
        this.CmdCangInfo();

        bool cangExist = false;
        //保存已经打过的藏
        if (opr.wOperateUser == gameData.meChairID)
        {
            // For my own operations the operated card's index drives the bookkeeping below.
            int cangIndex = GameLogicHuapai.SwitchToCardIndex(opr.cbOperateCard);
            // A successful XIA_CANG records its index so CangOperate stops offering it.
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_XIA_CANG) != 0)
            {
                mSiCangIndex.Add(cangIndex);
            }
            // A TONG has two meanings here, depending on the hand and on mWareaIndex.
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_TONG) != 0)
            {
                Dictionary<int, int> CardsIndex = GetCardsInex();
                if (CardsIndex.ContainsKey(cangIndex) && CardsIndex[cangIndex] == 1)
                {
                    if (mWareaIndex.ContainsKey(cangIndex) && mWareaIndex[cangIndex].wareaType == (int)WareaType.Wei)
                    {
                        RemovePlayerHandCard(opr.cbOperateCard, 1, 0);
                        UISetWarea(gameData.meChairID, opr.cbOperateCode, opr.cbOperateCard, 0);
                        cangExist = true;
                    }
                }
                else
                {
                    // Otherwise the index becomes a Wu Cang and is removed from the Si list, so it
                    // is not offered twice.
                    mWuCangIndex.Add(cangIndex);
                    if (mSiCangIndex.Contains(cangIndex))
                    {
                        mSiCangIndex.Remove(cangIndex);
                    }
                }
            }

            // Declared cards are gathered into one hand group after either kind of Cang.
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_XIA_CANG) != 0
                || (opr.cbOperateCode & (int)BiLinDefine.ACTION_TONG) != 0)
            {
                this.UIArrangeCangCards(opr.cbOperateCard);
            }


            // DUI, ZHAO and KAI_FAN remove 2, 3 and 4 hand cards of the operated index;
            // RemovePlayerHandCard takes the first matches in hand order.
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_DUI) != 0)
            {
                RemovePlayerHandCard(opr.cbOperateCard, 2, 0);
            }
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_ZHAO) != 0)
            {
                RemovePlayerHandCard(opr.cbOperateCard, 3, 0);
            }
            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_KAI_FAN) != 0)
            {
                RemovePlayerHandCard(opr.cbOperateCard, 4, 0);
            }

            if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_HU_PAI) != 0)
            {
                //胡牌成功
            }


            // Any non-zero operation of mine makes it my turn to discard, and the countdown ends
            // in TimeoutSendCard.
            if (opr.wOperateUser == gameData.meChairID && opr.cbOperateCode != 0)
            {
                UserWait = false;
                this.mCanOutCard = true;
            }

            // This countdown starts for my seat even when the operation code is 0.
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            // Another player's operation starts their plain countdown.
            SetPlayerTimer(opr.wOperateUser, mTimeout);
        }


        // These three operations take the card just discarded, so the flying card and any card at
        // the out-card spot are removed before the new Warea group is drawn.
        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_DUI) != 0
            || (opr.cbOperateCode & (int)BiLinDefine.ACTION_KAI_FAN) != 0
            || (opr.cbOperateCode & (int)BiLinDefine.ACTION_ZHAO) != 0)
        {
            // Finds the card by the name AnimOutCard gives it, since it may still be in flight
            // under mUIRoot.
            GameObject currentOrCard = GameObject.Find("CurrentOutCard");
            if (currentOrCard != null)
                NGUITools.Destroy(currentOrCard);

            if (mUIOutCardLocation.transform.childCount > 0)
            {
                while (mUIOutCardLocation.transform.childCount > 0)
                {
                    NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
                }
                Resources.UnloadUnusedAssets();
            }

            UISetWarea(opr.wOperateUser, opr.cbOperateCode, opr.cbOperateCard, opr.cbHuaCardCount);
        }

        // Another player's TONG updates their existing Wei group of that index, if there is one,
        // and counts as cangExist for the sound below.
        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_TONG) != 0 && opr.wOperateUser != gameData.meChairID)
        {
            int viewId = mGameLogic.GetPlayerChair(gameData.meChairID, opr.wOperateUser);
            GameObject playerGroup = GameObject.Find("PlayerGroup");
            GameObject player = playerGroup.transform.FindChild("Player" + viewId).gameObject;
            GameObject wareaCardPanel = player.transform.FindChild("WareaCardPanel").gameObject;
            int index = GameLogicHuapai.SwitchToCardIndex(opr.cbOperateCard);

            if (wareaCardPanel.transform.childCount > 0)
            {
                for (int i = 0; i < wareaCardPanel.transform.childCount; i++)
                {
                    WareaCardGroupManager areaGroup = wareaCardPanel.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                    if ((areaGroup.wareaType & (int)WareaType.Wei) == 0)
                        continue;
                    // Groups without the Wei bit are skipped, and the first match ends the search.
                    if (GameLogicHuapai.SwitchToCardIndex(areaGroup.value) == index)
                    {
                        cangExist = true;
                        UISetWarea(opr.wOperateUser, opr.cbOperateCode, opr.cbOperateCard, opr.cbHuaCardCount);
                        break;
                    }
                }
            }
        }

        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_DUI) != 0)
        {
            //播放对牌声音
            PlayTablePlayerSound("dui", opr.wOperateUser);
            UIShowOperateEffect(opr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_DUI);
        }

        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_ZHAO) != 0)
        {
            //播放招声音
            PlayTablePlayerSound("zhao", opr.wOperateUser);
            UIShowOperateEffect(opr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_ZHAO);
        }

        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_KAI_FAN) != 0)
        {
            //播放开砍声音
            PlayTablePlayerSound("kaifan", opr.wOperateUser);
            UIShowOperateEffect(opr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_FAN);
        }

        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_XIA_CANG) != 0)
        {
            //播放藏声音
            PlayTablePlayerSound("tong", opr.wOperateUser);
            UIShowOperateEffect(opr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_XIA_CANG);
        }

        // A TONG plays "ganta" when it extended an existing Wei group and "zhaitong" otherwise,
        // with the matching effect icon.
        if ((opr.cbOperateCode & (int)BiLinDefine.ACTION_TONG) != 0)
        {
            if (cangExist)
            {
                //播放杆/同声音
                PlayTablePlayerSound("ganta", opr.wOperateUser);
                UIShowOperateEffect(opr.wOperateUser, (int)(BiLinDefine.ACion_ID_Effect_GAN_DA));
            }
            else
            {
                //播放宅/同声音
                PlayTablePlayerSound("zhaitong", opr.wOperateUser);
                UIShowOperateEffect(opr.wOperateUser, (int)(BiLinDefine.ACion_ID_Effect_TONG));
            }
        }
    }

    /// <summary>
    /// 当服务器发送可执行的动作时
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameOperateNotify(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateNotify.Size);
        CmdHuapai.CMD_S_OperateNotify opn = new CmdHuapai.CMD_S_OperateNotify();
        opn.Init(data);

        // The card index is computed up front for the Wei-group check in the Cang branch.
        int pos = mGameLogic.SwitchToCardIndex(opn.cbActionCard);

        // A notify with no action bits changes nothing, not even the discard permission.
        if (opn.cbActionMask != 0)
        {
            mActionMask = opn.cbActionMask;
            mActionCard = opn.cbActionCard;
            // Hu wins over other bits. The mask and card stay stored, masked with 0x7F, so
            // EventOnCancelHu can reopen the remaining choice.
            if (((opn.cbActionMask & (int)BiLinDefine.ACTION_HU_PAI) != 0))
            {
                mActionMask = mActionMask & 0x7F;
                UIShowHuPanel(opn.HuCardItem, mActionCard);
            }
            else if ((mActionMask & (int)BiLinDefine.ACTION_XIA_CANG) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_TONG) != 0
                )
            {
                // A TONG on a card that matches my own Wei group is offered as a normal operate
                // choice; other Cang cases go through CangOperate, which may answer automatically.
                if ((mActionMask & (int)BiLinDefine.ACTION_TONG) != 0 && (mWareaIndex.ContainsKey(pos) && mWareaIndex[pos].wareaType == (int)WareaType.Wei))
                {
                    UIShowOperatePanel(opn.wResumeUser, opn.cbActionMask, opn.cbActionCard);
                }
                else
                {
                    CangOperate(mActionMask, mActionCard);
                }
                // Mask and card are cleared after the non-Hu panels open, so a later
                // EventOnCancelHu sends code 0.
                mActionMask = 0;
                mActionCard = 0;
            }
            else if ((mActionMask & (int)BiLinDefine.ACTION_DUI) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_ZHAO) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_KAI_FAN) != 0)
            {
                UIShowOperatePanel(opn.wResumeUser, opn.cbActionMask, opn.cbActionCard);
                mActionMask = 0;
                mActionCard = 0;
            }
            // A notified action always blocks discarding until a result or send-card message
            // re-enables it.
            this.mCanOutCard = false;
        }
    }

    void EventOnUserRightClickOutCard(int value)
    {
        // Sends the value straight away; the local hand changes only when the server's out-card
        // message comes back.
        CmdOutCard(value);
    }

    void EventOnCancelHu()
    {
        // With no stored action, cancelling sends operate code 0, the same default reply as
        // TimeoutOperate.
        if (this.mActionMask == 0)
        {
            CmdHuapai.CMD_C_OperateCard tmpMsg = new CmdHuapai.CMD_C_OperateCard();
            tmpMsg.cbOperateCode = 0;
            tmpMsg.cbOperateCard = 0;
            SocketManage.Instance.SendData(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_C_OPERATE_CARD, tmpMsg.ToArray(), true);
        }
        else
        {
            // Otherwise the choice the Hu panel replaced is reopened from the masked action kept
            // by the notify handler.
            if ((mActionMask & (int)BiLinDefine.ACTION_DUI) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_ZHAO) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_KAI_FAN) != 0)
            {
                this.UIShowOperatePanel(0, mActionMask, mActionCard);
            }
            else if ((mActionMask & (int)BiLinDefine.ACTION_XIA_CANG) != 0
                || (mActionMask & (int)BiLinDefine.ACTION_TONG) != 0)
            {
                this.CangOperate(mActionMask, 0);
            }
        }
    }

    /// <summary>
    /// 当使用道具
    /// </summary>
    /// <param name="giftNotify"></param>
    void getGiftCallBackEvent(CMD_GF_GiftNotify giftNotify)
    {
        tagPropBoxCell[] pbox = DataManager.Instance.UserData.UserPropBox.prop;
        GameObject oldProp = null;

        // On success, my own send lowers the matching Global item counter, and the item flies from
        // the sender's head towards the receiver's.
        if (giftNotify.bSuccess == 1)
        {
            if (giftNotify.dwSendUserID == DataManager.Instance.UserData.userID)
            {
                switch (giftNotify.wGiftID)
                {
                    case CmdPropItemID.ITEM_ID_ROSE:
                        Global.RoseCount--;
                        break;
                    case CmdPropItemID.ITEM_ID_CAI:
                        Global.ThumbCount--;
                        break;
                    case CmdPropItemID.ITEM_ID_SHOOSE:
                        Global.ShooseCount--;
                        break;
                    case CmdPropItemID.ITEM_ID_BOMB:
                        Global.BombCount--;
                        break;
                    default:
                        break;
                }
            }
            // Both users must be in playersByUserID, because the indexers are used without checks.
            oldProp = Resources.Load("Prefabs/UI/CommonProp/PropItem") as GameObject;
            GamePlayer shechairID = gameData.playersByUserID[giftNotify.dwSendUserID];
            GamePlayer rechiarID = gameData.playersByUserID[giftNotify.dwRcvUserID];
            int sePlayerLocation = mGameLogic.GetPlayerChair(gameData.meChairID, shechairID.wChairID);
            int rePlayerLocation = mGameLogic.GetPlayerChair(gameData.meChairID, rechiarID.wChairID);
            GameObject performer = GameObject.Find("Player" + sePlayerLocation);    //道具赠送者
            GameObject enegyer = GameObject.Find("Player" + rePlayerLocation);   //道具接受者
            Transform perTrans = performer.transform.FindChild("Head");
            Transform enegTrans = enegyer.transform.FindChild("Head");
            Transform perimg = perTrans.FindChild("HeadImg");
            Transform enegimg = enegTrans.FindChild("HeadImg");
            // The target is stored in Global before the item is created; PropItem is set up with
            // the gift id afterwards.
            Global.TargetPosition = enegimg.transform.position;
            oldProp = NGUITools.AddChild(performer, oldProp);
            oldProp.transform.position = perimg.position;
            oldProp.GetComponent<PropItem>().setInfo(giftNotify.wGiftID);
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "对不起道具赠送失败！", true, "确定");
        }
    }


    /// <summary>
    /// 使用喇叭
    /// </summary>
    /// <param name="bugle"></param>
    void BuglePropertyCallBack(CMD_GF_BugleProperty bugle)
    {
        tagPropBoxCell[] pbox = DataManager.Instance.UserData.UserPropBox.prop;
        // A bugle counts against my own item total only when its decoded sender name equals my
        // username.
        if (Utility.GetPlatfromEncodingString(bugle.szUserName) == DataManager.Instance.UserData.username)
        {
            Global.LaBaCount--;
        }
        string text = Utility.GetPlatfromEncodingString(bugle.szContext);
        Debug.Log("喇叭内容：" + text);
        UIManage.Instance.ShowSysMsg(text);
    }


    /// <summary>
    /// 放牌数量
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameCangInfo(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_CANG_INFO.Size);
        CmdHuapai.CMD_CANG_INFO cangInfo = new CmdHuapai.CMD_CANG_INFO();
        cangInfo.Init(data);
        // Per-seat counts are copied into an array of mPlayerNumber entries, then each server
        // chair's count is written to the label at its view position.
        int[] cangCount = new int[mPlayerNumber];
        for (int i = 0; i < cangInfo.cbUserCangCount.Length; i++)
        {
            cangCount[i] += cangInfo.cbUserCangCount[i];
        }
        for (int i = 0; i < cangCount.Length; i++)
        {
            Debug.Log("更新藏数：" + cangCount[i]);
            // Server chair i is mapped to a view position, so the label order follows the table,
            // not the array.
            int playLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, i);
            GameObject playerGroup = GameObject.Find("PlayerGroup");
            GameObject player = playerGroup.transform.FindChild("Player" + playLocationIndex).gameObject;
            player.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(cangCount[i]);
        }

    }
    /// <summary>
    /// 玩家发牌
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameSendCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCard.Size);
        CmdHuapai.CMD_S_SendCard sc = new CmdHuapai.CMD_S_SendCard();
        sc.Init(data);
        // My own draw: each card is added to CardGroup8, selected and counted as hua if it
        // qualifies; discarding is then allowed.
        if (sc.wCurrentUser == gameData.meChairID)
        {
            // Cards are taken from the first cbSendCount entries of cbCardData.
            for (int i = 0; i < sc.cbSendCount; i++)
            {
                int cardData = sc.cbCardData[i];
                this.UISendCard(cardData);
                this.AddPlayerHandHuaCard(cardData);
            }
            UserWait = false;
            this.mCanOutCard = true;
            // The action card is stored as 0 because these actions come from the drawn cards, not
            // from another player's discard.
            if (sc.cbActionMask != 0)
            {
                mActionMask = sc.cbActionMask;
                // 第一张引发的动作，麻将摸到牌引发杠牌，这回做为出牌操作
                mActionCard = 0x0000;
                if (((sc.cbActionMask & (int)BiLinDefine.ACTION_HU_PAI) != 0))
                {
                    mActionMask = mActionMask & 0x7F;
                    UIShowHuPanel(sc.HuCardItem, 0);
                }
                // 显示操作对话框
                else if (((mActionMask & (int)BiLinDefine.ACTION_XIA_CANG) != 0)
                    || ((mActionMask & (int)BiLinDefine.ACTION_TONG) != 0)
                    )
                {
                    // With exactly one drawn card, a TONG on a card matching my Wei group becomes
                    // an operate choice; other Cang cases go to CangOperate.
                    if ((mActionMask & (int)BiLinDefine.ACTION_TONG) != 0 && sc.cbSendCount == 1)
                    {
                        int index = GameLogicHuapai.SwitchToCardIndex(sc.cbCardData[0]);
                        if (mWareaIndex.ContainsKey(index) && mWareaIndex[index].wareaType == (int)WareaType.Wei)
                        {
                            UIShowOperatePanel(sc.wCurrentUser, sc.cbActionMask, sc.cbCardData[0]);
                        }
                        else
                        {
                            this.CangOperate(sc.cbActionMask, 0);
                        }
                    }
                    else
                    {
                        this.CangOperate(sc.cbActionMask, 0);
                    }
                    mActionMask = 0;
                }
            }
            else
            {
                // A draw with no action waits for a discard; auto-play discards at once through
                // TimeoutSendCard.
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
            // Another seat's draw starts their plain countdown.
            SetPlayerTimer(sc.wCurrentUser, mTimeout);

        }
        // The CardCount setter clamps at zero and repaints the tip.
        CardCount -= sc.cbSendCount;
        this.UISetSurplusCardTips(CardCount);
    }

    /// <summary>
    /// 当发送藏数据时
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameSendCangCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCangCard.Size);
        CmdHuapai.CMD_S_SendCangCard sc = new CmdHuapai.CMD_S_SendCangCard();
        sc.Init(data);

        // Only my own Cang cards are added to the hand, while the remaining count drops for every
        // seat's draw.
        if (sc.wCurrentUser == gameData.meChairID)
        {
            for (int i = 0; i < sc.cbSendCount; i++)
            {
                int cardData = sc.cbCardData[i];
                this.UISendCard(cardData);
                this.AddPlayerHandHuaCard(cardData);
            }
        }
        else
        {
        }
        // The same clamped decrement as EventOnGameSendCard.
        CardCount -= sc.cbSendCount;
        this.UISetSurplusCardTips(CardCount);
    }

    /// <summary>
    /// 开始发牌通知
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameStartPlay(byte[] data)
    {
        Log.Debug("*****************Play开始***********************");
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartPlay.Size);
        CmdHuapai.CMD_S_GameStartPlay gameStart = new CmdHuapai.CMD_S_GameStartPlay();
        gameStart.Init(data);

        // Setting FREE before GameReset keeps the CardCount write inside the reset from painting
        // the tip; the real status is set after the deal.
        this.mGameStatus = TableStatus.TABLE_STATUS_FREE;
        GameReset();
        UnsetPlayerTimer(gameData.meChairID);
        mPlayers.Clear();

        // Clears every seat's ready mark and stops the timers of non-banker seats.
        for (int i = 0; i <= 2; i++)
        {
            UIPlayerPlay(i);
        }
        this.BankerUser = gameStart.wBankerUser;
        this.mCurrentUser = GameConst.INVALID_CHAIR;

        this.mGameStart = true;
        this.UISetCellScore((int)gameStart.lCellScore);
        this.UISetGameStart();

        this.ActionDeal(gameStart.cbCardData);
        this.mPlayerHandHuaCards = mGameLogic.GetHuaCard(gameStart.cbCardData);
        this.mGameStatus = TableStatus.TABLE_STATUS_PLAY;
        // Subtracts the undealt constants from the full count set by GameReset; for example, a
        // full count N shows N minus SANG_CARD_COUNT minus MAX_LEFT_COUNT.
        this.CardCount = CardCount - GameConst.SANG_CARD_COUNT - GameConst.MAX_LEFT_COUNT;
        this.UISetSurplusCardTips(CardCount);
        // Every countdown is stopped before the current player's timer starts below, so the new
        // timer is not cut off by this broadcast.
        NGUITools.Broadcast("EndInvoke");

        SetPlayers();
        this.mUIWaitTips.SetActive(true);

        // The first player either discards, with TimeoutSendCard on timeout, or others wait on
        // that player's countdown.
        if (gameStart.wCurrentUser == gameData.meChairID)
        {
            this.UserWait = false;
            this.mCanOutCard = true;
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            this.UserWait = true;
            this.mCanOutCard = false;
            SetPlayerTimer(gameStart.wCurrentUser, mTimeout);
        }
    }

    /// <summary>
    /// 开始藏通知
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameStartCang(byte[] data)
    {
        Log.Debug("*****************藏牌开始***********************");
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartCang.Size);
        CmdHuapai.CMD_S_GameStartCang gameStart = new CmdHuapai.CMD_S_GameStartCang();
        gameStart.Init(data);

        // The same reset and deal as EventOnGameStartPlay, but the hand ends in the SEND phase,
        // with Cang choices instead of a discard.
        this.mGameStatus = TableStatus.TABLE_STATUS_FREE;
        GameReset();
        UnsetPlayerTimer(gameData.meChairID);
        mPlayers.Clear();

        for (int i = 0; i <= 2; i++)
        {
            UIPlayerPlay(i);
        }
        this.BankerUser = gameStart.wBankerUser;
        this.mCurrentUser = GameConst.INVALID_CHAIR;

        this.mGameStart = false;
        this.UISetCellScore((int)gameStart.lCellScore);
        this.UISetGameStart();

        this.ActionDeal(gameStart.cbCardData);
        this.mPlayerHandHuaCards = mGameLogic.GetHuaCard(gameStart.cbCardData);
        this.mGameStatus = TableStatus.TABLE_STATUS_SEND;
        this.CardCount = CardCount - GameConst.SANG_CARD_COUNT - GameConst.MAX_LEFT_COUNT;
        this.UISetSurplusCardTips(CardCount);
        NGUITools.Broadcast("EndInvoke");

        SetPlayers();
        // Only the first seat is prompted. Hu is offered when that seat is also the banker;
        // otherwise a XIA_CANG or TONG bit opens CangOperate.
        if (gameStart.wFirstCurrentUser == gameData.meChairID)
        {
            // A Hu bit for a first seat that is not the banker falls through to the Cang check.
            if (((gameStart.wBankerUser) == gameData.meChairID)
                && ((gameStart.cbFirstCurrentAction & (int)BiLinDefine.ACTION_HU_PAI) != 0))
            {
                mActionMask = gameStart.cbFirstCurrentAction;
                mActionCard = 0x0000;
                UIShowHuPanel(gameStart.HuCardItem, 0);
            }
            else if ((gameStart.cbFirstCurrentAction & (int)BiLinDefine.ACTION_XIA_CANG) != 0
            || (gameStart.cbFirstCurrentAction & (int)BiLinDefine.ACTION_TONG) != 0
            )
            {
                mActionMask = gameStart.cbFirstCurrentAction;
                mActionCard = 0x0000;
                CangOperate(mActionMask, 0);
                mActionMask = 0;
            }
        }
        else
        {
            // Other seats see the wait text and the first seat's countdown.
            mUIWaitTips.SetActive(true);
            UserWait = true;
            this.SetPlayerTimer(gameStart.wFirstCurrentUser, mTimeout);
        }
    }

    /// <summary>
    /// 放牌结果
    /// </summary>
    /// <param name="data"></param>
    void EventOnGameCangResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_CangResult.Size);
        CmdHuapai.CMD_S_CangResult cr = new CmdHuapai.CMD_S_CangResult();
        cr.Init(data);
        // Refreshes Cang counts for all seats, then shows the effect of the declaration on the
        // operator's head.
        this.CmdCangInfo();
        if ((cr.cbOperateCode & ((int)BiLinDefine.ACTION_XIA_CANG)) != 0)
            this.UIShowOperateEffect(cr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_XIA_CANG);
        if ((cr.cbOperateCode & ((int)BiLinDefine.ACTION_TONG)) != 0)
            this.UIShowOperateEffect(cr.wOperateUser, (int)BiLinDefine.ACion_ID_Effect_TONG);

        // My own declarations are recorded and their cards gathered, matching what
        // EventOnGameOperateResult does in the play phase.
        if (cr.wOperateUser == gameData.meChairID)
        {
            if ((cr.cbOperateCode & ((int)BiLinDefine.ACTION_XIA_CANG)) != 0)
            {
                mSiCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(cr.cbOperateCard));
            }
            if ((cr.cbOperateCode & ((int)BiLinDefine.ACTION_TONG)) != 0)
            {
                mWuCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(cr.cbOperateCard));
            }
            if ((cr.cbOperateCode & ((int)BiLinDefine.ACTION_XIA_CANG)) != 0
                || (cr.cbOperateCode & ((int)BiLinDefine.ACTION_TONG)) != 0
                )
            {
                this.UIArrangeCangCards(cr.cbOperateCard);
            }
        }

        // 是否能做其他动作
        if ((cr.cbCurrentAction & ((int)BiLinDefine.ACTION_XIA_CANG | (int)BiLinDefine.ACTION_TONG)) == 0)
        {
            // When the next seat has no Cang bits left, the phase switches to PLAY and that seat
            // gets Hu or a discard turn.
            mGameStatus = TableStatus.TABLE_STATUS_PLAY;
            this.mGameStart = true;
            mUIWaitTips.SetActive(true);
            if (cr.wCurrentUser == gameData.meChairID)
            {
                if ((cr.cbCurrentAction & (int)BiLinDefine.ACTION_HU_PAI) != 0)
                {
                    mActionMask = cr.cbCurrentAction;
                    UIShowHuPanel(cr.HuCardItem, 0);
                }
                else
                {
                    this.UserWait = false;
                    this.mCanOutCard = true;
                    this.SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutSendCard);
                }
            }
            else
            {
                this.UserWait = true;
                this.mCanOutCard = false;
                this.SetPlayerTimer(cr.wCurrentUser, mTimeout);
            }
        }
        // When Cang bits remain, the current seat is prompted again; mActionMask is set only for
        // the duration of the CangOperate call.
        if (cr.wCurrentUser == gameData.meChairID)
        {
            if ((cr.cbCurrentAction & ((int)BiLinDefine.ACTION_XIA_CANG)) != 0
                || (cr.cbCurrentAction & ((int)BiLinDefine.ACTION_TONG)) != 0
                )
            {
                mActionMask = cr.cbCurrentAction;
                this.CangOperate(cr.cbCurrentAction, 0);
                mActionMask = 0;
            }
        }
        else
        {
            if ((cr.cbCurrentAction & ((int)BiLinDefine.ACTION_XIA_CANG)) != 0
                || (cr.cbCurrentAction & ((int)BiLinDefine.ACTION_TONG)) != 0
                )
            {
                this.SetPlayerTimer(cr.wCurrentUser, mTimeout);
            }
        }

        // The operator's countdown stops once the turn has moved to another valid seat.
        if (cr.wCurrentUser != cr.wOperateUser && cr.wOperateUser != GameConst.INVALID_CHAIR)
        {
            this.UnsetPlayerTimer(cr.wOperateUser);
        }
    }

    /// <summary>
    /// 请求藏牌信息
    /// </summary>
    void CmdCangInfo()
    {
        // The reply comes back through EventOnGameCangInfo.
        SocketManage.Instance.SendCmd(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_GET_CANGINFO, true);
    }

    void CmdStandup()
    {
        SocketManage.Instance.SendCmd(CmdMDM.MDM_GR_USER, CmdSUB.SUB_GR_USER_STANDUP, true);
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    void CmdLeaveGame()
    {
        // Used by ExitGame before the delayed socket close.
        SocketManage.Instance.SendCmd(CmdMDM.MDM_GR_USER, CmdSUB.SUB_GR_USER_LEFT_GAME, true);
    }

    /// <summary>
    /// 离开房间
    /// </summary>
    void CmdLeaveRoom()
    {

    }

    /// <summary>
    /// 向服务器发送准备游戏的命令
    /// </summary>
    void CmdReady()
    {
        // Called from EventOnGameReady on match servers only.
        SocketManage.Instance.SendCmd(CmdMDM.MDM_GF_FRAME, CmdSUB.SUB_GF_USER_READY, true);
    }

    /// <summary>
    /// 向服务器发送游戏配置信息
    /// </summary>
    void CmdSitSuccess()
    {
        // Sends CMD_GF_Info with look-on disabled, the device identifier and the MD5Tool.Encrypt
        // text of the stored password, but only at a free table.
        if (mGameStatus == TableStatus.TABLE_STATUS_FREE)
        {
            CMD_GF_Info info = new CMD_GF_Info();
            info.bAllowLookon = Convert.ToByte(false);
            info.szComputerID = Device.GetDeviceUniqueIdentifier();
            info.szPass = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();
            SocketManage.Instance.SendData(401, 1, info.ToArray(), true);
        }
    }


    /// <summary>
    /// 向服务器发送玩家操作
    /// </summary>
    void CmdOperate(int opCode, int opCard = 0)
    {
        // Code and card are truncated to bytes for the message.
        CmdHuapai.CMD_C_OperateCard tmpMsg = new CmdHuapai.CMD_C_OperateCard();
        tmpMsg.cbOperateCode = (byte)(opCode);
        tmpMsg.cbOperateCard = (byte)(opCard);
        SocketManage.Instance.SendData(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_C_OPERATE_CARD, tmpMsg.ToArray(), true);
        // Code 0x80 closes the Hu panel; any other code closes the operate panel, which also
        // destroys a Hu panel.
        if (opCode == 0x80)
        {
            this.UIHideHuPanel();
        }
        else
        {
            this.UIHideOperatePanel();
        }
        // Raising OperateOver lets EventOnOperateOver cancel my countdown and, for code 0, return
        // me to waiting.
        EventGameDispatcher.EventGameOperateOver(opCode, opCard);
    }

    /// <summary>
    /// 向服务器发送出牌操作
    /// </summary>
    void CmdOutCard(int value)
    {
        try
        {
            // Convert.ToByte throws for values outside 0–255; the catch swallows it, and nothing
            // is sent.
            CmdHuapai.CMD_C_OutCard out_card = new CmdHuapai.CMD_C_OutCard();
            out_card.cbCardData = Convert.ToByte(value);
            SocketManage.Instance.SendData(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_C_OUT_CARD, out_card.ToArray(), true);
        }
        catch (System.Exception)
        { }
    }

    void SetPlayers()
    {
        // Copies the decoded names of seated players into mPlayers, overwriting names for chairs
        // already present.
        var tableList = new List<int>(gameData.playersByChairID.Keys);
        foreach (int tableChair in tableList)
        {
            if (mPlayers.ContainsKey(tableChair))
            {
                mPlayers[tableChair] = Utility.GetPlatfromEncodingString(gameData.playersByChairID[tableChair].szName);
            }
            else
            {
                mPlayers.Add(tableChair, Utility.GetPlatfromEncodingString(gameData.playersByChairID[tableChair].szName));
            }
        }
        // With fewer than three names it retries every five seconds by method name until three
        // chairs are known.
        if (mPlayers.Count < 3) Invoke("SetPlayers", 5.0f);
    }

    void CancelTimer(int chair)
    {
        // Uses the same position-to-slot mapping as UnsetPlayerTimer; EventOnOperateOver and
        // EventOnCangOver use it for my seat.
        int index = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        mUITimers[index - 1].GetComponent<Timer>().EndInvoke();
    }

    /// <summary>
    /// 添加玩家手牌中的花牌
    /// </summary>
    /// <param name="cardData"></param>
    public void AddPlayerHandHuaCard(int cardData)
    {
        // Counts a card only when it is non-zero and its high nibble equals the 0x10 mask; for
        // example, 0x15 is counted and 0x25 is not.
        if (cardData != 0 && (cardData & 0xF0) == 0x10)
        {
            int cardIndex = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(cardIndex))
            {
                mPlayerHandHuaCards[cardIndex]++;
            }
            else
            {
                mPlayerHandHuaCards.Add(cardIndex, 1);
            }
        }
    }

    /// <summary>
    /// 移除玩家手牌中的花牌
    /// </summary>
    /// <param name="cardData"></param>
    public void RemovePlayerHandHuaCard(int cardData)
    {
        // Decrements with the same test and removes the key at zero, so the panels never see zero
        // counts.
        if (cardData != 0x00 && (cardData & 0xF0) == 0x10)
        {
            int cardIndex = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(cardIndex))
            {
                mPlayerHandHuaCards[cardIndex]--;
                if (mPlayerHandHuaCards[cardIndex] <= 0)
                {
                    mPlayerHandHuaCards.Remove(cardIndex);
                }
            }
        }
    }

    /// <summary>
    /// 超时退出游戏
    /// </summary>
    void TimeoutExitGame()
    {
        // Stands up and loads MatchWait immediately, without waiting for a server reply.
        CmdStandup();
        Application.LoadLevel("MatchWait");
    }

    /// <summary>
    /// 自动出牌
    /// </summary>
    void TimeoutSendCard()
    {
        // Auto-discard sends the first child of the highest-numbered non-empty group, so drawn
        // cards in CardGroup8 go first.
        bool isOut = false;
        for (int i = 8; i >= 1; i--)
        {
            GameObject cardGroup = GameObject.Find("CardGroup" + i);
            if (cardGroup == null) continue;
            if (cardGroup.transform.childCount > 0)
            {
                for (int j = 0; j < cardGroup.transform.childCount; j++)
                {
                    // The inner loop sends the first child and breaks, and the outer loop stops on
                    // isOut, so one card is sent.
                    GameObject cardObject = cardGroup.transform.GetChild(j).gameObject;
                    int value = cardObject.GetComponent<ColliderCard>().Value;
                    this.CmdOutCard(value);
                    isOut = true;
                    break;
                }
            }
            if (isOut) break;
        }
    }

    /// <summary>
    /// 自动放牌
    /// </summary>
    void TimeoutCang()
    {
        // Default Cang reply with code and card 0, then the Cang panel is closed.
        CmdHuapai.CMD_C_CangCard cangCard = new CmdHuapai.CMD_C_CangCard();
        cangCard.cbOperateCode = 0;
        cangCard.cbOperateCard = 0;
        SocketManage.Instance.SendData(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_C_ANGLE_CAERD, cangCard.ToArray(), true);
        this.UIHideCangPanel();
    }

    /// <summary>
    /// 自动操作动作牌
    /// </summary>
    void TimeoutOperate()
    {
        // Default operate reply with code and card 0. UIHideOperatePanel also removes a Hu panel.
        CmdHuapai.CMD_C_OperateCard operateCard = new CmdHuapai.CMD_C_OperateCard();
        operateCard.cbOperateCode = 0;
        operateCard.cbOperateCard = 0;
        SocketManage.Instance.SendData(CmdMDM.MDM_GF_GAME, CmdSUB.SUB_C_OPERATE_CARD, operateCard.ToArray(), true);
        this.UIHideOperatePanel();
    }

    /// <summary>
    /// 移除玩家手牌中的牌
    /// </summary>
    /// <param name="value"></param>
    void RemovePlayerHandCard(int value, int count, int huaCount)
    {
        // Removes up to count cards whose index matches, taking them in hand-list order, destroys
        // them and re-lays every group; hua counts are not changed here.
        int cardIndex = GameLogicHuapai.SwitchToCardIndex(value);
        int delCount = 0;
        List<GameObject> removeCards = new List<GameObject>();
        // Matches are collected first and removed afterwards, because a List cannot change while
        // it is being enumerated.
        foreach (GameObject go in mPlayerHandCards)
        {
            if (go.GetComponent<ColliderCard>().Index == cardIndex)
            {
                removeCards.Add(go);
                delCount++;
            }
            if (delCount >= count)
            {
                break;
            }
        }

        foreach (GameObject go in removeCards)
        {
            mPlayerHandCards.Remove(go);
            NGUITools.Destroy(go);
        }

        Resources.UnloadUnusedAssets();


        this.UIArrangeAllCardGroup();
    }

    /// <summary>
    /// Works out which Cang declarations my hand allows, then opens the Cang panel or sends the
    /// default reply for the current phase.
    /// </summary>
    void CangOperate(int userAction, int actionCard)
    {
        // 获得玩家手牌
        Dictionary<int, int> cardsIndex = this.GetCardsInex();
        // 过滤已被藏的五王
        foreach (int index in mWuCangIndex)
        {
            // Indexes already declared as Wu Cang are removed before any candidate is searched.
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }
        // 获得可藏的五王（自己手上的）
        Dictionary<int, int> wuCangInex = new Dictionary<int, int>();
        // Wu candidates are found before the Si filter below, so an index already declared Si can
        // still be offered as Wu; for example, five cards of an earlier XIA_CANG index appear in
        // the Wu list.
        int wuCangCode = this.AnalyseWuCang(cardsIndex, ref wuCangInex);
        // 过滤已经被藏的好友牌
        foreach (int index in mSiCangIndex)
        {
            // Si indexes are then removed, so a fresh five-of-a-kind appears in both dictionaries
            // while a declared one appears only in the Wu list.
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }
        // 获得可藏的好友
        Dictionary<int, int> siCangInex = new Dictionary<int, int>();
        int siCangCode = this.AnalyseSiCang(cardsIndex, ref siCangInex);
        // The return codes are not used; only whether the dictionaries have entries matters.
        if (siCangInex.Count > 0 || wuCangInex.Count > 0)
        {
            // 如果存在藏牌
            this.UIShowCangPanel(userAction, actionCard, siCangInex, wuCangInex);
        }
        else
        {
            // 如果不存在，自动出牌
            if (mGameStatus == TableStatus.TABLE_STATUS_SEND)
            {
                // With nothing to declare, the phase's default reply is sent and my countdown
                // stopped, so no empty panel is shown.
                this.TimeoutCang();
                this.UnsetPlayerTimer(gameData.meChairID);
            }
            else if (mGameStatus == TableStatus.TABLE_STATUS_PLAY)
            {
                this.TimeoutOperate();
                this.UnsetPlayerTimer(gameData.meChairID);
            }
        }

    }

    /// <summary>
    /// 获得玩家牌的索引
    /// </summary>
    /// <returns></returns>
    Dictionary<int, int> GetCardsInex()
    {
        // Counts hand cards per card index; for example, three 7s and one 2 give {7:3, 2:1}.
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (GameObject go in mPlayerHandCards)
        {
            if (result.ContainsKey(go.GetComponent<ColliderCard>().Index))
            {
                result[go.GetComponent<ColliderCard>().Index]++;
            }
            else
            {
                result.Add(go.GetComponent<ColliderCard>().Index, 1);
            }
        }
        return result;
    }

    /// <summary>
    /// 分析五王
    /// </summary>
    /// <param name="cardsIndex"></param>
    /// <returns></returns>
    int AnalyseWuCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        // Exactly five cards of one index is a candidate; four or six are not.
        int resultCode = 0x00;
        List<int> removeKeys = new List<int>(cardsIndex.Keys);
        // 如果手牌存在5张牌相同的牌，存储起来，并返回可用代码
        foreach (int key in removeKeys)
        {
            // The result gets value 1 per candidate index, and the TONG bit is set in the returned
            // code.
            if (cardsIndex[key] == 5)
            {
                if (result.ContainsKey(key))
                {
                    result[key]++;
                }
                else
                {
                    result.Add(key, 1);
                }
                resultCode |= (int)BiLinDefine.ACTION_TONG;
            }
        }

        // 检查玩家围牌
        if (mWareaIndex.Count > 0)
        {
            List<int> wareaKeys = new List<int>(mWareaIndex.Keys);
            foreach (int key in wareaKeys)
            {
                // A Wei group of mine, with exactly one card of its index still in hand, is also a
                // Wu candidate.
                if (mWareaIndex[key].wareaType == (int)WareaType.Wei
                    && cardsIndex.ContainsKey(key) && (cardsIndex[key] == 1))
                {
                    if (result.ContainsKey(key))
                    {
                        result[key]++;
                    }
                    else
                    {
                        result.Add(key, 1);
                    }
                }
            }
        }
        return resultCode;
    }

    /// <summary>
    /// 分析四条
    /// </summary>
    /// <param name="cardsIndex"></param>
    /// <returns></returns>
    int AnalyseSiCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        // Four or more cards of one index is a Si candidate, setting the XIA_CANG bit.
        int resultCode = 0x00;
        List<int> removeKeys = new List<int>(cardsIndex.Keys);
        foreach (int key in removeKeys)
        {
            // The threshold is at least four, so a five-card index qualifies too unless
            // CangOperate has filtered it out.
            if (cardsIndex[key] >= 4)
            {
                if (result.ContainsKey(key))
                {
                    result[key]++;
                }
                else
                {
                    result.Add(key, 1);
                }
                resultCode |= (int)BiLinDefine.ACTION_XIA_CANG;
            }
        }

        return resultCode;
    }

    /// <summary>
    /// 出牌动画
    /// </summary>
    /// <param name="outCardChair"></param>
    /// <param name="value"></param>
    void AnimOutCard(int outCardChair, int value)
    {
        // The card starts at the discarder's seat position and flies to the out-card spot; any
        // card already there moves to the discard area first.
        int viewId = mGameLogic.GetPlayerChair(gameData.meChairID, outCardChair);
        Vector3 playerPosition = mUIPlayerGroup.transform.FindChild("Player" + viewId).localPosition;
        Vector3 OutCardPosition = mUIOutCardLocation.transform.localPosition;

        // Cards already at the out-card spot are added to the discard area by value and destroyed.
        if (mUIOutCardLocation.transform.childCount > 0)
        {
            for (int i = 0; i < mUIOutCardLocation.transform.childCount; i++)
            {
                GameObject temp = mUIOutCardLocation.transform.GetChild(i).gameObject;
                mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(temp.GetComponent<Card>().Value);
                NGUITools.Destroy(temp);
            }
            Resources.UnloadUnusedAssets();
        }

        // A new Card object is created under mUIRoot, named so EventOnGameOperateResult can find
        // it while it is still moving.
        GameObject cardObject = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        cardObject = NGUITools.AddChild(mUIRoot, cardObject);
        cardObject.name = "CurrentOutCard";
        cardObject.transform.localPosition = playerPosition;
        cardObject.GetComponent<Card>().Value = value;
        cardObject.GetComponent<Card>().CardAniType = Card.AniType.OutCard;

        // iTween moves it linearly in local space over 0.5 s after a 0.1 s delay, then calls
        // AnimOutCardComplete on this object with the card.
        Hashtable args = new Hashtable();
        args.Add("time", 0.5f);
        args.Add("islocal", true);
        args.Add("position", OutCardPosition);
        args.Add("delay", 0.1f);
        args.Add("EaseType", iTween.EaseType.linear);
        args.Add("oncomplete", "AnimOutCardComplete");
        args.Add("oncompletetarget", gameObject);
        args.Add("oncompleteparams", cardObject);
        iTween.MoveTo(cardObject, args);
    }

    void AnimOutCardComplete(GameObject card)
    {
        // The card is null when it was destroyed during flight, for example by a DUI result.
        // Otherwise it is reparented under the out-card spot, where the next discard or an
        // operation removes it.
        if (card != null)
        {
            card.transform.parent = mUIOutCardLocation.transform;
            NGUITools.MarkParentAsChanged(card);
        }
    }

    void Test()
    {
        GameObject go = GameObject.Find("Player2");
        GameObject wareaCard = go.transform.FindChild("WareaCardGroup").gameObject;

    }

    /// <summary>
    /// 播放牌
    /// </summary>
    /// <param name="index"></param>
    /// <param name="chair"></param>
    void PlayCardSound(int index, int chair)
    {

        // The voice folder comes from the player's gender, defaulting to Boy; the chair must be in
        // playersByChairID.
        int gender = 0;
        GamePlayer gam = gameData.playersByChairID[chair];
        if (gam != null)
            gender = gam.cbGender;

        // NGUITools.RandomRange includes both bounds, so percent is 1 to 100 and the branches
        // below test it in order.
        int percent = NGUITools.RandomRange(1, 100);
        string filePrefix;

        switch (gender)
        {
            case GenderType.Male:
                filePrefix = "Card/Boy/";
                break;
            case GenderType.Female:
                filePrefix = "Card/Girl/";
                break;
            default:
                filePrefix = "Card/Boy/";
                break;
        }

        //关门
        if ((index == (int)DuiMenType.Jizi2Xian || index == (int)DuiMenType.Jizi2Zhong)
            && (percent <= 30))
        {
            // At 30 or below, the two pairs of DuiMenType cards and the CaiGua/Wang pair get eff1,
            // eff2 or eff3.
            filePrefix += "eff1";
        }
        else if ((index == (int)DuiMenType.Jizi3Xian || index == (int)DuiMenType.Jizi3Zhong)
            && (percent <= 30))
        {
            filePrefix += "eff2";
        }
        else if ((index == (int)DuiMenType.CaiGua || index == (int)DuiMenType.Wang)
            && ((percent >= 1) && (percent <= 30)))
        {
            filePrefix += "eff3";
        }

        //吆三喝四
        else if ((percent >= 90) && (percent <= 100))
        {
            // Any card at 90 or above gets eff5; because of this earlier test, the eff4 branch
            // only sees 80 to 89.
            filePrefix += "eff5";
        }
        //哼哼
        else if ((percent >= 80) && (percent <= 90)
                && (index == 2 || index == 4 || index == 6
                || index == 12 || index == 13 || index == 14
                || index == 18 || index == 19 || index == 20))
        {
            // For the nine listed indexes, 80 to 89 gives eff4; for example, index 13 at 85 plays
            // "Card/Boy/eff4" for a male player.
            filePrefix += "eff4";
        }
        else
        {
            // Otherwise the card index itself names the file; for example, index 13 at 40 plays
            // "Card/Boy/13".
            filePrefix += ((int)index).ToString();
        }

        SoundManager.Instance.PlayEfSound(filePrefix);
    }

    /// <summary>
    /// 播放牌桌音乐
    /// </summary>
    /// <param name="soundName"></param>
    void PlayTableSound(string soundName)
    {
        // Table sounds are played from the Table folder without a gender.
        soundName = "Table/" + soundName;
        SoundManager.Instance.PlayEfSound(soundName);
    }

    /// <summary>
    /// 播放玩家牌桌音效
    /// </summary>
    /// <param name="soundName"></param>
    void PlayTablePlayerSound(string soundName, int chair)
    {
        // Uses the gender of the given chair; most callers pass the operating seat, and the
        // game-end sounds pass mine.
        int gender = 0;
        GamePlayer gam = gameData.playersByChairID[chair];
        if (gam != null)
            gender = gam.cbGender;

        string soundFile = string.Empty;
        switch (gender)
        {
            case GenderType.Male:
                soundFile = "Table/Boy/";
                break;
            case GenderType.Female:
                soundFile = "Table/Girl/";
                break;
            default:
                soundFile = "Table/Boy/";
                break;
        }

        int percent = NGUITools.RandomRange(1, 100);

        // At 30 or below a variant replaces some names; for example, "zhao" at 20 plays
        // "Table/Girl/b3" for a female player.
        if (percent <= 30)
        {
            // "dui" draws a second random number and picks b1 or b2 with equal chance.
            if (string.Equals(soundName, "dui")) //对牌声音
            {
                percent = NGUITools.RandomRange(1, 100);
                if ((percent >= 1) && (percent <= 50))
                {
                    soundFile += "b1";
                }
                else
                {
                    soundFile += "b2";
                }
            }
            else if ((string.Equals(soundName, "zhao")) ||
                     (string.Equals(soundName, "tong")) ||
                     (string.Equals(soundName, "zhaitong")))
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

    String GetDebugCardDataString(int value)
    {
        try
        {
            // Formats a non-zero card as value, card index and Chinese name separated by colons;
            // zero, or any exception, gives an empty string.
            if (value != 0)
            {
                return value + ":"
                    + GameLogicHuapai.SwitchToCardIndex(value)
                    + ":" + GameLogicHuapai.GetChineseName(value)
                    + ",";
            }
            else
            {
                return string.Empty;
            }
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
    }

    String GetDebugCardIndexString(int index)
    {
        // Converts a card index back to card data so it can reuse the card formatter.
        int value = GameLogicHuapai.SwitchToCardData(index);
        return GetDebugCardDataString(value);
    }

    String GetDebugHuItem(CmdHuapai.CMD_HuCardItem HuCardItem)
    {
        // Builds one text line per HuCardItem field; the centre, hua-count and YaKou entries are
        // formatted as card indexes, and the kinds as raw numbers.
        String result = "HuCardItem.cbCenterCard:";

        foreach (int tmp in HuCardItem.cbCenterCard)
        {
            result += GetDebugCardIndexString(tmp);
        }
        result += "\n";
        result += "HuCardItem.cbGoldCard:" + HuCardItem.cbGoldCard + "\n";
        result += "HuCardItem.cbHuaCardCount:";
        foreach (int tmp in HuCardItem.cbHuaCardCount)
        {
            result += GetDebugCardIndexString(tmp);
        }
        result += "\n";
        result += "HuCardItem.cbHuPoint:" + HuCardItem.cbHuPoint + "\n";
        result += "HuCardItem.cbHuScore:" + HuCardItem.cbHuScore + "\n";
        result += "HuCardItem.cbWeaveKind:";
        foreach (int tmp in HuCardItem.cbWeaveKind)
        {
            result += tmp + ",";
        }
        result += "\n";
        result += "HuCardItem.cbYaKou:";
        foreach (int tmp in HuCardItem.cbYaKou)
        {
            result += GetDebugCardIndexString(tmp);
        }
        result += "\n";
        return result;
    }
}
