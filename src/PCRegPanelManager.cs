/*
 * Account registration form. The button handler checks the three inputs in order and stops at the
 * first missing value or mismatch with an alert. It then sends an HTTP GET with the account, the
 * MD5 of the password, and the device model, identifier and IP. HttpFinish expects JSON with code
 * and msg: a non-zero code shows msg, and zero logs in over the login socket. username and
 * password stay in fields between the click and the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using sysUtility;
public class PCRegPanelManager : MonoBehaviour {
    public GameObject iptUsername;
    public GameObject iptPassword;
    public GameObject iptConfirmPassword;
    public GameObject btnReg;

    private string username;
    private string password;
	void Start () {
        if (btnReg != null)
        {
            UIEventListener.Get(btnReg).onClick=OnBtnRegClick;
        }
    }
    void OnBtnRegClick(GameObject go)
    {
        username = iptUsername.GetComponent<UIInput>().value;
        password = iptPassword.GetComponent<UIInput>().value;
        string confirmPwd = iptConfirmPassword.GetComponent<UIInput>().value;
        if (string.IsNullOrEmpty(username))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入账号", true, "确定", null);
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入密码", true, "确定", null);
            return;
        }
        if (string.IsNullOrEmpty(confirmPwd))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入确认密码", true, "确定", null);
            return;
        }
        // An exact, case-sensitive comparison.
        if (!password.Equals(confirmPwd))
        {
            UIManage.Instance.ShowAlert(string.Empty, "密码与确认密码不一致", true, "确定", null);
            return;
        }

        string pcPoint = Device.GetDeviceModel();
        string pcMacSerial = Device.GetDeviceUniqueIdentifier();
        string pcMacIp = DataManager.Instance.UserData.ip;

        string uri = Define.Web_server + "/webservice/PhoneRegwebservice.aspx";
        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("accounts", username);
        // Only the hash is sent here; the plain password stays in the field for the later login.
        parms.Add("pwd", MD5Tool.Encrypt(password));
        parms.Add("point", pcPoint);
        parms.Add("MachineSerial", pcMacSerial);
        parms.Add("IP", pcMacIp);

        // The loading indicator shown here is hidden at the start of HttpFinish.
        UIManage.Instance.ShowLoading(10);
        // The reply reaches HttpFinish through the dispatcher's HTTP-finished event.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(uri, parms);
    }
    void HttpFinish(string content)
    {
        UIManage.Instance.HideLoading();
        JsonData jsonData = JsonMapper.ToObject(content);
        Log.Debug(content);
        // The cast needs code to be a JSON integer; zero means the account was created.
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
            return;
        }
        UIManage.Instance.ShowAlert(string.Empty, "注册成功，请稍等", true, "确定", null);
        SendLogin();
    }

    void SendLogin()
    {
        // LoginManager receives the plain password, while the socket command gets its MD5.
        LoginManager.Instance.username = username;
        LoginManager.Instance.password = password;
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendLoginCmd(username, MD5Tool.Encrypt(password));
    }
}
