// Rounds at the three table games: a round of each through its manager to the settlement, with
// the login and game-room stand-ins running; ready, change table and leave; auto-play; the client's rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays rounds at three table games through their client managers against the game-room server. It
/// checks the server's round and store records against what the client shows. The constructor
/// records scene loads, creates alice and shortens RoundPart.StandInDelay so the other chairs act
/// quickly. Dispose restores the one-second delay and clears NextDeck, which are static and would
/// otherwise carry into later tests. ToTable logs in, clicks a kind's gold room row and waits for
/// its scene, and Hand reads the dealt cards from CardGroup1..8. Some tests fix the deal through
/// RoundPart.NextDeck, built by Deck and Pairs. Within runs frames paced to real time for checks
/// against turn timers.
/// </summary>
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
        // A 20 ms delay keeps the other chairs' turns short; some tests raise it to keep a round
        // going.
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(20);
    }

    public void Dispose()
    {
        // Resets the statics, so a fixed deal or a slow delay from this test does not shape the
        // next one.
        RoundPart.NextDeck = null;
        RoundPart.StandInDelay = TimeSpan.FromSeconds(1);
        h.Dispose();
    }

    /// <summary>From the login screen to a gold room of the kind, seated at a table of its scene.</summary>
    void ToTable(int kindID, string scene)
    {
        h.ToHall("alice", "secret1", () => DataManager.Instance.UserData.gameScore > 0);
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        GameObject row = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == kindID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
        UICamera.Notify(row, "OnClick", null);
        // Each kind has its own scene, so the wait names it.
        Assert.True(h.Until(() => Application.loadedLevelName == scene));
        h.Frames(2);
    }

    /// <summary>The user's hand cards, as the manager dealt them into CardGroup1..8.</summary>
    static List<GameObject> Hand()
    {
        List<GameObject> cards = new List<GameObject>();
        // Groups 1 to 8 inclusive. A missing group makes Find return null and the loop throw.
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
        // The first card of the first non-empty group is the one played.
        GameObject card = Hand()[0];
        UICamera.Notify(card, "OnClick", null);
        Assert.True(outButton.activeSelf, "Out shows with a card selected");
        UICamera.Notify(outButton, "OnClick", null);
        // Once the server takes the card, its object is destroyed. Unity's overloaded == makes a
        // destroyed object compare equal to null.
        return h.Play(() => card == null);
    }

    GameTable Table(int kindID)
    {
        // Level 0 is the gold room ToTable enters; the table is the one the client sits at.
        return h.Servers.GameRoom.FindRoom(kindID, 0).Tables[DataManager.Instance.GameData.meTableID];
    }

    /// <summary>The round ended in the store: the game record has it and the coins moved by its score.</summary>
    void Settled(int kindID)
    {
        // Single requires exactly one round in the record.
        PlayedRound round = alice.RoundsPlayed.Single();
        Assert.Equal(kindID, round.KindID);
        Assert.Equal(Table(kindID).Round.Scores[DataManager.Instance.GameData.meChairID], round.Score);
        // The store score is 10000 plus the round's score; a round score of -30 leaves 9970.
        Assert.Equal(10000 + round.Score, alice.Score);
    }

    [Fact]
    public void ARoundOf3AFromTheDealToTheSettlement()
    {
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(h.Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
        Settled(GameLogic3A.KIND_ID);
    }

    [Fact]
    public void ARoundOfSDZFromTheDealToTheSettlement()
    {
        ToTable((int)GameType.SDRSDZ, "GameMulti");
        GameMultiManager game = GameMultiManager.Instance;
        // Of the three rounds played here, only this kind's test presses Ready before the user's
        // turn.
        UICamera.Notify(game.mUIBtnReady, "OnClick", null);
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(h.Play(() => GameObject.Find("MultiGameSettlementPanel(Clone)") != null, 60), "settled");
        Settled((int)GameType.SDRSDZ);
    }

    [Fact]
    public void ARoundOfSBGFromTheDealToTheSettlement()
    {
        ToTable((int)GameType.SDRSBG, "GameSBG");
        GameSBGManager game = GameSBGManager.Instance;
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        Assert.True(PlayByHand(game.mUIBtnOutCard), "the card played");
        Assert.True(h.Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
        Settled((int)GameType.SDRSBG);
    }

    /// <summary>The 3A deck with these cards first (the banker, chair 0, gets 26, the next chairs 25 each), the rest in order.</summary>
    static int[] Deck(params int[] first)
    {
        List<int> rest = new List<int>(GameLogic3A.cardData);
        foreach (int card in first)
        {
            // Remove fails the assert if a card is asked for more times than the deck holds it.
            Assert.True(rest.Remove(card));
        }
        // The chosen cards come first in the order given, then the rest of the deck.
        return first.Concat(rest).ToArray();
    }

    static int[] Pairs(params int[] cards)
    {
        // Doubles each card in place: Pairs(3, 4) gives 3, 3, 4, 4.
        return cards.SelectMany(c => new[] { c, c }).ToArray();
    }

    /// <summary>A 3A round to its settlement, the user's turns played by the client's own timers.</summary>
    GameMELRATORManager RoundTo3ASettlement()
    {
        ToTable(GameLogic3A.KIND_ID, "Game");
        Assert.True(h.Play(() => GameObject.Find("SettlementPanel(Clone)") != null, 60), "settled");
        // One frame lets the settlement panel finish starting before its buttons are used.
        h.Frames(1);
        return GameMELRATORManager.Instance;
    }

    [Fact]
    public void ReadyForAnotherRoundFromTheSettlementPanel()
    {
        RoundTo3ASettlement();
        // Keeps the finished round, so a new round can be told apart from it by reference.
        TableRound first = Table(GameLogic3A.KIND_ID).Round;
        UICamera.Notify(GameObject.Find("SettlementPanel(Clone)").GetComponent<SettlementPanelManager>().btnReady, "OnClick", null);
        // A new TableRound object and a freshly dealt hand show that the next round began.
        Assert.True(h.Play(() => Table(GameLogic3A.KIND_ID).Round != first && Hand().Count > 0), "a new round dealt");
        Assert.Null(GameObject.Find("SettlementPanel(Clone)"));
    }

    [Fact]
    public void ChangeTableFromTheSettlementPanelSitsAgainAndReloadsTheGame()
    {
        RoundTo3ASettlement();
        // Cleared, so only the loads after the change-table click are recorded.
        scenes.Clear();
        UICamera.Notify(GameObject.Find("SettlementPanel(Clone)").GetComponent<SettlementPanelManager>().btnReturn, "OnClick", null);
        Assert.True(h.Play(() => scenes.Count > 0 && Application.loadedLevelName == "Game"), "back at a table");
        // Changing table goes back through the hall: Loading, Main, Loading, Game.
        Assert.Equal(new[] { "Loading", "Main", "Loading", "Game" }, scenes);
        // One change is counted since the last finished round.
        Assert.Equal(1, Global.changeTableCount);
        RoomUser me = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0).FindUser(alice.UserID);
        // The room seats the user at the table the client shows.
        Assert.Equal(DataManager.Instance.GameData.meTableID, me.TableID);
    }

    [Fact]
    public void LeaveAFreeTableGoesToTheHall()
    {
        GameMELRATORManager game = RoundTo3ASettlement();
        UICamera.Notify(game.mUIBtnExit, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Main"));
        // the stand-in may take the stand-up after the hall has loaded
        Assert.True(h.Until(() =>
        {
            RoomUser me = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0).FindUser(alice.UserID);
            // Either the user has left the room, or is still in it with no table.
            return me == null || me.Table == null;
        }), "up from the table");
    }

    [Fact]
    public void LeaveDuringARoundAsksThenEndsItAndGoesToTheHall()
    {
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        // Leaving only asks for confirmation once a round is on, so the deal is awaited first.
        Assert.True(h.Play(() => Hand().Count > 0), "dealt");
        UICamera.Notify(game.mUIBtnExit, "OnClick", null);
        GameObject box = GameObject.Find("MessageBox(Clone)");
        Assert.Equal("正在游戏中，退出将扣分，确定退出吗？", box.GetComponent<UIMessagebox>().LabelContent.GetComponent<UILabel>().text);
        UICamera.Notify(box.GetComponent<UIMessagebox>().BtnOk, "OnClick", null);
        Assert.True(h.Play(() => Application.loadedLevelName == "Main"), "in the hall");
        PlayedRound round = alice.RoundsPlayed.Single();
        // Leaving mid-round ends it with a negative score for the leaver, and the store charges
        // that off the 10000 start.
        Assert.True(round.Score < 0, "the leaver pays");
        Assert.Equal(10000 + round.Score, alice.Score);
    }

    /// <summary>Runs frames in step with the links until done() or the game seconds pass (a turn's timer is 22 s);
    /// game time never runs ahead of real time, so the links have those seconds on a busy machine too.</summary>
    bool Within(float seconds, Func<bool> done)
    {
        // Game time and wall time are measured from the same start.
        float start = Time.time;
        DateTime began = DateTime.UtcNow;
        while (!done())
        {
            // The limit is in game seconds; passing it without done returns false.
            if (Time.time - start > seconds)
            {
                return false;
            }
            // A frame runs only while game time is behind wall time, so game time cannot race
            // ahead of the servers' threads.
            if (Time.time - start < (DateTime.UtcNow - began).TotalSeconds)
            {
                EngineLoop.RunFrame(1f / 30);
            }
            // The short sleep keeps the loop from spinning while frames wait for wall time to
            // catch up.
            Thread.Sleep(5);
        }
        return true;
    }

    [Fact]
    public void AutoPlayPlaysTheUsersTurnsUntilCancelled()
    {
        // stand-in players slow enough that the round is still on when auto-play is cancelled
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(250);
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        UICamera.Notify(game.mUIBtnTuoGuan, "OnClick", null);
        // The auto-play panel shows within the click itself.
        Assert.True(game.mUITuoGuanPanel.activeSelf);
        int me = DataManager.Instance.GameData.meChairID;
        // A delegate, because the table's Round is read anew at each check.
        Func<TableRound> round = () => Table(GameLogic3A.KIND_ID).Round;
        // the hand is back at 25 once the drawn card is played, or the next draw shows it was
        Assert.True(h.Play(() => round() != null && round().Draws(me) >= 1), "the user's first draw");
        // Five game seconds is well under the 22 s turn timer, so only auto-play can play the
        // drawn card this fast.
        Assert.True(Within(5, () => round().Draws(me) >= 2 || round().Hand(me).Count == 25), "the drawn card played at once");
        UICamera.Notify(game.mUIBtnTuoGuanCancel, "OnClick", null);
        Assert.False(game.mUITuoGuanPanel.activeSelf);
        // Draws counted at the cancel, so the next draw can be told apart.
        int drawn = round().Draws(me);
        Assert.True(h.Play(() => round().Draws(me) > drawn), "the next draw");
        // After the cancel, the hand does not return to 25 within 5 game seconds: nothing plays
        // for the user before the turn timer.
        Assert.False(Within(5, () => round().Hand(me).Count == 25), "the user's turn waits for the user");
    }

    [Fact]
    public void PauseAndFocusAtA3ATableTurnTheServersAutoPlayOnAndOff()
    {
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(250);
        ToTable(GameLogic3A.KIND_ID, "Game");
        int me = DataManager.Instance.GameData.meChairID;
        Func<TableRound> round = () => Table(GameLogic3A.KIND_ID).Round;
        Assert.True(h.Play(() => round() != null), "dealt");
        // The AppManager's object receives Unity's pause and focus messages.
        GameObject app = ((AppManager)UnityEngine.Object.FindObjectsOfType(typeof(AppManager))[0]).gameObject;
        // SendMessage calls the pause handler directly, as the engine would on pause.
        app.SendMessage("OnApplicationPause", true);
        Assert.True(Within(5, () => round().TuoGuan(me)), "托管 at the server");
        // Focus regained asks the server to end auto-play for the chair.
        app.SendMessage("OnApplicationFocus", true);
        Assert.True(Within(5, () => !round().TuoGuan(me)), "托管 cancelled at the server");
    }

    [Fact]
    public void AutoPlayOfSBGIsAnsweredAndPlayedByTheServer()
    {
        // the server plays the user's turns too: slow enough that the round is still on at the cancel
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(250);
        ToTable((int)GameType.SDRSBG, "GameSBG");
        GameSBGManager game = GameSBGManager.Instance;
        int me = DataManager.Instance.GameData.meChairID;
        Func<TableRound> round = () => Table((int)GameType.SDRSBG).Round;
        Assert.True(h.Play(() => round() != null && Hand().Count > 0), "dealt");
        UICamera.Notify(game.mUIBtnTuoGuan, "OnClick", null);
        // The server acknowledges the request by marking the chair as auto-played.
        Assert.True(Within(5, () => round().TuoGuan(me)), "托管 at the server");
        Assert.True(h.Play(() => round().Draws(me) >= 1), "the user's first draw");
        // With auto-play on, the server plays the drawn card itself.
        Assert.True(Within(5, () => round().Draws(me) >= 2 || round().Hand(me).Count == 25), "played by the server");
        UICamera.Notify(game.mUIBtnTuoGuanCancel, "OnClick", null);
        // The cancel turns the server's flag off, and the client hides the panel.
        Assert.True(Within(5, () => !round().TuoGuan(me)), "托管 cancelled at the server");
        Assert.False(game.mUITuoGuanPanel.activeSelf);
    }

    [Fact]
    public void AClaimTakenMakesItTheClaimersTurn()
    {
        // alice (banker) holds 2 of 0x02 and plays 0x0A; chair 1 discards its single 0x02
        RoundPart.NextDeck = Deck(new[] { 0x02, 0x02 }.Concat(Pairs(0x21, 0x22, 0x23, 0x24, 0x25, 0x26, 0x27, 0x28, 0x29, 0x2A, 0x2B))
            .Concat(new[] { 0x0A, 0x09, 0x02 }).Concat(Pairs(0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x21, 0x22, 0x23, 0x24, 0x25, 0x26)).ToArray());
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        UILabel tips = game.mUIWaitTips.GetComponent<UILabel>();
        Assert.True(h.Play(() => tips.text == "请选择要操作的牌"), "the user's turn");
        // Picks the hand card whose value is 0x0A, the discard that lets chair 1 claim.
        GameObject ten = Hand().First(c => c.GetComponent<ColliderCard>().Value == 0x0A);
        UICamera.Notify(ten, "OnClick", null);
        UICamera.Notify(game.mUIBtnOutCard, "OnClick", null);
        // The claim offer shows as an OperateGroup.
        Assert.True(h.Play(() => GameObject.Find("OperateGroup(Clone)") != null), "对 offered");
        h.Frames(1);
        // While the claim is offered, the user's own wait-tips show the waiting text.
        Assert.Equal("请稍等。。。", tips.text);
        UICamera.Notify(GameObject.Find("OperateGroup(Clone)"), "OnClick", null);
        Assert.True(h.Play(() => tips.text == "请选择要操作的牌"), "the claimer's turn");
        // The server counts one claim for chair 0.
        Assert.Equal(1, Table(GameLogic3A.KIND_ID).Round.Claims(0));
    }

    [Fact]
    public void AGameEndWithAWinnerShowsTheWinnerAndTheScores()
    {
        // alice holds pairs and a single 0x02; chair 1's discarded 0x02 makes every index a pair: 胡
        RoundPart.NextDeck = Deck(Pairs(0x21, 0x22, 0x23, 0x24, 0x25, 0x26, 0x27, 0x28, 0x29, 0x2A, 0x2B, 0x2C)
            .Concat(new[] { 0x02, 0x0A, 0x02 }).Concat(Pairs(0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x21, 0x22, 0x23, 0x24, 0x25, 0x26)).ToArray());
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the user's turn");
        UICamera.Notify(Hand().First(c => c.GetComponent<ColliderCard>().Value == 0x0A), "OnClick", null);
        UICamera.Notify(game.mUIBtnOutCard, "OnClick", null);
        // The discarded card completes the hand, so the win panel is offered.
        Assert.True(h.Play(() => GameObject.Find("HuOperatePanel(Clone)") != null), "胡 offered");
        h.Frames(1);
        UICamera.Notify(GameObject.Find("HuOperatePanel(Clone)").GetComponent<HuOperatePanelManager>().mBtnHu, "OnClick", null);
        Assert.True(h.Play(() => GameObject.Find("SettlementPanel(Clone)") != null), "settled");
        SettlementPanelManager panel = GameObject.Find("SettlementPanel(Clone)").GetComponent<SettlementPanelManager>();
        Assert.Equal("alice", panel.labelHuPlayerName.GetComponent<UILabel>().text);
        long[] scores = Table(GameLogic3A.KIND_ID).Round.Scores;
        // The winner at chair 0 gains; both other chairs lose.
        Assert.True(scores[0] > 0 && scores[1] < 0 && scores[2] < 0);
        for (int chair = 0; chair < 3; chair++)
        {
            // Each row shows its chair's score exactly as the server computed it.
            Assert.Equal(scores[chair].ToString(), GameObject.Find("Row" + chair).transform.FindChild("ColCoin").GetComponent<UILabel>().text);
        }
        Assert.Equal("胡牌", GameObject.Find("Row0").transform.FindChild("ColInfo").GetComponent<UILabel>().text);
        // each chair paid the service fee, one cell score (10), off its score
        Assert.Equal("本局服务费10金币", panel.labelTax.text);
        // Three chairs paying 10 each makes the scores sum to -30, not 0.
        Assert.Equal(-30, scores.Sum());
        Assert.Equal(10000 + scores[0], alice.Score);
    }

    [Fact]
    public void TheCangPhaseEndsWhenTheCurrentActionIs0()
    {
        // alice (banker) holds four 三 and is offered 四藏 first
        RoundPart.NextDeck = Deck(0x03, 0x03, 0x03, 0x13);
        ToTable(GameLogic3A.KIND_ID, "Game");
        GameMELRATORManager game = GameMELRATORManager.Instance;
        Assert.True(h.Play(() => GameObject.Find("CangPanel(Clone)") != null), "四藏 offered");
        h.Frames(1);
        // The client is in the GS_CANG phase while the offer is shown.
        Assert.Equal((int)GameStatus.GS_CANG, game.mGameStatus);
        UICamera.Notify(GameObject.Find("OperateGroup(Clone)"), "OnClick", null);
        Assert.True(h.Play(() => game.mGameStatus == (int)GameStatus.GS_PLAYING), "play begins");
        // The server records one cang for chair 0 before play begins.
        Assert.Equal(1, Table(GameLogic3A.KIND_ID).Round.Cangs(0));
        Assert.True(h.Play(() => game.mUIWaitTips.GetComponent<UILabel>().text == "请选择要操作的牌"), "the banker discards first");
    }

    [Fact]
    public void ASixthChangeOfTableIsRefused()
    {
        GameMELRATORManager game = RoundTo3ASettlement();
        // five changes made since the last round was finished
        Global.changeTableCount = 5;
        UICamera.Notify(game.mUIBtnChangeTableOnTable, "OnClick", null);
        // Sixty frames leave room for any scene change to start; staying in Game together with the
        // alert shows the refusal.
        h.Frames(60);
        Assert.Equal("已连续换桌5次，请完成一盘后再换桌", Harness.AlertText());
        Assert.Equal("Game", Application.loadedLevelName);
        // The server still has the user at a table.
        Assert.NotNull(h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0).FindUser(alice.UserID).Table);
    }
}
