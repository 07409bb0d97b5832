// The profile: from the hall's head and the profile's tabs, through the scripts' own handlers,
// with the login server and the web service running.
using System;
using System.IO;
using System.Linq;
using Server;
using sysUtility;
using UnityEngine;
using Xunit;

public class ProfileJobTests : IDisposable
{
    const string Tel = "13700001111";
    readonly Harness h = new Harness();

    public void Dispose()
    {
        // a fresh process starts with no nickname typed
        Global.NiceName = "";
        h.Dispose();
    }

    /// <summary>Logs the account in from the login screen and waits for the hall.</summary>
    void LogIn(string name, string password)
    {
        h.ToHall(name, password);
    }

    /// <summary>Clicks the hall's head; the next frame the profile's info tab has started.</summary>
    InfomationManager OpenProfile()
    {
        Harness.Click(MainManager.Instance.HeadImg);
        h.Frames(1);
        return InfomationManager.Instance;
    }

    T Open<T>(GameObject button) where T : Component
    {
        Harness.Click(button);
        h.Frames(1);
        return One<T>();
    }

    static T One<T>() where T : Component
    {
        return (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).First();
    }

    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    bool Alerted(string text)
    {
        return h.Until(() => UnityEngine.Object.FindObjectsOfType(typeof(AlertController)).Any(a => ((AlertController)a).alertContent.text == text));
    }

    [Fact]
    public void TheProfileShowsTheUsersData()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Score = 4321;
        alice.GamePoint = 55;
        alice.Tickets = 7;
        alice.Phone = Tel;
        alice.Experience = 120;
        alice.ClassLevel = 1;
        alice.Loveliness = 2500;
        alice.VipDate = new DateTime(2030, 5, 6);
        alice.WinCount = 2;
        alice.LostCount = 1;
        LogIn("alice", "secret1");
        // coins won since the logon show once the head click's 110/140 is answered
        alice.Score = 6000;
        InfomationManager info = OpenProfile();
        Assert.Equal("4321", info.lb_Coin.text);
        Assert.True(h.Until(() => info.lb_Coin.text == "6000"));
        Assert.Equal("55", info.lb_Gold.text);
        Assert.Equal("7", info.lb_Raffle.text);
        Assert.Equal("alice", info.lb_ID.text);
        Assert.Equal("alice", info.lb_Name.text);
        Assert.Equal(Tel, info.lb_Tel.text);
        Assert.Equal("1", info.lb_Level.text);
        Assert.Equal("120/150", info.lb_Exp.text);
        Assert.Equal("66%", info.lb_WinRate.text);
        Assert.Equal("ml3", info.CharmTag.GetComponent<UISprite>().spriteName);
        Assert.True(info.VIPTag.activeSelf);
        Assert.Equal("2030/5/6", info.VIPOverData.transform.FindChild("Lable").GetComponent<UILabel>().text);
        Assert.Equal("MT01", info.btn_HeadImge.GetComponent<UITexture>().mainTexture.name);
        // the tabs: the game record opens, the info closes
        Harness.Click(Find("VsLog"));
        h.Frames(1);
        Assert.True(Find("UserPanel(Clone)").transform.FindChild("VsLogPanel").gameObject.activeSelf);
        Assert.False(info.gameObject.activeSelf);
    }

    [Fact]
    public void APresetFaceIsKeptAndShown()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        InfomationManager info = OpenProfile();
        ChangeHeadImage panel = Open<ChangeHeadImage>(info.btn_HeadImge);
        Assert.True(panel.MHead.activeSelf);
        Harness.Click(panel.mhead3);
        Assert.True(h.Until(() => DataManager.Instance.UserData.faceID == 3));
        Assert.Equal(3, alice.FaceID);
        Assert.Equal("MT03", MainManager.Instance.HeadImg.GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("MT03", info.btn_HeadImge.GetComponent<UITexture>().mainTexture.name);
    }

    [Fact]
    public void APhotoIsUploadedInPartsKeptAndServedOnTheAvatarHost()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        ChangeHeadImage panel = Open<ChangeHeadImage>(OpenProfile().btn_HeadImge);
        Harness.Click(panel.btn_Choose);
        Harness.Click(panel.btn_Camera);
        Assert.True(h.Until(() => DataManager.Instance.UserData.faceID == 10));
        byte[] photo = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "image.jpg"));
        Assert.Equal(photo, alice.Face);
        Assert.Equal(10, alice.FaceID);
        // the hall fetches a face it lacks from the avatar host, as for other users
        string headPath = MainManager.Instance.HeadPath;
        File.Delete(headPath);
        MainManager.Instance.InitFace();
        Assert.True(h.Until(() => File.Exists(headPath)));
        Assert.Equal(photo, File.ReadAllBytes(headPath));
    }

    [Fact]
    public void AFaceTheAvatarHostLacksIsNotKeptAndIsFetchedOnceItIsThere()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.FaceID = 10;
        LogIn("alice", "secret1");
        Assert.True(h.Until(() => h.Log.Contains("404, no face")));
        h.Frames(2);
        string headPath = MainManager.Instance.HeadPath;
        Assert.False(File.Exists(headPath));
        alice.Face = new byte[] { 1, 2, 3 };
        MainManager.Instance.InitFace();
        Assert.True(h.Until(() => File.Exists(headPath)));
        Assert.Equal(alice.Face, File.ReadAllBytes(headPath));
    }

    [Fact]
    public void ANewNicknameIsKeptAndShownAndAnEmptyOneIsNotSent()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        InfomationManager info = OpenProfile();
        Changename panel = Open<Changename>(info.btn_ExchangeName);
        panel.inputName.value = "";
        Harness.Click(panel.btn_Sure);
        Assert.True(Alerted("昵称不能为空"));
        panel.inputName.value = "小明";
        Harness.Click(panel.btn_Sure);
        Assert.True(h.Until(() => info.lb_Name.text == "小明"));
        Assert.Equal("小明", alice.NickName);
        Assert.Equal("小明", MainManager.Instance.uiPlayerName.GetComponent<UILabel>().text);
        Assert.Single(h.Log.Split('\n'), l => l.Contains("[login] modify individual"));
    }

    [Fact]
    public void ANewGenderIsKeptAndShown()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        InfomationManager info = OpenProfile();
        Harness.Click(info.btn_SexWomen);
        Assert.True(h.Until(() => DataManager.Instance.UserData.gender == GameGender.GAME_GENDER_GIRL));
        Assert.Equal(1, alice.Gender);
        Assert.Equal("Userinfo_Checked", info.btn_SexWomen.GetComponent<UISprite>().spriteName);
        Assert.Equal("Userinfo_Uncheck", info.btn_SexMen.GetComponent<UISprite>().spriteName);
        Assert.Equal("WT01", MainManager.Instance.HeadImg.GetComponent<UITexture>().mainTexture.name);
    }

    [Fact]
    public void AGuestBindsAPhoneAndSetsAPassword()
    {
        Account guest = h.Servers.Accounts.Create("guest123456", "654321");
        guest.AccountType = 10;
        LogIn("guest123456", "654321");
        BindPhone panel = Open<BindPhone>(OpenProfile().btn_BindPhone);
        panel.lb_Tel.value = Tel;
        Harness.Click(panel.btn_Send);
        Assert.True(Alerted("验证码已发送"));
        panel.lb_Iden.value = h.Servers.Web.LastSms(Tel);
        Harness.Click(panel.btn_OK);
        Assert.True(Alerted("绑定成功"));
        Assert.Equal(Tel, guest.Phone);
        Assert.Equal(Tel, DataManager.Instance.UserData.dtp_user_tel);
        // offered to set a password
        UIMessagebox box = Find("MessageBox(Clone)").GetComponent<UIMessagebox>();
        Assert.Equal("您已绑定完手机，是否马上修改密码", box.LabelContent.GetComponent<UILabel>().text);
        SetPassword set = Open<SetPassword>(box.BtnOk);
        Assert.Null(Find("MessageBox(Clone)"));
        set.iptNewpassword.value = "newpw1";
        set.iptOkpassword.value = "newpw1";
        Harness.Click(set.btnok);
        Assert.True(h.Until(() => DataManager.Instance.UserData.tourist == 1));
        Assert.Equal(MD5Tool.Encrypt("newpw1"), guest.PasswordMD5);
        Assert.Equal(1, guest.AccountType);
        Assert.Equal("newpw1", PlayerPrefs.GetString("password"));
        // later requests carry the new password: the head's wealth refresh is answered
        guest.Score = 6000;
        OpenProfile();
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameScore == 6000));
    }

    [Fact]
    public void AWrongSmsCodeIsRefused()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        BindPhone panel = Open<BindPhone>(OpenProfile().btn_BindPhone);
        panel.lb_Tel.value = Tel;
        Harness.Click(panel.btn_Send);
        Assert.True(Alerted("验证码已发送"));
        panel.lb_Iden.value = ((int.Parse(h.Servers.Web.LastSms(Tel)) + 1) % 1000000).ToString("D6");
        Harness.Click(panel.btn_OK);
        Assert.True(Alerted("验证码错误"));
        Assert.Equal("", alice.Phone);
        Assert.Equal("", DataManager.Instance.UserData.dtp_user_tel);
    }

    RealName OpenRealName()
    {
        OpenProfile();
        Harness.Click(Find("IDManage"));
        h.Frames(1);
        return Open<RealName>(IDManager.Instance.btn_RealName);
    }

    [Fact]
    public void TheRealNameIsCheckedKeptAndBadged()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        RealName panel = OpenRealName();
        Assert.False(IDManager.Instance.logo.activeSelf);
        panel.input_ID.value = "110101199001011234";
        panel.input_name.value = "张三";
        Harness.Click(panel.btn_Ok);
        Assert.True(Alerted("实名认证成功"));
        // in a form, not the URL, and the ID card is not logged by the client
        Assert.Contains("[web] POST /webservice/changeinfo.aspx", h.Log);
        Assert.DoesNotContain("\n110101199001011234\n", h.Log.Replace("\r", ""));
        Assert.Equal("张三", alice.RealName);
        Assert.Equal("110101199001011234", alice.IDCard);
        Assert.Equal(1, DataManager.Instance.UserData.realname);
        Assert.True(IDManager.Instance.logo.activeSelf);
    }

    [Fact]
    public void ARealNameWithAWrongPasswordIsRefused()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        // the password was changed elsewhere since this logon
        alice.PasswordMD5 = MD5Tool.Encrypt("other");
        RealName panel = OpenRealName();
        panel.input_ID.value = "110101199001011234";
        panel.input_name.value = "张三";
        Harness.Click(panel.btn_Ok);
        Assert.True(Alerted("密码错误，认证失败"));
        Assert.Null(alice.RealName);
        Assert.Equal(0, DataManager.Instance.UserData.realname);
    }

    UpdatePasswordManager OpenChangePassword()
    {
        OpenProfile();
        Harness.Click(Find("IDManage"));
        h.Frames(1);
        return Open<UpdatePasswordManager>(IDManager.Instance.btn_PassWord);
    }

    [Theory]
    [InlineData("secret1", "修改成功!")]
    [InlineData("wrong", "修改失败！错误码：0")]
    public void ThePasswordChangesOnlyWithTheRightOldOne(string old, string alert)
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        LogIn("alice", "secret1");
        UpdatePasswordManager panel = OpenChangePassword();
        panel.iptOldpassword.value = old;
        panel.iptNewpassword.value = "secret2";
        panel.iptOkpassword.value = "secret2";
        Harness.Click(panel.btnok);
        Assert.True(Alerted(alert));
        bool changed = old == "secret1";
        Assert.Equal(MD5Tool.Encrypt(changed ? "secret2" : "secret1"), alice.PasswordMD5);
        Assert.Equal(changed ? "secret2" : "secret1", PlayerPrefs.GetString("password"));
    }

    [Fact]
    public void TheGameRecordShowsTodaysRounds()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        DateTime now = DateTime.Now;
        alice.RoundsPlayed.Add(new PlayedRound { Time = now.AddDays(-1), KindID = 1, ServerID = 1, Score = 900, Won = true });
        alice.RoundsPlayed.Add(new PlayedRound { Time = now.Date.AddSeconds(1), KindID = 1, ServerID = 1, Score = 300, Won = true });
        alice.RoundsPlayed.Add(new PlayedRound { Time = now.Date.AddSeconds(2), KindID = 1, ServerID = 1, Score = -100, Won = false });
        alice.RoundsPlayed.Add(new PlayedRound { Time = now.Date.AddSeconds(3), KindID = 1, ServerID = 1, Score = 200, Won = true });
        LogIn("alice", "secret1");
        OpenProfile();
        Harness.Click(Find("VsLog"));
        h.Frames(1);
        VsLog log = One<VsLog>();
        Assert.True(h.Until(() => log.lb_count.text == "3"));
        Assert.Equal("2", log.lb_win.text);
        Assert.Equal("400", log.lb_coin.text);
        VsLogPanelManager[] rows = log.grid.GetComponentsInChildren<VsLogPanelManager>();
        Assert.Equal(new[] { "200", "-100", "300" }, rows.Select(r => r.lb_coin.text));
        Assert.Equal("userinfo_loselog", rows[1].lb_WinorLost.spriteName);
    }

    [Fact]
    public void MyPropsShowTheBoxAndAddOpensTheShopsPropsTab()
    {
        Account alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Props[1001] = 4;
        alice.Props[1005] = 2;
        LogIn("alice", "secret1");
        Assert.True(h.Until(() => Global.RoseCount == 4));
        OpenProfile();
        Harness.Click(Find("MyProp"));
        h.Frames(1);
        MyTeQuanManager props = One<MyTeQuanManager>();
        Assert.Equal("x 4", props.Prop1Count.text);
        Assert.Equal("x 2", props.Prop5Count.text);
        Harness.Click(props.addProp);
        h.Frames(1);
        Assert.NotNull(PayManager.Instance);
        Assert.True(PayManager.Instance.panels[2].activeSelf);
        Assert.False(PayManager.Instance.panels[0].activeSelf);
    }
}
