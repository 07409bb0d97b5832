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
    void Hall()
    {
        alice = h.Servers.Accounts.Create("alice", "secret1");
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
