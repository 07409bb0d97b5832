// The hall's rooms: hall pages, partner apps, gold room, too few coins, private tables and the chat
// room, each from where its user starts it, with the login, game-room and web stand-ins running.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the hall after login from where its user starts each task. It covers page navigation,
/// partner-app buttons, entering a gold room, the low-coin dialogs, private tables with passwords,
/// and the chat room. Widgets are clicked by sending OnClick through UICamera.Notify, and Until
/// polls for scenes, alerts or room state. The constructor records each scene load in scenes before
/// building it, so tests can check the order of loads. Other users join through raw TCP clients
/// (Elsewhere, SitElsewhere, Send) that log on to a GameRoom's port with built packets. The client
/// then sees real peers at tables and in chat.
/// </summary>
public class RoomJobTests : IDisposable
{
    readonly Harness h = new Harness();
    /// <summary>
    /// Filled by the SceneHook in load order; tests read the part after the last Main to see how a
    /// game was reached.
    /// </summary>
    readonly List<string> scenes = new List<string>();
    /// <summary>
    /// Created in the constructor before any Boot. Tests change its coins, bank, relief or password
    /// fields to set up what the servers will answer.
    /// </summary>
    Account alice;

    public RoomJobTests()
    {
        // The hook adds the level before Scenes.Build runs, so scenes holds each requested load in
        // order.
        EngineLoop.SceneHook = level =>
        {
            scenes.Add(level);
            Scenes.Build(level);
        };
        alice = h.Servers.Accounts.Create("alice", "secret1");
        // a fresh process: the private-room tests leave it set, and only the room rows clear it
        Global.isTailor = false;
    }

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>Logs alice in from the login screen and waits for the hall's game list.</summary>
    void ToHall()
    {
        // The wait ends once the user data holds a positive gameScore. That still holds with Score
        // at 100 in the low-coin tests.
        h.ToHall("alice", "secret1", () => DataManager.Instance.UserData.gameScore > 0);
    }

    /// <summary>The room row of a kind, as RoomGroup lists it from room.json.</summary>
    GameObject RoomRow(int kindID)
    {
        // The game icon lists its room rows; the two frames let the rows be built before they are
        // searched.
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        // Picks the kind's row with serverType 2 that is neither the private-table row nor a match
        // row. First throws if there is none.
        return UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == kindID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
    }

    /// <summary>
    /// Every live instance of T, used to count what the current page shows.
    /// </summary>
    static T[] Shown<T>()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    void Back()
    {
        // Each exit click steps back one hall page.
        UICamera.Notify(MainManager.Instance.mainUIBtnExit, "OnClick", null);
        h.Frames(2);
    }

    [Fact]
    public void TheHallPagesLeadFromTheGamesToTheRoomsTheirGroupsAndBack()
    {
        ToHall();
        // At first only the game list is shown.
        Assert.Single(Shown<GameGroupManager>());
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        // the rows of room.json by the game icon's kinds (the private-table row is of kind 3001), then its match row
        Assert.Equal(new[] { "room_sanjing", "room_dingzhi", "room_wujing", "room_shuadiaozi", "room_shuangbiegan", "room_dingzhi" },
            Shown<RoomItemManager>().Select(r => r.label.spriteName));
        // Opening the rows removes the game list rather than covering it.
        Assert.Empty(Shown<GameGroupManager>());

        UICamera.Notify(Shown<RoomItemManager>().First(r => r.tailor).gameObject, "OnClick", null);
        h.Frames(2);
        // The private-table row lists its kinds in this order.
        Assert.Equal(new[] { 3001, 333, 10, 301 }, Shown<TailorRoomItemManager>().Select(r => r.vo.kindID));
        Back();
        // Back from the private-table kinds restores all six room rows.
        Assert.Equal(6, Shown<RoomItemManager>().Length);

        // The match row is the one flagged match but not tailor. The last row shares the
        // private-table sprite but is not that row.
        UICamera.Notify(Shown<RoomItemManager>().First(r => r.match && !r.tailor).gameObject, "OnClick", null);
        h.Frames(2);
        Assert.Single(Shown<MatchGroupManager>());
        Assert.Empty(Shown<RoomItemManager>());
        // Two backs are needed: from the match groups to the rows, then from the rows to the game
        // list.
        Back();
        Back();
        Assert.Single(Shown<GameGroupManager>());
        Assert.Empty(Shown<RoomItemManager>());
        // a back at the game list keeps it
        Back();
        Assert.Single(Shown<GameGroupManager>());
    }

    [Theory]
    [InlineData("iconBtnLandLord", "http://www.cyneren.com/download/landlord.html")]
    [InlineData("iconBtnXueLiu", "http://www.cyneren.com/download/xl.html")]
    public void APartnerAppNotInstalledOpensItsDownloadPage(string button, string url)
    {
        ToHall();
        // tapped again until it answers: the hall's page may be shown anew (a new, not yet started page) by a late reply
        Assert.True(h.Until(() =>
        {
            GameGroupManager games = GameGroupManager.Instance;
            // Instance is read anew on each try, since a newer hall page may have replaced the one
            // tapped before.
            UICamera.Notify(button == "iconBtnLandLord" ? games.iconBtnLandLord : games.iconBtnXueLiu, "OnClick", null);
            // The harness logs each OpenURL call, so the URL in the log shows the download page
            // was asked for.
            return h.Log.Contains("Application.OpenURL(" + url + ")");
        }));
    }

    [Fact]
    public void AGoldRoomRowSeatsTheUserWithStandInPlayersAndLoadsTheGame()
    {
        ToHall();
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
        GameData game = DataManager.Instance.GameData;
        // The table fills to three players, the user's chair among them, before the game scene
        // runs.
        Assert.Equal(3, game.playersByChairID.Count);
        Assert.Equal(alice.UserID, game.playersByChairID[game.meChairID].dwUserID);
        GameRoom room = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0);
        // The server's table also has three seated, so the client's count matches the room.
        Assert.Equal(3, room.Tables[game.meTableID].SeatedCount);
        // Only loads after the last Main count: entering a room goes through Loading and then
        // Game.
        Assert.Equal(new[] { "Loading", "Game" }, scenes.Skip(scenes.LastIndexOf("Main") + 1));
    }

    /// <summary>The message box's text, then presses its OK.</summary>
    string ConfirmMessageBox()
    {
        // Fails the test if no message box shows before Until stops waiting.
        Assert.True(h.Until(() => GameObject.Find("MessageBox(Clone)") != null));
        UIMessagebox box = GameObject.Find("MessageBox(Clone)").GetComponent<UIMessagebox>();
        string text = box.LabelContent.GetComponent<UILabel>().text;
        // One frame passes between reading the text and pressing OK.
        h.Frames(1);
        UICamera.Notify(box.BtnOk, "OnClick", null);
        return text;
    }

    [Fact]
    public void ARefusedRoomLogonShowsWhy()
    {
        ToHall();
        // the password changed at another device since this one logged in
        alice.PasswordMD5 = sysUtility.MD5Tool.Encrypt("changed");
        // The client still sends the old hash, so the room refuses the logon.
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal(GameRoomServer.LogonErrorText, Harness.AlertText());
        // After the refusal the room holds no users.
        Assert.Empty(h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0).Users);
    }

    [Fact]
    public void TooFewCoinsWithEnoughInTheSafeBoxOffersTheSafeBox()
    {
        alice.Score = 100;
        alice.UserRight = 32;
        alice.BankGold = 5000;
        ToHall();
        // With 100 coins and 5000 in the bank, the client offers the safe box instead of entering.
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.Equal("您的金币少于1000,无法进入房间,是否去保险箱取钱", ConfirmMessageBox());
        // Pressing OK opens the SafeBox panel.
        Assert.True(h.Until(() => GameObject.Find("SafeBox(Clone)") != null));
    }

    [Fact]
    public void TooFewCoinsTakesTheReliefAndTheHallShowsTheCoins()
    {
        alice.Score = 100;
        ToHall();
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.Equal("您的金币少于1000无法进入房间,是否领取低保？", ConfirmMessageBox());
        // The relief lifts the score from 100 to 2100, a grant of 2000, and the hall's coin label
        // shows the new amount.
        Assert.True(h.Until(() => Harness.AlertText() != null && MainManager.Instance.uiPlayerCoin.GetComponent<UILabel>().text == "2100"));
        Assert.Equal("领取成功", Harness.AlertText());
        Assert.Equal(2100, alice.Score);
        // The store counts one relief taken.
        Assert.Equal(1, alice.ReliefsTaken);
    }

    [Fact]
    public void TooFewCoinsWithTheReliefsUsedUpGoesToTheFreeRoom()
    {
        alice.Score = 100;
        alice.ReliefDate = DateTime.Today;
        // Three reliefs already taken today, so the client offers the free room instead of another
        // relief.
        alice.ReliefsTaken = 3;
        ToHall();
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        Assert.Equal("您的金币少于1000,无法进入房间,是否进入免费房间？", ConfirmMessageBox());
        Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
        // The free room is found by its ROOM_LEV_FREE_GAME level, and the user sits at its table 0
        // in the chair the client was given.
        GameRoom free = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME);
        Assert.Equal(alice.UserID, free.Tables[0].Chairs[DataManager.Instance.GameData.meChairID].UserID);
    }

    [Fact]
    public void ReliefRefusedShowsWhy()
    {
        alice.Score = 100;
        alice.ReliefDate = DateTime.Today;
        alice.ReliefsTaken = 3;
        // no free room open today
        h.Servers.Login.Rooms = h.Servers.GameRoom.Rooms.Where(r => r.RoomLev != (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME).ToList();
        ToHall();
        UICamera.Notify(RoomRow(GameLogic3A.KIND_ID), "OnClick", null);
        // The box text is not checked here; pressing OK asks for the free room that the login
        // server no longer lists.
        ConfirmMessageBox();
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal(LoginServer.ReliefUsedUpText, Harness.AlertText());
        // The refusal leaves the score at 100.
        Assert.Equal(100, alice.Score);
    }

    /// <summary>Another user at another device, logged on to the room.</summary>
    static System.Net.Sockets.TcpClient Elsewhere(GameRoom room, Account user, string password)
    {
        // Connects to the room's port on the loopback address. Callers dispose the client in using
        // blocks, which closes the connection.
        System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient("127.0.0.1", room.Port);
        CMD_GR_LogonByUserID logon = new CMD_GR_LogonByUserID();
        logon.dwUserID = user.UserID;
        // The password goes as its MD5, the form the client sends.
        logon.szPassWord = sysUtility.MD5Tool.Encrypt(password);
        Send(client, 201, 102, logon.ToArray());
        return client;
    }

    static void Send(System.Net.Sockets.TcpClient client, int main, int sub, byte[] payload)
    {
        // Packet.Build frames the main and sub commands around the payload, and the whole packet
        // goes out in one write.
        byte[] packet = Packet.Build(main, sub, payload);
        client.GetStream().Write(packet, 0, packet.Length);
    }

    /// <summary>Another user at another device, sitting at a table of the room with a password.</summary>
    static System.Net.Sockets.TcpClient SitElsewhere(GameRoom room, Account user, string password, ushort table, string tablePass)
    {
        System.Net.Sockets.TcpClient client = Elsewhere(room, user, password);
        CMD_GR_UserSitReq sit = new CMD_GR_UserSitReq();
        sit.wTableID = table;
        // The table password goes as GBK bytes with its byte count, not its character count. A
        // two-character Chinese password is 4 bytes, and an empty one is 0.
        sit.szTablePass = RoomPackets.GBK(tablePass);
        sit.cbPassLen = (byte)sit.szTablePass.Length;
        // The sit goes on the same stream right after the logon, so the room reads the logon
        // first.
        Send(client, 202, 101, sit.ToArray());
        return client;
    }

    /// <summary>Hall, the game icon, the private-table row, the kind's row: the private room's table list.</summary>
    void ToPrivateRoom()
    {
        ToHall();
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        // The private-table row is the first row flagged tailor.
        RoomItemManager tailor = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>().First(r => r.tailor);
        UICamera.Notify(tailor.gameObject, "OnClick", null);
        h.Frames(2);
        TailorRoomItemManager row = UnityEngine.Object.FindObjectsOfType(typeof(TailorRoomItemManager)).Cast<TailorRoomItemManager>()
            .First(r => r.vo.kindID == GameLogic3A.KIND_ID);
        UICamera.Notify(row.gameObject, "OnClick", null);
        // The table list is used only once SRRoomManager exists and the room logon has finished.
        Assert.True(h.Until(() => SRRoomManager.Instance != null && h.Log.Contains("SUB_GR_LOGON_FINISH")));
        h.Frames(2);
    }

    static SRRoomItem[] TableRows()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(SRRoomItem)).Cast<SRRoomItem>().ToArray();
    }

    [Fact]
    public void PrivateTablesAreListedSearchedAndCreatedWithAPassword()
    {
        GameRoom room = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 1);
        Account bob = h.Servers.Accounts.Create("bob", "secret2");
        Account carol = h.Servers.Accounts.Create("carol", "secret3");
        // Both other users stay logged on for the whole block.
        using (SitElsewhere(room, bob, "secret2", 3, "pw1"))
        using (SitElsewhere(room, carol, "secret3", 5, ""))
        {
            // Waits until the server has bob's password on table 3 and carol seated at table 5, so
            // both rows exist when the list opens.
            Assert.True(h.Until(() => room.Tables[3].Locked && room.Tables[5].SeatedCount == 1));
            ToPrivateRoom();
            SRRoomItem row = TableRows().Single(r => r.tableData.Number == 3);
            // Rows show the table number plus one: table 3 is labelled 4.
            Assert.Equal("4", row.TableID.GetComponent<UILabel>().text);
            Assert.Equal("room_lock_logo", row.LockLogo.GetComponent<UISprite>().spriteName);

            // Searching by the shown label 4 finds table number 3.
            SRRoomManager.Instance.input_tableID.value = "4";
            UICamera.Notify(SRRoomManager.Instance.btn_Search, "OnClick", null);
            h.Frames(1);
            Assert.Equal(3, Assert.Single(TableRows()).tableData.Number);
            // the refresh button lists the tables again
            UICamera.Notify(SRRoomManager.Instance.btn_Update, "OnClick", null);
            // Refresh lists both occupied tables again.
            Assert.Equal(2, TableRows().Length);

            UICamera.Notify(SRRoomManager.Instance.btn_Create, "OnClick", null);
            h.Frames(1);
            CreateTable create = GameObject.Find("CreateTable(Clone)").GetComponent<CreateTable>();
            create.input_Password.value = "mine";
            UICamera.Notify(create.btn_Create, "OnClick", null);
            Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
            // The created table is number 0, with the user in chair 0 and the typed password
            // stored by the room.
            Assert.Equal(0, DataManager.Instance.GameData.meTableID);
            Assert.Equal("mine", room.Tables[0].Password);
            Assert.Equal(alice.UserID, room.Tables[0].Chairs[0].UserID);
        }
    }

    [Theory]
    [InlineData("pw1", null)]
    [InlineData("bad", GameRoomServer.WrongPasswordText)]
    public void JoiningALockedTableTakesItsPassword(string password, string refusal)
    {
        GameRoom room = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 1);
        Account bob = h.Servers.Accounts.Create("bob", "secret2");
        using (SitElsewhere(room, bob, "secret2", 3, "pw1"))
        {
            Assert.True(h.Until(() => room.Tables[3].Locked));
            ToPrivateRoom();
            // The one row listed is bob's locked table; clicking it asks for its password.
            UICamera.Notify(Assert.Single(TableRows()).gameObject, "OnClick", null);
            h.Frames(1);
            InputPassWord input = GameObject.Find("InputPassword(Clone)").GetComponent<InputPassWord>();
            input.input_Password.value = password;
            UICamera.Notify(input.btn_OK, "OnClick", null);
            // A null refusal marks the right password: the user joins as the second seat, and the
            // client knows both players.
            if (refusal == null)
            {
                Assert.True(h.Until(() => Application.loadedLevelName == "Game"));
                Assert.Equal(2, room.Tables[3].SeatedCount);
                Assert.Equal(2, DataManager.Instance.GameData.playersByUserID.Count);
            }
            else
            {
                Assert.True(h.Until(() => Harness.AlertText() != null));
                Assert.Equal(refusal, Harness.AlertText());
                // A refused join leaves only bob seated.
                Assert.Equal(1, room.Tables[3].SeatedCount);
            }
        }
    }

    [Fact]
    public void TheChatRoomShowsItsUsersAndTheLinesSentWithTheSendersNames()
    {
        // The chat room is found by the Chat kind at level 3.
        GameRoom room = h.Servers.GameRoom.FindRoom((int)GameType.Chat, 3);
        Account bob = h.Servers.Accounts.Create("bob", "secret2");
        using (System.Net.Sockets.TcpClient other = Elsewhere(room, bob, "secret2"))
        {
            // bob logs on first, so the room has one user before the client arrives.
            Assert.True(h.Until(() => room.Users.Count == 1));
            ToHall();
            UICamera.Notify(MainManager.Instance.btnChatRoom, "OnClick", null);
            // Two users and a finished logon mean the client's user list is complete.
            Assert.True(h.Until(() => room.Users.Count == 2 && h.Log.Contains("SUB_GR_LOGON_FINISH")));
            ChatRoomManager chat = GameObject.Find("ChatRoom(Clone)").GetComponent<ChatRoomManager>();
            // Sorted, so the order the list shows names in does not matter.
            Assert.Equal(new[] { "alice", "bob" }, chat.userlist.lines.OrderBy(n => n));

            chat.input.value = "hello";
            UICamera.Notify(chat.btn_Send, "OnClick", null);
            // The server logs the line with the sender's name and user ID.
            Assert.True(h.Until(() => h.Log.Contains("chat from alice(" + alice.UserID + "): hello")));
            // The user's own line and another user's line use different colour tags for the text.
            Assert.Equal("[a6a6a6]alice:[-][a8d8fa]hello[-]", chat.list.lines.Last());

            CMD_GR_UserChat line = new CMD_GR_UserChat();
            line.szChatMessage = RoomPackets.GBK("hi alice");
            line.wChatLength = (ushort)line.szChatMessage.Length;
            // bob's line goes straight to the room as GBK bytes with its byte length.
            Send(other, 202, 120, line.ToArray());
            // A second line appears once the room relays bob's message.
            Assert.True(h.Until(() => chat.list.lines.Count == 2));
            Assert.Equal("[a6a6a6]bob:[-][faeba8]hi alice[-]", chat.list.lines.Last());
        }
    }
}
