/*
 * Carries out a confirmed exchange of ingots for coins. SureEvent sends a GET to GamepointToGold
 * with type 2 and the item id that CoinItem stored in Global.GoldToCoinID. HttpFinish reports the
 * result. CoinItem reaches this class through the static Instance, which it uses as the confirm
 * callback of its message box.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
public class CertainPayGoldToCoin : MonoBehaviour {

   static  public  CertainPayGoldToCoin _instance;
   static public CertainPayGoldToCoin Instance
   {
       get
       {
           return _instance;
       }
   }

   void Awake()
   {
       // Each Awake overwrites the field, so Instance is the most recently awakened component.
       _instance = this;
   }

	// Use this for initialization
	void Start () {	}
	// Update is called once per frame
	void Update () {	}

    public void SureEvent(GameObject btn)
    {
        string managerUrl = Define.Web_server + "/webservice/GamepointToGold.aspx";
        Dictionary<string, string> ShopArgs = new Dictionary<string, string>();

        ShopArgs.Add("accounts",DataManager.Instance.UserData.username);
        // CoinManager sends type 1 to the same page to load the item list; this call sends 2
        // together with the chosen id.
        ShopArgs.Add("type", "2");
        ShopArgs.Add("id", Global.GoldToCoinID);
        ShopArgs.Add("token",DataManager.Instance.UserData.token);

        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(managerUrl, ShopArgs);
    }
        private void HttpFinish(string content)
    {
        JsonData reviceData = JsonMapper.ToObject(content);
        int code = (int)reviceData["code"];
        if (code != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
            return;
        }
        // On success, user info is refreshed first, then the success alert is shown and the
        // confirm message box is hidden.
        DataManager.Instance.RequestUserInfo();
        UIManage.Instance.ShowAlert(string.Empty, "兑换成功", true, "确定", null);
        UIManage.Instance.HideMessageBox();
    }
}
