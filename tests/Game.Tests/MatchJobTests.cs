// Matches (issue 13): the description, results and top ten, each from where its user starts it in the hall.
using System;
using Server;
using UnityEngine;
using Xunit;

public class MatchJobTests : IDisposable
{
    readonly Harness h = new Harness();
    Account alice;

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>Boots, logs alice in and waits in the hall with the game list.</summary>
    void Hall(long score = 10000, long bank = 0)
    {
        alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Score = score;
        alice.BankGold = bank;
        h.Load("Login");
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        LoginManager.Instance.iptLoginUsername.GetComponent<UIInput>().value = "alice";
        LoginManager.Instance.iptLoginPassword.GetComponent<UIInput>().value = "secret1";
        UICamera.Notify(LoginManager.Instance.btnLogin, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0));
    }

    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.NotNull(go);
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>The hall's match page, as the room list's match row opens it.</summary>
    void MatchGroup()
    {
        Global.serverType = 4;
        UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
        h.Frames(1);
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

    [Fact]
    public void TimedMatchTakesTheFeeWaitsAndSitsAtTheMatchTable()
    {
        Hall();
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(1);
        MatchGroup();
        Click("TimedMatch");
        Assert.True(h.Until(() => GameObject.Find("MatchListItem(Clone)") != null));
        h.Frames(1);
        Click("MatchListItem(Clone)");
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
        h.Servers.Accounts.Matches.StartDelay = TimeSpan.FromSeconds(1);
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
    }

    [Fact]
    public void TooFewCoinsForTheFeeAreRefusedByTheClient()
    {
        Hall(50, 500);
        MatchGroup();
        Click("TimedMatch");
        Assert.True(h.Until(() => GameObject.Find("MatchListItem(Clone)") != null));
        h.Frames(1);
        Click("MatchListItem(Clone)");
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
