// The hall's rooms (issue 10): hall pages, partner apps, gold room, too few coins, private tables and the chat
// room, each from where its user starts it, with the login, game-room and web stand-ins running.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

public class RoomJobTests : IDisposable
{
    readonly Harness h = new Harness();
    readonly List<string> scenes = new List<string>();
    Account alice;

    public RoomJobTests()
    {
        EngineLoop.SceneHook = level =>
        {
            scenes.Add(level);
            Scenes.Build(level);
        };
        alice = h.Servers.Accounts.Create("alice", "secret1");
    }

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>Logs alice in from the login screen and waits for the hall's game list.</summary>
    void ToHall()
    {
        h.Load("Login");
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        LoginManager.Instance.iptLoginUsername.GetComponent<UIInput>().value = "alice";
        LoginManager.Instance.iptLoginPassword.GetComponent<UIInput>().value = "secret1";
        UICamera.Notify(LoginManager.Instance.btnLogin, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0
            && DataManager.Instance.UserData.gameScore > 0));
    }

    static string AlertText()
    {
        GameObject alert = GameObject.Find("AlertPrefab(Clone)");
        return alert == null ? null : alert.GetComponent<AlertController>().alertContent.text;
    }

    /// <summary>The room row of a kind, as RoomGroup lists it from room.json.</summary>
    GameObject RoomRow(int kindID)
    {
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        return UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == kindID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
    }

    [Fact]
    public void AGoldRoomRowSeatsTheUserWithStandInPlayersAndLoadsTheGame()
    {
        ToHall();
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
        GameData game = DataManager.Instance.GameData;
        Assert.Equal(3, game.playersByChairID.Count);
        Assert.Equal(alice.UserID, game.playersByChairID[game.meChairID].dwUserID);
        GameRoom room = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0);
        Assert.Equal(3, room.Tables[game.meTableID].SeatedCount);
        Assert.Equal(new[] { "Loading", "Game" }, scenes.Skip(scenes.LastIndexOf("Main") + 1));
    }
}
