/*
 * Point-card recharge panel. It checks that a card number and password were entered, then sends
 * both with the account name as a GET to the server's cardpay page. SureEvent registers httpfinish
 * before issuing the request. httpfinish reads code and msg from the JSON reply, shows msg, and
 * refreshes user info only when code is 0. The exit button only hides the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 点卡充值
/// </summary>
public class CardsPay : MonoBehaviour
{
    public GameObject btn_Exit;
    public GameObject btn_Sure;

    public UIInput label_CardID;
    public UIInput label_CardPwd;

    private string[] goldcount;
    private string[] coincount;
    private string[] userid;
    private string[] ticketcount;

    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        if (btn_Sure != null)
        {
            UIEventListener.Get(btn_Sure).onClick = SureEvent;
        }
    }

    void Update()
    {

    }
    private void ExitEvent(GameObject btn)
    {
        Debug.Log("退出");
        UIManage.Instance.HidePanel(this.gameObject);
    }

    private void SureEvent(GameObject btn)
    {
        Debug.Log("请求数据");
        // The checks run in order, so an empty card number is reported and returns before the
        // password is looked at.
        if (label_CardID.value == string.Empty || label_CardID == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入卡号", true, "确定", null);
            return;
        }
        if (label_CardPwd.value == string.Empty || label_CardPwd == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入卡密码", true, "确定", null);
            return;
        }
        string Url_Lever = Define.Web_server + "/webservice/cardpay.aspx";
        Dictionary<string, string> PayArgs = new Dictionary<string, string>();

        PayArgs.Add("accounts",DataManager.Instance.UserData.username);
        PayArgs.Add("cardid", label_CardID.value);
        PayArgs.Add("cardpwd", label_CardPwd.value);

        // The handler is registered before the request is sent, so it is in place whenever the
        // reply comes back.
        EventDispatcher.addHttpFinishEventHandler(httpfinish);
        HttpManage.Instance.Get(Url_Lever, PayArgs);
    }

    private void httpfinish(string content)
    {
        Log.Debug(content);
        JsonData reviceData = JsonMapper.ToObject(content);
        int code = (int)reviceData["code"];
        // Any non-zero code is a failure: the server's msg is shown and user info is not
        // refreshed.
        if (code != 0)   //失败
        {
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
            return;
        }
        // On success, a missing or non-string msg throws here and is only logged; the user info
        // refresh below still runs.
        try
        {
            string msgcontent = (String)reviceData["msg"];
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        DataManager.Instance.RequestUserInfo();
    }
}
