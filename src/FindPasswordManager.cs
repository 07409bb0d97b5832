/*
 * Runs a two-step password reset against forgetPassword.aspx. A type "1" request asks the server
 * for a verification code, and a type "2" request sends the account, smsid, new password and the
 * entered code. IsIdentifyPanel records which of IdentifyPanel and ChangePassPanel is showing, and
 * both the Ok and Cancel buttons branch on it. The first reply sets sendcode and smsid; sendcode
 * gates leaving the first step, and smsid is sent in the second request. Each reply reaches its
 * handler through EventDispatcher, which is registered just before HttpManage.Instance.Get.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class FindPasswordManager : MonoBehaviour
{
    public GameObject btn_GetIdentify;
    public GameObject btn_Ok;
    public GameObject btn_Cancel;

    public GameObject IdentifyPanel;//验证
    public GameObject ChangePassPanel;//修改

    public UIInput Ip_Account;
    public UIInput Ip_Iden;
    public UIInput Ip_Pwd;
    public UIInput Ip_NewPwd;
    /// <summary>
    /// Filled from the "arrays" field of a successful type "1" reply and sent back as "smsid" in
    /// the type "2" request; HttpChangeFinish also overwrites it from its own reply.
    /// </summary>
    private int smsid;
    /// <summary>
    /// Stays -1 until a type "1" reply with code 0 arrives; OnBtnOk refuses to leave the first step
    /// unless it is 0.
    /// </summary>
    private int sendcode = -1;
    /// <summary>
    /// Starts true, so the first Ok press is handled as the verification step.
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
        if (Ip_Account.value == string.Empty || Ip_Account == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入手机号或账号", true, "确定", null);
            return;
        }

        string account = Ip_Account.value;
        string url = Define.Web_server + "/webservice/forgetPassword.aspx";
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("accounts", account);

        // Both steps use the same endpoint; "1" selects the code request, and "2" is used in
        // OnBtnOk.
        fields.Add("type", "1");
        EventDispatcher.addHttpFinishEventHandler(new EventDispatcher.HttpFinishEventHandler(HttpSendFinish));
        HttpManage.Instance.Get(url, fields);
    }
    void HttpSendFinish(string content)
    {
        Debug.Log(content);
        JsonData obj = JsonMapper.ToObject(content);
        // A nonzero code shows the server's msg and leaves sendcode untouched, so Ok keeps
        // blocking the first step.
        if ((int)obj["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)obj["msg"], true, "确定", null);
            return;
        }
        else
        {
            try
            {
                // Set before the cast below, so it stays 0 even if reading "arrays" throws into
                // the catch.
                sendcode = 0;
                smsid = (int)obj["arrays"];
                Debug.Log("提取信息成功");
                UIManage.Instance.ShowAlert(string.Empty, (string)obj["msg"], true, "确定", null);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

        }
    }
    void OnBtnOk(GameObject button)
    {
        if (IsIdentifyPanel == true)
        {
            if (sendcode != 0)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请先获取验证码", true, "确定", null);
                return;
            }

            // The code is only checked for being non-empty here; its value is carried to the
            // server in the second request.
            if (Ip_Iden.value == string.Empty || Ip_Iden == null)
            {
                UIManage.Instance.ShowAlert(string.Empty, "请输入验证码", true, "确定", null);
                return;
            }
            IsIdentifyPanel = false;
            IdentifyPanel.SetActive(IsIdentifyPanel);
            ChangePassPanel.SetActive(!IsIdentifyPanel);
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

            string pass = Ip_Pwd.value;
            string newpass = Ip_NewPwd.value;
            // Plain string comparison, so "abc" and "abc " count as different and are rejected.
            if (newpass != pass)
            {
                UIManage.Instance.ShowAlert(string.Empty, "两次密码不一致！", true, "确定", null);
                return;
            }

            string finNewPass = newpass;
            string ident = Ip_Iden.value;


            string url = Define.Web_server + "/webservice/forgetPassword.aspx";
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields.Add("accounts", Ip_Account.value);
            fields.Add("smsid", smsid.ToString ());
            fields.Add("newpass", finNewPass);
            // The verification code typed in the first step travels as "confirms".
            fields.Add("confirms", ident);
            fields.Add("type", "2");
            EventDispatcher.addHttpFinishEventHandler(new EventDispatcher.HttpFinishEventHandler(HttpChangeFinish));
            HttpManage.Instance.Get(url, fields);

        }
    }
    /// <summary>
    /// On code 0 it stores "arrays" in smsid, shows the server's msg and closes the whole panel
    /// through UIManage.HidePanel; any other code only shows msg and keeps the form open.
    /// </summary>
    void HttpChangeFinish(string content)
    {
        Log.Debug(content);
        JsonData obj = JsonMapper.ToObject(content);
        if ((int)obj["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)obj["msg"], true, "确定", null);
            return;
        }
        smsid = (int)obj["arrays"];
        try
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)obj["msg"], true, "确定", null);
            UIManage.Instance.HidePanel(gameObject);
            Debug.Log("提取信息成功");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    /// <summary>
    /// On the first step it closes the panel. On the second it returns to the first step without
    /// resetting sendcode or the inputs, so the next Ok goes straight back to the change step.
    /// </summary>
    void OnBtnCancel(GameObject button)
    {
        if (IsIdentifyPanel == true)
        {
            UIManage.Instance.HidePanel(gameObject);
        }
        else
        {
            IsIdentifyPanel = true;
            IdentifyPanel.SetActive(IsIdentifyPanel);
            ChangePassPanel.SetActive(!IsIdentifyPanel);
        }
    }
}
