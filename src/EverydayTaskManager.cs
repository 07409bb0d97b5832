/*
 * Fetches the player's daily task list from the web server when the object starts, and builds one
 * TaskItem row per task under the grid object. Start sends a GET request with account, type and
 * token headers, and registers HttpFinish as the completion handler. HttpFinish checks the
 * response code and copies each entry of the "arrays" list into parallel string arrays indexed by
 * task position. UpsetGrid then creates the rows from those arrays, so the arrays must all have
 * the same length for its indexing to hold.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class EverydayTaskManager : MonoBehaviour
{
    //任务的列
    public GameObject gird;

    private string[] Title;
    private string[] Discription;
    private string[] contents;
    private string[] Coin;    //奖励游戏币
    private string[] Game;    //需要游戏局数
    private string[] Win;      //需要获胜局数
    private string[] id;
    private string[] CurrentGameNumber;   //当前完成游戏数
    private string[] ReceiveD;    //领取详情

    private void Start()
    {
        var url = Define.Web_server + "/webservice/gameTask.aspx";
       
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("accounts", DataManager.Instance.UserData.username);
        headers.Add("type", "2");
        headers.Add("token", DataManager.Instance.UserData.token);

        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, headers);
    }

    private void Update()
    {
       
    }

    private void HttpFinish(string content)
    {
        JsonData ht = JsonMapper.ToObject(content);

        Debug.Log(content);
        // A non-zero code shows the server's "msg" text in an alert and returns, leaving the
        // arrays as they were.
        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        {
            try
            {
                // "count" sets both the array sizes and the loop bound. A missing entry or a field
                // that is not a JSON string throws on the cast; the catch only logs it, and
                // UpsetGrid is skipped.
                int count = (int)ht["count"];
                Coin = new string[count];
                Game = new string[count];
                Win = new string[count];
                id = new string[count];
                Title = new string[count];
                Discription = new string[count];
                contents = new string[count];
                CurrentGameNumber = new string[count];
                ReceiveD = new string[count];

                for (int i = 0; i < count; i++)
                {
                    Coin[i] = (string)ht["arrays"][i]["Money"];
                    Game[i] = (string)ht["arrays"][i]["MustCompleted"];
                    Win[i] = (string)ht["arrays"][i]["complete"];
                    id[i] = (string)ht["arrays"][i]["UnId"];
                    Title[i] = (string)ht["arrays"][i]["Title"];
                    Discription[i] = (string)ht["arrays"][i]["Discripton"];
                    contents[i] = (string)ht["arrays"][i]["Contents"];
                    ReceiveD[i] = (string)ht["arrays"][i]["ReceiveD"];

                }
                UpsetGrid(count);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        Debug.Log("信息提取成功");
    }


    /// <summary>
    /// For each index, loads the TaskItem prefab from Resources, adds it as a child of the grid and
    /// passes it that index's values from the parallel arrays. Nothing happens if gird is
    /// unassigned. With a count of 3, three rows are added and the grid is repositioned after each
    /// one.
    /// </summary>
    private void UpsetGrid(int count)
    {
        if (gird != null)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject gameObjPrefeb = Resources.Load("Prefabs/UI/Task/TaskItem") as GameObject;
                gameObjPrefeb = NGUITools.AddChild(gird, gameObjPrefeb);
                TaskItem item = gameObjPrefeb.GetComponent<TaskItem>();
                item.SetItemInfo(Title[i], Discription[i], Game[i], Win[i], Coin[i], id[i], ReceiveD[i]);

                gird.GetComponent<UIGrid>().repositionNow = true;
                gird.GetComponent<UIGrid>().Reposition();
            }
        }
    }
}
