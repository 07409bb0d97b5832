/*
 * Requests the timed-match result list from the web service when the scene starts. On reply it
 * adds one MatchResurtItem per row under grid, passing room name, match time and server ID, then
 * repositions the grid. An error code shows the server's message, and an empty list shows a notice
 * instead of rows.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchResurtScene : MonoBehaviour {
    public GameObject grid;
	// Use this for initialization
	void Start () {
        string weburl = Define.Web_server + "/webservice/MatchList.aspx";
        Dictionary<string, string> pam = new Dictionary<string, string>();
        pam.Add("type", "4");
        // Registered before the request is sent, so HttpFinish is already subscribed when
        // EventDispatcher delivers the reply.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(weburl, pam);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    private void HttpFinish(string content)
    {
        Debug.Log(content);
        JsonData data = JsonMapper.ToObject(content);
        if ((int)data["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)data["msg"], true, "确定", null);
        }
        else
        {
            try
            {
                int count = (int)data["count"];
                if (count == 0)
                {
                    UIManage.Instance.ShowAlert(string.Empty, "当前没有定时赛结果，请关注《十七个》官方开赛时间，定时赛可以赢取大量奖券哦！", true, "确定", null);
                    return;
                }
                // Each field is cast to string. A missing key or a non-string value throws and is
                // logged, keeping the rows already added and leaving the grid unrepositioned.
                for (int i = 0; i < count; i++)
                {
                    string name = (string)data["arrays"][i]["RoomName"];
                    string time = (string)data["arrays"][i]["MatchTime"];
                    string serverid = (string)data["arrays"][i]["ServerID"];
                    GameObject prefab = Resources.Load("Prefabs/UI/Match/MatchResurtItem") as GameObject;
                    prefab = NGUITools.AddChild(grid, prefab);
                    prefab.GetComponent<MatchResurtItem>().SetInfo(name, time, serverid);
                }
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            
        }
    }
}
