// Register, guest play and lost password: from the login screen, through the panel
// scripts' own handlers, with the web service and the login server running.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using sysUtility;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the login screen's register, guest-play and lost-password panels through their own button
/// handlers, then checks both the client's state and the account store behind it. Each test boots a
/// new Harness and opens a panel by clicking its button or taking it from LoginManager. It fills
/// the inputs, clicks, and then polls with Until for an alert text, the hall or a server record.
/// SMS codes are read back from the web service's LastSms, so the phone flows can finish inside the
/// test. xUnit makes a new instance of the class for each test, so each test gets its own Harness,
/// which Dispose releases.
/// </summary>
public class RegisterJobTests : IDisposable
{
    /// <summary>
    /// Used as the account name typed into the phone panel and as the key for LastSms, so the code
    /// read back is the one sent to this number.
    /// </summary>
    const string Tel = "13912345678";
    readonly Harness h = new Harness();

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>
    /// Reads the text of every live AlertController, so one expected message is found even when
    /// other alerts are on screen.
    /// </summary>
    static List<string> Alerts()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(AlertController)).Select(a => ((AlertController)a).alertContent.text).ToList();
    }

    /// <summary>
    /// Only an exact match of the whole alert text counts. The result is what Until returns, so
    /// callers wrap it in Assert.True to fail when the text never shows.
    /// </summary>
    bool Alerted(string text)
    {
        return h.Until(() => Alerts().Contains(text));
    }

    /// <summary>Opens a panel of the login screen with its button; the next frame its Start wires its buttons.</summary>
    T OpenPanel<T>(GameObject button, string name) where T : Component
    {
        Harness.Click(button);
        // Clicks without this frame would reach buttons that Start has not yet wired.
        h.Frames(1);
        // Instantiate names the copy with a (Clone) suffix. If the name does not match, Find
        // returns null and GetComponent throws, failing the test there.
        return GameObject.Find(name + "(Clone)").GetComponent<T>();
    }

    /// <summary>
    /// The name-registration panels expose GameObjects, not UIInputs, so the value goes through
    /// each object's UIInput component.
    /// </summary>
    static void Fill(GameObject go, string value)
    {
        go.GetComponent<UIInput>().value = value;
    }

    // code to the phone, code checked, password set; the account is named by the phone and logs in
    [Fact]
    public void RegisterByPhoneAndLogIn()
    {
        h.Boot();
        PhoneRegPanel panel = OpenPanel<PhoneRegPanel>(LoginManager.Instance.btnSwitchRegLogin, "PhoneRegPanel");
        panel.Ip_Account.value = Tel;
        Harness.Click(panel.btn_GetIdentify);
        Assert.True(Alerted("验证码已发送"));
        // The logged SMS line must carry the same code that LastSms returns, which ties the sent
        // code to this number.
        Assert.Contains("[web] SMS to " + Tel + ": " + h.Servers.Web.LastSms(Tel), h.Log);
        panel.Ip_Iden.value = h.Servers.Web.LastSms(Tel);
        // The same btn_Ok serves both steps: first it checks the code, then it sets the password.
        Harness.Click(panel.btn_Ok);
        // Waits for the step change: the identify part hides and the change-password part shows,
        // once the code is accepted.
        Assert.True(h.Until(() => !panel.IdentifyPanel.activeSelf && panel.ChangePassPanel.activeSelf));
        panel.Ip_Pwd.value = "phonepw";
        panel.Ip_NewPwd.value = "phonepw";
        Harness.Click(panel.btn_Ok);
        Assert.True(h.InHall());
        Account account = h.Servers.Accounts.Find(Tel);
        // The store keeps the MD5 of the password, so the expected value is hashed with the
        // client's own MD5Tool.
        Assert.Equal(MD5Tool.Encrypt("phonepw"), account.PasswordMD5);
        Assert.Equal(Tel, DataManager.Instance.UserData.dtp_user_tel);
        // After login the client keeps the user name and the plain password in PlayerPrefs.
        Assert.Equal(Tel, PlayerPrefs.GetString("username"));
        Assert.Equal("phonepw", PlayerPrefs.GetString("password"));
    }

    [Fact]
    public void AWrongSmsCodeIsRefused()
    {
        h.Boot();
        PhoneRegPanel panel = OpenPanel<PhoneRegPanel>(LoginManager.Instance.btnSwitchRegLogin, "PhoneRegPanel");
        panel.Ip_Account.value = Tel;
        Harness.Click(panel.btn_GetIdentify);
        Assert.True(Alerted("验证码已发送"));
        // Adds 1 modulo 1000000 and pads to six digits, so the code always differs but keeps its
        // form. For example, 004211 becomes 004212 and 999999 becomes 000000.
        panel.Ip_Iden.value = ((int.Parse(h.Servers.Web.LastSms(Tel)) + 1) % 1000000).ToString("D6");
        Harness.Click(panel.btn_Ok);
        Assert.True(Alerted("验证码错误"));
        // After the refusal the panel stays on the identify step, and no account exists under the
        // number.
        Assert.True(panel.IdentifyPanel.activeSelf);
        Assert.Null(h.Servers.Accounts.Find(Tel));
    }

    // the login screen's btnReg shows PCregPanel, whose own button registers and logs in
    [Fact]
    public void RegisterByNameAndLogIn()
    {
        h.Boot();
        Harness.Click(LoginManager.Instance.btnReg);
        // The swap happens within the click itself: PCregPanel shows and loginPanel hides before
        // any frame runs.
        Assert.True(LoginManager.Instance.PCregPanel.activeSelf && !LoginManager.Instance.loginPanel.activeSelf);
        // One frame lets the panel's Start wire its buttons before btnReg is clicked.
        h.Frames(1);
        PCRegPanelManager panel = LoginManager.Instance.PCregPanel.GetComponent<PCRegPanelManager>();
        Fill(panel.iptUsername, "carol");
        Fill(panel.iptPassword, "carolpw");
        Fill(panel.iptConfirmPassword, "carolpw");
        Harness.Click(panel.btnReg);
        Assert.True(h.InHall());
        Assert.Equal(MD5Tool.Encrypt("carolpw"), h.Servers.Accounts.Find("carol").PasswordMD5);
        Assert.Equal("carol", DataManager.Instance.UserData.username);
    }

    // RegPanelManager on regPanel, with the ID card and the real name
    [Fact]
    public void RegisterWithIdAndRealNameAndLogIn()
    {
        h.Boot();
        // No button is clicked here; regPanel's manager is driven as Boot left it.
        RegPanelManager panel = LoginManager.Instance.regPanel.GetComponent<RegPanelManager>();
        Fill(panel.iptUsername, "dave");
        Fill(panel.iptPassword, "davepw");
        Fill(panel.iptConfirmPassword, "davepw");
        panel.input_ID.value = "110101199001011234";
        panel.input_name.value = "张三";
        Harness.Click(panel.btnReg);
        Assert.True(h.InHall());
        Account account = h.Servers.Accounts.Find("dave");
        Assert.Equal("110101199001011234", account.IDCard);
        Assert.Equal("张三", account.RealName);
        // The client marks the user as real-named with 1 when both the ID card and the name were
        // sent.
        Assert.Equal(1, DataManager.Instance.UserData.realname);
    }

    [Fact]
    public void ATakenNameIsRefused()
    {
        // The account is created before Boot, so the name is already taken when the panel
        // registers.
        h.Servers.Accounts.Create("alice", "secret1");
        h.Boot();
        PCRegPanelManager panel = LoginManager.Instance.PCregPanel.GetComponent<PCRegPanelManager>();
        Fill(panel.iptUsername, "alice");
        Fill(panel.iptPassword, "other");
        Fill(panel.iptConfirmPassword, "other");
        Harness.Click(panel.btnReg);
        Assert.True(Alerted("该账号已被注册"));
        // Five frames give a scene load the chance to start. The level still being Login shows the
        // refusal kept the user on the login screen.
        h.Frames(5);
        Assert.Equal("Login", Application.loadedLevelName);
        // The existing account keeps its old password hash; the refused registration changed
        // nothing.
        Assert.Equal(MD5Tool.Encrypt("secret1"), h.Servers.Accounts.Find("alice").PasswordMD5);
    }

    // the try button registers the device's guest account and logs in with it
    [Fact]
    public void GuestLogin()
    {
        h.Boot();
        Harness.Click(LoginManager.Instance.btnTry);
        Assert.True(h.InHall());
        // The client's user data marks this login as a guest with tourist set to 10.
        Assert.Equal(10, DataManager.Instance.UserData.tourist);
        Account guest = h.Servers.Accounts.Find(DataManager.Instance.UserData.username);
        // The guest account is tied to the device identifier, which lets a second guest request
        // find the same account.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, guest.MachineSerial);
    }

    // twice on one device: after switching account, the try button gives back the same guest
    [Fact]
    public void TheGuestAskedTwiceFromOneDeviceIsOneAccount()
    {
        h.Boot();
        Harness.Click(LoginManager.Instance.btnTry);
        Assert.True(h.InHall());
        string first = DataManager.Instance.UserData.username;
        // Settings then its selectbtn switch account, which goes back to the Login scene.
        Harness.Click(MainManager.Instance.btnSetting);
        h.Frames(1);
        Harness.Click(GameObject.Find("SettingPanel(Clone)").GetComponent<SettingPanelManager>().selectbtn);
        Assert.True(h.Until(() => Application.loadedLevelName == "Login" && LoginManager.Instance != null));
        // The button is clicked again only once no LoadRes object remains.
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        Harness.Click(LoginManager.Instance.btnTry);
        // Split gives one more piece than the count of matches, so 3 pieces means the RegGuest
        // request was logged exactly twice. This waits for the second request.
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && h.Log.Split("/webservice/RegGuest.aspx").Length == 3));
        Assert.True(h.InHall());
        Assert.Equal(first, DataManager.Instance.UserData.username);
        // Subtracting one from the piece count counts the store's guest-account lines. One line
        // means the second request reused the first account.
        Assert.Equal(1, h.Log.Split("[store] account guest").Length - 1);
    }

    // code to alice's phone, new password; the old one no longer logs in, the new one does
    [Fact]
    public void FindPasswordThenLogInWithTheNewOne()
    {
        // Create returns the account, so its Phone is set on the same line; the recovery code goes
        // to this phone.
        h.Servers.Accounts.Create("alice", "secret1").Phone = "13800000000";
        h.Boot();
        FindPasswordManager panel = OpenPanel<FindPasswordManager>(LoginManager.Instance.btn_ForgetPass, "FindPassword");
        panel.Ip_Account.value = "alice";
        Harness.Click(panel.btn_GetIdentify);
        Assert.True(Alerted("验证码已发送到绑定的手机"));
        // The code is looked up by the bound phone, not by the account name typed in.
        panel.Ip_Iden.value = h.Servers.Web.LastSms("13800000000");
        Harness.Click(panel.btn_Ok);
        // The identify step hides right after the click, with no polling.
        Assert.False(panel.IdentifyPanel.activeSelf);
        panel.Ip_Pwd.value = "newpass2";
        panel.Ip_NewPwd.value = "newpass2";
        Harness.Click(panel.btn_Ok);
        Assert.True(Alerted("密码修改成功"));
        h.Frames(1);
        // One frame after the success alert, the FindPassword panel is gone.
        Assert.Null(GameObject.Find("FindPassword(Clone)"));

        LoginManager screen = LoginManager.Instance;
        Fill(screen.iptLoginUsername, "alice");
        Fill(screen.iptLoginPassword, "secret1");
        Harness.Click(screen.btnLogin);
        // The old password now gets the login server's error text, so the change reached the
        // store.
        Assert.True(Alerted(LoginServer.LogonErrorText));
        Fill(screen.iptLoginPassword, "newpass2");
        Harness.Click(screen.btnLogin);
        Assert.True(h.InHall());
        Assert.Equal("alice", DataManager.Instance.UserData.username);
    }
}
