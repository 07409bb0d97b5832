/*
 * Fetches the user's match records from the web server in Start and fills three summary labels
 * plus one row per record. HttpFinish reads count, today, todaywin and wingold and copies count
 * time/score pairs into two arrays. UpsetGrid then instantiates a VslogMessage prefab under grid
 * for each of the first today records and fills it through VsLogPanelManager.SetLogInfo.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class VsLog : MonoBehaviour
{
    public UILabel lb_count;
    public UILabel lb_win;
    public UILabel lb_coin;
    public GameObject grid;
    private string[] Log_Time;
    private string[] Log_Coin;

    private int count;
    private int today;
    private int todaywin;
    private int allwingold;

    void Start()
    {
        UIManage.Instance.ShowLoading(10);
        string url = Define.Web_server + "/webservice/dzjl.aspx";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("userid", DataManager.Instance.UserData.userID.ToString());
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, dictionary);
    }

    void HttpFinish(string content)
    {
        Log.Debug(content);
        // Loading is hidden before parsing, and this parse sits outside the try, so a non-JSON
        // reply throws here.
        UIManage.Instance.HideLoading();
        JsonData jsonData = JsonMapper.ToObject(content);
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
        }
        else
        {
            try
            {
                count = (int)jsonData["count"];
                today = (int)jsonData["today"];
                todaywin = (int)jsonData["todaywin"];
                allwingold = (int)jsonData["wingold"];
                // Both arrays are sized from count, and each index reads arrays[i]; a shorter
                // arrays list throws, and the exception is only logged.
                Log_Time = new string[count];
                Log_Coin = new string[count];
                for (int i = 0; i < count; i++)
                {
                    Log_Time[i] = (string)jsonData["arrays"][i]["time"];
                    Log_Coin[i] = (string)jsonData["arrays"][i]["score"];
                }
                Debug.Log("提取信息成功");

                lb_count.text = (today).ToString();
                lb_win.text = (todaywin).ToString();
                lb_coin.text = (allwingold).ToString();

                UpsetGrid();
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }

        }

    }

    void UpsetGrid()
    {
        if (grid != null)
        {
            // Loops to today, not count, so today must not exceed count or Log_Time[i] throws
            // IndexOutOfRangeException, which the caller's catch only logs.
            for (int i = 0; i < today; i++)
            {
                GameObject slot_prefab = Resources.Load("Prefabs/UI/VsLog/VslogMessage") as GameObject;
                slot_prefab = NGUITools.AddChild(grid, slot_prefab);
                VsLogPanelManager _VsLogPanelManager = slot_prefab.GetComponent<VsLogPanelManager>();
                _VsLogPanelManager.SetLogInfo(Log_Time[i], Log_Coin[i]);
                // Reposition runs after each added row, so the grid is laid out again as every row
                // is created.
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }
    }
}
