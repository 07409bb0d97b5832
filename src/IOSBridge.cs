/*
 * Receives callbacks addressed to the object named UnityIOSBridge. Callback takes an account and
 * password, stores them in Global, and either logs in at once or offers to switch accounts.
 * PhotoCallBack saves a base64 image as the head picture. OKLogin hands a switch over by setting
 * Global.isLogin and reloading the Login scene, where AutoLogin picks up the stored account.
 */
using UnityEngine;
using sysUtility;

public class IOSBridge : MonoBehaviour   //互相调用
{
    private static IOSBridge _instance;
    //登录接口使用
    public string username;
    public string userpwd;
    public static IOSBridge Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Each Awake overwrites the instance, so the most recent bridge wins.
        _instance = this;
    }

    void Start()
    {
        name = "UnityIOSBridge";
    }

    void Update()
    {

    }
    /// <summary>
    /// Reads the values of the first and second "&amp;"-separated pairs and ignores their keys:
    /// "u=abc&amp;p=123" gives username "abc" and password "123". Only the text between the first
    /// and second "=" of a pair is kept.
    /// </summary>
    public void Callback(string str)
    {
        Debug.Log("------------IOS Callback----------------");
        string[] array = str.Split("&"[0]);
        string[] array1 = array[0].Split("="[0]);
        this.username = array1[1];
        string[] array2 = array[1].Split("="[0]);
        this.userpwd = array2[1];
        Debug.Log("username=" + this.username);

        Global.ExchangeName = username;//账号
        Global.ExchangePwd = userpwd;//密码

        if (this.username != "null" && this.userpwd != "null" && !string.IsNullOrEmpty(this.username) && !string.IsNullOrEmpty(this.userpwd))
        {
            // A null MainManager.Instance is taken as still being at login, so the login command
            // goes out directly; otherwise only a different account leads to the OKLogin prompt.
            if (MainManager.Instance == null)
            {
                string str1 = "name=" + username;
                Debug.Log("---互相调用---" + str1);
                LoginManager.Instance.username = username;
                LoginManager.Instance.password = userpwd;
                SocketManage.Instance.ConnectLoginServer();
                SendUtilsPlatform.SendLoginCmd(this.username, MD5Tool.Encrypt(userpwd).ToString());
            }
            else
            {
                if (username != DataManager.Instance.UserData.username)
                {
                    UIManage.Instance.ShowMessageBox(string.Empty, "你的账号不同，是否切换？", OKLogin, null);
                }
            }
        }
    }
    public void PhotoCallBack(string str)
    {
        byte[] Texture1;
        Texture1 = System.Convert.FromBase64String(str);
        System.IO.File.WriteAllBytes(DownLoadManager.Instance.headpath + "/image.jpg", Texture1);

        ChangeHeadImage.Instance.chanHeadImage();
    }
    void OKLogin(GameObject btn)
    {
        Global.isLogin = true;
        SocketManage.Instance.CloseSoket();
        NGUITools.Destroy(GameObject.Find("Manager"));
        NGUITools.Destroy(GameObject.Find("MsgPanel"));
        Application.LoadLevel("Login");
    }
}
