/*
 * Sends the redeem request for the item chosen in the exchange list and handles its reply. The
 * chosen item comes from Global.ID, which ExchangeEntryItem sets before calling OK_Event. A
 * non-zero code shows the server message. Success refreshes user info, hides the confirm box and
 * shows a success alert.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Exchange : MonoBehaviour {
    private string UseraName = "wer";
    private string Useraddress="rty";

    private string exchangelabel;

    private string id;
    public static Exchange _instance;
    public static Exchange Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        // Every Awake overwrites the instance, so the panel that woke last receives the calls from
        // ExchangeEntryItem.
        _instance = this;
    }
	void Start () {
	
	}
	
	void Update () {
	
	}
    void HttpFinish(string content)
    {
        JsonData data = JsonMapper.ToObject(content);
        Debug.Log(content);
        // Code 0 is success. Any other code shows data["msg"] and returns before the confirm box
        // is hidden.
        if ((int)data["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)data["msg"], true, "确定");
            return;
        }
        // User info is requested again after success so the ticket count can follow the server.
        DataManager.Instance.RequestUserInfo();
        UIManage.Instance.HideMessageBox();
        UIManage.Instance.ShowAlert(string.Empty, "恭喜你兑换成功", true, "确定");
        

        
    }
    
    public void btnEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
    public void OK_Event(GameObject btn)
    {

        string url = Define.Web_server + "/webservice/GoldTophysical.aspx";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("accounts", DataManager.Instance.UserData.username);
        // Type "2" is the redeem call; ExchangeEntityManager uses type "1" on the same endpoint to
        // list goods.
        param.Add("type", "2");
        // Name and address are URL-encoded; the other values are passed as they are.
        param.Add("name", Utility.UrlEncode(UseraName));
        param.Add("id", Global.ID);
        param.Add("add", Utility.UrlEncode(Useraddress));
        param.Add("tel", DataManager.Instance.UserData.dtp_user_tel);
        param.Add("token", DataManager.Instance.UserData.token);
        // Added on every confirm: EventDispatcher gives it this request's reply, once.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, param);
      

    }
}
