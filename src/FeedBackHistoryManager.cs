/*
 * Loads the player's feedback history from the web service and lays it out as a list of ask and
 * answer rows. Start sends a GET with the account id and token. HttpFinish parses the JSON reply
 * into four parallel arrays indexed by entry, and UpsetGrid turns each entry into a row under the
 * grid.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class FeedBackHistoryManager : MonoBehaviour
{
    string[] plm_Type;

    string[] RequestId;

    string[] plm_Time;

    string[] plm_Detail;

    public GameObject grid;

    private String[] ask;
    private String[] answer;

    // Use this for initialization
    void Start()
    {
        string ServerUrl = Define.Web_server + "/webservice/Feedbacks.aspx";
        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("accounts", DataManager.Instance.UserData.userID.ToString());
        parms.Add("token", DataManager.Instance.UserData.token);
        // The handler is registered before the request goes out, so it is in place when the reply
        // arrives.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(ServerUrl, parms);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HttpFinish(string content)
    {
        Log.Debug(content);
        JsonData temp = JsonMapper.ToObject(content);
        // code must be a JSON integer for this cast. Any non-zero code shows the server's msg and
        // leaves the list unchanged.
        if ((int)temp["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)temp["msg"], true, "确定", null);
            return;
        }

        // count drives the loop, so the arrays element must hold at least count entries.
        int count = (int)temp["count"];

        plm_Type = new string[count];
        plm_Time = new string[count];
        plm_Detail = new string[count];
        RequestId = new string[count];
        for (int i = 0; i < count; i++)
        {
            plm_Type[i] = (string)temp["arrays"][i]["reply"];
            plm_Time[i] = (string)temp["arrays"][i]["time"];
            plm_Detail[i] = (string)temp["arrays"][i]["detail"];
            RequestId[i] = (string)temp["arrays"][i]["RequestId"];
        }
        UpsetGrid(count);
        Debug.Log("提取信息成功");
    }

    private void UpsetGrid(int count)
    {
        if (grid != null)
        {
            for (int i = 0; i < count; i++)
            {
                // reply "0" selects the ask prefab and "1" the answer prefab. Any other value adds
                // no row for that entry.
                if (plm_Type[i] == "0")
                {
                    GameObject go = Resources.Load("Prefabs/UI/Setting/FeedBack_His_Ask") as GameObject;
                    go = NGUITools.AddChild(grid, go);
                    FeedBackHisItem item = go.GetComponent<FeedBackHisItem>();
                    item.SetItemInfo(RequestId[i], plm_Detail[i], plm_Time[i]);
                }
                if (plm_Type[i] == "1")
                {
                    GameObject go = Resources.Load("Prefabs/UI/Setting/FeedBack_His_Answer") as GameObject;
                    go = NGUITools.AddChild(grid, go);
                    FeedBackHisItem item = go.GetComponent<FeedBackHisItem>();
                    item.SetItemInfo(RequestId[i], plm_Detail[i], plm_Time[i]);
                }
            }
            // The grid is repositioned once, after all rows have been added.
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
        }
    }
}
