// From the start to the hall: boot, version check, logins, Loading, heartbeat and disconnect,
// switch account and the hall's first requests, each from where its user starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameNetWork.Socket;
using Server;
using UnityEngine;
using Xunit;

public class LoginJobTests : IDisposable
{
    readonly Harness h = new Harness();
    readonly List<string> scenes = new List<string>();

    public LoginJobTests()
    {
        EngineLoop.SceneHook = level =>
        {
            scenes.Add(level);
            Scenes.Build(level);
        };
    }

    public void Dispose()
    {
        h.Dispose();
    }

    Account Alice()
    {
        return h.Servers.Accounts.Create("alice", "secret1");
    }

    /// <summary>Waits until the hall is up as this user, with its score request answered.</summary>
    void InHallAs(string name)
    {
        Assert.True(h.InHall(() => DataManager.Instance.UserData.username == name
            && h.Log.Contains("[login] user score of " + name + ": score")));
    }

    [Fact]
    public void BootRunsTheManagerChecksAndTheVersionCheck()
    {
        h.Boot();
        Assert.Contains("[web] GET /webservice/version.aspx", h.Log);
        Assert.Contains("最新版本:1 1", h.Log);
        Assert.NotNull(GameObject.Find("Manager").GetComponent<SocketManage>());
        Assert.DoesNotContain("[Exception]", h.Log);
    }

    [Theory]
    [InlineData("1", "0", null)]
    [InlineData("2", "1", "UpdateVer1(Clone)")]
    [InlineData("2", "0", "UpdateVer2(Clone)")]
    public void VersionCheckGoesOnOrOffersTheUpdate(string serverVersion, string force, string panel)
    {
        h.Servers.Web.Version = serverVersion;
        h.Servers.Web.Force = force;
        h.Boot();
        h.Frames(2);
        if (panel == null)
        {
            Assert.Contains("第一次进入，自动登录", h.Log);
            Assert.Null(GameObject.Find("UpdateVer1(Clone)"));
        }
        else
        {
            Assert.NotNull(GameObject.Find(panel));
            Assert.DoesNotContain("第一次进入，自动登录", h.Log);
        }
    }

    [Fact]
    public void AutoLoginWithTheCredentialsSavedByAnEarlierLogin()
    {
        Alice();
        PlayerPrefs.SetString("username", "alice");
        PlayerPrefs.SetString("password", "secret1");
        h.Boot();
        Assert.True(h.InHall());
        Assert.Equal("alice", DataManager.Instance.UserData.username);
    }

    [Fact]
    public void AutoLoginFromALoginCfFileWhichIsThenRemoved()
    {
        Alice();
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(h.DataPath, "Login.cf"))))
        {
            w.Write(0);
            foreach (string s in new[] { "alice", "secret1" })
            {
                byte[] b = System.Text.Encoding.UTF8.GetBytes(s);
                w.Write(b.Length);
                w.Write(b);
            }
        }
        h.Boot();
        Assert.True(h.InHall());
        Assert.False(File.Exists(Path.Combine(h.DataPath, "Login.cf")));
    }

    [Fact]
    public void LoginWithNameAndPasswordGoesThroughLoadingToTheHall()
    {
        Account alice = Alice();
        alice.Phone = "13800000000";
        alice.BankGold = 1234;
        alice.VipDate = new DateTime(2030, 5, 6);
        h.ToHall("alice", "secret1");
        Assert.Equal(new[] { "Login", "Loading", "Main" }, scenes);
        UserData user = DataManager.Instance.UserData;
        Assert.Equal(alice.UserID, user.userID);
        Assert.Equal("13800000000", user.dtp_user_tel);
        Assert.Equal(1234, user.BankGold);
        Assert.Equal(2030, (int)user.year);
        Assert.Equal(5, (int)user.Mouth);
        Assert.Equal("secret1", PlayerPrefs.GetString("password"));
    }

    [Theory]
    [InlineData("alice", "wrong", LoginServer.LogonErrorText)]
    [InlineData("", "secret1", "请输入用户名")]
    [InlineData("alice", "", "请输入密码")]
    public void AFailedLoginShowsWhy(string name, string password, string text)
    {
        Alice();
        h.Boot();
        Harness.TypeLogin(name, password);
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal(text, Harness.AlertText());
        Assert.Equal("Login", Application.loadedLevelName);
    }

    [Fact]
    public void TheIosBridgeHandsOverALogin()
    {
        Alice();
        h.Boot();
        GameObject.Find("UnityIOSBridge").SendMessage("Callback", "name=alice&pwd=secret1");
        InHallAs("alice");
        // kept for the next start to log in by itself
        Assert.Equal("secret1", PlayerPrefs.GetString("password"));
    }

    [Fact]
    public void TheIosBridgeOffersToSwitchWhenAnotherUserIsInTheHall()
    {
        Alice();
        h.Servers.Accounts.Create("bob", "secret2");
        h.ToHall("alice", "secret1");
        GameObject.Find("UnityIOSBridge").SendMessage("Callback", "name=bob&pwd=secret2");
        GameObject box = GameObject.Find("MessageBox(Clone)");
        Assert.Equal("你的账号不同，是否切换？", box.GetComponent<UIMessagebox>().LabelContent.GetComponent<UILabel>().text);
        h.Frames(1);
        UICamera.Notify(box.GetComponent<UIMessagebox>().BtnOk, "OnClick", null);
        // The new login screen logs in with the account the bridge handed over.
        InHallAs("bob");
    }

    [Fact]
    public void WechatSignInRefusedShowsTheAlert()
    {
        h.Boot();
        Harness.Click(LoginManager.Instance.btnWechat);
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal("微信登录失败", Harness.AlertText());
    }

    [Fact]
    public void TheServersHeartbeatKeepsTheLinkAliveAndItsCloseEndsInAnAlert()
    {
        Alice();
        h.Servers.Login.HeartbeatInterval = TimeSpan.FromMilliseconds(200);
        h.Boot();
        SocketManage.Instance.ConnectLoginServer();
        long before = SocketManage.Instance.LifeLastTime;
        Assert.True(h.Until(() => SocketManage.Instance.LifeLastTime > before));
        h.Servers.Login.DropAll();
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal("连接失败，请稍后再试或联系客服", Harness.AlertText());
    }

    /// <summary>A loopback listener in the login server's place: Define's login port points at it, and it accepts only when the test asks.</summary>
    TcpListener LoginListener(int backlog = 10)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start(backlog);
        Define.LOGIN_SERVER_PORT = ((IPEndPoint)listener.LocalEndpoint).Port;
        return listener;
    }

    [Fact]
    public void ALoginServerThatNeverTakesTheLinkShowsTheConnectTimeout()
    {
        h.Boot();
        TcpListener listener = LoginListener(1);
        // the listener's queue is full, so the login's connect is left unanswered
        List<TcpClient> queued = new List<TcpClient>();
        for (int i = 0; i < 3; i++)
        {
            TcpClient client = new TcpClient();
            client.ConnectAsync("127.0.0.1", Define.LOGIN_SERVER_PORT).Wait(300);
            queued.Add(client);
        }
        Harness.TypeLogin("alice", "secret1");
        Assert.True(h.Until(() => Harness.AlertText() != null));
        Assert.Equal("连接超时，请稍后再试或联系客服", Harness.AlertText());
        queued.ForEach(client => client.Close());
        listener.Stop();
    }

    [Fact]
    public void ALinkResetByTheServerIsReportedAndClosingALinkLeavesNoFault()
    {
        h.Boot();
        List<SocketEvent> errors = new List<SocketEvent>();
        EventDispatcher.addNetErrorEventHandler(errors.Add);
        TcpListener listener = LoginListener();
        SocketManage.Instance.ConnectLoginServer();
        Socket server = listener.AcceptSocket();
        server.LingerState = new LingerOption(true, 0);
        server.Close();
        Assert.True(h.Until(() => errors.Contains(SocketEvent.ReceiveFailed)));
        SocketManage.Instance.ConnectLoginServer();
        listener.AcceptSocket();
        SocketManage.Instance.CloseSoket();
        h.Until(() => false, 0.3f);
        EventDispatcher.removeNetErrorEventHandler(errors.Add);
        listener.Stop();
        Assert.DoesNotContain("[Exception]", h.Log);
    }

    [Fact]
    public void ASendOnTheLinkGoesOutFromTheConnectEventAndFailsQuietlyOnceTheLinkIsReset()
    {
        List<SocketEvent> events = new List<SocketEvent>();
        SocketClient.m_eSocketEventHandler = e => { lock (events) { events.Add(e); } };
        TcpListener listener = LoginListener();
        SocketClient client = new SocketClient(AddressFamily.InterNetwork);
        SocketClient.m_eSocketConnectEventHandler = () => client.SendData(new byte[] { 1, 2, 3 });
        client.ConnectServer("127.0.0.1", Define.LOGIN_SERVER_PORT);
        SocketClient.m_eSocketConnectEventHandler = null;
        Socket server = listener.AcceptSocket();
        byte[] sent = new byte[3];
        server.ReceiveTimeout = 2000;
        Assert.Equal(3, server.Receive(sent));
        server.LingerState = new LingerOption(true, 0);
        server.Close();
        Assert.True(h.Until(() => { lock (events) { return events.Contains(SocketEvent.ReceiveFailed); } }));
        client.SendData(new byte[] { 4 });
        Assert.True(h.Until(() => { lock (events) { return events.Contains(SocketEvent.SendFailed); } }));
        client.DisConnet();
        listener.Stop();
    }

    [Fact]
    public void SwitchAccountGoesBackToALoginScreenReadyForAnotherUser()
    {
        Alice();
        h.Servers.Accounts.Create("bob", "secret2");
        h.ToHall("alice", "secret1");
        UICamera.Notify(MainManager.Instance.btnSetting, "OnClick", null);
        h.Frames(1);
        UICamera.Notify(GameObject.Find("SettingPanel(Clone)").GetComponent<SettingPanelManager>().selectbtn, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Login" && LoginManager.Instance != null));
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        Assert.False(LoginManager.Instance.loadingPanel.activeSelf, "alice is not logged in again by herself");
        Harness.TypeLogin("bob", "secret2");
        InHallAs("bob");
    }

    [Fact]
    public void TheHallAsksForPropsScoreAndGameListAndLogsIntoVoice()
    {
        Account alice = Alice();
        alice.Score = 5555;
        alice.Props[1001] = 3;
        h.ToHall("alice", "secret1");
        Assert.True(h.Until(() => gotye.GotyeAPI.GetInstance().IsOnLine() == 1));
        Assert.Equal(5555, DataManager.Instance.UserData.gameScore);
        Assert.Equal(3, Global.RoseCount);
        // The list is grouped by kind: every server sits under its own kind.
        Assert.Equal(5, DataManager.Instance.listGameKind.Count);
        foreach (KeyValuePair<int, List<tagGameServer>> kind in DataManager.Instance.listGameServer)
        {
            Assert.True(DataManager.Instance.listGameKind.ContainsKey(kind.Key));
            Assert.All(kind.Value, s => Assert.Equal(kind.Key, (int)s.wKindID));
        }
        // A second list (as after two hours in the background) replaces the first without throwing.
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendRequestGamelist();
        Assert.True(h.Until(() => h.Log.Split("[login] game list").Length == 3 && DataManager.Instance.listGameKind.Count == 5));
        Assert.DoesNotContain("handler failed", h.Log);
    }
}
