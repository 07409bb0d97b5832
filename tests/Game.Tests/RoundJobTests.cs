// Rounds at the three table games (issue 11): a round of each through its manager to the settlement, with
// the login and game-room stand-ins running; ready, change table and leave; auto-play; the client's rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

public class RoundJobTests : IDisposable
{
    readonly Harness h = new Harness();
    readonly List<string> scenes = new List<string>();
    readonly Account alice;

    public RoundJobTests()
    {
        EngineLoop.SceneHook = level =>
        {
            scenes.Add(level);
            Scenes.Build(level);
        };
        alice = h.Servers.Accounts.Create("alice", "secret1");
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(20);
    }

    public void Dispose()
    {
        RoundPart.NextDeck = null;
        System.IO.File.WriteAllText("/tmp/wt11/" + GetType().Name + ".log", h.Log);
        h.Dispose();
    }

    /// <summary>Runs frames of 1/30 s, pausing now and then for the links, until done() or the seconds run out.</summary>
    bool Play(Func<bool> done, float seconds = 30)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        for (int i = 0; !done(); i++)
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            EngineLoop.RunFrame(1f / 30);
            if (i % 4 == 0)
            {
                Thread.Sleep(1);
            }
        }
        return true;
    }

    /// <summary>From the login screen to a gold room of the kind, seated at a table of its scene.</summary>
    void ToTable(int kindID, string scene)
    {
        h.Load("Login");
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        LoginManager.Instance.iptLoginUsername.GetComponent<UIInput>().value = "alice";
        LoginManager.Instance.iptLoginPassword.GetComponent<UIInput>().value = "secret1";
        UICamera.Notify(LoginManager.Instance.btnLogin, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0
            && DataManager.Instance.UserData.gameScore > 0));
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        GameObject row = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == kindID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
        UICamera.Notify(row, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == scene));
        h.Frames(2);
    }

    /// <summary>The user's hand cards, as the manager dealt them into CardGroup1..8.</summary>
    static List<GameObject> Hand()
    {
        List<GameObject> cards = new List<GameObject>();
        for (int i = 1; i <= 8; i++)
        {
            foreach (Transform t in GameObject.Find("CardGroup" + i).transform)
            {
                cards.Add(t.gameObject);
            }
        }
        return cards;
    }

    /// <summary>Selects a hand card and presses Out; true once the server's 400/101 took it off the hand.</summary>
    bool PlayByHand(GameObject outButton)
    {
        GameObject card = Hand()[0];
        UICamera.Notify(card, "OnClick", null);
        Assert.True(outButton.activeSelf, "Out shows with a card selected");
        UICamera.Notify(outButton, "OnClick", null);
        return Play(() => card == null);
    }

    GameTable Table(int kindID)
    {
        return h.Servers.GameRoom.FindRoom(kindID, 0).Tables[DataManager.Instance.GameData.meTableID];
    }

    /// <summary>The round ended in the store: the game record has it and the coins moved by its score.</summary>
    void Settled(int kindID)
    {
        PlayedRound round = alice.RoundsPlayed.Single();
        Assert.Equal(kindID, round.KindID);
        Assert.Equal(Table(kindID).Round.Scores[DataManager.Instance.GameData.meChairID], round.Score);
        Assert.Equal(10000 + round.Score, alice.Score);
    }

    [Fact]
    public void J28_ARoundOf3AFromTheDealToTheSettlement()
    {
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        Assert.True(Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
        Settled(GameLogic3A.KIND_ID);
    }

    [Fact]
    public void J29_ARoundOfSDZFromTheDealToTheSettlement()
    {
        ToTable((int)GameType.SDRSDZ, "GameMulti");
        GameMultiManager game = GameMultiManager.Instance;
        UICamera.Notify(game.mUIBtnReady, "OnClick", null);
        Assert.True(Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(Play(() => GameObject.Find("MultiGameSettlementPanel(Clone)") != null, 60), "settled");
        Settled((int)GameType.SDRSDZ);
    }

    [Fact]
    public void J30_ARoundOfSBGFromTheDealToTheSettlement()
    {
        ToTable((int)GameType.SDRSBG, "GameSBG");
        GameSBGManager game = GameSBGManager.Instance;
        Assert.True(Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
        Settled((int)GameType.SDRSBG);
    }
}
