/*
 * Handles a phone-number flow in two steps inside one panel. Step one sends type 1 to request an
 * SMS code; on success it stores smsid and sets sendcode to 0. OK then sends type 2 with the typed
 * code, and success turns IsIdentifyPanel off to show the password sub-panel. In step two, OK
 * checks that both password fields match and sends type 3 with device data and the MD5 password.
 * Success reads the account name from the reply and logs in. Cancel in step two returns to step
 * one; in step one it hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using sysUtility;
public class PhoneRegPanel : MonoBehaviour
{
    public GameObject btn_GetIdentify;
    public GameObject btn_Ok;
    public GameObject btn_Cancel;
    public GameObject IdentifyPanel;
    public GameObject ChangePassPanel;
    public UIInput Ip_Account;
    public UIInput Ip_Iden;
    public UIInput Ip_Pwd;
    public UIInput Ip_NewPwd;

    private string username;
    private string password;
    private int smsid;
    /// <summary>
    /// Stays -1 until a type 1 reply with code 0 arrives; OK in step one requires it to be 0.
    /// </summary>
    private int sendcode = -1;
    /// <summary>
    /// True shows the identify sub-panel. Every toggle sets both sub-panels from this flag, so
    /// exactly one of them is active.
    /// </summary>
    private bool IsIdentifyPanel = true;
    void Start()
    {
        if (btn_GetIdentify != null)
        {
            UIEventListener.Get(btn_GetIdentify).onClick = OnBtnGetIdentify;
        }
        if (btn_Ok != null)
        {
            UIEventListener.Get(btn_Ok).onClick = OnBtnOk;
        }
        if (btn_Cancel != null)
        {
            UIEventListener.Get(btn_Cancel).onClick = OnBtnCancel;
        }
    }
    void OnBtnGetIdentify(GameObject button)
    {
        // Only an empty field is rejected; the number is not otherwise checked before sending.
        if (Ip_Account.value == string.Empty || Ip_Account == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入手机号", true, "确定", null);
            return;
        }
        string phoneNum = Ip_Account.value;

        string uri = Define.Web_server + "/webservice/TelToeReg.aspx";
        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("tel", phoneNum);
        // The same endpoint serves all three steps, chosen by type: 1 requests a code, 2 checks
        // it, and 3 sets the password.
        parms.Add("type", "1");

        EventDispatcher.addHttpFinishEventHandler(HttpSendFinish);
        HttpManage.Instance.Get(uri,parms);
    }
    void HttpSendFinish(string content)
    {
        Debug.Log(content);
        JsonData jsonData = JsonMapper.ToObject(content);
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
            return;
        }
        try
        {
            // sendcode is set before smsid is cast, so if arrays is not an integer the exception
            // is logged while sendcode is already 0.
            sendcode = 0;
            smsid = (int)jsonData["arrays"];
            Debug.Log("提取信息成功");
            // The server's msg is also shown on success.
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

    }
    void OnBtnOk(GameObject button)
    {
        if (IsIdentifyPanel)
        {
            if (sendcode!=0)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请先获取验证码", true, "确定", null);
                return;
            }
            if (Ip_Iden.value == string.Empty || Ip_Iden == null)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请输入验证码", true, "确定", null);
                return;
            }
            string identiEr = Ip_Iden.value;

            string uri = Define.Web_server + "/webservice/TelToeReg.aspx";
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("tel", Ip_Account.value);
            parms.Add("type", "2");
            // The smsid from the type 1 reply ties the typed code to that earlier request.
            parms.Add("smsid", smsid.ToString());
            parms.Add("confirms", identiEr);

            EventDispatcher.addHttpFinishEventHandler(HttpIdenFinish);
            HttpManage.Instance.Get(uri, parms);
        }
        else
        {
            if (Ip_Pwd.value == string.Empty || Ip_Pwd == null)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请输入新密码", true, "确定", null);
                return;
            }
            if (Ip_NewPwd.value == string.Empty || Ip_NewPwd == null)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请输入确认密码", true, "确定", null);
                return;
            }
            string newPwd = Ip_Pwd.value;
            string newPwd2 = Ip_NewPwd.value;
            if (newPwd2 != newPwd)
            {
                UIManage.Instance.ShowAlert(string.Empty, "两次密码不一致！", true, "确定",null);
                return;
            }
            // The plain password is kept for SendLogin, while the request carries only its MD5.
            password = newPwd;

            string uri = Define.Web_server + "/webservice/TelToeReg.aspx";
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("tel", Ip_Account.value);
            parms.Add("type", "3");
            parms.Add("point","abc");
            parms.Add("MachineSerial", Device.GetDeviceUniqueIdentifier());
            parms.Add("IP", DataManager.Instance.UserData.ip);
            parms.Add("password", MD5Tool.Encrypt(newPwd));

            EventDispatcher.addHttpFinishEventHandler(HttpChangeFinish);
            HttpManage.Instance.Get(uri, parms);
        }
    }

    void HttpChangeFinish(string content)
    {
        Debug.Log(content);
        JsonData jsonData = JsonMapper.ToObject(content);
        // The alert appears before the code check, so the server's msg shows on both success and
        // failure.
        UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"],true,"确定",null);
        if ((int)jsonData["code"] != 0)
        {
            return;
        }
        try
        {
           // Takes the account name from the first element of arrays; the login uses it instead of
           // the typed phone number.
           username = (string)jsonData["arrays"][0]["accounts"];
           SendLogin();
            Debug.Log("提取信息成功");
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }


    void HttpIdenFinish(string content)
    {
        Log.Debug(content);
        JsonData jsonData = JsonMapper.ToObject(content);
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"],true,"确定",null);
            return;
        }
        
        try
        {
            // The flag is set first, then applied to both sub-panels.
            IsIdentifyPanel = false;
            IdentifyPanel.SetActive(IsIdentifyPanel);
            ChangePassPanel.SetActive(!IsIdentifyPanel);
            Debug.Log("提取信息成功");
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

    }
    void OnBtnCancel(GameObject button)
    {
        if (IsIdentifyPanel)
        {
            UIManage.Instance.HidePanel(gameObject);
        }
        else
        {
            // Going back keeps sendcode and smsid, so a code can be resubmitted without requesting
            // a new one.
            IsIdentifyPanel = true;
            IdentifyPanel.SetActive(IsIdentifyPanel);
            ChangePassPanel.SetActive(!IsIdentifyPanel);
        }
    }

    void SendLogin()
    {
        LoginManager.Instance.username = username;
        LoginManager.Instance.password = password;
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendLoginCmd(username, MD5Tool.Encrypt(password));
        // The panel hides right after the login command is sent, without waiting for a reply.
        UIManage.Instance.HidePanel(gameObject);
    }
}
