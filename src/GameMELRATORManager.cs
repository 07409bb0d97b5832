/*
 * Drives the client side of a three-seat card table in a Unity scene. Server messages arrive as
 * EventDispatcher and EventGameDispatcher handlers; the class mirrors them into hand-card objects,
 * meld panels, seat timers and prompts, and sends the player's choices back through SocketManage.
 * Play moves through GS_FREE, GS_CANG and GS_PLAYING in mGameStatus. The scene snapshot, start,
 * send-card, notify and result handlers all read and update shared state: the hand list, the
 * hua-card counts, the SiCang/WuCang index lists and the meld index. Awake picks the IGameLogic
 * used for seat mapping, Start binds the handlers and enters the table, and OnDestroy unbinds
 * them; my own countdowns end in timeout methods that answer the server automatically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalraNorGameClient;
using enOperateResult = CmdHuapai.enOperateResult;
using sysUtility;

public class GameMELRATORManager : MonoBehaviour
{
    #region 常量
    /// <summary>
    /// Countdown length passed to every Timer.TimerRun call made through SetPlayerTimer; changing
    /// it changes the turn, ready and exit countdowns together.
    /// </summary>
    const int mTimeout = 22;
    /// <summary>
    /// TimeoutSendCard and EventOnGameOutCard look up CardGroup1 through CardGroup8 by this count,
    /// searching from the highest number down, and UISendCard always drops new cards into
    /// CardGroup8.
    /// </summary>
    public const int mCardGroupNumber = 8; //手牌分为8组
    /// <summary>
    /// Seat count used to walk the Player1..Player3 display objects in UIShowResetCangNum and
    /// GameReset, and server chairs 0..2 in InitPlayer.
    /// </summary>
    public const int mPlayerNumber = 3;
    #endregion

    #region 单例
    /// <summary>
    /// Set by the first Awake only; later instances leave it pointing at the first, and the getter
    /// returns null before any Awake has run.
    /// </summary>
    private static GameMELRATORManager _instance;
    public static GameMELRATORManager Instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region 变量
    //游戏开始标志
    bool mGameStart = false;
    /// <summary>
    /// Holds a GameStatus value as an int. EventOnScene chooses how to decode its snapshot by this
    /// field, so it must already hold the server's status, which EventOnGFOption writes;
    /// UISetSurplusCardTips, UIShowCangPanel and CangOperate also branch on it.
    /// </summary>
    public int mGameStatus = (int)GameStatus.GS_FREE;
    //允许旁观
    bool mAllowLookon = false;
    //游戏是否结束
    bool mIsGameOver = false;
    //等待出牌
    bool mCanOutCard = false;
    //等待用户操作
    bool mUserWait = true;
    /// <summary>
    /// Besides storing the flag, the setter swaps the text of mUIWaitTips's UILabel between a
    /// waiting prompt (true) and a choose-a-card prompt (false). It never shows or hides the tip
    /// object; callers do that with SetActive.
    /// </summary>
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
    int mCardCount = 0;
    /// <summary>
    /// The setter clamps negative values to 0 and refreshes the remaining-card label on every
    /// write, so taking 3 from a count of 2 stores 0. The label itself only changes in the GS_CANG
    /// and GS_PLAYING states.
    /// </summary>
    private int CardCount
    {
        get
        {
            return mCardCount;
        }
        set
        {
            if (value < 0)
            {
                mCardCount = 0;
            }
            else
            {
                mCardCount = value;
            }
            UISetSurplusCardTips(mCardCount);
        }
    }
    int mBankerUser = Constants.INVALID_CHAIR;
    /// <summary>
    /// Assigning INVALID_CHAIR only stores the value; any other chair also turns on that seat's
    /// banker marker. The setter never hides a previous marker, which is why GameReset follows its
    /// INVALID_CHAIR assignment with UIResetBankerUser.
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
            if (value != Constants.INVALID_CHAIR)
            {
                UISetBankerUser(value);
            }
        }
    }
    int mCurrentUser = Constants.INVALID_CHAIR;
    /// <summary>
    /// Cached from DataManager in Awake. SetPlayerTimer, UnsetPlayerTimer, WaitLoad, SetPlayers,
    /// the gift handler and the sound methods read seats through this reference, while most other
    /// methods fetch DataManager.Instance.GameData each time.
    /// </summary>
    GameData gameData;
    /// <summary>
    /// GameObjects of the cards in my own hand. ActionDeal and UISendCard add to it;
    /// EventOnGameOutCard and RemovePlayerHandCard take cards out; GetCardsInex and
    /// UIArrangeCangCards read ColliderCard.Index from every entry.
    /// </summary>
    List<GameObject> mPlayerHandCards = new List<GameObject>();
    /// <summary>
    /// Count of my hua cards keyed by card index. The deal handlers replace it with
    /// mGameLogic.GetHuaCard of the dealt bytes, and AddPlayerHandHuaCard and
    /// RemovePlayerHandHuaCard keep it in step as single cards arrive and leave. The operate, hu,
    /// cang and settlement panels all receive this same dictionary.
    /// </summary>
    Dictionary<int, int> mPlayerHandHuaCards = new Dictionary<int,int>();
    List<int> mWuCangIndex = new List<int>();
    List<int> mSiCangIndex = new List<int>();
    /// <summary>
    /// My own meld groups keyed by the card index of their center card; UISetWarea registers a
    /// group here only when the chair is mine. A ChengGang entry here is what lets a single
    /// matching card be offered as a WuCang combine in the notify, send-card, result and analyse
    /// paths.
    /// </summary>
    Dictionary<int, WareaCardGroupManager> mWareaIndex = new Dictionary<int, WareaCardGroupManager>();
    public Dictionary<int, int> PlayerHandHuaCard { get { return mPlayerHandHuaCards; } }
    GameObject mSelectedCard = null;
    /// <summary>
    /// The setter does not assign the field directly; it calls UIOnSelectCard, which toggles, so
    /// assigning the card that is already selected clears the selection instead.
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
    /// <summary>
    /// Chosen in Awake from Global.currentGameType; it stays null when the type is UNKNOWN or
    /// matches none of the four cases. Its GetPlayerChair converts a server chair into the 1-based
    /// display seat used in the Player object names and in mUITimers.
    /// </summary>
    IGameLogic mGameLogic = null;
    /// <summary>
    /// Operate bits from the latest notify, send-card, start or snapshot message. After a hu prompt
    /// the handlers leave the remaining bits here for EventOnCancelHu to act on once the win is
    /// declined; after showing an operate or cang panel they clear it.
    /// </summary>
    int mActionMask = 0;
    int mActionCard = 0;
    int mMyselfOutCardCOunt = 0;
    int mTimeoutCount = 0;
    /// <summary>
    /// The setter calls UIShowTuoGuanPanel, so writing 2 or more while TuoGuan is off switches it
    /// on and shows the panel. UIHideTuoGuanPane and GameReset write the field directly and bypass
    /// that check.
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
    /// When true, UIShowOperatePanel, UIShowHuPanel, UIShowCangPanel and the no-action branch of
    /// EventOnGameSendCard answer at once (pass, accept the win, pass the concealment, or discard)
    /// instead of starting a countdown.
    /// </summary>
    bool mTuoGuan = false;
    bool mWaitExit = false;
    /// <summary>
    /// Nickname per server chair, filled by SetPlayers when a round starts or is restored and
    /// cleared on ready. It is a separate dictionary from GameData, so players removed there still
    /// have names for the settlement panel.
    /// </summary>
    Dictionary<int, string> mPlayers = new Dictionary<int,string>();
    #endregion

    #region UI相关变量
    public GameObject btnbuglePropperty;
    public GameObject mUIRoot; //Game画布
    public GameObject mUIWaitTips;//操作提示倒计时
    public GameObject mUIBtnReady; //准备按钮
    public GameObject mUIBtnMore; //更多按钮
    public GameObject mUIBtnMoreGroup; //更多按钮组
    public GameObject mUIBtnChangeTable; //换桌按钮
    public GameObject mUIBtnChangeTableOnTable; //确定桌子后的换桌按钮
    public GameObject mUIBtnTuoGuan; //托管按钮
    public GameObject mUIBtnExit; //返回/退出按钮
    public GameObject mUIBtnOutCard; //出牌按钮
    public UILabel mUILableGameChineseName; //游戏中文名称
    public UILabel mUILabelTopTips; //上方Tips
    public GameObject mUIPlayerGroup; //玩家组对象
    public GameObject mUIOutCardLocation; //出牌位置对象
    public GameObject mUIOutCardsArea; //出牌展示区
    public GameObject mUILabelCellScore; //低分
    /// <summary>
    /// Indexed by display seat minus one: SetPlayerTimer, UnsetPlayerTimer, CancelTimer and
    /// EventOnGameOutCard all index it with GetPlayerChair(...) - 1.
    /// </summary>
    public GameObject[] mUITimers; //Game场景上自己头像左上角的计时器
    public GameObject mUITuoGuanPanel; //托管面板
    public GameObject mUIBtnTuoGuanCancel; //取消托管按钮
    public GameObject[] mUIPlayerHeads;
    public GameObject mUIBtnHeadImage1;
    public GameObject mUIBtnHeadImage2;
    public GameObject mUIBtnHeadImage3;
    #endregion

    #region UI函数
    /// <summary>
    /// 退出按钮点击事件
    /// </summary>
    private void EventUIBtnExitClick(GameObject go)
    {
        // Outside a round the exit goes through TimeoutExitGame and loads the Loading scene with
        // Main as its target; during a round it only asks for confirmation, and EventAffirmExit
        // does the leaving when OK is pressed.
        if (mGameStatus == (int)GameStatus.GS_FREE)
        {
            TimeoutExitGame();

            Global.loadSceneName = "Main";
            Application.LoadLevel("Loading");  
        }
        else
        {
            UIManage.Instance.ShowMessageBox("提示", "正在游戏中，退出将扣分，确定退出吗？", EventAffirmExit, null);
        }
    }
    /// <summary>
    /// 强退询问是否退出
    /// </summary>
    /// <param name="go"></param>
    void EventAffirmExit(GameObject go)
    {
        // Sends the 201/200 command pair, then leaves three seconds before ExitGame switches
        // scenes. Invoke finds ExitGame by its name string, so renaming that method breaks the
        // exit without a compile error.
        SocketManage.Instance.SendCmd(201, 200, true);

        Invoke("ExitGame", 3);
    }
    //退出到主界面
    void ExitGame()
    {
        Global.isExitRoom = true;

        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading"); 
    }
    /// <summary>
    /// 出牌按钮点击事件
    /// </summary>
    void EventUIBtnOutCardClick(GameObject go)
    {
        // Both the can-out flag and a selection are required. The card is only sent here; it
        // leaves the hand when the server echoes the discard to EventOnGameOutCard.
        if (mCanOutCard && mSelectedCard != null)
        {
            int value = mSelectedCard.GetComponent<ColliderCard>().Value;

            Log.Debug("按钮出牌：" + value);
            CmdOutCard(value);
        }
    }
    /// <summary>
    /// 托管按钮点击
    /// </summary>
    void EventUIBtnTuoGuanClick(GameObject go)
    {
        // Turning TuoGuan on here does not answer a prompt already on screen; the flag is read the
        // next time a panel opens or a card is sent to me.
        mTuoGuan = true;
        mUITuoGuanPanel.SetActive(true);
        mUIBtnMoreGroup.SetActive(false);
    }
    /// <summary>
    /// 取消托管按钮点击
    /// </summary>
    void EventUIBtnTuoGuanCancelClick(GameObject go)
    {
        // UIHideTuoGuanPane also zeroes the timeout count, so the automatic switch in
        // UIShowTuoGuanPanel needs the count to reach 2 again.
        UIHideTuoGuanPane();
    }
    /// <summary>
    /// 更多按钮点击
    /// </summary>
    void EventUIBtnMoreClick(GameObject go)
    {
        mUIBtnMoreGroup.SetActive(true);
    }
    /// <summary>
    /// 更多按钮组点击
    /// </summary>
    void EventUIBtnMoreGroupClick(GameObject go)
    {
        mUIBtnMoreGroup.SetActive(false);
    }
    /// <summary>
    /// 游戏准备按钮点击事件
    /// </summary>
    void EventUIBtnReadyClick(GameObject go)
    {
        EventOnGameReady();
    }
    /// <summary>
    /// 游戏换桌按钮点击事件
    /// </summary>
    void EventUIBtnChangeTableClick(GameObject go)
    {
        // Checks run in order: private tables refuse; a round in progress refuses; otherwise
        // Global.changeTableEanble must be set and fewer than five changes made. EventOnGameEnd
        // resets the count to 0 and re-enables changing, so the limit counts changes since the
        // last finished round. With the enable flag off the click does nothing visible.
        if (Global.isTailor)
        {
            UIManage.Instance.ShowAlert("提示", "私人场无法换桌", true, "确定", null);
            return;
        }

        if (mGameStatus == (int)GameStatus.GS_FREE)
        {
            //换桌
            if (Global.changeTableEanble)
            {
                if (Global.changeTableCount < 5)
                {
                    Global.changeTableCount++;

                    Global.isChangeTable = true;
                    // Clearing the enable flag blocks a second click while the coroutine is still
                    // running; only EventOnGameEnd sets it back.
                    Global.changeTableEanble = false;

                    StartCoroutine(ChangeTable());
                }
                else
                {
                    UIManage.Instance.ShowAlert("提示", "已连续换桌5次，请完成一盘后再换桌", true, "确定", null);
                }
            }
        }
        else
        {
            UIManage.Instance.ShowAlert("提示", "游戏中无法换桌", true, "确定", null);
        }

    }
    /// <summary>
    /// Stands up, waits one second, then sends the sit request and loads Loading with Main as
    /// target, so the stand-up command and the sit request are a second apart.
    /// </summary>
    IEnumerator ChangeTable()
    {
        CmdStandup();
        yield return new WaitForSeconds(1f);

        SendUtilsPlatform.SendSitRequest();
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// 游戏免费按钮点击事件
    /// </summary>
    public void IGotoFreeRoom()
    {
        StartCoroutine(GotoFreeRoom());
    }

    IEnumerator GotoFreeRoom()
    {
        // The move is a change of table to another room: the stand-up reply and Main read
        // isChangeTable (Main clears isGotoFreeRoom with it).
        Global.isChangeTable = true;
        CmdStandup();
        yield return new WaitForSeconds(1f);

        // When no free-room server exists only an alert is shown; no scene load or reconnect
        // happens.
        tagGameServer server = RoomManager.Instance.FreeRoomServer;
        if (server == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "抱歉,现在没有开启免费场!", true, "确定", null);
        }
        else
        {
            // The scene load is requested first; the rest of this block closes the current socket,
            // sets the game type to MELRATOR3A, connects to the free server's address
            // (dwServerAddr converted by Utility.Int2IP) and sends the logon. OnDestroy reads
            // isGotoFreeRoom and isChangeTable and then leaves this new socket open.
            Global.isGotoFreeRoom = true;
            Global.loadSceneName = "Main";
            Application.LoadLevel("Loading");

            SocketManage.Instance.CloseSoket();
            Global.currentGameType = GameType.MELRATOR3A;
            SocketManage.Instance.Connect(Utility.Int2IP((int)server.dwServerAddr), server.wServerPort);
            SocketManage.Instance.SendData((ushort)MainCmdID.MDM_GR_LOGON, (ushort)SubCmdID.SUB_GR_LOGON_ACCOUNTS, RoomManager.Instance.LoginGameServerData((int)CustomCmdID.CUSTOM_LOGON_MOBILE), true);
        }
    }

    #endregion

    #region 事件
    void EventOnDragDropCardEnd(GameObject src, GameObject dst)
    {
        // A drag may move a card between groups, so both the source and the destination group are
        // laid out again.
        UIArrangeCardGroup(src);
        UIArrangeCardGroup(dst);
    }
    void EventOnGameSelectCard(GameObject go)
    {
        SelectedCard = go;
    }
    /// <summary>
    /// 用户操作完毕
    /// </summary>
    /// <param name="opCode"></param>
    void EventOnOperateOver(int opCode, int opCard)
    {
        // Raised through EventGameDispatcher by CmdOperate after a choice is sent. An op code of 0
        // turns UserWait back on; every choice stops my own countdown so its callback does not
        // send a second answer.
        if (opCode == 0)
        {
            UserWait = true;
        }

        CancelTimer(DataManager.Instance.GameData.meChairID);
    }
    /// <summary>
    /// 用户藏操作完毕
    /// </summary>
    /// <param name="opCode"></param>
    void EventOnCangOver(int opCode, int opCard)
    {
        // A finished concealment choice only stops my countdown.
        CancelTimer(DataManager.Instance.GameData.meChairID);
    }

    void EventOnGameEnter()
    {
        // Skipped while a finished round is still shown: mIsGameOver is set by EventOnGameEnd and
        // cleared by GameReset, and EnterGame would run GameReset and wipe the settlement panel.
        if (!mIsGameOver)
        {
            EnterGame();
        }
    }

    /// <summary>
    /// 换桌事件
    /// </summary>
    public void EventOnGameChangeTable()
    {
        EventUIBtnChangeTableClick(null);
    }

    /// <summary>
    /// 游戏准备事件
    /// </summary>
    void EventOnGameReady()
    {
        // Sends ready, then clears the board locally: the status returns to GS_FREE, GameReset
        // removes the last round's cards and panels, my countdown stops and the nickname cache is
        // emptied.
        CmdReady();

        mGameStatus = (int)GameStatus.GS_FREE;
        GameReset();
        UnsetPlayerTimer(DataManager.Instance.GameData.meChairID);

        mPlayers.Clear();
    }
    /// <summary>
    /// 游戏返回
    /// </summary>
    void EventOnGameReturn()
    {
        TimeoutExitGame();
    }
    /// <summary>
    /// 分牌处理
    /// </summary>
    /// <param name="cards"></param>
    void ActionDeal(byte[] cards)
    {
        // Array.Sort reorders the caller's array in place, so the struct field passed in is sorted
        // too, and the GetHuaCard call the callers make right after sees the sorted bytes.
        System.Array.Sort<byte>(cards);
        Dictionary<int, ArrayList> cardIndexList = new Dictionary<int, ArrayList>();
        for (int i = 0; i < cards.Length; i++)
        {            
            // Zero bytes are empty slots and make no card.
            if(cards[i] == 0)
            {
                continue;
            }

            // Every card is first created under CardGroup1 and bucketed by ColliderCard.Index; the
            // three passes below then decide which CardGroup each bucket moves to.
            GameObject cardPrefab = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
            cardPrefab = NGUITools.AddChild(GameObject.Find("CardGroup1"), cardPrefab);
            ColliderCard cc = cardPrefab.GetComponent<ColliderCard>();
            cc.Value = cards[i];
            
            mPlayerHandCards.Add(cardPrefab);

            if (cardIndexList.ContainsKey(cc.Index))
            {
                cardIndexList[cc.Index].Add(cardPrefab);
            }
            else
            {
                cardIndexList.Add(cc.Index, new ArrayList(){ cardPrefab });
            }
        }

        Dictionary<int, ArrayList> cardGroup = new Dictionary<int, ArrayList>();
        int index = 0;
        List<int> keyList = new List<int>(cardIndexList.Keys);
        foreach (int k in keyList)
        {
            // First pass: each index with three or more copies becomes a group of its own,
            // numbered from 0 in the order the dictionary yields its keys, and its bucket leaves
            // the pool.
            if (cardIndexList[k].Count >= 3)
            {
                cardGroup.Add(index, cardIndexList[k]);
                index++;
                cardIndexList.Remove(k);
            }
        }
        // Second pass over six fixed triples of card indexes. When all three indexes of a triple
        // are still in the pool, their cards are merged into one group and the three buckets leave
        // the pool; a triple with any index missing is skipped whole.
        int[,] paizuCard = new int[6, 3] { { 12, 13, 14 }, { 18, 19, 20 }, { 10, 11, 0 }, { 2, 16, 17 }, { 7, 8, 21 }, { 6, 9, 15 }, };
        for (int i = 0; i < 6; i++)
        {
            if(cardIndexList.ContainsKey(paizuCard[i,0]) && cardIndexList.ContainsKey(paizuCard[i,1]) && cardIndexList.ContainsKey(paizuCard[i, 2]))
            {
                int count = cardIndexList[paizuCard[i,0]].Count + cardIndexList[paizuCard[i,1]].Count + cardIndexList[paizuCard[i,2]].Count;
                if(count >= 3)
                {
                    // The group reuses the first bucket's ArrayList, and AddRange appends the
                    // other two buckets to it; the buckets are removed from the pool right after,
                    // so nothing else reads the merged list through them.
                    cardGroup.Add(index, cardIndexList[paizuCard[i, 0]]);
                    cardGroup[index].AddRange(cardIndexList[paizuCard[i, 1]]);
                    cardGroup[index].AddRange(cardIndexList[paizuCard[i, 2]]);

                    index++;
                    cardIndexList.Remove(paizuCard[i, 0]);
                    cardIndexList.Remove(paizuCard[i, 1]);
                    cardIndexList.Remove(paizuCard[i, 2]);
                }
            }
        }
        // Third pass: remaining buckets are poured into the current group, and once its running
        // total passes 5 the next bucket starts a new group. Example: leftover buckets of 2, 2, 2
        // and 1 cards give one group of 6 (2+2+2 = 6 > 5) and a next group of 1.
        keyList = new List<int>(cardIndexList.Keys);
        int currentValue = 0;
        foreach (int k in keyList)
        {
            if(cardGroup.ContainsKey(index))
            {
                cardGroup[index].AddRange(cardIndexList[k]);
            }
            else
            {
                cardGroup.Add(index, cardIndexList[k]);
            }
            currentValue += cardIndexList[k].Count;
            if(currentValue > 5)
            {
                index++;
                currentValue = 0;
            }
        }

        //将组合好的牌放在对应的组里面
        keyList = new List<int>(cardGroup.Keys);
        // Group number k is placed into the scene object named CardGroup{k+1}, so group 0 goes to
        // CardGroup1.
        foreach (int k in keyList)
        {
            string cardGroupName = "CardGroup" + (k + 1);
            GameObject cardGroupObj = GameObject.Find(cardGroupName);
            foreach (GameObject go in cardGroup[k])
            {
                if (go != null)
                {
                    go.transform.parent = cardGroupObj.transform;
                    NGUITools.MarkParentAsChanged(go);
                }
            }
        }
        // The groups are laid out just below only after every card has its final parent, so each
        // group is sorted and spaced once with its final members.
        cardGroup = null;
        cardIndexList = null;
        //排序显示座位牌
        UIArrangeAllCardGroup();

        PlayTableSound("send_card");
    }
    /// <summary>
    /// 网络出错事件
    /// </summary>
    void EventOnNetError(SocketEvent netError)
    {
        // The alert's OK runs SocketManage.Instance.OnDeath.
        UIManage.Instance.ShowAlert(string.Empty, "网络连接已断开，请重新进入", true, "确定", SocketManage.Instance.OnDeath);
    }
    /// <summary>
    /// 用户状态事件
    /// </summary>
    public void EventOnUserStatus(CMD_GR_UserStatus userStatus)
    {
        string str = "GameMELRATORManager-用户状态：dwUserID=" + userStatus.dwUserID + ",cbUserStatus=" + userStatus.cbUserStatus + ",wChairID = " + userStatus.wChairID + ",wTableID=" + userStatus.wTableID;
        Log.Debug(str);

        GameData gameData = DataManager.Instance.GameData;
        if (gameData.playersByChairID.ContainsKey((int)userStatus.dwUserID))
        {
            GamePlayer player = gameData.playersByChairID[(int)userStatus.dwUserID];
            if (player.wTableID != gameData.meTableID)
            {
                return;
            }
        }

        switch (userStatus.cbUserStatus)
        {
            case (byte)UserStatus.US_NULL:
            case (byte)UserStatus.US_FREE:
                {
                    // A FREE status is ignored entirely while my own game score is below
                    // Global.EnterLimitScore, whichever user the status is about.
                    if (userStatus.cbUserStatus == (byte)UserStatus.US_FREE && DataManager.Instance.UserData.gameScore < Global.EnterLimitScore)
                    {
                        break;
                    }

                    // A known user going free has their seat cleared and is removed from GameData.
                    // If that user is me, now without a chair, and no table change is in progress,
                    // the Main scene is loaded directly.
                    if (gameData.playersByUserID.ContainsKey(userStatus.dwUserID))
                    {
                        GamePlayer player1 = gameData.playersByUserID[userStatus.dwUserID];

                        if (player1 != null)
                        {
                            UIPlayerFree(player1.wChairID);
                            gameData.RemovePlayer(userStatus.dwUserID);
                        }

                        if (!Global.isChangeTable && userStatus.wChairID == Constants.INVALID_CHAIR && userStatus.dwUserID == DataManager.Instance.UserData.userID)
                        {
                            Application.LoadLevel("Main");
                        }
                    }
                }
                break;
            case (byte)UserStatus.US_OFFLINE:
                {
                    // Only other players at my table are handled.
                    if (userStatus.wTableID == gameData.meTableID && userStatus.wChairID != gameData.meChairID)
                    {
                        UIPlayerOffline(userStatus.wChairID);
                    }
                }
                break;
            case (byte)UserStatus.US_PLAYING:
                {
                    if (userStatus.wTableID == gameData.meTableID)
                    {
                        UIPlayerPlay(userStatus.wChairID);
                    }
                }
                break;
            case (byte)UserStatus.US_READY:
                {
                    if (userStatus.wTableID == gameData.meTableID)
                    {
                        UIPlayerReady(userStatus.wChairID);
                    }
                }
                break;
            case (byte)UserStatus.US_SIT:
                {
                    // The room's record of the player is cloned into GameData before UIPlayerSit,
                    // because UIPlayerSit reads the seat from GameData.playersByChairID.
                    if (userStatus.wTableID == gameData.meTableID)
                    {
                        gameData.AddPlayer(DataManager.Instance.RoomData.GetPlayer(userStatus.dwUserID).Clone());
                        UIPlayerSit(userStatus.wChairID);
                    }
                }
                break;
            case (byte)UserStatus.US_LOOKON:
                {
                }
                break;
        }
    }
    /// <summary>
    /// 下载头像完成后调用
    /// </summary>
    void EventDownLoadFinish(uint userid, string path)
    {
        Debug.Log("加载头像 ：userid = "+ userid +"   path : " + path);
        // WaitLoad places the downloaded face image on the owner's head.
        WaitLoad(userid, path);
    }

    /// <summary>
    /// Restores the table from a scene snapshot. Each case pads the payload to its struct size with
    /// CmdStruct.PolishingStruct before Init, and the struct chosen follows mGameStatus; any other
    /// status value leaves the snapshot unread.
    /// </summary>
    void EventOnScene(byte[] data)
    {
        switch (mGameStatus)
        {
            case (int)GameStatus.GS_FREE:
                {
                    // The free state only needs the banker and the cell score.
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusFree.Size);
                    CmdHuapai.CMD_S_StatusFree snpFree = new CmdHuapai.CMD_S_StatusFree();
                    snpFree.Init(data);
                    BankerUser = snpFree.wBankerUser;
                    mGameStatus = (int)GameStatus.GS_FREE;
                    mGameStart = false;
                    UISetCellScore((int)snpFree.lCellScore);
                }
                break;
            case (int)GameStatus.GS_CANG:
                {
                    // The status is written before EnterGame so that EnterGame does not send the
                    // sit-success info, which it sends only in GS_FREE. EnterGame runs GameReset,
                    // which empties the hand, the cang lists and the meld index, so the steps
                    // below must rebuild them after it.
                    mGameStatus = (int)GameStatus.GS_CANG;
                    mGameStart = false;
                    // Asks the server for the cang counts; the reply updates the head labels in
                    // EventOnGameCangInfo.
                    CmdCangInfo();
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusCang.Size);
                    CmdHuapai.CMD_S_StatusCang snpCang = new CmdHuapai.CMD_S_StatusCang();
                    snpCang.Init(data);
                    EnterGame();
                    SetPlayers();
                    mUIBtnReady.SetActive(false);
                    mUIBtnChangeTableOnTable.SetActive(false);
                    UISetCellScore((int)snpCang.lCellScore);
                    CardCount = snpCang.cbLeftCardCount;
                    BankerUser = snpCang.wBankerUser;

                    mCanOutCard = false;

                    //重置计时器
                    foreach (GameObject go in mUITimers)
                    {
                        // Every seat's countdown is stopped before any prompt below starts a new
                        // one.
                        NGUITools.Broadcast("EndInvoke", go);
                    }
                    ActionDeal(snpCang.cbCardData);
                    mPlayerHandHuaCards = mGameLogic.GetHuaCard(snpCang.cbCardData);
                    //将已经藏掉的牌，添加到缓存里面，免得牌发了之后又会出现藏呀杠啥的
                    foreach (int index in snpCang.bSiCangIndex)
                    {
                        // Zero entries are empty slots and are skipped; the Contains check keeps
                        // each index listed once.
                        if (index != 0 && !mSiCangIndex.Contains(index))
                        {                          
                            mSiCangIndex.Add(index);
                        }
                    }
                    foreach (int index in snpCang.bWuCangIndex)
                    {
                        if (index != 0 && !mWuCangIndex.Contains(index))
                        {                          
                            mWuCangIndex.Add(index);
                        }
                    }

                    //首先添加的用户，如果现在他可以操作，则显示
                    if (snpCang.wFirstCurrentUser == DataManager.Instance.GameData.meChairID)
                    {                        
                        if ((snpCang.cbFirstCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_ChiHu) != 0)
                        {
                            UIShowHuPanel(snpCang.HuCardItem, 0);
                        }
                        else
                        {
                            if ((snpCang.cbFirstCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (snpCang.cbFirstCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
                            {
                                CangOperate(snpCang.cbFirstCurrentAction, 0);
                            }
                        }
                    }
                    else //否则等待
                    {
                        mUIWaitTips.SetActive(true);
                        UserWait = true;
                        mCanOutCard = false;
                    }
                }
                break;
            case (int)GameStatus.GS_PLAYING:
                {
                    mGameStatus = (int)GameStatus.GS_PLAYING;
                    mGameStart = true;
                    CmdCangInfo();
                    data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_StatusPlay.Size);
                    CmdHuapai.CMD_S_StatusPlay snpPlay = new CmdHuapai.CMD_S_StatusPlay();
                    snpPlay.Init(data);
                    EnterGame();
                    SetPlayers();
                    mUIBtnReady.SetActive(false);
                    mUIBtnChangeTableOnTable.SetActive(false);
                    UISetCellScore((int)snpPlay.lCellScore);
                    CardCount = snpPlay.cbLeftCardCount;
                    BankerUser = snpPlay.wBankerUser;

                    mCanOutCard = false;

                    //重置计时器
                    foreach (GameObject go in mUITimers)
                    {
                        NGUITools.Broadcast("EndInvoke", go);
                    }
                    ActionDeal(snpPlay.cbCardData);
                    //将自己的手牌的花牌缓存起来，用来判断杠啥的用的
                    mPlayerHandHuaCards = mGameLogic.GetHuaCard(snpPlay.cbCardData);
                    //将已经藏掉的牌，添加到缓存里面，免得牌发了之后又会出现藏呀杠啥的
                    foreach (int index in snpPlay.bSiCangIndex)
                    {
                        if (index != 0 && !mSiCangIndex.Contains(index))
                        {   
                            mSiCangIndex.Add(index);
                        }
                    }
                    foreach (int index in snpPlay.bWuCangIndex)
                    {
                        if (index != 0 && !mWuCangIndex.Contains(index))
                        {
                            mWuCangIndex.Add(index);
                        }
                    }

                    //重登场景，显示当前的出牌
                    if (snpPlay.cbOutCardData != 0)
                    {
                        // A non-zero cbOutCardData means a discard is still on the table; it is
                        // animated again from that player's seat to the out-card location.
                        AnimOutCard(snpPlay.wOutCardUser, snpPlay.cbOutCardData);
                    }
                    
                    // cbDiscardCard holds three blocks of 34, one per server chair at offsets 0,
                    // 34 and 68. All go into the one shared discard area, interleaved by position:
                    // i = 0 adds chair 0's first card, then chair 1's, then chair 2's.
                    for (int i = 0; i < 34; i++)
                    {
                        //玩家1
                        int index = 0;
                        if (snpPlay.cbDiscardCard[index + i] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(snpPlay.cbDiscardCard[index + i]);
                        }
                        //玩家2
                        index = 34;
                        if (snpPlay.cbDiscardCard[index + i] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(snpPlay.cbDiscardCard[index + i]);
                        }
                        //玩家3
                        index = 68;
                        if (snpPlay.cbDiscardCard[index + i] != 0)
                        {
                            mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(snpPlay.cbDiscardCard[index + i]);
                        }
                    }
                    // WeaveItemArray holds three blocks of 8 melds, one per chair at offsets 0, 8
                    // and 16; a slot is shown only when both its center card and kind are
                    // non-zero. Restoring my own melds through UISetWarea also refills
                    // mWareaIndex, which the WuCang combine checks depend on.
                    for (int i = 0; i < 8; i++)
                    {
                        //玩家1                       
                        int index = 0;
                        CmdHuapai.CMD_WeaveItem weaveItem = snpPlay.WeaveItemArray[index + i];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(0, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }
                        //玩家2
                        index = 8;
                        weaveItem = snpPlay.WeaveItemArray[index + i];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(1, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }
                        //玩家3
                        index = 16;
                        weaveItem = snpPlay.WeaveItemArray[index + i];
                        if (weaveItem.cbCenterCard != 0 && weaveItem.cbWeaveKind != 0)
                        {
                            UISetWarea(2, weaveItem.cbWeaveKind, weaveItem.cbCenterCard, weaveItem.cbHuaCardCount);
                        }
                    }

                    //首先添加的用户，如果现在他可以操作，则显示
                    if (snpPlay.wCurrentUser == DataManager.Instance.GameData.meChairID)
                    {
                        mActionMask = snpPlay.cbActionMask;
                        if (snpPlay.cbActionMask == 0)
                        {
                            //等待出牌
                            mUIWaitTips.SetActive(true);
                            UserWait = false;
                            mCanOutCard = true;
                            mActionMask = 0;
                            mActionCard = 0;
                            SetPlayerTimer(snpPlay.wCurrentUser, mTimeout, TimeoutSendCard);
                        }
                        else
                        {
                            if ((snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChiHu) != 0)
                            {
                                // Keeps only the low seven bits, so the bits EventOnCancelHu acts
                                // on afterwards are those below 0x80; the mask is not cleared
                                // because declining the win must still be able to offer them.
                                mActionMask = mActionMask & 0x7F;
                                UIShowHuPanel(snpPlay.HuCardItem, snpPlay.cbActionCard);
                            }
                            else if ((snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
                            {
                                CangOperate(snpPlay.cbActionMask, snpPlay.cbActionCard);
                                mActionMask = 0;
                            }
                            else if ((snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_AnGang) != 0 || (snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChengGang) != 0 || (snpPlay.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_HeapCard) != 0)
                            {
                                UIShowOperatePanel(snpPlay.wOutCardUser, snpPlay.cbActionMask, snpPlay.cbActionCard);
                                mActionMask = 0;
                            }
                        }                        
                    }
                    else //否则等待
                    {
                        mUIWaitTips.SetActive(true);
                        UserWait = true;
                        mCanOutCard = false;
                    }
                }
                break;
        }
    }
    void EventOnGFOption(CMD_GF_Option option)
    {
        // Stores the server's status and lookon flag; the status decides how the next scene
        // snapshot is decoded.
        mGameStatus = option.bGameStatus;
        mAllowLookon = option.bAllowLookon;
    }
    void EventDetectSocket()
    {
        // A socket-detect event is handled like an exit timeout: stand up or leave, and mark the
        // room exited.
        Debug.Log("收到心跳消息退出");
        TimeoutExitGame();
    }
    void EventOnUserScore(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
        CMD_GR_UserScore score = new CMD_GR_UserScore();
        score.Init(data);
        Log.Debug("游戏分数：" + score.UserScore.lScore);

        // Only my own score is shown. GetPlayerChair(me, me) yields my display seat, and each Find
        // step is null-checked so a missing label is skipped.
        if (score.dwUserID == DataManager.Instance.UserData.userID)
        {
            int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, DataManager.Instance.GameData.meChairID);
            GameObject playerGo = GameObject.Find("Player" + chair);
            if (playerGo != null)
            {
                Transform headObjTransform = playerGo.transform.FindChild("Head");
                if (headObjTransform != null)
                {
                    Transform moneyObjTransform = headObjTransform.FindChild("Money");
                    if (moneyObjTransform != null)
                    {
                        //更新玩家的游戏币
                        moneyObjTransform.gameObject.GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(score.UserScore.lScore);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 银行破产事件
    /// </summary>
    void EventOnBankRuptcy(CMD_GP_LowPro_Info BankerEvent)
    {
        // The panel is looked up by its clone name right after ShowPanel and given the gold
        // amount, time and game type.
        UIManage.Instance.ShowPanel("Prefabs/UI/BankRuptcy");
        GameObject Bank = GameObject.Find("BankRuptcy(Clone)");
        Bank.GetComponent<BankRuptcy>().SetLowPInfo(BankerEvent.lGold, BankerEvent.ITime,GameType.MELRATOR3A);
    }


    #region 游戏事件
    /// <summary>
    /// The server's confirmation of a discard, for any player.
    /// </summary>
    void EventOnGameOutCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OutCard.Size);
        CmdHuapai.CMD_S_OutCard soc = new CmdHuapai.CMD_S_OutCard();
        soc.Init(data);
        //如果是自己出牌
        if (soc.wOutCardUser == DataManager.Instance.GameData.meChairID)
        {
            // For my own discard, input is locked and the pending action cleared first, so the
            // out-card button stays inert until a new card or result re-enables it.
            mCanOutCard = false;
            UserWait = true;
            mActionCard = 0;
            mActionMask = 0;
            //查找手牌里面有没有我出的手牌
            GameObject outHandCards = null;
            // The selected card is used when its value matches; otherwise the groups are searched
            // from CardGroup8 down to CardGroup1 and the first child with that value is taken.
            // Searching downwards reaches CardGroup8, where UISendCard puts drawn cards, first.
            if (mSelectedCard != null && mSelectedCard.GetComponent<ColliderCard>().Value == soc.cbOutCardData)
            {
                outHandCards = mSelectedCard;
                mSelectedCard = null;
            }
            else
            {
                int value = soc.cbOutCardData;
                for (int i = mCardGroupNumber; i >= 1; i--)
                {
                    GameObject cardGroup = GameObject.Find("CardGroup" + i);
                    if (cardGroup != null)
                    {
                        for (int j = 0; j < cardGroup.transform.childCount; j++)
                        {
                            Transform cardTransform = cardGroup.transform.GetChild(j);
                            if (cardTransform != null)
                            {
                                if (cardTransform.gameObject.GetComponent<ColliderCard>().Value == value)
                                {
                                    outHandCards = cardTransform.gameObject;
                                    break;
                                }
                            }
                        }
                        if (outHandCards != null)
                        {
                            break;
                        }
                    }
                }
            }
            // A card that cannot be found leaves the hand untouched, but the animation and sound
            // below still play.
            if (outHandCards != null)
            {
                mPlayerHandCards.Remove(outHandCards);

                UIMyselfOutCard(outHandCards, DataManager.Instance.GameData.meChairID);
                RemovePlayerHandHuaCard(soc.cbOutCardData);
            }

            int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, DataManager.Instance.GameData.meChairID);
            // Stops my own countdown; mUITimers is indexed by display seat minus one.
            NGUITools.Broadcast("EndInvoke", mUITimers[chair - 1]);
        }
        else
        {
            UnsetPlayerTimer(soc.wOutCardUser);
        }
        //显示出牌动画
        AnimOutCard(soc.wOutCardUser, soc.cbOutCardData);
        //出牌语音
        PlayCardSound(GameLogicHuapai.SwitchToCardIndex(soc.cbOutCardData), soc.wOutCardUser);
    }
    /// <summary>
    /// Finishes a round: panels are hidden, the table-change gating is reset, the status returns to
    /// GS_FREE and mIsGameOver is set so that EventOnGameEnter leaves the settlement alone until
    /// ready is pressed.
    /// </summary>
    void EventOnGameEnd(byte[] data)
    {

        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameEnd.Size);
        CmdHuapai.CMD_S_GameEnd ge = new CmdHuapai.CMD_S_GameEnd();
        ge.Init(data);
        UIHideTuoGuanPane();
        UIHideCangPanel();
        UIHideOperatePanel();

        Global.changeTableCount = 0;
        Global.changeTableEanble = true;

        mIsGameOver = true;
        mGameStatus = (int)GameStatus.GS_FREE;
        // The on-table change button comes back only in public rooms.
        if(!Global.isTailor && Global.serverType != ServerType.private_game && Global.serverType != ServerType.private_game_foe)
        {
            mUIBtnChangeTableOnTable.SetActive(true);
        }

        //结算
        UIShowSettlementPanel(ge);
        // No sound when the round ended by someone quitting. Otherwise no winner (INVALID_CHAIR)
        // plays huangpai, a winner equal to the providing user plays zimo, and any other winner
        // plays hu, all voiced by my own seat's gender.
        if (!ge.bIsQuit)
        {
            if(ge.wWinner == Constants.INVALID_CHAIR)
            {
                PlayTablePlayerSound("huangpai", DataManager.Instance.GameData.meChairID);
            }
            else if(ge.wWinner == ge.wProvideUser)
            {
                PlayTablePlayerSound("zimo", DataManager.Instance.GameData.meChairID);
            }
            else
            {
                PlayTablePlayerSound("hu", DataManager.Instance.GameData.meChairID);
            }
        }
        
        // Every other seated player gets a countdown with no callback, while UIShowSettlementPanel
        // has already started my own countdown to TimeoutExitGame.
        List<int> idList = new List<int>(DataManager.Instance.GameData.playersByChairID.Keys);
        foreach (int cid in idList)
        {
            if(cid == DataManager.Instance.GameData.meChairID)
            {
                continue;
            }
            SetPlayerTimer(cid, mTimeout);
        }

        mUILabelTopTips.text = "请点准备";
    }
    /// <summary>
    /// Applies a completed operation by any player to the table; operate and cang panels are closed
    /// first and the cang counts requested again.
    /// </summary>
    void EventOnGameOperateResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateResult.Size);
        CmdHuapai.CMD_S_OperateResult snp = new CmdHuapai.CMD_S_OperateResult();
        snp.Init(data);
        UIHideOperatePanel();
        UIHideCangPanel();
        CmdCangInfo();
        bool showWAreaCardGroup = false;

        if (snp.wOperateUser == DataManager.Instance.GameData.meChairID)
        {
            // For my own result each op code bit is checked on its own, so a code carrying several
            // bits applies each of them.
            int operateCardIndex = GameLogicHuapai.SwitchToCardIndex(snp.cbOperateCard);
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0)
            {
                mSiCangIndex.Add(operateCardIndex);
            }
            // WuCang has two shapes. If my hand holds exactly one card of the index and my meld
            // index has a ChengGang group for it, the card joins that meld: one card leaves the
            // hand and UISetWarea merges it into the group. Otherwise it is a five-card
            // concealment, recorded in mWuCangIndex and replacing any SiCang record for the index.
            // One card without a matching ChengGang meld records nothing.
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
            {
                //能看到这里，就说明牌组里面要么有4张对应的牌，要么有个王组
                Dictionary<int, int> cardsIndex = GetCardsInex();
                if (cardsIndex.ContainsKey(operateCardIndex) && cardsIndex[operateCardIndex] == 1)
                {
                    if (mWareaIndex.ContainsKey(operateCardIndex) && mWareaIndex[operateCardIndex].wareaType == (int)CmdHuapai.enOperateResult.OperateResult_ChengGang)
                    {
                        RemovePlayerHandCard(snp.cbOperateCard, 1, 0);
                        UISetWarea(DataManager.Instance.GameData.meChairID, snp.cbOperateCode, snp.cbOperateCard, 0);
                        showWAreaCardGroup = true;
                    }
                }
                else
                {
                    mWuCangIndex.Add(operateCardIndex);
                    if (mSiCangIndex.Contains(operateCardIndex))
                    {
                        mSiCangIndex.Remove(operateCardIndex);
                    }
                }
            }
            // Concealed cards of that index are gathered into one column of the hand.
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
            {
                UIArrangeCangCards(snp.cbOperateCard);
            }
            // Each meld kind takes a fixed number of copies of the card out of my hand: AnGang 2,
            // ChengGang 3, HeapCard 4. Example: a ChengGang on a card whose index is 7 removes up
            // to three cards of index 7.
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_AnGang) != 0)
            {
                RemovePlayerHandCard(snp.cbOperateCard, 2, 0);
            }
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_ChengGang) != 0)
            {
                RemovePlayerHandCard(snp.cbOperateCard, 3, 0);
            }
            if ((snp.cbOperateCode & (int)CmdHuapai.enOperateResult.OperateResult_HeapCard) != 0)
            {
                RemovePlayerHandCard(snp.cbOperateCard, 4, 0);
            }

            // A non-zero code hands me the turn to discard, and my countdown then answers with
            // TimeoutSendCard.
            if (snp.wOperateUser == DataManager.Instance.GameData.meChairID && snp.cbOperateCode != 0)
            {
                UserWait = false;
                mCanOutCard = true;
            }

            SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            // Another player's operation only restarts their countdown, without a callback.
            SetPlayerTimer(snp.wOperateUser, mTimeout);
        }

        // A gang or heap meld takes the card on the table: the animated copy named CurrentOutCard
        // and anything parked under the out-card location are destroyed before the meld is drawn.
        // The while loop ends because NGUITools.Destroy detaches each child from its parent before
        // destroying it.
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_ChengGang) != 0 || (snp.cbOperateCode & (int)enOperateResult.OperateResult_HeapCard) != 0 || (snp.cbOperateCode & (int)enOperateResult.OperateResult_AnGang) != 0)
        {
            GameObject outCardThumb = GameObject.Find("CurrentOutCard");
            if (outCardThumb != null)
            {
                NGUITools.Destroy(outCardThumb);
            }
            if (mUIOutCardLocation.transform.childCount > 0)
            {                
                while(mUIOutCardLocation.transform.childCount > 0)
                {
                    NGUITools.Destroy(mUIOutCardLocation.transform.GetChild(0).gameObject);
                }
            }
            Resources.UnloadUnusedAssets();
            UISetWarea(snp.wOperateUser, snp.cbOperateCode, snp.cbOperateCard, snp.cbHuaCardCount);
        }
        // For another player's WuCang their meld panel is scanned for a ChengGang group whose
        // center card has the same index; if one exists the meld is updated in place and the
        // combine effect is used. mWareaIndex holds only my melds, which is why this path reads
        // the panel's children.
        if((snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
        {
            if (snp.wOperateUser != DataManager.Instance.GameData.meChairID)
            {
                //走组合藏牌这里的话，就是藏玩家对面的组合
                int chairID = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, snp.wOperateUser);
                GameObject playerGroupGo = GameObject.Find("PlayerGroup");
                GameObject playerGo = playerGroupGo.transform.FindChild("Player" + chairID).gameObject;
                GameObject go = playerGo.transform.FindChild("WareaCardPanel").gameObject;

                int index = GameLogicHuapai.SwitchToCardIndex(snp.cbOperateCard);
                if (go.transform.childCount > 0)
                {                    
                    for (int i = 0; i < go.transform.childCount; i++)
                    {
                        WareaCardGroupManager wcgm = go.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                        if ((wcgm.wareaType & (int)enOperateResult.OperateResult_ChengGang) == 0)
                        {
                            continue;
                        }
                        if (GameLogicHuapai.SwitchToCardIndex(wcgm.value) != index)
                        {
                            continue;
                        }
                        else
                        {
                            showWAreaCardGroup = true;
                            UISetWarea(snp.wOperateUser, snp.cbOperateCode, snp.cbOperateCard, snp.cbHuaCardCount);
                            break;
                        }
                    }
                }
            }
        }
        
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_AnGang) != 0)
        {
            PlayTablePlayerSound("dui", snp.wOperateUser);
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_AnGang);
        }
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_ChengGang) != 0)
        {
            PlayTablePlayerSound("zhao", snp.wOperateUser);
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_ChengGang);
        }
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_HeapCard) != 0)
        {
            PlayTablePlayerSound("kaifan", snp.wOperateUser);
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_HeapCard);
        }
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_SiCang) != 0)
        {
            PlayTablePlayerSound("tong", snp.wOperateUser);
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_SiCang);
        }
        // The combined WuCang gets its own effect code, the WuCang value ORed with 0x100, and a
        // different voice file from the five-card WuCang.
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
        {
            if (showWAreaCardGroup)
            {
                PlayTablePlayerSound("ganta", snp.wOperateUser);
                UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_WuCang | 0x100);
            }
            else
            {
                PlayTablePlayerSound("zhaitong", snp.wOperateUser);
                UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_WuCang);
            }
        }
    }
    /// <summary>
    /// Prompts me with the actions in cbActionMask for cbActionCard; a zero mask changes nothing.
    /// </summary>
    void EventOnGameOperateNotify(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateNotify.Size);
        CmdHuapai.CMD_S_OperateNotify snp = new CmdHuapai.CMD_S_OperateNotify();
        snp.Init(data);

        int cardIndex = mGameLogic.SwitchToCardIndex(snp.cbActionCard);
        if (snp.cbActionMask != 0)
        {
            mActionMask = snp.cbActionMask;
            mActionCard = snp.cbActionCard;
            // Priority is hu, then cang, then AnGang/ChengGang/HeapCard. For hu the remaining low
            // bits stay in mActionMask for EventOnCancelHu. A WuCang on a card whose index has my
            // ChengGang meld goes to the operate panel instead of the cang panel.
            if ((snp.cbActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChiHu) != 0)
            {
                mActionMask = mActionMask & 0x7F;
                UIShowHuPanel(snp.HuCardItem, mActionCard);
            }
            else if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
            {
                if((mActionMask & (int)enOperateResult.OperateResult_WuCang) != 0 && mWareaIndex.ContainsKey(cardIndex) && mWareaIndex[cardIndex].wareaType == (int)enOperateResult.OperateResult_ChengGang)
                {
                    UIShowOperatePanel(snp.wResumeUser, snp.cbActionMask, snp.cbActionCard);
                }
                else
                {
                    CangOperate(mActionMask, mActionCard);
                }
                mActionMask = 0;
                mActionCard = 0;
            }
            else if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_AnGang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChengGang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_HeapCard) != 0)
            {
                UIShowOperatePanel(snp.wResumeUser, snp.cbActionMask, snp.cbActionCard);
                mActionMask = 0;
                mActionCard = 0;
            }
            // Any non-zero notify locks discarding until a result or a new card enables it again.
            mCanOutCard = false;
        }
    }
    void EventOnUserRightClickOutCard(int value)
    {
        Log.Debug("右键出牌：" + value);
        CmdOutCard(value);
    }
    /// <summary>
    /// Runs when a win is declined. With no other bits left it sends a pass on the same 400/3 pair
    /// TimeoutOperate uses; otherwise it offers the gang/heap panel again, or the cang analysis.
    /// Unlike the notify handler, gang bits are checked before cang bits here.
    /// </summary>
    void EventOnCancelHu()
    {
        if (mActionMask == 0)
        {
            CmdHuapai.CMD_C_OperateCard operateCard = new CmdHuapai.CMD_C_OperateCard();
            operateCard.cbOperateCode = (byte)CmdHuapai.enOperateResult.OperateResult_NULL;
            operateCard.cbOperateCard = 0;
            SocketManage.Instance.SendData((ushort)400, (ushort)3, operateCard.ToArray(), true);
        }
        else if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_AnGang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChengGang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_HeapCard) != 0)
        {
            UIShowOperatePanel(0, mActionMask, mActionCard);
        }
        else if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
        {
            CangOperate(mActionMask, 0);
        }
    }

    /// <summary>
    /// 藏牌信息
    /// </summary>
    void EventOnGameCangInfo(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_CANG_INFO.Size);
        CmdHuapai.CMD_CANG_INFO cangInfo = new CmdHuapai.CMD_CANG_INFO();
        cangInfo.Init(data);

        // Counts are copied into a fixed three-slot array, one per server chair; each chair is
        // then mapped to its display seat and written to that head's CangNum label.
        int[] userCangCount = new int[3] { 0, 0, 0};
        
        for (int i = 0; i < cangInfo.cbUserCangCount.Length; i++)
        {
            userCangCount[i] += cangInfo.cbUserCangCount[i];
        }

        for (int i = 0; i < userCangCount.Length; i++)
        {
            Debug.Log("更新藏数：" + userCangCount[i]);
            int chairID = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, i);
            GameObject playerGroup = GameObject.Find("PlayerGroup");
            GameObject player = playerGroup.transform.FindChild("Player" + chairID).gameObject;
            player.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(userCangCount[i]);
        }
    }
    void EventOnGameSendCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCard.Size);
        CmdHuapai.CMD_S_SendCard snp = new CmdHuapai.CMD_S_SendCard();
        snp.Init(data);
        // For me, each drawn card is created in CardGroup8 and counted as hua if it qualifies;
        // UISendCard also selects it, so the out-card button works on it at once.
        if (snp.wCurrentUser == DataManager.Instance.GameData.meChairID)
        {
            for (int i = 0; i < snp.cbSendCount; i++)
            {
                int value = snp.cbCardData[i];
                UISendCard(value);
                AddPlayerHandHuaCard(value);
            }
            UserWait = false;
            mCanOutCard = true;
            // With action bits the prompts follow the notify order. The WuCang combine is checked
            // only when exactly one card was sent, using that card's index against my ChengGang
            // melds. After a cang or operate panel the mask is cleared; after a hu panel it is
            // kept for EventOnCancelHu.
            if (snp.cbActionMask != 0)
            {
                mActionMask = snp.cbActionMask;
                mActionCard = 0;
                if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_ChiHu) != 0)
                {
                    mActionMask = mActionMask & 0x7F;
                    UIShowHuPanel(snp.HuCardItem, 0);
                }
                else if ((mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (mActionMask & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
                {
                    //走组合藏牌这里的话，就是藏牌
                    if ((mActionMask & (int)enOperateResult.OperateResult_WuCang) != 0 && snp.cbSendCount == 1)
                    {
                        int index = GameLogicHuapai.SwitchToCardIndex(snp.cbCardData[0]);
                        if (mWareaIndex.ContainsKey(index) && mWareaIndex[index].wareaType == (int)enOperateResult.OperateResult_ChengGang)
                        {
                            UIShowOperatePanel(snp.wCurrentUser, snp.cbActionMask, snp.cbCardData[0]);
                        }
                        else
                        {
                            CangOperate(snp.cbActionMask, 0);
                        }
                    }
                    else
                    {
                        CangOperate(snp.cbActionMask, 0);
                    }
                    mActionMask = 0;
                }
            }
            else
            {
                // With no actions, TuoGuan discards at once through TimeoutSendCard; otherwise my
                // discard countdown starts.
                if(mTuoGuan)
                {
                    TimeoutSendCard();
                    return;
                }
                SetPlayerTimer(snp.wCurrentUser, mTimeout, TimeoutSendCard);
            }
        }
        else
        {
            SetPlayerTimer(snp.wCurrentUser, mTimeout);
        }
        // The CardCount setter clamps at 0 and refreshes the label itself.
        CardCount -= snp.cbSendCount;
        UISetSurplusCardTips(CardCount);
    }
    void EventOnGameSendCangCard(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCangCard.Size);
        CmdHuapai.CMD_S_SendCangCard snp = new CmdHuapai.CMD_S_SendCangCard();
        snp.Init(data);
        // Replacement cards during the cang phase: only my own are added to the hand and the hua
        // counts, and no prompt or timer changes here.
        if (snp.wCurrentUser == DataManager.Instance.GameData.meChairID)
        {
            for (int i = 0; i < snp.cbSendCount; i++)
            {
                int value = snp.cbCardData[i];
                UISendCard(value);
                AddPlayerHandHuaCard(value);
            }
        }
        CardCount -= snp.cbSendCount;
        UISetSurplusCardTips(CardCount);
    }
    private void EventOnGameStartPlay(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartPlay.Size);
        CmdHuapai.CMD_S_GameStartPlay snp = new CmdHuapai.CMD_S_GameStartPlay();
        snp.Init(data);
        // Starts a round that goes straight to play.
        BankerUser = snp.wBankerUser;
        mCurrentUser = Constants.INVALID_CHAIR;
        mGameStart = true;
        mUIBtnChangeTableOnTable.SetActive(false);
        //低分
        UISetCellScore((int)snp.lCellScore);
        // Marks server chairs 0..2 as playing; UIPlayerPlay stops every countdown except the
        // banker's.
        for (int i = 0; i <= 2; i++)
        {
            UIPlayerPlay(i);
        }
        UISetGameStart();
        
        // The hand is dealt before the status changes, and the status becomes GS_PLAYING before
        // CardCount is written, because UISetSurplusCardTips only writes the label in GS_CANG or
        // GS_PLAYING.
        ActionDeal(snp.cbCardData);
        mPlayerHandHuaCards = mGameLogic.GetHuaCard(snp.cbCardData);
        mGameStatus = (int)GameStatus.GS_PLAYING;
        
        // CardCount was set to mGameLogic.GetCardCount() by GameReset on ready or entry, and a
        // fixed 76 is taken off here. Example: a GetCardCount of 100 would show 24.
        CardCount = CardCount - 76;
        UISetSurplusCardTips(CardCount);

        // NGUITools.Broadcast without a target sends EndInvoke to every active object, stopping
        // all timers before the first turn's countdown starts.
        NGUITools.Broadcast("EndInvoke");
        SetPlayers();
        

        mUIWaitTips.SetActive(true);
        // My first turn enables discarding with TimeoutSendCard as the fallback; another player's
        // first turn only gets a countdown.
        if (snp.wCurrentUser == DataManager.Instance.GameData.meChairID)
        {
            UserWait = false;
            mCanOutCard = true;
            SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutSendCard);
        }
        else
        {
            UserWait = true;
            mCanOutCard = false;
            SetPlayerTimer(snp.wCurrentUser, mTimeout);
        }
    }
    /// <summary>
    /// Starts a round with the cang phase first: the status is GS_CANG and mGameStart stays false
    /// until EventOnGameCangResult moves play on.
    /// </summary>
    void EventOnGameStartCang(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartCang.Size);
        CmdHuapai.CMD_S_GameStartCang snp = new CmdHuapai.CMD_S_GameStartCang();
        snp.Init(data);
        BankerUser = snp.wBankerUser;
        mCurrentUser = Constants.INVALID_CHAIR;
        mGameStart = false;
        //低分
        UISetCellScore((int)snp.lCellScore);
        UISetGameStart();
        for (int i = 0; i <= 2; i++)
        {
            UIPlayerPlay(i);
        }

        ActionDeal(snp.cbCardData);
        mPlayerHandHuaCards = mGameLogic.GetHuaCard(snp.cbCardData);
        mGameStatus = (int)GameStatus.GS_CANG;
        mUIBtnChangeTableOnTable.SetActive(false);


        CardCount = CardCount - 76;
        UISetSurplusCardTips(CardCount);
        
        NGUITools.Broadcast("EndInvoke");
        SetPlayers();

        if (snp.wFirstCurrentUser == DataManager.Instance.GameData.meChairID)
        {
            if (snp.wBankerUser == DataManager.Instance.GameData.meChairID && (snp.cbFirstCurrentAction & (int)enOperateResult.OperateResult_ChiHu) != 0)
            {
                mActionMask = snp.cbFirstCurrentAction;
                mActionCard = 0;
                UIShowHuPanel(snp.HuCardItem, 0);
            }
            else
            {
                if ((snp.cbFirstCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (snp.cbFirstCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
                {
                    mActionMask = snp.cbFirstCurrentAction;
                    mActionCard = 0;
                    CangOperate(mActionMask, 0);
                    mActionMask = 0;
                }
            }
            
        }
        else
        {
            mUIWaitTips.SetActive(true);
            UserWait = true;
            SetPlayerTimer(snp.wFirstCurrentUser, mTimeout);
        }
    }
    void EventOnGameCangResult(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_CangResult.Size);
        CmdHuapai.CMD_S_CangResult snp = new CmdHuapai.CMD_S_CangResult();
        snp.Init(data);
        // Refreshes the cang counts and shows the effect for whoever concealed; the lists and hand
        // layout change only for my own result.
        CmdCangInfo();
         if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_SiCang) != 0)
        {
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_SiCang);
        }
        if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
        {
            UIShowOperateEffect(snp.wOperateUser, (int)enOperateResult.OperateResult_WuCang);
        }
         if (snp.wOperateUser == DataManager.Instance.GameData.meChairID)
         {
             if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_SiCang) != 0)
             {
                 mSiCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(snp.cbOperateCard));
             }
             if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
             {
                 mWuCangIndex.Add(GameLogicHuapai.SwitchToCardIndex(snp.cbOperateCard));
             }
             if ((snp.cbOperateCode & (int)enOperateResult.OperateResult_SiCang) != 0 || (snp.cbOperateCode & (int)enOperateResult.OperateResult_WuCang) != 0)
             {
                 UIArrangeCangCards(snp.cbOperateCard);
             }           
         }
         // A next action that is zero apart from the win bit ends the concealment phase, and normal
         // play begins.
         if ((snp.cbCurrentAction & ~(int)enOperateResult.OperateResult_ChiHu) == 0)
         {
             mGameStatus = (int)GameStatus.GS_PLAYING;
             mGameStart = true;
             mUIWaitTips.SetActive(true);
             // On entering play, my turn either offers a win, keeping the mask for
             // EventOnCancelHu, or enables discarding with a countdown; another player's turn only
             // gets a countdown.
             if (snp.wCurrentUser == DataManager.Instance.GameData.meChairID)
             {
                 //首先判断当前出牌用户是不是我自己，如果是，判断他是否能胡（因为他可能暗藏了4个红中，需要摸牌，如果有胡牌才显示胡按钮）             
                 if ((snp.cbCurrentAction & (int)enOperateResult.OperateResult_ChiHu) != 0)
                 {
                     mActionMask = snp.cbCurrentAction;
                     UIShowHuPanel(snp.HuCardItem, 0);
                 }
                 else
                 {
                     UserWait = false;
                     mCanOutCard = true;
                     SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutSendCard);
                 }
             }
             else
             {
                 UserWait = true;
                 mCanOutCard = false;
                 SetPlayerTimer(snp.wCurrentUser, mTimeout);
             }
         }
         else
         {
             // Still in the cang phase: my turn with cang bits runs CangOperate, another player's
             // gets a countdown, and my turn without cang bits changes nothing here.
             if (snp.wCurrentUser == DataManager.Instance.GameData.meChairID)
             {
                 if ((snp.cbCurrentAction & (int)enOperateResult.OperateResult_SiCang) != 0 || (snp.cbCurrentAction & (int)enOperateResult.OperateResult_WuCang) != 0)
                 {
                     mActionMask = snp.cbCurrentAction;
                     CangOperate(snp.cbCurrentAction, 0);
                     mActionMask = 0;
                     
                 }
             }
             else
             {
                 if ((snp.cbCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_SiCang) != 0 || (snp.cbCurrentAction & (int)CmdHuapai.enOperateResult.OperateResult_WuCang) != 0)
                 {
                     SetPlayerTimer(snp.wCurrentUser, mTimeout);
                 }
             }
         }
         // The operating player's countdown stops once the turn has passed to someone else.
         if(snp.wCurrentUser != snp.wOperateUser && snp.wOperateUser != Constants.INVALID_CHAIR)
         {
             UnsetPlayerTimer(snp.wOperateUser);
         }
    }
    #endregion

    #endregion

    #region UI方法
    /// <summary>
    /// 显示操作效果
    /// </summary>
    void UIShowOperateEffect(int chair, int opCode)
    {
        // Server chair to display seat; a head without an OperateEffect child shows nothing.
        chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chair);

        GameObject playerGroupObj = GameObject.Find("PlayerGroup");
        GameObject playerObj = playerGroupObj.transform.FindChild("Player" + chair).gameObject;
        Transform t = playerObj.transform.FindChild("OperateEffect");
        if (t != null)
        {
            t.GetComponent<OperateEffect>().SetIcon(opCode);
        }
    }
    /// <summary>
    /// 重置藏数显示
    /// </summary>
    void UIShowResetCangNum()
    {
        // Resets the cang labels of all three display seats to 0.
        for (int i = 1; i <= mPlayerNumber; i++)
        {
            GameObject playerGroupObj = GameObject.Find("PlayerGroup");
            GameObject player = playerGroupObj.transform.FindChild("Player" + i).gameObject;
            player.transform.FindChild("Head").transform.FindChild("CangNum").GetComponent<CangNum>().SetLable(0);
        }
    }
    /// <summary>
    /// 显示托管面板
    /// </summary>
    void UIShowTuoGuanPanel()
    {
        // The automatic switch fires once the timeout count reaches 2 while TuoGuan is off.
        if (!mTuoGuan && mTimeoutCount >= 2)
        {
            mTuoGuan = true;
            mUITuoGuanPanel.SetActive(true);
        }
    }
    /// <summary>
    /// 隐藏托管面板
    /// </summary>
    void UIHideTuoGuanPane()
    {
        mUITuoGuanPanel.SetActive(false); 
        mTuoGuan = false;
        mTimeoutCount = 0;
    }
    /// <summary>
    /// 设置剩余牌数
    /// </summary>
    void UISetSurplusCardTips(int number)
    {
        // Outside the cang and play states the top tip keeps its own text, such as the ready
        // prompt written at game end.
        if (mGameStatus == (int)GameStatus.GS_CANG || mGameStatus == (int)GameStatus.GS_PLAYING)
        {
            mUILabelTopTips.text = "底牌" + number + "张";
        }
    }
    /// <summary>
    /// 玩家选牌按钮状态切换
    /// </summary>
    /// <param name="card"></param>
    void UIOnSelectCard(GameObject card)
    {
        // Picking the selected card again unselects it and lays its group out at normal spacing.
        // Picking another card unselects the old one and relays its group, then marks the new one
        // and spreads its group at the wider selected spacing. The out-card button shows only
        // while a card is selected.
        if (mSelectedCard == card)
        {
            mSelectedCard = null;
            card.GetComponent<ColliderCard>().UnSelectedEffect();
            UIArrangeCardGroup(card.transform.parent.gameObject, false);
        }
        else
        {
            if (mSelectedCard != null)
            {
                mSelectedCard.GetComponent<ColliderCard>().UnSelectedEffect();
                if (mSelectedCard.transform.parent != null)
                {
                    UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject, false);
                }
            }
            mSelectedCard = card;
            mSelectedCard.GetComponent<ColliderCard>().SelectedEffect();
            UIArrangeCardGroup(mSelectedCard.transform.parent.gameObject, true);
        }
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
    /// 设置庄家
    /// </summary>
    void UIResetBankerUser()
    {
        // Hides the banker marker on server chairs 0..2.
        for (int i = 0; i <= 2; i++)
        {
            UISetBankerUser(i, false);
        }
    }
    void UISetBankerUser(int chair, bool active = true)
    {
        // The marker's sprite depth is forced to 5 each time it is toggled.
        int chairID = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chair);
        GameObject player = GameObject.Find("Player" + chairID);
        GameObject headObj = player.transform.FindChild("Head").gameObject;
        if (headObj != null)
        {
            headObj.transform.FindChild("BankUser").gameObject.SetActive(active);
            headObj.transform.FindChild("BankUser").gameObject.GetComponent<UISprite>().depth = 5;
        }
    }
    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="value"></param>
    void UISendCard(int value)
    {
        // New cards always go into CardGroup8, and the SelectedCard setter makes the new card the
        // selection, unselecting any other.
        GameObject cardGroupObj = GameObject.Find("CardGroup8");
        GameObject card = Resources.Load("Prefabs/UI/Game/ColliderCard") as GameObject;
        card = NGUITools.AddChild(cardGroupObj, card);
        card.GetComponent<ColliderCard>().Value = value;
        mPlayerHandCards.Add(card);
        UIArrangeCardGroup(cardGroupObj);

        SelectedCard = card;
    }
    /// <summary>
    /// 玩家坐下
    /// </summary> 
    void UIPlayerSit(int chairID)
    {
        // The whole seat update runs in a try block; an exception is only logged, so the head may
        // be left partly filled.
        try
        {
            int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chairID);
            GameObject playerGameObject = GameObject.Find("Player" + chair);
            GameObject headObj = playerGameObject.transform.FindChild("Head").gameObject;
            headObj.SetActive(true);
            Debug.Log("椅子号：" + chairID);

            // Other players' heads get their ready mark cleared and a plain countdown; my own seat
            // gets a countdown that ends in TimeoutExitGame.
            if (chairID != DataManager.Instance.GameData.meChairID)
            {
                headObj.transform.FindChild("Ready").gameObject.SetActive(false);
                SetPlayerTimer(chairID, mTimeout);
            }
            else
            {
                SetPlayerTimer(chairID, mTimeout, TimeoutExitGame);
            }

            // Seat data comes from GameData; a chair with no entry makes the dictionary indexer
            // throw, which lands in the catch.
            GamePlayer gamePlayer = DataManager.Instance.GameData.playersByChairID[chairID];
            GamePlayer roomPlayer = DataManager.Instance.RoomData.GetPlayer(gamePlayer.dwUserID);

            string nickName = Utility.GetPlatfromEncodingString(gamePlayer.szName);
            if (gamePlayer.cbMemberOrder != 0)
            {
                headObj.transform.FindChild("VIP").gameObject.SetActive(true);
            }
            headObj.transform.FindChild("Name").GetComponent<UILabel>().text = nickName;

            Transform headImgOBj = headObj.transform.FindChild("HeadImg");
            headImgOBj.GetComponent<getPlayerByChair>().ChairID = chairID;
            headImgOBj.GetComponent<getPlayerByChair>().PlayLocationIndex = chair;
            if (headImgOBj != null)
            {
                Transform t = headImgOBj.FindChild("Img");
                if (t != null)
                {
                    // Faces 0 to 6 are built-in textures named by a gender prefix plus the face
                    // number, e.g. cbGender 1 and wFaceID 3 load Sprites/Texture/WT03. Larger face
                    // ids are downloaded, and EventDownLoadFinish then calls WaitLoad to place the
                    // image.
                    string headID = gamePlayer.cbGender == 1 ? "WT0" : "MT0";
                    int value = gamePlayer.wFaceID > 6 ? 1 : gamePlayer.wFaceID;
                    headID += value;
                    if (gamePlayer.wFaceID <= 6)
                    {
                        t.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + headID) as Texture;
                    }
                    else
                    {
                        DownLoadManager.Instance.StartDownLoadFace(gamePlayer.dwUserID, gamePlayer.wFaceID);
                    }
                }
            }

            // Money comes from the room's copy of the player, not the GameData copy.
            headObj.transform.FindChild("Money").GetComponent<UILabel>().text = Utility.GetThousandSuffixNumber(roomPlayer.lScore);
        }
        catch (System.Exception e)
        {
            Log.Debug(e.Message);
        }
    }
    /// <summary>
    /// 玩家起立
    /// </summary>
    void UIPlayerFree(int chairID)
    {
        // Clears the name, banker and VIP marks, hides the head and its ready mark, and stops that
        // seat's countdown.
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chairID);
        GameObject playerGameObject = GameObject.Find("Player" + chair).gameObject;
        GameObject headObj = playerGameObject.transform.FindChild("Head").gameObject;
        headObj.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
        headObj.transform.FindChild("BankUser").gameObject.SetActive(false);
        headObj.transform.FindChild("VIP").gameObject.SetActive(false);
        headObj.SetActive(false);
        headObj.transform.FindChild("Ready").gameObject.SetActive(false);
        UnsetPlayerTimer(chairID);
    }
    /// <summary>
    /// 玩家已经准备
    /// </summary>
    void UIPlayerReady(int chairID)
    {
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chairID);
        GameObject playerGameObject = GameObject.Find("Player" + chair).gameObject;
        GameObject headObj = playerGameObject.transform.FindChild("Head").gameObject;
        headObj.transform.FindChild("Ready").gameObject.SetActive(true);

        // Another player's ready stops their countdown; my own hides the ready button and clears
        // the top tip.
        if (chairID != DataManager.Instance.GameData.meChairID)
        {
            UnsetPlayerTimer(chairID);
        }
        else
        {
            mUIBtnReady.SetActive(false);
            mUILabelTopTips.text = string.Empty;
        }
    }
    /// <summary>
    /// 玩家正在游戏
    /// </summary>
    void UIPlayerPlay(int chairID)
    {
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chairID);
        GameObject playerGameObject = GameObject.Find("Player" + chair);
        GameObject headObj = playerGameObject.transform.FindChild("Head").gameObject;
        headObj.transform.FindChild("Ready").gameObject.SetActive(false);

        // The banker's countdown is left running.
        if (chairID != BankerUser)
        {
            UnsetPlayerTimer(chairID);
        }

        if (chairID == DataManager.Instance.GameData.meChairID)
        {
            mUIBtnReady.SetActive(false);
        }

        mUIBtnChangeTableOnTable.SetActive(false);
    }
    /// <summary>
    /// 玩家掉线
    /// </summary>
    void UIPlayerOffline(int chairID)
    {
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chairID);
        GameObject playerGroupObj = GameObject.Find("PlayerGroup");
        GameObject player = playerGroupObj.transform.FindChild("Player" + chair).gameObject;
    }
    /// <summary>
    /// 藏组和操作组的重排，重点分析藏组的清除问题
    /// </summary>
    void UIArrangeCangCards(int opCard)
    {
        // Finds the first child group under CardGroup that holds a card of the given index, moves
        // every hand card of that index into it and lays that group out. Nothing moves when no
        // group holds the index.
        int index = mGameLogic.SwitchToCardIndex(opCard);
        GameObject cardGroupParent = GameObject.Find("CardGroup");
        Dictionary<GameObject, int> cardGroupList = new Dictionary<GameObject, int>();
        GameObject targetObj = null;
        if (cardGroupParent != null)
        {              
            
            for (int i = 0; i < cardGroupParent.transform.childCount; i++)
            {
                Debug.Log("---------------------CardGroups:" + cardGroupParent.transform.GetChild(i).gameObject.name);
                GameObject cardGroup = cardGroupParent.transform.GetChild(i).gameObject;
                if (cardGroup == null)
                {
                    continue;
                }
                for (int j = 0; j < cardGroup.transform.childCount; j++)
                {
                    GameObject cardItem = cardGroup.transform.GetChild(j).gameObject;
                    if (cardItem == null)
                    {
                        continue;
                    }
                    if(cardItem.GetComponent<ColliderCard>().Index == index)
                    {
                        targetObj = cardGroup;
                        break;
                    }                    
                }
                if (targetObj != null)
                {
                    break;
                }
            }
            if (targetObj != null)
            {
                foreach (GameObject card in mPlayerHandCards)
                {
                    if (card.GetComponent<ColliderCard>().Index == index)
                    {
                        card.transform.parent = targetObj.transform;
                        NGUITools.MarkParentAsChanged(card);
                    }
                }
                UIArrangeCardGroup(targetObj);
            }
        }
    }
    /// <summary>
    /// 将所有的牌整理到每组里面
    /// </summary>
    private void UIArrangeAllCardGroup()
    {
        //整理牌组，只要牌在牌堆，就不会空的
        GameObject[] cardGroupList = GameObject.FindGameObjectsWithTag("GameCardGroup");
        // Lays out every object tagged GameCardGroup.
        if (cardGroupList != null && cardGroupList.Length > 0)
        {
            foreach (GameObject cardGroup in cardGroupList)
            {
                UIArrangeCardGroup(cardGroup);
            }
        }
    }
    /// <summary>
    /// 整理单个组的牌
    /// </summary>
    private void UIArrangeCardGroup(GameObject cardGroup, bool selectedCard = false)
    {
        // Spacing is 60 when the group holds the selected card, otherwise 40 for up to 5 cards, 30
        // for 6 to 8 and 20 above 8. Cards are sorted by GameLogicHuapai.SortCards and stacked
        // upward from y = -120 with depth falling from childCount + 10. Example: three unselected
        // cards sit at -120, -80 and -40 with depths 13, 12 and 11. An empty group is left alone.
        if (cardGroup.transform.childCount > 0)
        {
            float distance;
            if (selectedCard)
            {
                distance = 60;
            }
            else
            {
                distance = 40;
                if(cardGroup.transform.childCount > 5 && cardGroup.transform.childCount <= 8)
                {
                    distance = 30;
                }else if(cardGroup.transform.childCount > 8)
                {
                    distance = 20;
                }
            }           
            //从下面开始
            float y = -120;
            int depth = cardGroup.transform.childCount + 10;
            
            System.Collections.ArrayList handCardGameObject = new System.Collections.ArrayList();
            for (int i = 0; i < cardGroup.transform.childCount; i++)
            {
                handCardGameObject.Add(cardGroup.transform.GetChild(i).gameObject);
            }
            GameLogicHuapai.SortCards(handCardGameObject);
            foreach (GameObject cardGo in handCardGameObject)
            {
                Transform point = cardGo.transform;
                point.localPosition = new Vector3(0, y, 1);
                // Posorign records the laid-out position on the card's ColliderCard.
                point.GetComponent<ColliderCard>().Posorign = point.localPosition;
                point.GetComponent<ColliderCard>().Depth = depth;
                //一张牌之后的牌的y相应的增加distance
                y += distance;
                depth--;
            }
        }
    }

    /// <summary>
    /// 玩家出牌
    /// </summary>
    /// <param name="card"></param>
    /// <param name="outCardChair">出牌者椅子号</param>
    void UIMyselfOutCard(GameObject card, int outCardChair)
    {
        int outCardValue = card.GetComponent<ColliderCard>().Value;
        // The parent is read before the card is destroyed so the group can be laid out again
        // without it.
        GameObject cardGroup = card.transform.parent.gameObject;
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
    /// Opens the operate panel 120 units above the UI root's center and gives it the resume user,
    /// mask, card and my hua counts.
    /// </summary>
    private void UIShowOperatePanel(int resumeUser, int actionMask, int actionCard)
    {
        GameObject prefab = Resources.Load("Prefabs/UI/Game/OperatePanel") as GameObject;
        prefab = NGUITools.AddChild(mUIRoot, prefab);
        prefab.transform.localPosition = new Vector3(0, 120, 0);
        prefab.GetComponent<OperatePanelManager>().Init(resumeUser, actionMask, actionCard, mPlayerHandHuaCards);
        // Under TuoGuan the panel just created is answered at once with a pass, which also hides
        // it.
        if(mTuoGuan)
        {
            TimeoutOperate();
        }
        else
        {
            SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    private void UIHideOperatePanel()
    {
        GameObject opObject = GameObject.Find("OperatePanel(Clone)");
        if (opObject != null)
        {
            NGUITools.Destroy(opObject);
        }
        opObject = GameObject.Find("HuOperatePanel(Clone)");
        if (opObject != null)
        {
            NGUITools.Destroy(opObject);
        }
        Resources.UnloadUnusedAssets();
    }

    private void UIShowHuPanel(CmdHuapai.CMD_HuCardItem huCardItem, int huCard)
    {
        GameObject prefab = Resources.Load("Prefabs/UI/Game/HuOperatePanel") as GameObject;
        prefab = NGUITools.AddChild(mUIRoot, prefab);
        prefab.transform.localPosition = new Vector3(0, 120, 0);
        // The hu panel is told the current status as well as the hu data.
        prefab.GetComponent<HuOperatePanelManager>().mGameStatus = mGameStatus;
        prefab.GetComponent<HuOperatePanelManager>().SetHuData(huCardItem, huCard, mPlayerHandHuaCards, null);
        // Under TuoGuan the win is accepted immediately through CmdOperate.
        if (mTuoGuan)
        {
            CmdOperate((int)enOperateResult.OperateResult_ChiHu);
        }          
        else
        {
            SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutOperate);
        }
    }

    private void UIHideHuPanel()
    {
        GameObject HuOperatePanel = GameObject.Find("HuOperatePanel(Clone)");
        if (HuOperatePanel != null)
        {
            NGUITools.Destroy(HuOperatePanel);
            Resources.UnloadUnusedAssets();
        }
    }
    private void UIShowCangPanel(int userAction, int actionCard, Dictionary<int, int> siCangResult, Dictionary<int, int> wuCangResult)
    {
        GameObject prefab = Resources.Load("Prefabs/UI/Game/CangPanel") as GameObject;

        prefab = NGUITools.AddChild(mUIRoot, prefab);
        prefab.transform.localPosition = new Vector3(0, 120, 0);

        //由于藏牌前后，杠起来的方法不一样，所以计算方法需要区分开来
        int cardsType = mGameStatus == (int)GameStatus.GS_CANG ? 2 : 1;
        prefab.GetComponent<CangPanelManager>().SetCangData(siCangResult, wuCangResult, mPlayerHandHuaCards, cardsType);
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, DataManager.Instance.GameData.meChairID);
        // The phase also picks the countdown's answer: TimeoutCang on the 400/2 pair in the cang
        // phase, TimeoutOperate on the 400/3 pair in play; in any other status no countdown
        // starts.
        if (mGameStatus == (int)GameStatus.GS_CANG)
        {
            if (mTuoGuan)
            {
                TimeoutCang();
            }
            else
            {
                SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutCang);
            }
        }
        else if (mGameStatus == (int)GameStatus.GS_PLAYING)
        {
            if (mTuoGuan)
            {
                TimeoutOperate();
            }
            else
            {
                SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutOperate);
            }
        }
    }

    private void UIHideCangPanel()
    {
        GameObject cangPanel = GameObject.Find("CangPanel(Clone)");
        if (cangPanel != null)
        {
            NGUITools.Destroy(cangPanel);
            Resources.UnloadUnusedAssets();
        }
    }
    private void UIShowSettlementPanel(CmdHuapai.CMD_S_GameEnd ge)
    {
        // My own countdown to TimeoutExitGame starts when the settlement appears.
        SetPlayerTimer(DataManager.Instance.GameData.meChairID, mTimeout, TimeoutExitGame);
        GameObject prefab = Resources.Load("Prefabs/UI/Game/SettlementPanel") as GameObject;

        prefab = NGUITools.AddChild(mUIRoot, prefab);

        byte[] cards = new byte[36];
        Memory.CopyMemory(ge.cbCardData, ge.wWinner * 36, cards, 0, 36);
        Dictionary<int, int> huaCard = mGameLogic.GetHuaCard(cards);

        prefab.GetComponent<SettlementPanelManager>().SetGameEndData(ge, mPlayerHandHuaCards, mPlayers);
    }

    private void UIHideSettlementPanel()
    {
        GameObject cangPanel = GameObject.Find("SettlementPanel(Clone)");
        if (cangPanel != null)
        {
            NGUITools.Destroy(cangPanel);
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// 设置低分
    /// </summary>
    /// <param name="score"></param>
    void UISetCellScore(int score)
    {
        // Shows the cell score followed by a fixed suffix.
        mUILabelCellScore.GetComponent<UILabel>().text = score + "倍率";
    }
    /// <summary>
    /// 设置游戏开始状态
    /// </summary>
    void UISetGameStart()
    {
        mUIBtnReady.SetActive(false);
    }
    /// <summary>
    /// 设置游戏结束状态
    /// </summary>
    void UISetGameEnd()
    {

    }
    /// <summary>
    /// Draws a meld for a server chair on that seat's WareaCardPanel.
    /// </summary>
    void UISetWarea(int chair, int kind, int centerCard, int huaCard)
    {
        int chairID = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chair);
        GameObject playerGroupObj = GameObject.Find("PlayerGroup");
        GameObject playerObj = playerGroupObj.transform.FindChild("Player" + chairID).gameObject;
        GameObject wacpObj = playerObj.transform.FindChild("WareaCardPanel").gameObject;

        int cardIndex = GameLogicHuapai.SwitchToCardIndex(centerCard);
        bool combine = false;
        WareaCardGroupManager wcgm = null;
        if (wacpObj.transform.childCount > 0)
        {
            for (int i = 0; i < wacpObj.transform.childCount; i++)
            {
                wcgm = wacpObj.transform.GetChild(i).GetComponent<WareaCardGroupManager>();
                // A new WuCang on an index where that seat already has a ChengGang group updates
                // that group with ResetWarea; anything else adds a new group at 0.4 scale, and my
                // own new groups are registered in mWareaIndex under the center card's index. The
                // grid is repositioned either way.
                if (GameLogicHuapai.SwitchToCardIndex(wcgm.value) == cardIndex && (wcgm.wareaType & ((int)enOperateResult.OperateResult_ChengGang)) != 0 && (kind & ((int)enOperateResult.OperateResult_WuCang)) != 0)
                {
                    combine = true;
                    break;
                }
            }
        }
        if (combine)
        {
            if (wcgm != null)
            {
                wcgm.ResetWarea(kind, centerCard, huaCard);
            }
        }
        else
        {
            GameObject prefab = Resources.Load("Prefabs/UI/Game/WareaCardGroup") as GameObject;
            prefab = NGUITools.AddChild(wacpObj, prefab);
            prefab.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            prefab.GetComponent<WareaCardGroupManager>().AddWarea(kind, centerCard, huaCard);
            if (chair == DataManager.Instance.GameData.meChairID)
            {
                mWareaIndex.Add(cardIndex, prefab.GetComponent<WareaCardGroupManager>());
            }
        }
        wacpObj.GetComponent<UIGrid>().repositionNow = true;
        wacpObj.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 加载下载好的头像
    /// </summary>
    void WaitLoad(uint userid, string path)
    {
        // The downloaded face is loaded onto the Img child of the owner's display seat by a
        // DownLoadManager coroutine started on this component.
        GamePlayer player = DataManager.Instance.GameData.playersByUserID[userid];
        int chairID = player.wChairID;
        int playerLocationIndex = mGameLogic.GetPlayerChair(gameData.meChairID, chairID);
        GameObject playerGameObject = GameObject.Find("Player" + playerLocationIndex);
        Debug.Log("playerLocationIndex = " + playerLocationIndex);
        GameObject headObj = playerGameObject.transform.FindChild("Head").gameObject;
        Transform headImgTransform = headObj.transform.FindChild("HeadImg");
        Transform imgTransform = headImgTransform.FindChild("Img");
        StartCoroutine(DownLoadManager.Instance.WaitLoad(path, imgTransform.gameObject));
    }
    /// <summary>
    /// 停止玩家计时
    /// </summary>
    void UnsetPlayerTimer(int chair)
    {
        // The server chair is mapped to its display seat, and seat minus one picks the timer.
        int chairID = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
        mUITimers[chairID - 1].GetComponent<Timer>().EndInvoke();
    }
    /// <summary>
    /// 设置玩家计时
    /// </summary>
    void SetPlayerTimer(int chair, int time, Timer.TimerEndEventHandler func = null)
    {
        // Starts the seat's Timer with the given length and callback, plus 5 and TipSound as
        // further arguments; a null callback gives a countdown that answers nothing. Any
        // exception, such as a seat mapping outside mUITimers, is only logged.
        try
        {
            int chairID = mGameLogic.GetPlayerChair(gameData.meChairID, chair);
            mUITimers[chairID - 1].GetComponent<Timer>().TimerRun(time, func, 5, "TipSound", true);
        }
        catch (System.Exception e)
        {
            Log.Debug("*************SetPlayerTimer: chair=" + chair + "**********************");
            Log.Debug(e.Message);
        }
    }

    private void getGiftCallBackEvent(CMD_GF_GiftNotify giftNotify)
    {
        tagPropBoxCell[] tBox = DataManager.Instance.UserData.UserPropBox.prop;

        GameObject itemGo = null;
        // On success my own sent gift lowers the matching Global counter. The PropItem then starts
        // at the sender's head image, with Global.TargetPosition set to the receiver's head image
        // before the item is created. A failure only shows an alert.
        if (giftNotify.bSuccess == 1)//成功
        {
            if (giftNotify.dwSendUserID == DataManager.Instance.UserData.userID)
            {
                switch (giftNotify.wGiftID)
                {
                    case (int)CmdUtility.CMD_TYPE.MID_GENOUS_ROSE:
                        Global.RoseCount--;
                        break;
                    case (int)CmdUtility.CMD_TYPE.MID_GENOUS_THUMB:
                        Global.ThumbCount--;
                        break;
                    case (int)CmdUtility.CMD_TYPE.MID_GENOUS_SHOOSE:
                        Global.ShooseCount--;
                        break;
                    case (int)CmdUtility.CMD_TYPE.MID_GENOUS_BOMB:
                        Global.BombCount--;
                        break;
                    default:
                        break;
                }
            }

            itemGo = Resources.Load("Prefabs/UI/CommonProp/PropItem") as GameObject;
            GamePlayer sendGiftPlayer =  gameData.playersByUserID[giftNotify.dwSendUserID];
            GamePlayer reviceGiftPlayer = gameData.playersByUserID[giftNotify.dwRcvUserID];
            int sendGiftPlayerChairID = mGameLogic.GetPlayerChair(gameData.meChairID, sendGiftPlayer.wChairID);
            int rcvGiftPlayerChairID = mGameLogic.GetPlayerChair(gameData.meChairID, reviceGiftPlayer.wChairID);

            GameObject playerGameSendObj = GameObject.Find("Player" + sendGiftPlayerChairID);
            GameObject playerGameRcvObj = GameObject.Find("Player" + rcvGiftPlayerChairID);
            Transform headTransSend = playerGameSendObj.transform.FindChild("Head");
            Transform headTransRcv = playerGameRcvObj.transform.FindChild("Head");
            Transform headSendImgTransform = headTransSend.FindChild("HeadImg");
            Transform headRcvImgTransform = headTransRcv.FindChild("HeadImg");
            Global.TargetPosition = headRcvImgTransform.transform.position;
            
            itemGo = NGUITools.AddChild(playerGameSendObj, itemGo);

            itemGo.transform.position = headSendImgTransform.position;

            itemGo.GetComponent<PropItem>().setInfo(giftNotify.wGiftID);
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "对不起道具赠送失败！", true, "确定", null);
        }
    }

    private void BuglePropertyCallBack(CMD_GF_BugleProperty bugle)
    {
        tagPropBoxCell[] tBox = DataManager.Instance.UserData.UserPropBox.prop;

        // The speaker count drops only when the sender's name matches my username.
        if (Utility.GetPlatfromEncodingString(bugle.szUserName) == DataManager.Instance.UserData.username)
        {
            Global.LaBaCount--;
        }
        string systxt = Utility.GetPlatfromEncodingString(bugle.szContext);
        Debug.Log("喇叭内容：" + systxt);

        UIManage.Instance.ShowSysMsg(systxt);
    }
    /// <summary>
    /// 出牌动画
    /// </summary>
    /// <param name="outCardChair">出牌者椅子号</param>
    private void AnimOutCard(int outCardChair, int value)
    {
        // Anything already under the out-card location is pushed into the discard area and
        // destroyed; then a new Card named CurrentOutCard starts at the discarding seat and moves
        // to the location over 0.5 s after a 0.1 s delay, with AnimOutCardComplete as its
        // completion callback.
        int chair = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, outCardChair);
        Vector3 begin = mUIPlayerGroup.transform.FindChild("Player" + chair).localPosition;
        Vector3 end = mUIOutCardLocation.transform.localPosition;
        if (mUIOutCardLocation.transform.childCount > 0)
        {
            for (int i = 0; i < mUIOutCardLocation.transform.childCount; i++)
            {
                GameObject outCard = mUIOutCardLocation.transform.GetChild(i).gameObject;
                mUIOutCardsArea.GetComponent<OutCardsAreaManager>().AddCard(outCard.GetComponent<Card>().Value);
                NGUITools.Destroy(outCard);
            }
            Resources.UnloadUnusedAssets();
        }

        GameObject prefab = Resources.Load("Prefabs/UI/Game/Card") as GameObject;

        prefab = NGUITools.AddChild(mUIRoot, prefab);

        prefab.name = "CurrentOutCard";

        prefab.transform.localPosition = begin;

        prefab.GetComponent<Card>().Value = value;
        prefab.GetComponent<Card>().CardAniType = Card.AniType.OutCard;

        Hashtable ht = new Hashtable();
        ht.Add("time", 0.5f);
        ht.Add("islocal", true);
        ht.Add("position", end);
        ht.Add("delay", 0.1f);
        ht.Add("EaseType", iTween.EaseType.linear);
        ht.Add("oncomplete", "AnimOutCardComplete");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", prefab);

        iTween.MoveTo(prefab, ht);
    }
    private void AnimOutCardComplete(GameObject card)
    {
        if (card != null)
        {
            // Parenting the finished card under the out-card location is what lets the next
            // AnimOutCard push it into the discard area and a meld result destroy it.
            card.transform.parent = mUIOutCardLocation.transform;
            NGUITools.MarkParentAsChanged(card);
        }
    }
    #endregion

    #region 自定义方法
    /// <summary>
    /// 请求完换桌，游戏信息等需要清除掉，免得换桌之后更新出错
    /// </summary>
    private void GameReset()
    {
        // CardCount restarts at mGameLogic.GetCardCount(); the start handlers subtract the dealt
        // cards from this value.
        CardCount = mGameLogic.GetCardCount();
        mGameStart = false;
        mSelectedCard = null;
        mIsGameOver = false;
        mActionCard = 0;
        mActionMask = 0;
        mTuoGuan = false;
        mTimeoutCount = 0;
        mMyselfOutCardCOunt = 0;

        //设置庄家
        BankerUser = Constants.INVALID_CHAIR;
        UIResetBankerUser();
        UIShowResetCangNum();
        //删除上一局的手牌
        if (mPlayerHandCards != null && mPlayerHandCards.Count > 0)
        {
            // Only the list is cleared here; the card objects themselves are destroyed by the
            // CardGroup sweep below.
            mPlayerHandCards.Clear();
        }
        if (mPlayerHandHuaCards != null && mPlayerHandHuaCards.Count > 0)
        {
            mPlayerHandHuaCards.Clear();
        }
        mWuCangIndex.Clear();
        mSiCangIndex.Clear();
        mWareaIndex.Clear();
        // The ready button is shown again and the wait tip hidden for the free state.
        mUIBtnReady.SetActive(true);
        mUIWaitTips.SetActive(false);

        //删除其余每组的手牌
        GameObject[] cardGroupList = GameObject.FindGameObjectsWithTag("GameCardGroup");
        // Each while loop here ends because NGUITools.Destroy detaches the child from its parent
        // before destroying it.
        foreach (GameObject cardGroup in cardGroupList)
        {
            while (cardGroup.transform.childCount > 0)
            {
                NGUITools.Destroy(cardGroup.transform.GetChild(0).gameObject);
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
        // Leftover cang, operate, hu and settlement panels are found by their clone names and
        // destroyed.
        GameObject cangObject = GameObject.Find("CangPanel(Clone)");
        if (cangObject != null)
        {
            NGUITools.Destroy(cangObject);
        }
        GameObject opObject = GameObject.Find("OperatePanel(Clone)");
        if (opObject != null)
        {
            NGUITools.Destroy(opObject);
        }
        GameObject huOpObject = GameObject.Find("HuOperatePanel(Clone)");
        if (huOpObject != null)
        {
            NGUITools.Destroy(huOpObject);
        }
        GameObject sObject = GameObject.Find("SettlementPanel(Clone)");
        if (sObject != null)
        {
            NGUITools.Destroy(sObject);
        }
        // The meld panels of all three display seats are emptied, matching the mWareaIndex clear
        // above.
        for (int i = 1; i <= mPlayerNumber; i++)
        {
            GameObject p = GameObject.Find("Player" + i);
            if (p != null)
            {
                Transform cardPanelTrans = p.transform.FindChild("WareaCardPanel");
                if (cardPanelTrans != null)
                {
                    while (cardPanelTrans.childCount > 0)
                    {
                        NGUITools.Destroy(cardPanelTrans.GetChild(0).gameObject);
                    }
                }
            }
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 游戏当前状态UI初始化
    /// </summary>
    private void InitUI()
    {
        // Only the free state changes any UI: the ready button shows and the more-menu closes.
        switch (mGameStatus)
        {
            case (int)GameStatus.GS_FREE:
                {
                    mUIBtnReady.SetActive(true);
                    mUIBtnMoreGroup.SetActive(false);
                }
                break;
            case (int)GameStatus.GS_CANG:
                {
                    
                }
                break;
            case (int)GameStatus.GS_PLAYING:
                {
                    
                }
                break;
        }
    }  
    /// <summary>
    /// 进入游戏
    /// </summary>
    private void EnterGame()
    {
        // Order matters: GameReset clears the previous board, InitUI and InitPlayer redraw the
        // buttons and seats, and only in GS_FREE is the sit-success info sent to the server.
        if (!Global.isTailor && Global.serverType != ServerType.private_game && Global.serverType != ServerType.private_game_foe)
        {
            mUIBtnChangeTableOnTable.SetActive(true);
        }
        GameReset();
        
        //初始化UI
        InitUI();
        InitPlayer();

        if (mGameStatus == (int)GameStatus.GS_FREE)
        {
            CmdSitSuccess();
        }
    }
    /// <summary>
    /// 玩家UI初始化
    /// </summary>
    private void InitPlayer()
    {
        // Every seat is cleared and every timer stopped first, then each seated player is drawn
        // again with their ready or playing mark.
        for (int i = 0; i < mPlayerNumber; i++)
        {
            UIPlayerFree(i);
        }
        NGUITools.Broadcast("EndInvoke");
        if (DataManager.Instance.GameData.playersByChairID != null)
        {
            List<int> keyList = new List<int>(DataManager.Instance.GameData.playersByChairID.Keys);
            foreach (int k in keyList)
            {
                UIPlayerSit(k);
                if (DataManager.Instance.GameData.playersByChairID[k].cbUserStatus == (byte)UserStatus.US_READY)
                {
                    UIPlayerReady(k);
                }
                else if (DataManager.Instance.GameData.playersByChairID[k].cbUserStatus == (byte)UserStatus.US_PLAYING)
                {
                    UIPlayerPlay(k);
                }
            }
        }
    }
    /// <summary>
    /// 绑定UI事件
    /// </summary>
    private void BindUIEvent()
    {
        // Each button is wired only if assigned in the scene.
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
        // Every dispatcher handler added here has a matching remove in OnDestroy, so a new handler
        // needs both. EventOnUserStatus receives both user and room status events.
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
        EventGameDispatcher.addGameChangeTableEventHandler(EventOnGameChangeTable);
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
        EventDispatcher.addGameBankRuptcyEventHandler(EventOnBankRuptcy);
        EventGameDispatcher.addGameCangInfoEventHandler(EventOnGameCangInfo);

        EventDispatcher.addSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.addBuglePropertyEventHandler(BuglePropertyCallBack);
    }

    void Awake()
    {
        // Only the first instance becomes the singleton.
        if (_instance == null)
        {
            _instance = this;
        }
        if (DataManager.Instance != null && DataManager.Instance.GameData != null)
        {
            gameData = DataManager.Instance.GameData;
        }

        // Picks the game logic by game type; the two MELRATOR types also log a TalkingDataGA
        // event.
        if(Global.currentGameType != GameType.UNKNOWN)
        {
            switch (Global.currentGameType)
            {
                case GameType.MELRATOR3A:
                    mGameLogic = GameLogic3A.Instance;
                    TalkingDataGA.OnEvent("Play3A", null);
                    break;
                case GameType.MELRATOR5A:
                    mGameLogic = GameLogic5A.Instance;
                    TalkingDataGA.OnEvent("Play5A", null);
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
        // Handlers are bound before the table is entered and drawn.
        BindUIEvent();
        EnterGame();
        mUILableGameChineseName.text = mGameLogic.GetChinesName();
        GamePlayer player = gameData.playersByChairID[gameData.meChairID];
        RoomData roomData = DataManager.Instance.RoomData;
        player = roomData.GetPlayer(player.dwUserID);
        if (player.cbUserStatus != (byte)UserStatus.US_READY && player.cbUserStatus != (byte)UserStatus.US_PLAYING)
        {
            SetPlayerTimer(gameData.meChairID, mTimeout, TimeoutExitGame);
        }

        // Outside private rooms, ready is sent automatically when at least two seated players in
        // GameData are already ready; my own seat is counted too. Example: three players of whom
        // two are ready gives 2, so CmdReady runs.
        if (RoomManager.Instance.serverType != ServerType.private_game && RoomManager.Instance.serverType != ServerType.private_game_foe)
        {
            List<int> keyList = new List<int>(gameData.playersByChairID.Keys);
            int readyNumber = 0;
            foreach (int k in keyList)
            {
                Debug.Log("k--------------" + k);
                if (gameData.playersByChairID[k].cbUserStatus == (byte)UserStatus.US_READY)
                {
                    readyNumber++;
                }
            }
            if (readyNumber >= 2)
            {
                CmdReady();
            }
        }
    }

    void Update()
    {
        
    }

    void OnGUI()
    {

    }

    //销毁
    void OnDestroy()
    {
        // GameData players are cleared in every case; room players are kept when changing table.
        if (DataManager.Instance != null && DataManager.Instance.GameData != null)
        {
            DataManager.Instance.GameData.ClearPlayer();
        }
        if (DataManager.Instance != null && DataManager.Instance.RoomData != null && !Global.isChangeTable)
        {
            DataManager.Instance.RoomData.ClearPlayer();
        }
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
        EventDispatcher.removeGameBankRuptcyEventHandler(EventOnBankRuptcy);
        EventGameDispatcher.removeGameCangInfoEventHandler(EventOnGameCangInfo);

        EventDispatcher.removeSendGiftNotifyEventHandler(getGiftCallBackEvent);
        EventDispatcher.removeBuglePropertyEventHandler(BuglePropertyCallBack);

        // The socket stays open for a table change or a move to the free room, whose next scene
        // keeps using it.
        if (SocketManage.Instance != null && !Global.isChangeTable && !Global.isGotoFreeRoom)
        {
            SocketManage.Instance.CloseSoket();
        }
    }
    /// <summary>
    /// 请求藏牌信息
    /// </summary>
    private void CmdCangInfo()
    {
        // Answered by EventOnGameCangInfo.
        SocketManage.Instance.SendCmd(400, 10, true);
    }
    /// <summary>
    /// 起立
    /// </summary>
    private void CmdStandup()
    {
        SocketManage.Instance.SendCmd(202, 103, true);
    }
    /// <summary>
    /// 离开游戏
    /// </summary>
    private void CmdLeaveGame()
    {
        SocketManage.Instance.SendCmd(202, 104, true);
    }
    private void CmdLeaveRoom()
    {
    }
    /// <summary>
    /// 准备
    /// </summary>
    private void CmdReady()
    {
        SocketManage.Instance.SendCmd(401, 2, true);
    }
    /// <summary>
    /// 坐下成功后发送游戏配置
    /// </summary>
    private void CmdSitSuccess()
    {
        // Only in GS_FREE: sends lookon off, the device identifier and the MD5 of the stored
        // password, on the 401/1 pair.
        if (mGameStatus == (int)GameStatus.GS_FREE)
        {
            CMD_GF_Info info = new CMD_GF_Info();
            info.bAllowLookon = System.Convert.ToByte(false);
            info.szComputerID = Device.GetDeviceUniqueIdentifier();
            info.szPass = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();
            SocketManage.Instance.SendData((ushort)401, (ushort)1, info.ToArray(), true);
        }
    }
    /// <summary>
    /// 发送操作命令
    /// </summary>
    private void CmdOperate(int opCode, int opCard = 0)
    {
        // After sending, the hu panel is hidden for a ChiHu code and the operate panel for any
        // other; then the operate-over event fires, and EventOnOperateOver stops my countdown.
        CmdHuapai.CMD_C_OperateCard operateCard = new CmdHuapai.CMD_C_OperateCard();
        operateCard.cbOperateCode = (byte)opCode;
        operateCard.cbOperateCard = (byte)opCard;
        SocketManage.Instance.SendData((ushort)400, (ushort)3, operateCard.ToArray(), true);
        if (opCode == (int)enOperateResult.OperateResult_ChiHu)
        {
            UIHideHuPanel();
        }
        else
        {
            UIHideOperatePanel();
        }
        EventGameDispatcher.EventGameOperateOver(opCode, opCard);
    }
    /// <summary>
    /// 发送出牌命令
    /// </summary>
    private void CmdOutCard(int value)
    {
        try
        {
            Log.Debug("发送出牌命令：" + value);
            CmdHuapai.CMD_C_OutCard outCard = new CmdHuapai.CMD_C_OutCard();
            // Convert.ToByte throws an OverflowException for values outside 0 to 255; the catch
            // swallows it and nothing is sent.
            outCard.cbCardData = System.Convert.ToByte(value);
            SocketManage.Instance.SendData((ushort)400, (ushort)1, outCard.ToArray(), true);
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// 缓存本局玩家昵称
    /// </summary>
    private void SetPlayers()
    {
        // Copies every seated player's decoded name; a chair already cached has its name
        // overwritten.
        List<int> keyList = new List<int>(gameData.playersByChairID.Keys);
        foreach (int k in keyList)
        {
            if (mPlayers.ContainsKey(k))
            {
                mPlayers[k] = Utility.GetPlatfromEncodingString(gameData.playersByChairID[k].szName);
            }
            else
            {
                mPlayers.Add(k, Utility.GetPlatfromEncodingString(gameData.playersByChairID[k].szName));
            }
        }
    }
    /// <summary>
    /// 取消计时
    /// </summary>
    /// <param name="chair"></param>
    private void CancelTimer(int chair)
    {
        // Same mapping as UnsetPlayerTimer, reading meChairID through DataManager.
        int chairID = mGameLogic.GetPlayerChair(DataManager.Instance.GameData.meChairID, chair);
        mUITimers[chairID - 1].GetComponent<Timer>().EndInvoke();
    }
    /// <summary>
    /// 在手牌存储的同时也存储对应的花牌
    /// </summary>
    /// <param name="cardData"></param>
    public void AddPlayerHandHuaCard(int cardData)
    {
        // Only non-zero values whose high nibble is 1 (0x10 to 0x1F) count as hua; e.g. 0x13 adds
        // one to its index, while 0x23 is ignored.
        if (cardData != 0 && (cardData & 0xF0) == 0x10)
        {
            int index = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(index))
            {
                mPlayerHandHuaCards[index]++;
            }
            else
            {
                mPlayerHandHuaCards.Add(index, 1);
            }
        }
    }
    /// <summary>
    /// 出牌之后，对应的花牌需要减少数目
    /// </summary>
    /// <param name="cardData"></param>
    public void RemovePlayerHandHuaCard(int cardData)
    {
        // Same value test as AddPlayerHandHuaCard; the key is removed when its count reaches 0,
        // and an absent key is ignored.
        if (cardData != 0 && (cardData & 0xF0) == 0x10)
        {
            int index = GameLogicHuapai.SwitchToCardIndex(cardData);
            if (mPlayerHandHuaCards.ContainsKey(index))
            {
                mPlayerHandHuaCards[index]--;
                if (mPlayerHandHuaCards[index] <= 0)
                {
                    mPlayerHandHuaCards.Remove(index);
                }
            }
        }
    }

    /// <summary>
    /// 玩家超时退出
    /// </summary>
    void TimeoutExitGame()
    {
        // In GS_FREE it stands up, otherwise it leaves the game; either way the room is marked
        // exited.
        if (mGameStatus == (int)GameStatus.GS_FREE)
        {
            CmdStandup();
        }
        else
        {
            CmdLeaveGame();
        }
        
        Global.isExitRoom = true;
    }

    /// <summary>
    /// 玩家出牌超时
    /// </summary>
    void TimeoutSendCard()
    {
        // Sends the first child of the highest-numbered non-empty group, searching CardGroup8 down
        // to CardGroup1; the inner while runs once. The card is only sent, and the hand changes
        // when EventOnGameOutCard arrives. An empty hand sends nothing.
        bool timeout = false;
        for (int i = mCardGroupNumber; i >= 1; i--)
        {
            GameObject cardGroupObj = GameObject.Find("CardGroup" + i);
            if (cardGroupObj == null)
            {
                continue;
            }
            if (cardGroupObj.transform.childCount > 0)
            {
                int m = 0;
                while (m < cardGroupObj.transform.childCount)
                {
                    GameObject cardObject = cardGroupObj.transform.GetChild(m).gameObject;
                    int value = cardObject.GetComponent<ColliderCard>().Value;
                    CmdOutCard(value);
                    timeout = true;
                    break;
                }
            }
            if (timeout)
            {
                break;
            }
        }
    }
    /// <summary>
    /// 玩家藏牌超时
    /// </summary>
    void TimeoutCang()
    {
        // Sends a NULL concealment on the 400/2 pair and closes the cang panel.
        CmdHuapai.CMD_C_CangCard cangCard = new CmdHuapai.CMD_C_CangCard();
        cangCard.cbOperateCode = (byte)CmdHuapai.enOperateResult.OperateResult_NULL;
        cangCard.cbOperateCard = 0;
        SocketManage.Instance.SendData((ushort)400, (ushort)2, cangCard.ToArray(), true);
        UIHideCangPanel();
    }
    /// <summary>
    /// 玩家操作超时
    /// </summary>
    void TimeoutOperate()
    {
        // Sends a NULL operation on the 400/3 pair and closes the operate and hu panels.
        CmdHuapai.CMD_C_OperateCard operateCard = new CmdHuapai.CMD_C_OperateCard();
        operateCard.cbOperateCode = (byte)CmdHuapai.enOperateResult.OperateResult_NULL;
        operateCard.cbOperateCard = 0;
        SocketManage.Instance.SendData((ushort)400, (ushort)3, operateCard.ToArray(), true);
        UIHideOperatePanel();
    }
    /// <summary>
    /// 删除手牌中的牌
    /// </summary>
    private void RemovePlayerHandCard(int value, int count, int huaCount)
    {
        // Removes up to count cards of the value's index, in list order, then lays out every
        // group. Fewer matching cards remove fewer; the hua counts are not touched here.
        int cardIndex = GameLogicHuapai.SwitchToCardIndex(value);
        int cardNumber = 0;
        List<GameObject> tempCardList = new List<GameObject>();
        foreach (GameObject card in mPlayerHandCards)
        {
            if (card.GetComponent<ColliderCard>().Index == cardIndex)
            {
                tempCardList.Add(card);
                cardNumber++;
            }
            if (cardNumber >= count)
            {
                break;
            }
        }
        foreach (GameObject card in tempCardList)
        {
            mPlayerHandCards.Remove(card);
            NGUITools.Destroy(card);
        }
        Resources.UnloadUnusedAssets();
        UIArrangeAllCardGroup();
    }
    /// <summary>
    /// Works from counts built from my hand list, minus what is already concealed, and shows the
    /// cang panel when anything qualifies.
    /// </summary>
    private void CangOperate(int userAction, int actionCard)
    {
        //先获取到牌组数据
        Dictionary<int, int> cardsIndex = GetCardsInex();

        //无论是否藏牌直接搜索藏牌
        //循环遍历已经藏掉的牌来判断当前牌组是否有了藏牌，遍历到了就删除掉前端的判断，免得重复出现藏牌界面
        foreach (int index in mWuCangIndex)
        {
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }
        Dictionary<int, int> wuCangResult = new Dictionary<int, int>();
        //判断是否藏牌
        AnalyseWuCang(cardsIndex, ref wuCangResult);
        // Recorded SiCang indexes are dropped only here, after the WuCang check. Example: an index
        // concealed as SiCang with four copies is not offered again as SiCang, yet once a fifth
        // copy arrives it is still offered as WuCang.
        foreach (int index in mSiCangIndex)
        {
            if (cardsIndex.ContainsKey(index))
            {
                cardsIndex.Remove(index);
            }
        }
        Dictionary<int, int> siCangResult = new Dictionary<int, int>();
        AnalyseSiCang(cardsIndex, ref siCangResult);

        //有可藏的牌则显示藏牌选择
        if (siCangResult.Count > 0 || wuCangResult.Count > 0)
        {
            UIShowCangPanel(userAction, actionCard, siCangResult, wuCangResult);
        }
        else //否则发送一个取消藏牌的命令，此命令不做任何处理，但是需要告知服务器转到下一个出牌用户
        {
            // With nothing to conceal an answer is still sent: the phase's pass goes out and my
            // countdown stops.
            if (mGameStatus == (int)GameStatus.GS_CANG)
            {
                TimeoutCang();
                UnsetPlayerTimer(DataManager.Instance.GameData.meChairID);
            }
            else if(mGameStatus == (int)GameStatus.GS_PLAYING)
            {
                TimeoutOperate();
                UnsetPlayerTimer(DataManager.Instance.GameData.meChairID);
            }
        }
    }
    private Dictionary<int, int> GetCardsInex()
    {
        // Card index to number of copies in my hand list; an empty hand gives an empty map.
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
    private int AnalyseWuCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int operateResult = 0;
        List<int> keyList = new List<int>(cardsIndex.Keys);
        foreach (int k in keyList)
        {
            // Exactly five copies qualify; four or six do not.
            if (cardsIndex[k] == 5)
            {
                if (result.ContainsKey(k))
                {
                    result[k]++;
                }
                else
                {
                    result.Add(k, 1);
                }
                operateResult = operateResult | (int)CmdHuapai.enOperateResult.OperateResult_WuCang;
            }
        }

        //除过5个一样的牌之外，判断当前是不是有三王之一的组合，有的话显示整个结果
        if (mWareaIndex.Count > 0)
        {
            List<int> wareaKeyList = new List<int>(mWareaIndex.Keys);
            foreach (int k in wareaKeyList)
            {
                if (mWareaIndex[k].wareaType == (int)enOperateResult.OperateResult_ChengGang && cardsIndex.ContainsKey(k) && cardsIndex[k] == 1)
                {
                    if (result.ContainsKey(k))
                    {
                        result[k]++;
                    }
                    else
                    {
                        result.Add(k, 1);
                    }
                }
            }
        }
        return operateResult;
    }

    private int AnalyseSiCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int operateResult = 0;
        List<int> keyList = new List<int>(cardsIndex.Keys);
        foreach (int k in keyList)
        {
            // Four or more copies qualify, so five copies qualify here too unless CangOperate
            // removed the index first.
            if (cardsIndex[k] >= 4)
            {
                if (result.ContainsKey(k))
                {
                    result[k]++;
                }
                else
                {
                    result.Add(k, 1);
                }
                operateResult = operateResult | (int)CmdHuapai.enOperateResult.OperateResult_SiCang;
            }
        }
        return operateResult;
    }
    #region 音效
    private void PlayCardSound(int index, int chair)
    {
        //取得玩家性别
        int gender = 0;
        // Gender 1 uses the Girl folder; 0 and any other value use Boy.
        GamePlayer player = gameData.playersByChairID[chair];
        if (player != null)
        {
            gender = player.cbGender;
        }

        int random = NGUITools.RandomRange(1, 100);
        //男女性别
        string soundFile;
        switch (gender)
        {
            case 0:
                soundFile = "Card/Boy/";
                break;
            case 1:
                soundFile = "Card/Girl/";
                break;
            default:
                soundFile = "Card/Boy/";
                break;
        }
        // The roll comes from NGUITools.RandomRange(1, 100). A roll of 30 or less gives a special
        // file for three index pairs (16/17 eff1, 10/11 eff2, 9/21 eff3). Otherwise 90 and above
        // gives eff5, 80 to 89 gives eff4 for the listed indexes, and anything else plays the file
        // named by the index. Example: gender 0, index 12, roll 85 plays Card/Boy/eff4.
        if ((index == 16 || index == 17) && random <= 30)
        {
            soundFile += ("eff1");
        }
        else if ((index == 10 || index == 11) && random <= 30)
        {
            soundFile += ("eff2");
        }
        else if ((index == 9 || index == 21) && random <= 30)
        {
            soundFile += ("eff3");
        }
        else
        {
            if (random >= 90 && random <= 100)
            {
                soundFile += ("eff5");
            }
            else if (random >= 80 && random <= 90)
            {
                if (index == 2 || index == 4 || index == 6 || index == 12 || index == 13 || index == 14 || index == 18 || index == 19 || index == 20)
                {
                    soundFile += ("eff4");
                }
                else
                {
                    soundFile += index;
                }
            }
            else
            {
                soundFile += index;
            }
        }

        SoundManager.Instance.PlayEfSound(soundFile);
    }
    /// <summary>
    /// 桌子上出牌操作 音效
    /// </summary>
    /// <param name="soundName">音效文件名字</param>
    private void PlayTableSound(string soundName)
    {
        // Table sounds are looked up under the Table/ folder.
        soundName = "Table/" + soundName;
        SoundManager.Instance.PlayEfSound(soundName);        
    }
    /// <summary>
    /// 胡 杠 开番 碰 歪牌特殊语音播报
    /// </summary>
    /// <param name="soundName">音效文件名字</param>
    /// <param name="chair">玩家椅子号</param>
    private void PlayTablePlayerSound(string soundName, int chair)
    {
        //取得玩家性别
        int gender = 0;
        GamePlayer player = gameData.playersByChairID[chair];
        if (player != null)
        {
            gender = player.cbGender;
        }

        string soundFile = string.Empty;
        switch (gender)
        {
            case 0:
                soundFile = "Table/Boy/";
                break;
            case 1:
                soundFile = "Table/Girl/";
                break;
            default:
                soundFile = "Table/Boy/";
                break;
        }

        // With a roll of 30 or less, dui picks b1 or b2 on a second roll, while zhao, tong and
        // zhaitong play b3; any other name, and every name on higher rolls, plays its own file.
        // Example: gender 1, dui, rolls 20 then 70 plays Table/Girl/b2.
        int random = NGUITools.RandomRange(1, 100);
        if (random <= 30)
        {
            if (string.Equals(soundName, "dui"))
            {
                random = NGUITools.RandomRange(1, 100);
                if (random >= 1 && random <= 50)
                {
                    soundFile += ("b1");
                }
                else
                {
                    soundFile += ("b2");
                }
            }
            else if (string.Equals(soundName, "zhao") || string.Equals(soundName, "tong") || string.Equals(soundName, "zhaitong"))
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
    #endregion
    #region 调试
    private void AddLog(string log)
    {
    }
    /// <summary>
    /// Builds "value:index:name," for non-zero values; zero or any exception gives an empty string.
    /// </summary>
    string GetDebugCardDataString(int value)
    {
        try
        {
            if (value != 0)
            {
                return value + ":" + GameLogicHuapai.SwitchToCardIndex(value) + ":" + GameLogicHuapai.GetChineseName(value) + ",";
            }
            return string.Empty;
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
    }
    string GetDebugCardIndexString(int index)
    {
        return GetDebugCardDataString(GameLogicHuapai.SwitchToCardData(index));
    }
    /// <summary>
    /// Joins the hu item's fields into one multi-line log string, turning index arrays back into
    /// card values for naming.
    /// </summary>
    string GetDebugHuItem(CmdHuapai.CMD_HuCardItem HuCardItem)
    {
        string log = "HuCardItem.cbCenterCard:";
        foreach (int item1 in HuCardItem.cbCenterCard)
        {
            log += GetDebugCardIndexString(item1);
        }
        log += "\n";
        log += "HuCardItem.cbGoldCard:" + HuCardItem.cbGoldCard + "\n";
        log += "HuCardItem.cbHuaCardCount:";
        foreach (int item1 in HuCardItem.cbHuaCardCount)
        {
            log += GetDebugCardIndexString(item1);
        }
        log += "\n";
        log += "HuCardItem.cbHuPoint:" + HuCardItem.cbHuPoint + "\n";
        log += "HuCardItem.cbHuScore:" + HuCardItem.cbHuScore + "\n";
        log += "HuCardItem.cbWeaveKind:";
        foreach (int item1 in HuCardItem.cbWeaveKind)
        {
            log += item1 + ",";
        }
        log += "\n";
        log += "HuCardItem.cbYaKou:";
        foreach (int item1 in HuCardItem.cbYaKou)
        {
            log += GetDebugCardIndexString(item1);
        }
        log += "\n";
        return log;
    }
    #endregion
    #endregion
}
