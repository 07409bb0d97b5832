/*
 * Builds the coin exchange list. Start either requests the list (type 1 on GamepointToGold) or
 * replays the reply cached in Global.CoinContent through the same HttpFinish, so later opens skip
 * the network. It then shows gameScore in PayManager's coin label. HttpFinish copies count rows
 * into four parallel arrays and passes them to UpsetGrid, which adds one CoinItem per row under
 * grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class CoinManager : MonoBehaviour {

    public GameObject grid;
    private string[] CoinNumber;
    private string[] GoldNumber;
    private string[] AmountNumber;
    private string[] id;
    // Use this for initialization
    void Start()
    {
        if (Global.CoinContent == null)
        {
            string managerUrl = Define.Web_server + "/webservice/GamepointToGold.aspx";
            Dictionary<string, string> ShopArgs = new Dictionary<string, string>();

            ShopArgs.Add("accounts", DataManager.Instance.UserData.username);
            ShopArgs.Add("type", "1");
            ShopArgs.Add("token", DataManager.Instance.UserData.token);

            EventDispatcher.addHttpFinishEventHandler(HttpFinish);
            HttpManage.Instance.Get(managerUrl, ShopArgs);
        }
        else
        {
            HttpFinish(Global.CoinContent);
        }
        // Needs PayManager.Instance, which is assigned in PayManager's Awake; this line runs
        // before any reply arrives, so it shows the score held at open.
        PayManager.Instance.Coincount.text = (DataManager.Instance.UserData.gameScore).ToString();
    }   

    /// <summary>
    /// 返回数据初始化列表
    /// </summary>
    /// <param name="content"></param>
    void HttpFinish(string content)
    {
        
        Log.Debug(content);
        // Only a reply with a success code is cached for later opens.
        JsonData reviceData = JsonMapper.ToObject(content);
        int code = (int)reviceData["code"];
        if (code != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (String)reviceData["msg"], true, "确定", null);
            return;
        }
        Global.CoinContent = content;
        try
        {
            // The row count comes from count, not from the length of arrays; if arrays is shorter,
            // the index throws, the catch logs it, and no rows are built.
            int count = (int)reviceData["count"];
            CoinNumber = new string[count];
            GoldNumber = new string[count];
            AmountNumber = new string[count];
            id = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Every field is cast to String, so numbers such as GamePoint must arrive as JSON
                // strings or the cast throws.
                CoinNumber[i] = (String)reviceData["arrays"][i]["GiftName"];
                GoldNumber[i] = (String)reviceData["arrays"][i]["GamePoint"];
                AmountNumber[i] = (String)reviceData["arrays"][i]["Amount"];
                id[i] = (String)reviceData["arrays"][i]["GiftId"];
            }
            UpsetGrid(count);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// 重组Grid
    /// </summary>
    /// <param name="count"></param>
    void UpsetGrid(int count)
    {
        if (grid != null)
        {
            for (int i = 0; i < count; i++)
            {
                // The prefab is loaded once per row, and the grid is repositioned after each added
                // child.
                GameObject obj = Resources.Load("Prefabs/UI/Pay/PanelCoinItem") as GameObject;
                obj = NGUITools.AddChild(grid, obj);
                CoinItem CPI = obj.GetComponent<CoinItem>();
                // Amount is passed as SetInfo's Count, which CoinItem divides by GamePoint to get
                // the coin rate.
                CPI.SetInfo(CoinNumber[i], GoldNumber[i], id[i], AmountNumber[i]);
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }
    }
}
