/*
 * Shows purchasable packages from the PayToGold web service in a grid, along with the user's
 * gameGold total. Start either sends the request or replays the cached reply through HttpFinish.
 * HttpFinish parses the entries into five parallel arrays, and UpsetGrid builds one PanelItem per
 * entry. Instance refers to the first YuanBaoManager to wake, and ResetUserInfo lets other code
 * refresh the total label.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class YuanBaoManager : MonoBehaviour
{
    public GameObject grid;
    public UILabel AllYuanBaoNumber;
    public UILabel SingleNumber;
    public UILabel CoinNumber;
    private String[] Picture;
    private String[] YuanBaoNumber;
    private String[] Money;
    private String[] ID;
    private String[] Usd;

    private static YuanBaoManager _instance;
    public static YuanBaoManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        // Global.GoldContent caches the last successful response, so reopening the screen rebuilds
        // the grid without another request.
        if (Global.GoldContent == null)
        {
            string ServerUrl = Define.Web_server + "/webservice/PayToGold.aspx";
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("accounts", DataManager.Instance.UserData.username);
            parms.Add("type", "1");
            parms.Add("token", DataManager.Instance.UserData.token);
            EventDispatcher.addHttpFinishEventHandler(HttpFinish);
            HttpManage.Instance.Get(ServerUrl, parms);
        }
        else
        {
            HttpFinish(Global.GoldContent);
        }
        // Set right away, whether the package list came from the cache or is still loading.
        AllYuanBaoNumber.text = DataManager.Instance.UserData.gameGold.ToString();
    }
    // Update is called once per frame
    void Update()
    {

    }

    void HttpFinish(string content)
    {
        Debug.Log(content);
        // Only a response with a success code is cached for the next open.
        JsonData temp = JsonMapper.ToObject(content);
        if ((int)temp["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)temp["msg"], true, "确定", null);
            return;
        }
        // Stored before parsing, so a reply that throws below stays cached and is replayed on the
        // next open.
        Global.GoldContent = content;
        try
        {
            int count = (int)temp["count"];
            Picture = new string[count];
            YuanBaoNumber = new string[count];
            Money = new string[count];
            ID = new string[count];
            Usd = new string[count];
            for (int i = 0; i < count; i++)
            {
                // The mapping is not by name: the JSON Money field fills YuanBaoNumber, and Title
                // fills Money.
                Picture[i] = (string)temp["arrays"][i]["Pic"];
                YuanBaoNumber[i] = (string)temp["arrays"][i]["Money"];
                Money[i] = (string)temp["arrays"][i]["Title"];
                ID[i] = (string)temp["arrays"][i]["id"];
                Usd[i] = (string)temp["arrays"][i]["Usd"];
            }
            UpsetGrid(count);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

    }
    private void UpsetGrid(int count)
    {
        if (grid != null)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go;
                go = Resources.Load("Prefabs/UI/Pay/PanelItem") as GameObject;
                go = NGUITools.AddChild(grid, go);
                PayItemManager obj = go.GetComponent<PayItemManager>();
                // Each row gets the Title, Money and id values for its index.
                obj.SetInfo(Money[i], YuanBaoNumber[i], ID[i]);
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    public void ResetUserInfo()
    {
        AllYuanBaoNumber.text = DataManager.Instance.UserData.gameGold.ToString();
    }
}
