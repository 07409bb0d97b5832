/*
 * Sends an entered card number to the web service's card endpoint and shows the message from the
 * reply. When the reply's code is 0, it also asks DataManager to refresh the user info.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class Invatereward : MonoBehaviour
{
    public GameObject btn_Exit;
    public GameObject btn_Bind;
    public UILabel lb_CardNumber;
	// Use this for initialization
	void Start() {
        #region 初始化控件
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = OnBtnCloseClick;
        }
        if (btn_Bind != null)
        {
            UIEventListener.Get(btn_Bind).onClick = CallBack_btn_Bind;
        }
        #endregion
	}
    /// <summary>
    /// 关闭界面
    /// </summary>
    void OnBtnCloseClick(GameObject button)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    void CallBack_btn_Bind(GameObject button)
    {
        // Without a label the click does nothing; an empty number shows an alert instead of
        // sending a request.
        if (lb_CardNumber == null)
        {
            return;
        }
        string CardNumber = lb_CardNumber.text;
        if (CardNumber == string.Empty || CardNumber == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入卡号", true, "确定", null);
            Log.Debug("错误,请输入卡号");
            return;
        }
        string url = Define.Web_server + "/webservice/cardpay.aspx";
        // The account name, card number and session token are passed to the Get call as arguments.
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("accounts", DataManager.Instance.UserData.username.ToString());
        args.Add("cardid", CardNumber);
        args.Add("token", DataManager.Instance.UserData.token);
        // Registers HttpFinish before the request, so the response is handled; EventDispatcher
        // gives it this request's reply, once.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, args);
    }

    private void HttpFinish(string content)
    {
        Log.Debug(content);
        JsonData data = JsonMapper.ToObject(content);
        // Any non-zero code shows the reply's msg and stops; on success msg is shown too, and then
        // the user info is requested again so the panels pick up the change.
        if ((int)data["code"] != 0)
        {
            UIManage.Instance.ShowAlert("", (string)data["msg"],true,"确定", null);
            return;
        }
        Debug.Log("信息提取成功");
        UIManage.Instance.ShowAlert("", (string)data["msg"],true,"确定", null);
        DataManager.Instance.RequestUserInfo();
    }
}
