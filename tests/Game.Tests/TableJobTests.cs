// At the table: chat, gifts, horn, voice, the bankruptcy panel and the card back, each from where
// its user starts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using gotye;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh instance (xUnit's usual practice) and so its own Harness. Dispose also
/// resets the static round settings that BrokeAfterARound changes.
/// </summary>
public class TableJobTests : IDisposable
{
    readonly Harness h = new Harness();

    public void Dispose()
    {
        // Clears a short deck left by an earlier test, so the next table deals a normal one.
        RoundPart.NextDeck = null;
        RoundPart.StandInDelay = TimeSpan.FromSeconds(1);
        h.Dispose();
    }

    /// <summary>Logs name in from the login screen and waits for the hall's game list and prop box.</summary>
    Account LogIn(string name)
    {
        // An account the test created earlier is reused, so any props or score set on it before
        // login are kept; otherwise one is made with the same password.
        Account account = h.Servers.Accounts.Find(name) ?? h.Servers.Accounts.Create(name, "secret1");
        // The login screen reads these stored credentials once the Login scene loads.
        PlayerPrefs.SetString("username", name);
        PlayerPrefs.SetString("password", "secret1");
        h.Load("Login");
        Assert.True(h.InHall(() => DataManager.Instance.UserData.UserPropBox != null), "in the hall, the prop box counted");
        return account;
    }

    /// <summary>From the hall, a 三精 gold room's row: seated with stand-in players in the Game scene.</summary>
    void ToTable()
    {
        // Opens the game group through its icon button; the two frames let the room rows appear
        // before they are searched.
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        // Picks the 三精 gold room: serverType 2, and neither a tailor nor a match room.
        GameObject row = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == GameLogic3A.KIND_ID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
        UICamera.Notify(row, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game" && DataManager.Instance.GameData.playersByChairID.Count == 3));
        h.Frames(2);
    }

    /// <summary>The seat's head, Player1 (the user) .. Player3, as the table shows it.</summary>
    static GameObject Seat(int n)
    {
        return GameObject.Find("PlayerGroup/Player" + n + "/Head");
    }

    /// <summary>
    /// A typed line and a quick phrase both end up on Player1's bubble, because the user is always
    /// Player1.
    /// </summary>
    [Fact]
    public void TableChatLineAndQuickPhraseShowOnTheSendersBubble()
    {
        LogIn("alice");
        ToTable();
        GameObject chat = GameObject.Find("btnChat");
        UICamera.Notify(chat, "OnClick", null);
        GameChatPanelManager panel = GameChatPanelManager.Instance;
        Assert.True(panel.gameObject.activeSelf);
        panel.input.value = "hello table";
        UICamera.Notify(panel.btn_Send, "OnClick", null);
        UILabel bubble = Seat(1).transform.Find("ChatBubble/m_Label").GetComponent<UILabel>();
        Assert.True(h.Until(() => bubble.text == "hello table"));
        // Sending closes the chat panel, so it is opened again for the quick phrase.
        Assert.False(panel.gameObject.activeSelf);

        UICamera.Notify(chat, "OnClick", null);
        h.Frames(1);
        // The third quick phrase in the grid should show the text at easychat[2].
        UICamera.Notify(panel.grid.transform.GetChild(2).gameObject, "OnClick", null);
        Assert.True(h.Until(() => bubble.text == GameChatPanelManager.easychat[2]));
        Assert.Contains("table chat from alice", h.Log);
        Assert.Contains("NGUITools.PlaySound m2", h.Log);
    }

    /// <summary>Taps the head of Player n and waits for the gift panel it opens.</summary>
    PropManager GiftPanel(int n)
    {
        // Tapping a seat's head image opens the gift panel for that seat's player.
        UICamera.Notify(Seat(n).transform.Find("HeadImg/btnHeadImage").gameObject, "OnClick", null);
        h.Frames(2);
        // The panel is found by the name of its prefab clone.
        return GameObject.Find("CommonPropPrefabs(Clone)").GetComponent<PropManager>();
    }

    [Fact]
    public void GiftFromTheSendersPropBoxFliesToTheTablemateWhoseCharmRises()
    {
        // Created before LogIn, so LogIn finds this account and its two roses.
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_ROSE] = 2;
        LogIn("alice");
        ToTable();
        Assert.Equal(2, Global.RoseCount);
        GameData game = DataManager.Instance.GameData;
        // The tablemate whose chair maps to display position 2, which is the head GiftPanel(2)
        // taps.
        GamePlayer mate = game.playersByChairID.Values.Single(p => GameLogic3A.Instance.GetPlayerChair(game.meChairID, p.wChairID) == 2);
        PropManager panel = GiftPanel(2);
        Assert.Equal(Utility.GetPlatfromEncodingString(mate.szName), panel.NameLabel.text);
        // "x2" matches the two roses set on the account.
        Assert.Equal("x2", panel.Prop1Count.text);
        // The panel also loads the prop box from the web service; waiting for that request keeps
        // the gift from racing it.
        Assert.True(h.Until(() => h.Log.Contains("[web] GET /webservice/UserBox.aspx")));

        // Prop1 is the rose, and sending it costs one from both the client count and the account.
        UICamera.Notify(panel.btn_Prop1, "OnClick", null);
        // the 202/112 after the gift carries the receiver's charm
        Assert.True(h.Until(() => Global.UserCharm.ContainsKey(mate.dwUserID) && Global.UserCharm[mate.dwUserID] == 1));
        Assert.Equal(1, Global.RoseCount);
        Assert.Equal(1, alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_ROSE]);
        Assert.NotNull(GameObject.Find("PropItem(Clone)"));
    }

    [Fact]
    public void AGiftToOneselfIsRefusedByThePanel()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_ROSE] = 2;
        LogIn("alice");
        ToTable();
        PropManager panel = GiftPanel(1);
        UICamera.Notify(panel.btn_Prop1, "OnClick", null);
        // The condition never holds, so this only waits out the span and gives a wrongly sent gift
        // time to reach the server.
        h.Until(() => false, 1);
        Assert.Equal(2, alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_ROSE]);
        // The room server logs each gift it handles; here there is no such line.
        Assert.DoesNotContain("[room] gift", h.Log);
    }

    [Fact]
    public void HornGoesToEveryoneInTheRoomAndTheHornCountDrops()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_LABA] = 1;
        Account carol = h.Servers.Accounts.Create("carol", "secret1");
        // Enough score for carol to take a seat in the gold room.
        carol.Score = 100000;
        LogIn("alice");
        ToTable();
        List<string> carolGot = new List<string>();
        // carol sits at the next table, so a horn reaching her shows it goes to the whole room,
        // not just this table. The using block closes her link afterwards.
        using (SeatElsewhere(carol, (ushort)(DataManager.Instance.GameData.meTableID + 1), carolGot))
        {
            // Prop5 on the gift panel opens the horn panel.
            UICamera.Notify(GiftPanel(2).btn_Prop5, "OnClick", null);
            h.Frames(2);
            GameBuglePropertyManager horn = GameObject.Find("GameBuglePropertyPanel(Clone)").GetComponent<GameBuglePropertyManager>();
            horn.input.value = "hello room";
            UICamera.Notify(horn.btn_Send, "OnClick", null);
            Assert.True(h.Until(() => MsgPanelManager.Instance.curMsg.text == "hello room"));
            Assert.Equal(0, Global.LaBaCount);
            Assert.Equal(0, alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_LABA]);
            Assert.True(h.Until(() =>
            {
                // The link's callback fills carolGot under this same lock.
                lock (carolGot)
                {
                    // 402/2 is the main/sub command pair carol's link received.
                    return carolGot.Contains("402/2");
                }
            }));
        }
    }

    [Fact]
    public void AHornWithAnEmptyTextIsNotSent()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_LABA] = 1;
        LogIn("alice");
        ToTable();
        UICamera.Notify(GiftPanel(2).btn_Prop5, "OnClick", null);
        h.Frames(2);
        GameBuglePropertyManager horn = GameObject.Find("GameBuglePropertyPanel(Clone)").GetComponent<GameBuglePropertyManager>();
        // Send is pressed with the input left empty.
        UICamera.Notify(horn.btn_Send, "OnClick", null);
        h.Until(() => false, 1);
        // The horn is still on the account, so nothing was spent.
        Assert.Equal(1, alice.Props[(ushort)E_BR_OP_ID.E_BR_UITEM_LABA]);
        Assert.DoesNotContain("[room] horn", h.Log);
    }

    /// <summary>A second user of the voice service: logged in as name, in the room; keeps what it hears and records.</summary>
    public class VoiceUser : DispatchProxy
    {
        public GotyeAPI Api;
        public readonly List<GotyeMessage> Heard = new List<GotyeMessage>();
        public GotyeMessage Recorded;

        public static VoiceUser Enter(string name, GotyeRoom room)
        {
            ChatListener listener = Create<ChatListener, VoiceUser>();
            VoiceUser user = (VoiceUser)(object)listener;
            user.Api = new GotyeAPI();
            user.Api.Init(GotyeManager.appKey, "test");
            user.Api.AddListener(listener);
            // Callers pass a user ID as the name, so the table sees this voice user as that
            // player.
            user.Api.Login(name, null);
            user.Api.EnterRoom(room);
            return user;
        }

        /// <summary>Records a talk and sends it to the room.</summary>
        public void Talk()
        {
            // MainLoop has to run after StopTalk so the onStopTalk callback stores Recorded before
            // it is sent.
            Api.StartTalk(GotyeManager.Instance.room, GotyeWhineMode.GotyeWhineModeDefault, false, 20000);
            Api.StopTalk();
            Api.MainLoop();
            Api.SendMessage(Recorded);
        }

        /// <summary>
        /// Any other callback is ignored. Returning null is enough for callbacks that return
        /// nothing.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "onReceiveMessage")
            {
                Heard.Add((GotyeMessage)args[0]);
            }
            else if (method.Name == "onStopTalk")
            {
                // The recorded message is the third argument of onStopTalk.
                Recorded = (GotyeMessage)args[2];
            }
            return null;
        }
    }

    /// <summary>Another user of the room, on a link of its own, seated at the given table; got keeps what it gets.</summary>
    TcpClient SeatElsewhere(Account account, ushort tableID, List<string> got = null)
    {
        // Level 0 of the 三精 kind, the same room the user joins through ToTable.
        GameRoom room = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, 0);
        TcpClient client = new TcpClient("127.0.0.1", room.Port);
        // TimeSpan.Zero is passed as the link's timing argument. Each command received is noted as
        // "main/sub" when a list is given, and a closed link is ignored.
        PacketConnection link = new PacketConnection(client, account.Name, TimeSpan.Zero, (l, cmd) =>
        {
            if (got != null)
            {
                lock (got)
                {
                    got.Add(cmd.head.cmdCommand.wMainCmdID + "/" + cmd.head.cmdCommand.wSubCmdID);
                }
            }
        }, l => { });
        link.Start();
        CMD_GR_LogonByUserID logon = new CMD_GR_LogonByUserID();
        logon.dwUserID = account.UserID;
        // The room logs in by user ID and the account's stored MD5 password.
        logon.szPassWord = account.PasswordMD5;
        link.Send(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_USERID, logon.ToArray());
        CMD_GR_UserSitReq sit = new CMD_GR_UserSitReq();
        sit.wTableID = tableID;
        // Chair 0 of the given table is requested.
        sit.wChairID = 0;
        link.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SIT_REQ, sit.ToArray());
        // The caller disposes the client, and that ends the link.
        return client;
    }

    [Fact]
    public void ADroppedLinkAtATableShowsOneAlertWhoseOkGoesBackToTheHall()
    {
        LogIn("alice");
        ToTable();
        // Cutting every room link from the server side should trigger the disconnect alert.
        h.Servers.GameRoom.DropAll();
        Assert.True(h.Until(() => Harness.AlertText() != null));
        h.Frames(2);
        // Exactly one alert, so the drop is not reported twice.
        AlertController alert = (AlertController)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AlertController)));
        Assert.Equal("网络连接已断开，请重新进入", alert.alertContent.text);
        UICamera.Notify(alert.okButton, "OnClick", null);
        // Main is the hall scene.
        Assert.True(h.Until(() => Application.loadedLevelName == "Main"));
    }

    [Fact]
    public void VoiceTalkGoesToTheRoomAndATablematesTalkIsPlayed()
    {
        Account carol = h.Servers.Accounts.Create("carol", "secret1");
        carol.Score = 100000;
        uint mate;
        VoiceUser bob = AtTableWithTheVoicePanel(out mate);
        GameData game = DataManager.Instance.GameData;

        // alice holds the mic and lets go over it: the talk reaches bob
        TalkOverTheMic(bob);

        // a tablemate's talk is played; one from carol at another table is not
        bob.Talk();
        // A talk from the tablemate is played and logged with the sender's ID.
        Assert.True(h.Until(() => h.Log.Contains("GotyeAPI.PlayMessage Audio from " + mate)));
        using (SeatElsewhere(carol, (ushort)(game.meTableID + 1)))
        {
            // Waiting until the room data puts carol at the next table makes her talk come from
            // outside the user's table.
            Assert.True(h.Until(() => DataManager.Instance.RoomData.GetPlayer(carol.UserID) != null
                && DataManager.Instance.RoomData.GetPlayer(carol.UserID).wTableID == game.meTableID + 1));
            VoiceUser carolVoice = VoiceUser.Enter(carol.UserID.ToString(), GotyeManager.Instance.room);
            carolVoice.Talk();
            h.Frames(10);
            // The trailing " (" keeps an ID that starts with carol's digits from matching.
            Assert.DoesNotContain("GotyeAPI.PlayMessage Audio from " + carol.UserID + " (", h.Log);
            // The log shows carol's talk arrived and was seen by its sender ID, yet it was not
            // played.
            Assert.Contains("发送语音的玩家id" + carol.UserID, h.Log);
        }
    }

    /// <summary>alice at a 三精 table with the voice panel open, and a tablemate of hers in the table's voice room.</summary>
    VoiceUser AtTableWithTheVoicePanel(out uint mate)
    {
        LogIn("alice");
        ToTable();
        GameData game = DataManager.Instance.GameData;
        // Any seated player other than the user will do as the tablemate.
        mate = game.playersByChairID.Values.First(p => p.wChairID != game.meChairID).dwUserID;
        VoiceUser bob = VoiceUser.Enter(mate.ToString(), GotyeManager.Instance.room);
        // Opens the voice panel, whose mic button TalkOverTheMic holds.
        UICamera.Notify(GameObject.Find("btnVoice"), "OnClick", null);
        h.Frames(2);
        return bob;
    }

    /// <summary>Holds the mic and lets go over it; bob hears the user's talk.</summary>
    void TalkOverTheMic(VoiceUser bob)
    {
        // The mic must be hovered so that the touch begin and end reach it as a press and a
        // release; the 30 frames in between are the recording time.
        UICamera.hoveredObject = VoicePanelManager.Instance.btn_Mic;
        Input.SetTouches(new Touch(0, new Vector2(), TouchPhase.Began));
        h.Frames(30);
        Input.SetTouches(new Touch(0, new Vector2(), TouchPhase.Ended));
        Assert.True(h.Until(() =>
        {
            // bob's callbacks only run when his MainLoop is pumped, so it is pumped inside the
            // wait.
            bob.Api.MainLoop();
            return bob.Heard.Count == 1;
        }));
        // The talk is sent under the user's ID as the sender name.
        Assert.Equal(DataManager.Instance.UserData.userID.ToString(), bob.Heard[0].Sender.Name);
    }

    [Fact]
    public void VoiceTurnedOnAtTheTableEntersTheRoomSoATalkGoesOut()
    {
        // The voice setting is stored before the table loads. The click on btn_Contral then
        // switches it, and a talk must still reach bob.
        PlayerPrefs.SetInt("voice_contral", 1);
        uint mate;
        VoiceUser bob = AtTableWithTheVoicePanel(out mate);
        UICamera.Notify(VoicePanelManager.Instance.btn_Contral, "OnClick", null);
        TalkOverTheMic(bob);
    }

    /// <summary>At a 三精 table, a round that leaves alice below the room's limit; its bankruptcy panel.</summary>
    BankRuptcy BrokeAfterARound(Account alice)
    {
        RoundPart.StandInDelay = TimeSpan.FromMilliseconds(20);
        // a short deck: the round is a draw after a few turns
        RoundPart.NextDeck = GameLogic3A.Instance.GetCardData().Take(79).ToArray();
        // The score is set under a lock on the account object.
        lock (alice)
        {
            // just above the room's limit of 1000: the round's service fee (10) takes her below it
            alice.Score = 1005;
        }
        ToTable();
        // The second argument lets the wait run longer than usual for the whole round.
        Assert.True(h.Until(() => GameObject.Find("BankRuptcy(Clone)") != null, 40), "the round ended and 120/4 came");
        h.Frames(1);
        return GameObject.Find("BankRuptcy(Clone)").GetComponent<BankRuptcy>();
    }

    [Fact]
    public void BrokeAfterARoundTheGamesPanelPaysTheRelief()
    {
        Account alice = LogIn("alice");
        BankRuptcy panel = BrokeAfterARound(alice);
        UICamera.Notify(panel.btn_FreeCoin, "OnClick", null);
        Assert.True(h.Until(() => panel.TitleRuptcy.GetComponent<UILabel>().text == "恭喜你获得免费金币"));
        // The relief is 2000, so the score goes 1005 − 10 fee = 995, then 995 + 2000 = 2995.
        Assert.Equal("2000", panel.CoinCount.text);
        Assert.Equal(2995, alice.Score);
    }

    [Fact]
    public void WithTheReliefsUsedUpThePanelCountsDownAndGoesToTheFreeRoom()
    {
        Account alice = LogIn("alice");
        // Three reliefs already taken today leave none, so the panel shows a countdown instead of
        // the coin button.
        alice.ReliefDate = DateTime.Today;
        alice.ReliefsTaken = 3;
        BankRuptcy panel = BrokeAfterARound(alice);
        Assert.Equal("破产补助倒计时：", panel.TitleRuptcy.GetComponent<UILabel>().text);
        // Minutes of at least two digits, then two digits of seconds.
        Assert.Matches("^[0-9]{2,}:[0-9]{2}$", panel.CoinCount.text);
        UICamera.Notify(panel.btn_EnterFreeRoom, "OnClick", null);
        GameRoom free = h.Servers.GameRoom.FindRoom(GameLogic3A.KIND_ID, (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME);
        // Success means alice is seated at a table in the free room's own server, not only that
        // the Game scene loaded.
        Assert.True(h.Until(() => Application.loadedLevelName == "Game" && free.FindUser(alice.UserID) != null
            && free.FindUser(alice.UserID).Table != null, 15));
    }

    [Fact]
    public void CardBackSwitchStoresTheChoiceAndTheNextTableLoadsThatAtlas()
    {
        LogIn("alice");
        UICamera.Notify(GameObject.Find("Main").GetComponent<MainManager>().btnSetting, "OnClick", null);
        h.Frames(2);
        SettingPanelManager settings = GameObject.Find("SettingPanel(Clone)").GetComponent<SettingPanelManager>();
        // The card button stores Salix both in PlayerPrefs and in Global.
        UICamera.Notify(settings.m_goCardSelectBtn, "OnClick", null);
        Assert.Equal((int)CardPatternType.Salix, PlayerPrefs.GetInt("CardPatternType"));
        Assert.Equal(CardPatternType.Salix, Global.playerCardPatternType);

        // the next table deals its cards from that atlas
        UIManage.Instance.HidePanel(settings.gameObject);
        ToTable();
        ColliderCard card = null;
        // Waits for the first dealt card to exist.
        Assert.True(h.Until(() => (card = UnityEngine.Object.FindObjectsOfType(typeof(ColliderCard)).Cast<ColliderCard>().FirstOrDefault()) != null));
        // The card face uses the atlas of the chosen Salix back.
        Assert.Equal("MELRATOR_S_Card", card.up.GetComponent<UISprite>().atlas.name);
    }
}
