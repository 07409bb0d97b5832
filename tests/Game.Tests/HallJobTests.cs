// The hall's remaining buttons: login rewards, tasks, leaderboard, mail, sound settings, help, feedback and
// the activities page, each from its button in the hall with the stand-ins running.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

public class HallJobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts its own servers and data
    /// folder through this Harness.
    /// </summary>
    readonly Harness h = new Harness();
    readonly Account alice;

    public HallJobTests()
    {
        // The tests take alice's starting score to be 10000: 13000 after a 3000 reward, 10500
        // after a 500 one.
        alice = h.Servers.Accounts.Create("alice", "secret1");
    }

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>The app closed and started again (same servers, same saved settings): it logs in by itself.</summary>
    void Restart()
    {
        // These steps match Harness.Dispose except that Servers and DataPath are kept, so the
        // store's accounts and the saved settings outlive the restart.
        SocketManage.Instance.CloseSoket();
        EngineLoop.Reset();
        SendHandler.Clear();
        ReceiveHandler.Clear();
        // Set again after EngineLoop.Reset, as the Harness constructor does.
        EngineLoop.SceneHook = Scenes.Build;
        Resources.Provider = Prefabs.Build;
        // Only Login is loaded and no name is typed, so reaching the hall depends on the saved
        // settings in DataPath from the earlier login.
        h.Load("Login");
        Assert.True(h.InHall());
    }

    /// <summary>Clicks a hall button and returns the script of the page it opens, once the page has started.</summary>
    T Open<T>(GameObject button, string name) where T : Component
    {
        Harness.Click(button);
        // Two frames let the instantiated page start before its script is read. If the page never
        // opened, Find gives null and GetComponent throws, which fails the test.
        h.Frames(2);
        return GameObject.Find(name + "(Clone)").GetComponent<T>();
    }

    static List<string> Alerts()
    {
        // Every live AlertController counts, not only the one Harness.AlertText finds by name, so
        // stacked alerts can all be checked.
        return UnityEngine.Object.FindObjectsOfType(typeof(AlertController)).Select(a => ((AlertController)a).alertContent.text).ToList();
    }

    static T[] Rows<T>(GameObject grid) where T : Component
    {
        // Rows follow the grid's child order; children without a T are dropped, so an index here
        // can differ from the child index.
        return Enumerable.Range(0, grid.transform.childCount).Select(i => grid.transform.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
    }

    static void Round(Account account, bool won)
    {
        PlayedRound round = new PlayedRound();
        // The current time makes the round one of today's, which the daily tasks count.
        round.Time = DateTime.Now;
        round.Won = won;
        round.Score = won ? 100 : -100;
        account.RoundsPlayed.Add(round);
    }

    [Fact]
    public void TheLoginRewardsPanelOpensByItselfAndTodaysItemPaysOnceADay()
    {
        h.ToHall("alice", "secret1");
        // The panel is expected without a click; Until gives it up to 10 seconds of frames.
        Assert.True(h.Until(() => GameObject.Find("LoginRewardsPanel(Clone)") != null));
        h.Frames(2);
        GameObject day1 = GameObject.Find("Scroll View/Grid").transform.GetChild(0).FindChild("LoginRewardItem").gameObject;
        // The number of login-server score requests for alice in the log counts how often a
        // sign-in result was handled.
        Func<int> scoreRequests = () => h.Log.Split('\n').Count(l => l.Contains("[login] user score of alice"));
        int before = scoreRequests();
        Harness.Click(day1.GetComponent<LoginRewardItem>().btnGet);
        // day 1 is 3000 coins: the store pays them and the hall's user info follows
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameScore == 13000));
        Assert.Equal(13000, alice.Score);
        Assert.Equal("+3000", LoginRewardAnim.Instance.PropCount.text);
        Assert.True(DataManager.Instance.UserData.loginNewRewards.bSigned);

        // a second sign-in the same day: the panel refuses from its status, the server from its store
        Harness.Click(MainManager.Instance.btnLoginRewards);
        h.Frames(2);
        // Day 2's item is tapped after day 1 was signed, so the panel should refuse it from its
        // own status, not by asking the server.
        Harness.Click(GameObject.Find("Scroll View/Grid").transform.GetChild(1).FindChild("LoginRewardItem").GetComponent<LoginRewardItem>().btnGet);
        Assert.Contains("今天的奖励领完了!明天再来", Alerts());
        // This goes around the panel and sends the sign request directly, so the server's own
        // refusal is what gets tested.
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendSignRequest();
        Assert.True(h.Until(() => Alerts().Contains("奖励领取失败")));
        // the one sign-in result was handled once, though every day's item listens for it
        Assert.Equal(before + 1, scoreRequests());
        // Neither refusal pays: the score and SignDays stay where the one sign-in left them.
        Assert.Equal(13000, alice.Score);
        Assert.Equal(1, alice.SignDays);
    }

    [Fact]
    public void DailyTasksFromTodaysRoundsPayOnceAndTheSystemTabShowsItsOwn()
    {
        // Three rounds today, two of them won; the row labels below read 3 and 2 from these.
        Round(alice, true);
        Round(alice, false);
        Round(alice, true);
        h.ToHall("alice", "secret1");
        TaskManager tasks = Open<TaskManager>(MainManager.Instance.iconBtnTask, "TaskPanel");
        GameObject dayGrid = tasks.DayTaskPanel.GetComponent<EverydayTaskManager>().gird;
        Assert.True(h.Until(() => dayGrid.transform.childCount == 3));
        // Wait one more frame after the rows exist before reading their labels.
        h.Frames(1);
        TaskItem[] rows = Rows<TaskItem>(dayGrid);
        Assert.Equal("3", rows[0].WinLabel.text);           // 3 of 3 rounds played today
        Assert.Equal("2", rows[1].WinLabel.text);           // 2 of 2 rounds won

        // a double tap on the first task's reward: paid once, the second refused
        Harness.Click(rows[0].getBtn);
        Harness.Click(rows[0].getBtn);
        // Both alerts must be present; which tap got which answer is not checked.
        Assert.True(h.Until(() => Alerts().Contains("奖励已经领取过了") && Alerts().Contains("领取成功，获得500金币")));
        // 10000 + 500: only one of the two taps was paid.
        Assert.Equal(10500, alice.Score);
        Assert.True(rows[0].finished.activeSelf);
        // The client's copy of the score follows the server's.
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameScore == 10500));

        // the system tab lists the lifetime tasks, and the daily tab's button goes back
        Harness.Click(tasks.systemTaskBtn);
        GameObject sysGrid = tasks.SystemTaskPanel.GetComponent<SystemTaskManager>().gird;
        Assert.True(h.Until(() => sysGrid.transform.childCount == 2));
        h.Frames(1);
        Assert.Equal("20", Rows<TaskItem>(sysGrid)[0].GameLabel.text);
        Assert.Equal("3", Rows<TaskItem>(sysGrid)[0].WinLabel.text);
        Harness.Click(tasks.everyTaskBtn);
        // The daily button shows the daily panel again and hides the system one.
        Assert.True(tasks.DayTaskPanel.activeSelf);
        Assert.False(tasks.SystemTaskPanel.activeSelf);
    }

    [Fact]
    public void TheLeaderboardRanksTheStoresAccountsByCoinsAndByCharm()
    {
        // Bob leads on coins with 50000 and carol on charm with 99, so each list has a different
        // first row.
        h.Servers.Accounts.Create("bob", "pw").Score = 50000;
        h.Servers.Accounts.Create("carol", "pw").Loveliness = 99;
        // Global's statics outlive a test, so both are cleared; the Until below then waits for
        // this test's answer, not one left from before.
        Global.money = string.Empty;
        Global.time = string.Empty;
        h.ToHall("alice", "secret1");
        TopManager top = Open<TopManager>(MainManager.Instance.iconBtnTop, "TopPanel");
        Assert.True(h.Until(() => Global.time != string.Empty));
        TopItemManager[] coins = Rows<TopItemManager>(top.Grid);
        // The coin order is bob (50000), then alice, then carol.
        Assert.Equal(new[] { "bob", "alice", "carol" }, coins.Select(r => r.Name.text));
        Assert.Equal("50000", coins[0].Value.text);
        Harness.Click(top.btn_Time);
        h.Frames(1);
        // Only rows labelled 魅力值 are checked, so rows of another kind in the grid do not count.
        TopItemManager[] charm = Rows<TopItemManager>(top.Grid).Where(r => r.Desc.text == "魅力值").ToArray();
        Assert.Equal("carol", charm[0].Name.text);
        Assert.Equal("99", charm[0].Value.text);
    }

    [Fact]
    public void MailPushedAtLoginIsListedUntilRead()
    {
        alice.Mails.Add(Mail.Welcome());
        // Idx 2 keeps it apart from the welcome mail; it starts unread.
        Mail second = new Mail { Idx = 2, Title = "维护通知", Describe = "今晚维护", Content = "今晚零点维护一小时。" };
        alice.Mails.Add(second);
        h.ToHall("alice", "secret1");
        SysMsgManager panel = Open<SysMsgManager>(MainManager.Instance.btnMsg, "SysMsgPanel");
        SysMsgItemManager[] rows = Rows<SysMsgItemManager>(panel.grid);
        Assert.Equal(new[] { "欢迎", "维护通知" }, rows.Select(r => r.Title.text));
        Harness.Click(rows[1].btnShow);
        // The content shows at once from the client's copy, with no wait for the server.
        Assert.Equal("今晚零点维护一小时。", panel.lb_Content.GetComponent<UILabel>().text);
        // the store marks it read, so the next push lists it read; the client marks its copy on the answer
        Assert.True(h.Until(() => DataManager.Instance.MailData.GetMails().Count(m => m.status == 0) == 1));
        // The server's stored copy is marked read too.
        Assert.Equal(1, second.Status);
        panel = Open<SysMsgManager>(MainManager.Instance.btnMsg, "SysMsgPanel");
        // Reopened, the list shows only the unread mail.
        Assert.Equal(new[] { "欢迎" }, Rows<SysMsgItemManager>(panel.grid).Select(r => r.Title.text));
        // the next login's push has it read
        Restart();
        panel = Open<SysMsgManager>(MainManager.Instance.btnMsg, "SysMsgPanel");
        Assert.Equal(new[] { "欢迎" }, Rows<SysMsgItemManager>(panel.grid).Select(r => r.Title.text));
    }

    /// <summary>The hall's game icon, then the gold room row of 三精: seated at a table, the game scene up.</summary>
    void SitAtAGoldTable()
    {
        // The row wanted is the first one for GameLogic3A.KIND_ID with serverType 2 and neither
        // tailor nor match set.
        Func<RoomItemManager> row = () => UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .FirstOrDefault(r => r.vo != null && r.vo.kindID == GameLogic3A.KIND_ID && r.serverType == 2 && !r.tailor && !r.match);
        // the hall's pages start; back from a room it opens the room rows by itself
        h.Frames(3);
        // The game icon is tapped only when no such row is open yet; on a return from a room the
        // rows open by themselves.
        if (row() == null)
        {
            Harness.Click(GameGroupManager.Instance.iconBtnMELRATOR);
        }
        Assert.True(h.Until(() => row() != null));
        h.Frames(1);
        Harness.Click(row().gameObject);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
    }

    /// <summary>The text is on the scrolling notice, or queued for it.</summary>
    bool OnTheNotice(string text)
    {
        // Either match passes, so the check does not depend on whether an earlier notice is still
        // scrolling.
        return h.Until(() => MsgPanelManager.Instance.curMsg.text == text || MsgPanelManager.Instance.listSysMsg.ContainsValue(text));
    }

    [Fact]
    public void RoomNoticesScrollAndACloseRoomOrAnEjectGoesBackToTheHall()
    {
        // Single throws unless the game room server has exactly one RoomNotices part.
        RoomNotices notices = h.Servers.GameRoom.Parts.OfType<RoomNotices>().Single();
        GameRoom chat = h.Servers.GameRoom.FindRoom((int)GameType.Chat, 3);
        GameRoom gold = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0);
        h.ToHall("alice", "secret1");
        // in the hall's chat room a notice comes through the room (206/160), at a table through the game frame (401/300)
        Harness.Click(MainManager.Instance.btnChatRoom);
        // The server's user count confirms the join, so the notice below goes through the room and
        // not the hall.
        Assert.True(h.Until(() => chat.Users.Count == 1));
        notices.Announce("今晚十点停机维护");
        Assert.True(OnTheNotice("今晚十点停机维护"));
        Harness.Click(GameObject.Find("ChatRoom(Clone)").GetComponent<ChatRoomManager>().btn_Exit);
        // Wait until the server has let alice go before sitting at a table.
        Assert.True(h.Until(() => chat.Users.Count == 0));
        SitAtAGoldTable();
        notices.Announce("恭喜玩家bob赢得10000金币");
        Assert.True(OnTheNotice("恭喜玩家bob赢得10000金币"));

        // the room closed: the client leaves it and goes back to the hall
        notices.CloseRoom(gold, "房间维护，请稍后再来");
        // Both must hold: the client is back in Main and the gold room has no user for alice.
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && gold.Users.Count(u => u.Account == alice) == 0));

        // the account logs on to the room at another device: this one is ejected to the hall
        SitAtAGoldTable();
        // A second logon as alice, with the same MD5 of her password, sent from a separate socket,
        // is what ejects the first client.
        CMD_GR_LogonByUserID logon = new CMD_GR_LogonByUserID();
        logon.dwUserID = alice.UserID;
        logon.szPassWord = sysUtility.MD5Tool.Encrypt("secret1");
        using (System.Net.Sockets.TcpClient other = new System.Net.Sockets.TcpClient("127.0.0.1", gold.Port))
        {
            byte[] packet = Packet.Build(201, 102, logon.ToArray());
            other.GetStream().Write(packet, 0, packet.Length);
            Assert.True(h.Until(() => Application.loadedLevelName == "Main"));
            // The log line must carry the eject, close-room and intermit-line flags combined into
            // one value, together with RoomNotices.EjectText.
            Assert.Contains("游戏消息 G" + (CmdGame.SMT_EJECT | CmdGame.SMT_CLOSE_ROOM | CmdGame.SMT_INTERMIT_LINE) + ":" + RoomNotices.EjectText, h.Log);
        }
    }

    [Fact]
    public void MusicAndEffectsSwitchesAreAppliedAndKeptAcrossARestart()
    {
        h.ToHall("alice", "secret1");
        SettingPanelManager panel = Open<SettingPanelManager>(MainManager.Instance.btnSetting, "SettingPanel");
        // One tap on each switch turns music and effects off.
        Harness.Click(panel.musicbtnonoff);
        Harness.Click(panel.soundbtnonoff);
        AudioSource music = SoundManager.Instance.GetComponentInChildren<AudioSource>();
        Assert.Equal(0f, music.volume);
        // An off switch is saved as -1 under both keys.
        Assert.Equal(-1, PlayerPrefs.GetInt("BgSound"));
        Assert.Equal(-1, PlayerPrefs.GetInt("EfSound"));

        // a restart: the engine starts over on the same saved settings
        Restart();
        // Music is still silent after the restart: the keys were saved in the data folder that
        // Restart keeps.
        Assert.Equal(0f, SoundManager.Instance.GetComponentInChildren<AudioSource>().volume);
        panel = Open<SettingPanelManager>(MainManager.Instance.btnSetting, "SettingPanel");
        Assert.Equal(UIOnOffSwitchButtonState.OFF, panel.musicbtnonoff.GetComponent<UIOnOffSwitchButton>().State);
        Assert.Equal(UIOnOffSwitchButtonState.OFF, panel.soundbtnonoff.GetComponent<UIOnOffSwitchButton>().State);
        Harness.Click(panel.musicbtnonoff);
        // Turning music back on sets the volume to 1.
        Assert.Equal(1f, SoundManager.Instance.GetComponentInChildren<AudioSource>().volume);
    }

    [Fact]
    public void HelpTextsLoadInTurnAndShowSplitOnHashAndAboutShowsTheVersion()
    {
        // All five texts get the same waiting text, so the Until below only passes once a real
        // text has loaded, whatever a previous test left in these statics.
        Global.problemText = Global.explainText = Global.privacyText = Global.agreementText = Global.declarationText = "请稍等";
        h.ToHall("alice", "secret1");
        SettingManager settings = Open<SettingManager>(MainManager.Instance.btnSetting, "SettingPanel");
        Assert.True(h.Until(() => Global.declarationText != "请稍等"));
        Assert.Equal(h.Servers.Web.HelpTexts["497"], Global.declarationText);
        Harness.Click(settings.msg_g_problem);
        h.Frames(2);
        string[] faq = h.Servers.Web.HelpTexts["493"].Split('#');
        // Each part of the split text is followed by an empty line: "a#b" gives {"a", "", "b",
        // ""}. Only the first two parts are checked.
        Assert.Equal(new[] { faq[0], "", faq[1], "" }, settings.problempanel.GetComponent<ProblemManager>().problem_textlist.lines);
        Harness.Click(settings.msg_g_about);
        h.Frames(2);
        Assert.Equal(Global.strVersion, settings.aboutpanel.GetComponent<AboutManager>().aboutcontent.text);
        // The about page shows the first part of its help text, split on #.
        Assert.Equal(h.Servers.Web.HelpTexts["494"].Split('#')[0], settings.aboutpanel.GetComponent<AboutItem>().explain_textlist.lines[0]);
    }

    [Fact]
    public void FeedbackIsKeptAndListedWithItsAnswerAndAnEmptyOneIsNotSent()
    {
        h.ToHall("alice", "secret1");
        SettingManager settings = Open<SettingManager>(MainManager.Instance.btnSetting, "SettingPanel");
        Harness.Click(settings.msg_g_feedback);
        h.Frames(1);
        FeedbackManager form = settings.feedbackpanel.GetComponent<FeedbackManager>();
        form.iptTel.GetComponent<UIInput>().value = "13800000000";
        // With only a phone number entered, the form refuses with an alert and sends nothing.
        Harness.Click(form.btnok);
        Assert.Contains("请输入反馈问题", Alerts());
        // The ampersand must survive the trip, since the stored text is compared exactly below.
        form.iptRemak.GetComponent<UIInput>().value = "充值没有到账 & 怎么办?";
        Harness.Click(form.btn_plm_pay);
        Harness.Click(form.btnok);
        Assert.True(h.Until(() => Alerts().Contains("提交成功，我们会尽快回复您")));
        // Assert.Single also proves that the empty submission earlier reached no server.
        Feedback question = Assert.Single(alice.Feedbacks);
        Assert.Equal("充值没有到账 & 怎么办?", question.Text);
        // The type comes from the btn_plm_pay tap.
        Assert.Equal("1", question.Type);

        Assert.True(h.Servers.Web.AnswerFeedback(question.RequestId, "已为您补发"));
        Harness.Click(form.btnhstory);
        GameObject grid = form.hstorypanel.GetComponent<FeedBackHistoryManager>().grid;
        Assert.True(h.Until(() => grid.transform.childCount == 2));
        h.Frames(1);
        // The history lists the question first, then its answer, each from its own prefab.
        Assert.Equal(new[] { "FeedBack_His_Ask(Clone)", "FeedBack_His_Answer(Clone)" }, Rows<FeedBackHisItem>(grid).Select(r => r.name));
        Assert.Equal(new[] { question.Text, "已为您补发" }, Rows<FeedBackHisItem>(grid).Select(r => r.lb_Detail.text));
    }

    [Fact]
    public void TheActivitiesPageOpensAndItsCloseReturnsToTheHall()
    {
        h.ToHall("alice", "secret1");
        Harness.Click(MainManager.Instance.iconBtnActivity);
        h.Frames(2);
        Assert.NotNull(GameObject.Find("SceneUIRoot(Clone)/ActivityPanel(Clone)"));
        Harness.Click(SceneUIRootManager.Instance.BtnClose);
        h.Frames(1);
        // Closing leaves no activities panel, and the game group page is still there.
        Assert.Null(GameObject.Find("ActivityPanel(Clone)"));
        Assert.NotNull(GameObject.Find("GameGroup(Clone)"));
    }
}
