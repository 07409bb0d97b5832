// Matches: the description, results and top ten, each from where its user starts it in the hall.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

public class MatchJobTests : IDisposable
{
    readonly Harness h = new Harness();
    Account alice;

    readonly TimeSpan standInDelay = RoundPart.StandInDelay;

    public MatchJobTests()
    {
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(20);
    }

    public void Dispose()
    {
        RoundPart.StandInDelay = standInDelay;
        h.Dispose();
    }

    /// <summary>Boots, logs alice in and waits in the hall with the game list.</summary>
    void Hall(long score = 10000, long bank = 0)
    {
        alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Score = score;
        alice.BankGold = bank;
        h.ToHall("alice", "secret1");
    }

    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.NotNull(go);
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>The hall's match page, from the game's icon and the room list's match row.</summary>
    void MatchGroup()
    {
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        GameObject row = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.match && !r.tailor).gameObject;
        UICamera.Notify(row, "OnClick", null);
        h.Frames(2);
    }

    static string MessageBoxText()
    {
        GameObject box = GameObject.Find("MessageBox(Clone)");
        return box == null ? null : box.GetComponent<UIMessagebox>().LabelContent.GetComponent<UILabel>().text;
    }

    /// <summary>Confirms the fee in the message box it opens.</summary>
    void ConfirmFee()
    {
        Assert.True(h.Until(() => MessageBoxText() != null && MessageBoxText().Contains("报名费")));
        h.Frames(1);
        Click("MessageBox(Clone)/BtnOk");
    }

    bool AtTheMatchTable()
    {
        return h.Until(() => Application.loadedLevelName == "GameMatch" && GameMatchManager.Instance != null);
    }

    /// <summary>From the match group to the timed match's list, its row tapped.</summary>
    void TimedMatchRow()
    {
        MatchGroup();
        Click("TimedMatch");
        Assert.True(h.Until(() => GameObject.Find("MatchListItem(Clone)") != null));
        h.Frames(1);
        Click("MatchListItem(Clone)");
    }

    /// <summary>From the match group through the timed match's sign-up to its table.</summary>
    void ToTimedMatchTable()
    {
        TimedMatchRow();
        ConfirmFee();
        Assert.True(AtTheMatchTable());
        h.Frames(2);
    }

    /// <summary>At the match table: ready, one card played by hand, the rest by the timers, to the settlement.</summary>
    void PlayTheRound()
    {
        GameMatchManager game = GameMatchManager.Instance;
        UICamera.Notify(game.mUIBtnReady, "OnClick", null);
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌", 60), "the user's turn");
        List<GameObject> hand = new List<GameObject>();
        for (int i = 1; i <= 8; i++)
        {
            foreach (Transform t in GameObject.Find("CardGroup" + i).transform)
            {
                hand.Add(t.gameObject);
            }
        }
        UICamera.Notify(hand[0], "OnClick", null);
        UICamera.Notify(game.mUIBtnOutCard, "OnClick", null);
        Assert.True(h.Play(() => hand[0] == null, 60), "the card played");
        Assert.True(h.Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
    }

    /// <summary>After the round: the match's result, back to the waiting scene, where the ribbon shows.</summary>
    RibbonManger Ribbon()
    {
        Assert.True(h.Play(() => Application.loadedLevelName == "MatchWait" && RibbonManger.Instance != null, 60));
        h.Frames(1);
        return RibbonManger.Instance;
    }

    [Fact]
    public void TheMatchTablePlaysARoundToItsResultWithTheMatchInfo()
    {
        Hall();
        alice.WinCount = 2;
        alice.LostCount = 3;
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromMilliseconds(200);
        ToTimedMatchTable();
        Assert.Equal("局数 5\n胜局 2", GameMatchManager.Instance.mUIMatchInfo.GetComponent<MatchInfoPanelManager>().matchInfo.text);
        PlayTheRound();
        Assert.Single(alice.RoundsPlayed);
    }

    [Fact]
    public void TheRibbonAfterTheMatchPlaysAgainWithANewFee()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromMilliseconds(200);
        ToTimedMatchTable();
        PlayTheRound();
        RibbonManger ribbon = Ribbon();
        HeldMatch held = h.Servers.Accounts.Matches.Held()[0];
        Assert.Equal(3, held.Ranking.Count);
        Assert.Contains(held.Ranking, r => r.Account == "alice");
        long coins = alice.Score;
        // the new match waits for its players while the wait panel is looked for (at 200 ms it can start in between)
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(60);
        UICamera.Notify(ribbon.btn_StartMatch, "OnClick", null);
        ConfirmFee();
        Assert.True(h.Until(() => GameObject.Find("MatchWaitPanel(Clone)") != null && RibbonManger.Instance == null));
        Assert.Equal(coins - 100, alice.Score);
    }

    [Fact]
    public void TheRibbonsPlayAgainIsRefusedWhenTheFeeIsAboveTheCoinsAndLeavesToTheHall()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromMilliseconds(200);
        ToTimedMatchTable();
        PlayTheRound();
        alice.Score = 60;
        RibbonManger ribbon = Ribbon();
        // the ribbon refreshes the coins from the web service before the check
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameScore == 60));
        UICamera.Notify(ribbon.btn_StartMatch, "OnClick", null);
        Assert.Contains("金币不够报名比赛", MessageBoxText());
        h.Frames(1);
        Click("MessageBox(Clone)/BtnOk");
        Assert.True(h.Until(() => Application.loadedLevelName == "Main"));
        Assert.Equal(1, h.Log.Split("fee 100 asked").Length - 1);
        Assert.Null(h.Servers.GameRoom.Rooms.Find(r => r.ServerType == 4).FindUser(alice.UserID).Table);
    }

    [Fact]
    public void LeavingTheWaitingScreenGoesBackToTheHall()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(60);
        TimedMatchRow();
        ConfirmFee();
        Assert.True(h.Until(() => MatchWaitManager.Instance != null));
        h.Frames(1);
        UICamera.Notify(MatchWaitManager.Instance.btn_Exit, "OnClick", null);
        Assert.Equal("确定要退出吗", MessageBoxText());
        h.Frames(1);
        Click("MessageBox(Clone)/BtnOk");
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && MainManager.Instance != null));
        Assert.True(h.Until(() => h.Servers.GameRoom.Rooms.Find(r => r.ServerType == 4).FindUser(alice.UserID) == null));
    }

    [Fact]
    public void TimedMatchTakesTheFeeWaitsAndSitsAtTheMatchTable()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(2);
        TimedMatchRow();
        ConfirmFee();
        Assert.True(h.Until(() => GameObject.Find("MatchWaitPanel(Clone)") != null));
        Assert.Equal(9900, alice.Score);
        Assert.True(AtTheMatchTable());
        Assert.Equal(3, DataManager.Instance.GameData.playersByChairID.Count);
    }

    [Fact]
    public void KnockOutMatchShowsItsDescriptionSignsUpOnApplyAndSitsAtTheMatchTable()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(2);
        MatchGroup();
        Click("KnockoutMatch");
        Assert.True(h.Until(() => MatchDescribe_js.Instance != null && MatchDescribe_js.Instance.lb_Fee.GetComponent<UILabel>().text == "100金币"));
        Assert.Equal("满3人开赛", MatchDescribe_js.Instance.lbm_UserCount.GetComponent<UILabel>().text);
        h.Frames(1);
        UICamera.Notify(MatchDescribe_js.Instance.btn_Apply, "OnClick", null);
        ConfirmFee();
        Assert.True(h.Until(() => GameObject.Find("MatchWaitPanel(Clone)") != null && GameObject.Find("MatchCertPanel(Clone)") == null));
        Assert.True(AtTheMatchTable());
        Assert.Equal(9900, alice.Score);
        // a knock-out table starts without the user's ready
        GameTable table = h.Servers.GameRoom.Rooms.Find(r => r.ServerType == 16).Tables[0];
        Assert.True(h.Until(() => table.Round != null));
    }

    [Fact]
    public void TooFewCoinsForTheFeeAreRefusedByTheClient()
    {
        Hall(50, 500);
        TimedMatchRow();
        // the coins are checked against the fee the room asks: the safe box is offered, the fee not
        Assert.True(h.Until(() => MessageBoxText() != null));
        Assert.Contains("您的金币少于100", MessageBoxText());
        h.Frames(10);
        Assert.DoesNotContain("signed up", h.Log);
        Assert.Equal(50, alice.Score);
    }

    [Fact]
    public void TheTimedMatchListShowsTheDescriptionFromTheWebService()
    {
        Hall();
        h.Servers.Accounts.Matches.Fee = 200;
        MatchGroup();
        Click("TimedMatch");
        Assert.True(h.Until(() => MatchDescribe_ds.Instance != null && MatchDescribe_ds.Instance.Fee.text == "200金币"));
        MatchDescribe_ds panel = MatchDescribe_ds.Instance;
        Assert.Equal("满3人即开始", panel.StartTime.text);
        Assert.Equal("50奖券", panel.Reword1.text);
        Assert.Equal("5奖券", panel.mn_Reword7_10.text);
        Assert.Equal("3", panel.mn_StartUserCount.text);
        Assert.NotNull(GameObject.Find("MatchListItem(Clone)"));
    }

    [Fact]
    public void ResultsListTheMatchesHeldAndOneMatchsRankingWithTheUsersOwnRank()
    {
        Hall();
        HeldMatch held = new HeldMatch { ServerID = 7, RoomName = "三精定时赛", Time = new DateTime(2026, 12, 1, 20, 30, 0) };
        held.Ranking.Add(new MatchRank { Account = "bob", NickName = "Bob", Rank = 1, Reward = 50 });
        held.Ranking.Add(new MatchRank { Account = "alice", NickName = "Alice", Rank = 2, Reward = 30 });
        h.Servers.Accounts.Matches.Add(held);
        MatchGroup();
        Click("btn_Search");
        Assert.True(h.Until(() => GameObject.Find("MatchResurtItem(Clone)") != null));
        h.Frames(1);
        MatchResurtItem row = GameObject.Find("MatchResurtItem(Clone)").GetComponent<MatchResurtItem>();
        Assert.Equal("三精定时赛", row.Name.text);
        Click("MatchResurtItem(Clone)");
        Assert.True(h.Until(() => MatchResurtPanel.Instance != null && MatchResurtPanel.Instance.Rank.text == "2"));
        Assert.Equal("30", MatchResurtPanel.Instance.Ticket.text);
        h.Frames(1);
        UICamera.Notify(MatchResurtPanel.Instance.btn_Search, "OnClick", null);
        MatchTop10Item[] top = MatchResurtPanel.Instance.Grid.GetComponentsInChildren<MatchTop10Item>();
        Assert.Equal(2, top.Length);
        Assert.Equal("Bob", top[0].Name.text);
    }
}
