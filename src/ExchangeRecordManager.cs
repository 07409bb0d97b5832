using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Lists the player's prize-exchange orders. The six arrays are parallel: index i in each holds one
/// field of the same order.
/// </summary>
public class ExchangeRecordManager : MonoBehaviour
{
    public GameObject grid;
    private string[] id;
    private string[] TicketCount;
    private string[] Title;
    private string[] order_time;
    private string[] delivery_time;
    private string[] status;
    // Use this for initialization
    private void Start()
    {
        string url = Define.Web_server + "/webservice/GoldTophysical.aspx";
        Dictionary<string, string> reqQuest = new Dictionary<string, string>();
        reqQuest.Add("accounts", DataManager.Instance.UserData.username);
        reqQuest.Add("type", "3");
        reqQuest.Add("token", DataManager.Instance.UserData.token);
        // The handler is registered before the request is sent, so the reply cannot arrive with
        // nobody listening. EventDispatcher drops it after that reply.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);//监听回调
        HttpManage.Instance.Get(url, reqQuest);
    }
    // Update is called once per frame
    private void Update()
    {

    }


    private void HttpFinish(string content)
    {
        Log.Debug(content);
        JsonData contentData = JsonMapper.ToObject(content);
        int count = 0;

        // A non-zero code shows the server's msg in an alert and nothing is listed.
        if ((int)contentData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)contentData["msg"], true, "确定", null);
        }
        else
        {
            try
            {
                // The loop trusts "count" rather than the length of "arrays"; if count is larger,
                // indexing throws and the catch drops the whole list before UpsetGrid runs.
                count = (int)contentData["count"];
                id = new string[count];
                TicketCount = new string[count];
                Title = new string[count];
                order_time = new string[count];
                delivery_time = new string[count];
                status = new string[count];

                for (int i = 0; i < count; i++)
                {
                    id[i] = (string)contentData["arrays"][i]["id"];
                    TicketCount[i] = (string)contentData["arrays"][i]["TicketCount"];
                    Title[i] = (string)contentData["arrays"][i]["Title"];
                    order_time[i] = (string)contentData["arrays"][i]["order_time"];
                    delivery_time[i] = (string)contentData["arrays"][i]["delivery_time"];
                    status[i] = (string)contentData["arrays"][i]["status"];

                }
                UpsetGrid(count);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

    }

    public void UpsetGrid(int count)
    {
        if (grid != null)
        {
            // Records are walked from the last index down, so the last record in the server's list
            // is added to the grid first.
            for (int i = count - 1; i >= 0; i--)
            {
                // Only records whose status is 0 get a grid item; the item reads 兑换成功. A status
                // that is not a number throws here, and HttpFinish's catch stops the rest of the list.
                if (Convert.ToInt32(status[i]) == 0)
                {
                    GameObject item = Resources.Load("Prefabs/UI/Exchange/ExchangeRecordItem") as GameObject;
                    item = NGUITools.AddChild(grid, item);
                    ExchangeRecordItem itemScript = item.GetComponent<ExchangeRecordItem>();
                    itemScript.setInfo(id[i], TicketCount[i], Title[i], order_time[i], status[i]);
                }

                // Repositioning runs on every pass; once after the loop would give the same final
                // layout.
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }
    }
}
