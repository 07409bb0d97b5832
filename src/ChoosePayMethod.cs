/*
 * Payment method picker opened from a pay item. The two server payment buttons both send a GET to
 * PayToGold with the account, the token and PayItemManager.ID; they differ only in type (2 or 4)
 * and in the reply handler, and both switch PayMask on. httpfinish takes an order id from msg and
 * calls the Android activity's order method. HttpFinish takes an order and a notify URL from msg
 * and arrays, then calls the activity's onPayment method. The card button swaps this panel for the
 * card recharge panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 选择充值方式
/// </summary>
public class ChoosePayMethod : MonoBehaviour 
{
    public GameObject btn_Exit;
    public GameObject btn_AIPay;
    public GameObject btn_IAPay;
    public GameObject btn_CardPay;
    public GameObject btn_ExpriceCardPay;
    public GameObject PayMask;

    /// <summary>
    /// order and Notify_Url are filled by HttpFinish and corid by httpfinish; all three stay on the
    /// component between replies.
    /// </summary>
    private string order;
    private string Notify_Url;
    private  string corid;
    // Use this for initialization
    void Start () 
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        if (btn_AIPay != null)
        {
            UIEventListener.Get(btn_AIPay).onClick = AIPayEvent;
        }
        if (btn_IAPay != null)
        {
            UIEventListener.Get(btn_IAPay).onClick = IAPayEvent;
        }
        if (btn_CardPay !=null)
        {
            UIEventListener.Get(btn_CardPay).onClick = CardPayEvent;
        }
    }
    #region IOS 支付相关
    /// <summary>
    /// Reply handler for IAPayEvent (type 4).
    /// </summary>
    private void HttpFinish(string content) 
    {
        Log.Debug(content);

        JsonData reviceData = JsonMapper.ToObject(content);
        int code = (int)reviceData["code"];
        if (code != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
            return;
        }
        // If msg fails to read, neither field changes; if only arrays fails, both keep their old
        // values. Either way a first failed reply leaves them null and the call below is skipped.
        try
        { 
              string msg  =  (String)reviceData["msg"];
              string arrays = (String)reviceData["arrays"];
	          Notify_Url   = arrays;
	            order        = msg;
	        }
	        catch (System.Exception e)
        {
            Debug.Log(e.Message);
    	}
	    Log.Debug("信息提取完成");
	    // The receipt text shows ten times the gold count: a goldcount of "6" gives 60. A
	    // non-numeric goldcount makes Convert.ToInt32 throw.
	    string receipt   = "元宝：" + System.Convert.ToInt32(Global.goldcount)*10;
	    string msgContent  = "1 元宝可以兑换2500金币";
	    string amount  = Global.goldcount ;

	    string orderPiont = order;
	    string Notify_UrlPiont= Notify_Url ;

	    // Only null blocks the call; empty strings still pass.
	    if (orderPiont != null && Notify_UrlPiont != null) 
	    {
		// Arguments go in this order: order id, receipt text, description, gold count, notify URL.
		CallAndroidFunction("onPayment", orderPiont, receipt, msgContent, amount, Notify_UrlPiont);
	    }
    }
    #endregion

    // Update is called once per frame
    void Update () {	}
    /// <summary>
    /// 点卡充值
    /// </summary>
    /// <param name="btn"></param>
    private void CardPayEvent(GameObject btn)
    {
        Debug.Log("点卡充值");
        UIManage.Instance.HidePanel(this.gameObject);
        UIManage.Instance.ShowPanel("Prefabs/UI/Pay/CardPay");
    }

    /// <summary>
    /// 退出
    /// </summary>
    /// <param name="btn"></param>
    private void ExitEvent(GameObject btn)
    {
        Debug.Log("Exit");
        UIManage.Instance.HidePanel(this.gameObject);
    }

    /// <summary>
    /// 爱贝支付
    /// </summary>
    private void AIPayEvent(GameObject btn)
    {
        Debug.Log("AIPay");
        string managerUrl = Define.Web_server+"/webservice/PayToGold.aspx";

        Dictionary<string, string> ShopArgs = new Dictionary<string, string>();

        ShopArgs.Add("accounts",DataManager.Instance.UserData.username);
        ShopArgs.Add("type", "2");
        ShopArgs.Add("id", PayItemManager.ID);
        ShopArgs.Add("token", DataManager.Instance.UserData.token);

        EventDispatcher.addHttpFinishEventHandler(httpfinish);
        HttpManage.Instance.Get(managerUrl, ShopArgs);
        // The mask is switched on right after the request is sent; nothing in this class switches
        // it off.
        PayMask.SetActive(true);
    }

    private void httpfinish(string content)
    {
        Log.Debug(content);

        JsonData reviceData = JsonMapper.ToObject(content);
        int code = (int)reviceData["code"];
        if (code != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
            return;
        }
        try
        {
            corid = (String)reviceData["msg"];

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        UserData users = DataManager.Instance.UserData;
        int userID = (int)users.userID;
        // corid stays null only until a first successful read; after that, each later reply reuses
        // the stored value if its own read fails.
        if (corid != null)
        {
            CallAndroidAIPayEvent(Global.goldcount, userID.ToString(), corid);
        }
    }

    /// <summary>
    /// Gets Unity's current Android activity and calls its order method with three strings. The
    /// using blocks dispose both Java references after the call.
    /// </summary>
    private void CallAndroidAIPayEvent(string goldcount,string userid,string ID)
    {
        using (AndroidJavaClass activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {

            using (AndroidJavaObject jo = activity.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("order", goldcount, userid, ID);
            }
        }
    }
    /// <summary>
    /// IPay支付
    /// </summary>
    private void IAPayEvent(GameObject btn)
    {
        #region IOS 版本
        string managerUrl = Define.Web_server + "/webservice/PayToGold.aspx";

        Dictionary<string, string> ShopArgs = new Dictionary<string, string>();

        ShopArgs.Add("accounts", DataManager.Instance.UserData.username);
        // Type 4 selects this path; AIPayEvent sends type 2 to the same page.
        ShopArgs.Add("type", "4");
        ShopArgs.Add("id", PayItemManager.ID);
        ShopArgs.Add("token", DataManager.Instance.UserData.token);

        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(managerUrl, ShopArgs);
        PayMask.SetActive(true);
        #endregion
    }

    /// <summary>
    /// General form of the same bridge: the method name and arguments are passed through unchanged,
    /// so their count and types must match the Java method.
    /// </summary>
    void CallAndroidFunction(string strFunctionName, params object[] args)
    {
        using (AndroidJavaClass activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = activity.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(strFunctionName, args);
            }
        }
    }

}
