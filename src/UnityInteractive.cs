/*
 * Bridges iOS in-app purchases. RequestBuy calls native functions linked into the app to check
 * whether a purchase can be made and to start it. IOSIAPCallBack receives the native result
 * string. A result that is neither an error nor a cancellation is Base64-encoded and posted with
 * the username to the server. HttpFinish turns the server's reply into an alert and a request for
 * fresh user info.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using LitJson;


public class UnityInteractive : MonoBehaviour
{

    #region IOS 内购接口实现

    // 判断是否可以进行充值
    [DllImport("__Internal")]
    private static extern bool CanPurchase();

    // 发送充值请求的函数
    [DllImport("__Internal")]
    private static extern void BuyPro(string prodnum);
    static string product = string.Empty;

    void Start()
    {
        // The object name is fixed so that messages addressed to it by name reach this component.
        this.name = "PayObject";
    }

    // 购买道具按钮监听
    public static void RequestBuy(string productID)
    {
        if (CanPurchase())
        {
            Debug.Log("can buy.");
            // Kept in a static field because RequestBuy is static and has no instance.
            product = productID;
            BuyPro(product);
        }
        else
        {
            Debug.Log("未知错误");
        }
    }

    void IOSIAPCallBack(string msg)
    {
        Debug.Log("IOSIAPCallBack:" + msg);
        NGUITools.SetActive(GameObject.Find("mask"), false);
        // Checked by substring, so "error" or "failed" takes priority over "cancelled" when more
        // than one appears.
        if (msg.IndexOf("error") != -1 || msg.IndexOf("failed") != -1)
        {
            UIManage.Instance.ShowAlert(string.Empty, "充值失败", true, "确定", null);
            return;
        }
        if (msg.IndexOf("cancelled") != -1)
        {
            UIManage.Instance.ShowAlert(string.Empty, "充值取消", true, "确定", null);
            return;
        }

        // The whole message is treated as the receipt. It is encoded from its bytes in the
        // platform default encoding.
        string receipt = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(msg));
        string ServerUrl = Define.Web_server + "/webservice/applepay.aspx";
        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("receipt", receipt);
        parms.Add("accounts", DataManager.Instance.UserData.username);
        EventDispatcher.addHttpFinishEventHandler(new EventDispatcher.HttpFinishEventHandler(HttpFinish));
        HttpManage.Instance.Post(ServerUrl, parms);
    }

    void OnResponseBuy(string productID)
    {
        Debug.Log("OnResponseBuy:" + productID);
    }

    void HttpFinish(string content)
    {
        Log.Debug(content);
        JsonData temp = JsonMapper.ToObject(content);
        if ((int)temp["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)temp["msg"], true, "确定", null);
            return;
        }
        UIManage.Instance.ShowAlert(string.Empty, "充值成功", true, "确定", null);
        DataManager.Instance.RequestUserInfo();

    }



    #endregion
}
