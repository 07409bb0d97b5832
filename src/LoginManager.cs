/*
 * Drives the login scene: the version check, automatic, manual and guest logins, and the replies
 * to them. LoadResManager calls CheckVersion; when the server version is not newer, HttpFinish
 * goes on to CheckLogin and AutoLogin, and otherwise it opens an update panel. Each login path
 * fills username and password, connects with SocketManage.ConnectLoginServer and sends
 * SendLoginCmd with the MD5 of the password. The result arrives at OnLogonResult and socket
 * failures at OnNetErrorEvent; both are subscribed in Awake and removed in OnDestroy. A successful
 * login saves the account and loads the Loading scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using sysUtility;


public class LoginManager : MonoBehaviour {
    public enum LoginManagerStatus
    {
        STATE_STOP,
        STATE_WAIT_SOCKET_CONNECTED,
        STATE_WAIT_LOGIN,
    }

    public GameObject btnLogin;
    public GameObject iptLoginUsername;
    public GameObject iptLoginPassword;
    public GameObject btnReg;
    public GameObject btnTry;
    public GameObject btnWechat;
    public GameObject loadingPanel;
    public GameObject loginPanel;
    public GameObject regPanel;
    public GameObject PCregPanel;

    public GameObject btnSwitchRegLogin;
    public GameObject savePasswd;
    public GameObject showPasswd;
    public GameObject btn_ForgetPass;

    /// <summary>
    /// Set only by a guest login; OnLogonResult uses it to report the account as anonymous rather
    /// than registered.
    /// </summary>
    private bool tryPlay;
    LoginManagerStatus state = LoginManagerStatus.STATE_STOP;
    private bool showedRegPanel = false;

    private int accountType;
    /// <summary>
    /// Plain-text values shared by all login paths and also set from IOSBridge; hashing happens
    /// only when the command is sent.
    /// </summary>
    public string username;
    public string password;

    private static LoginManager _instance;
    public static LoginManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {

        if (_instance == null)
        {
            _instance = this;
        }
        EventDispatcher.addEventLoginResult(OnLogonResult);
        EventDispatcher.addNetErrorEventHandler(OnNetErrorEvent);
    }

    /// <summary>
    /// Destroys LoadRes only when a LoadScene object is also present; otherwise LoadRes is left for
    /// HttpFinish to remove.
    /// </summary>
    void Start()
    {
        Init();
        if (GameObject.Find("LoadScene") != null)
        {
            NGUITools.Destroy(GameObject.Find("LoadScene"));
			
            if (GameObject.Find("LoadRes") != null)
            {
                NGUITools.Destroy(GameObject.Find("LoadRes"));
            }

        }
    }
    /// <summary>
    /// Sends the channel id and current version; the reply goes to HttpFinish.
    /// </summary>
    public void CheckVersion()
    {
        string url = Define.Web_server + "/webservice/version.aspx";
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("ChannelId",Global.ChannelID.ToString());
        fields.Add("version", Global.Version.ToString());
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, fields);
    }
    /// <summary>
    /// Expects "arrays"[0] to hold the string fields control, Version, Force and UdateAdd. The
    /// versions are compared as integers: with Global.Version 12 and a server Version of "13", 12
    /// &lt; 13, so Force "1" opens UpdateVer1 and anything else opens UpdateVer2. A server value of
    /// "12" or lower proceeds to CheckLogin.
    /// </summary>
    void HttpFinish(string content)
    {
        if (GameObject.Find("LoadRes") != null)
        {
            NGUITools.Destroy(GameObject.Find("LoadRes"));
        }
        Log.Debug(content);
        JsonData obj = JsonMapper.ToObject(content);
        Debug.Log("提取信息成功");
        if (loadingPanel != null)
        {
            loadingPanel.SetActive(false);
        }
        // Stored before the comparison, so it is set whichever branch follows.
        Global.VersionContral = (string)obj["arrays"][0]["control"];
        int ver = Convert.ToInt32( Global.Version);
        int newver = Convert.ToInt32((string)obj["arrays"][0]["Version"]);
        if (ver >= newver)
        {
            Debug.Log("最新版本:" + ver + " " + newver);
            CheckLogin();
        }
        else if ((string)obj["arrays"][0]["Force"] == "1")
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer1");
            if (UpdateVersion1.Instance != null)
            {
                UpdateVersion1.Instance.SetUrl((string)obj["arrays"][0]["UdateAdd"]);
            }
        }
        else
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer2");
            // Both update panels are filled through UpdateVersion1.Instance.
            if (UpdateVersion1.Instance != null)
            {
                UpdateVersion1.Instance.SetUrl((string)obj["arrays"][0]["UdateAdd"]);
            }
        }
    }

    /// <summary>
    /// Auto-login runs only when no LoadScene object exists; otherwise that object is destroyed and
    /// the inputs are left to the user.
    /// </summary>
    public void CheckLogin()
    {
        if (GameObject.Find("LoadScene") != null)
        {
            NGUITools.Destroy(GameObject.Find("LoadScene"));
        }
        else
        {
            Log.Debug("第一次进入，自动登录");
            AutoLogin();

        }
    }

    void OnDestroy()
    {
        EventDispatcher.removeEventLoginResult(OnLogonResult);
        EventDispatcher.removeNetErrorEventHandler(OnNetErrorEvent);
    }

    /// <summary>
    /// On the Windows player the WeChat button is hidden; OnWechatClick calls into Android classes
    /// through AndroidJavaClass.
    /// </summary>
    void Init()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
			btnWechat.SetActive(false);
        }

        if (btnLogin != null)//登录
        {
            UIEventListener.Get(btnLogin).onClick = BtnLoginClick;
        }
        // The handlers do not follow the field names: btnSwitchRegLogin opens the phone
        // registration panel, and btnReg further down toggles between login and registration.
        if (btnSwitchRegLogin != null)
        {
            UIEventListener.Get(btnSwitchRegLogin).onClick = PhoneReg;
        }
        if (showPasswd != null)
        {
            UIEventListener.Get(showPasswd).onClick = OnShowPasswdClick;
        }
        if (savePasswd != null)
        {
            UIEventListener.Get(savePasswd).onClick = OnSavePasswdClick;
		}
        if (btn_ForgetPass != null)
        {
            UIEventListener.Get(btn_ForgetPass).onClick = OnFrogetPassClick;
        }
        if (btnWechat != null)
        {
            UIEventListener.Get(btnWechat).onClick = OnWechatClick;
        }
        if (btnTry != null)
        {
            UIEventListener.Get(btnTry).onClick = BtnTryClick;
        }
        if (btnReg != null)
        {
            UIEventListener.Get(btnReg).onClick = BtnSwitchRegLoginClick;
        }
    }

    /// <summary>
    /// Registers a guest account from the device model, the device identifier and the IP that
    /// LoadResManager waited for. ShowLoading(10) covers the wait, and TryHttpFinish takes the
    /// reply.
    /// </summary>
    void BtnTryClick(GameObject go)
    {
        Global.wechatLogin = false;
        string point = Device.GetDeviceModel();
        string machineSerial = Device.GetDeviceUniqueIdentifier();
        string ip = DataManager.Instance.UserData.ip;
        Debug.Log("point:" + point);
        Debug.Log("machineSerial:" + machineSerial);
        Debug.Log("ip:" + ip);
        string url = Define.Web_server + "/webservice/RegGuest.aspx";
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("IP", ip);
        fields.Add("point", point);
        fields.Add("MachineSerial", machineSerial);
        UIManage.Instance.ShowLoading(10);
        EventDispatcher.addHttpFinishEventHandler(TryHttpFinish);
        HttpManage.Instance.Get(url, fields);
    }
    void TryHttpFinish(string json)
    {
        Log.Debug(json);
        UIManage.Instance.HideLoading();
        JsonData obj = JsonMapper.ToObject(json);
        if ((int)obj["code"] != 0)
        {
            //显示提示
            UIManage.Instance.ShowAlert(string.Empty, (string)obj["msg"], true, "确定", null);
            return;
        }
        // The server supplies the guest credentials; they are kept in plain form so OnLogonResult
        // can save them, and the login uses their MD5.
        username = (string)obj["arrays"][0]["accounts"];
        password = (string)obj["arrays"][0]["pwd"];
        UIManage.Instance.ShowAlert(string.Empty, "请稍等...", true, "确定", null);
        tryPlay = true;
        SendLogin(MD5Tool.Encrypt(password).ToString());
    }

    void RegRealname()
    {

    }

    /// <summary>
    /// pass must already be the MD5 string.
    /// </summary>
    void SendLogin(string pass)
    {
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendLoginCmd(username, pass);

    }
    void OnSavePasswdClick(GameObject go)
    {
    }
    void OnFrogetPassClick(GameObject go)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Login/FindPassword");
    }
    //微信登录
    void OnWechatClick(GameObject go)
    {
        // Marks the WeChat path before calling WechatCall with "exec=login" on the current Android
        // activity; the other login paths and a failed login clear the flag.
        Global.wechatLogin = true;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("WechatCall", "exec=login");
        }
    }
    void OnShowPasswdClick(GameObject go)
    {
        if (showPasswd != null)
        {
            UIToggle toggle = showPasswd.GetComponent<UIToggle>();
            Log.Debug("toggle.value:" + toggle.value);
            if (toggle.value)
            {
                UIInput i = iptLoginPassword.GetComponent<UIInput>();
                i.inputType = UIInput.InputType.Standard;
                i.isSelected = true;
            }
            else
            {
                UIInput i = iptLoginPassword.GetComponent<UIInput>();
                i.inputType = UIInput.InputType.Password;
                i.isSelected = true;
            }
        }
    }
    /// <summary>
    /// Flips showedRegPanel on each press. False shows loginPanel and hides both registration
    /// panels; true hides loginPanel and shows PCregPanel, leaving regPanel as it is. The sprite is
    /// login_switch_btn_reg while the login panel is up and login_switch_btn_login otherwise.
    /// </summary>
    void BtnSwitchRegLoginClick(GameObject button)//切换界面
    {
        bool v = true;
        showedRegPanel = !showedRegPanel;
        UISprite label = button.transform.FindChild("Label").gameObject.GetComponent<UISprite>();
        if (showedRegPanel != true)//普通的登录界面
        {
            loginPanel.SetActive(true);
            regPanel.SetActive(false);
            PCregPanel.SetActive(false);
            label.spriteName = "login_switch_btn_reg";
        }
        else if (showedRegPanel == v)
        {
            loginPanel.SetActive(false);
            PCregPanel.SetActive(true);
            label.spriteName = "login_switch_btn_login";
        }
    }
    /// <summary>
    /// Stops with an alert at the first empty field, checking username before password; both inputs
    /// must be assigned, or the press does nothing.
    /// </summary>
    public void BtnLoginClick(GameObject button)
    {
        Global.wechatLogin = false;
        Debug.Log("*************点击登录按钮*************");
        if (iptLoginUsername == null) return;
        if (iptLoginPassword == null) return;
        UIInput i;
        i = iptLoginUsername.GetComponent<UIInput>();
        if (i.value == string.Empty || i.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入用户名", true, "确定", null);
            i = null;
            return;
        }
        username = i.value;
        Debug.Log("*************username:" + username);
        i = iptLoginPassword.GetComponent<UIInput>();
        if (i.value == string.Empty || i.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入密码", true, "确定", null);
            i = null;
            return;
        }

        password = i.value;
        loadingPanel.SetActive(true);

        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendLoginCmd(username, MD5Tool.Encrypt(password).ToString());

    }
    // 注：自动登录
    public void AutoLogin()
    {
        Debug.Log("登录");
        // Sources are read in order, each later one overriding the last. First comes Login.cf
        // under persistentDataPath, holding accountType, username and password in that order, or
        // else the PlayerPrefs pair. Last is the account IOSBridge handed over when Global.isLogin
        // is set.
        StreamFile.SetRootPath(Application.persistentDataPath + "/");
        StreamFile su = new StreamFile();
        string filename = "Login.cf";

        if (su.HasFile(filename))
        {
            Log.Debug("Login.cf存在");

            su.Open(filename, "r");
            su.Read(out accountType);
            su.Read(out username);
            su.Read(out password);
            su.Close();
            su = null;
        }
        else
        {
            username = PlayerPrefs.GetString("username");
            password = PlayerPrefs.GetString("password");
        }
        if (Global.isLogin == true)  //互相调用: the account handed over, once the new managers are up
        {
            // Cleared at once, so the handed-over account is used for one auto-login only.
            Global.isLogin = false;
            username = Global.ExchangeName;
            password = Global.ExchangePwd;
        }
        Debug.Log("username:" + username);

        // The inputs are filled even when the loaded values are empty.
        iptLoginUsername.GetComponent<UIInput>().value = username;
        iptLoginPassword.GetComponent<UIInput>().value = password;
        if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
        {
            loadingPanel.SetActive(true);
            SocketManage.Instance.ConnectLoginServer();
            SendUtilsPlatform.SendLoginCmd(username, MD5Tool.Encrypt(password).ToString());
            // LoginTimeout is scheduled only on this automatic path.
            StartCoroutine(Utility.Wait(5, LoginTimeout));
        }
    }
    // 处理登录结果
    public void OnLogonResult(int result, string msg)
    {
        // Only the failure and success identifiers are handled; others are ignored.
        switch (result)
        {
            case (int)MessageIdentifier.ID_LOGIN_FAILED:
                Global.wechatLogin = false;
                loadingPanel.SetActive(false);
                UIManage.Instance.ShowAlert("错误", msg, true, "确定", null);
                SocketManage.Instance.CloseSoket();
                break;
            case (int)MessageIdentifier.ID_LOGIN_SUCCEEDED:
                Global.lastSceneName = "Login";
                Global.loadSceneName = "Main";

                PlayerPrefs.SetString("username", username);
                PlayerPrefs.SetString("password", password);
                DataManager.Instance.UserData.password = password;

                string filename = "Login.cf";
                // With Login.cf removed, the next AutoLogin falls back to the PlayerPrefs values
                // just saved.
                StreamFile.RemoveFile(filename);
                // Registers the account with TDGAAccount, typed anonymous after a guest login and
                // registered otherwise.
                TDGAAccount newAccount = TDGAAccount.SetAccount(username);

                if (tryPlay)
                {
                    newAccount.SetAccountType(AccountType.ANONYMOUS);
                }
                else
                {
                    newAccount.SetAccountType(AccountType.REGISTERED);
                }
                newAccount.SetAccountName(username);

                Application.LoadLevel("Loading");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The loading panel is hidden for every event. A Global.closeScoket of 1 swallows exactly one
    /// event and resets to 0. Otherwise a timeout or failed connect closes the socket and alerts, a
    /// closed connection only alerts, and other events show nothing.
    /// </summary>
    void OnNetErrorEvent(SocketEvent netError)
    {
        loadingPanel.SetActive(false);
        if (Global.closeScoket == 1)
        {
            Global.closeScoket = 0;
            return;
        }
        switch (netError)
        {
            case SocketEvent.ErrorConnectTimeout:
            case SocketEvent.ConnectFailed:
                SocketManage.Instance.CloseSoket();
                UIManage.Instance.ShowAlert("提示", "连接超时，请稍后再试或联系客服", true, "确定", null);
                break;
            case SocketEvent.ErrorConnectClose:
                UIManage.Instance.ShowAlert("提示", "连接失败，请稍后再试或联系客服", true, "确定", null);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows its alert only when no AlertPrefab(Clone) object is present, so it is not stacked over
    /// an alert already up.
    /// </summary>
    void LoginTimeout()
    {
        SocketManage.Instance.CloseSoket();
        loadingPanel.SetActive(false);
        if (GameObject.Find("AlertPrefab(Clone)") == null)
        {
            UIManage.Instance.ShowAlert("提示", "连接超时", true, "确定", null);
        }
    }

    void PhoneReg(GameObject button)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Login/PhoneRegPanel");
    }
}
