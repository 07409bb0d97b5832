/*
 * Builds the list of exchangeable goods. Start either requests the list with type "1" or replays
 * the cached reply through the same HttpFinish path. HttpFinish copies each entry of "arrays" into
 * parallel string arrays. UpsetGrid then adds one ExchangeEntryItem prefab per entry under grid.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Lists exchangeable goods. The first successful reply is kept in Global.ExchangeContent and
/// reused on later openings instead of fetching again.
/// </summary>
public class ExchangeEntityManager : MonoBehaviour {
    public GameObject grid;
    /// <summary>
    /// Parallel arrays: index i of each one describes the same item, and all are sized by the
    /// reply's "count".
    /// </summary>
    string[] id;
    string[] hot;
    string[] Money;
    string[] Title;
    string[] Sprite;
    string[] real;
	void Start () {
        if (Global.ExchangeContent == null)
        {
            string url = Define.Web_server + "/webservice/GoldTophysical.aspx";
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("accounts", DataManager.Instance.UserData.username);
            param.Add("type", "1");
            param.Add("token", DataManager.Instance.UserData.token);
            EventDispatcher.addHttpFinishEventHandler(HttpFinish);
            HttpManage.Instance.Get(url, param);
        }
        else
        {
            // Cached text goes through the same parsing as a fresh reply, so the grid is built the
            // same way.
            HttpFinish(Global.ExchangeContent);
        }

        
        
	}
	
	void Update () {
	
	}
    void HttpFinish(string content)
    {
        Debug.Log(content);
        // Only a reply with a success code is cached for later openings.
        JsonData data = JsonMapper.ToObject(content);
        if ((int)data["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)data["msg"], true, "确定");
            return;
        }
        // Cached before parsing, so later openings replay this exact text even if the parsing
        // below throws.
        Global.ExchangeContent = content;
        
         try
         {
             // If "arrays" holds fewer entries than "count", indexing throws. The catch only logs
             // it, and no rows are built because UpsetGrid runs after the loop.
             int Count = (int)data["count"];
             id = new string[Count];
             hot = new string[Count];
             Money = new string[Count];
             Title = new string[Count];
             Sprite = new string[Count];
             real = new string[Count];
             for (int i = 0; i < Count; ++i)
             {
                 id[i] = (string)data["arrays"][i]["id"];
                 hot[i] = (string)data["arrays"][i]["Hot"];
                 Money[i] = (string)data["arrays"][i]["TicketCount"];
                 Title[i] = (string)data["arrays"][i]["Title"];
                 Sprite[i] = (string)data["arrays"][i]["Pic"];
                 real[i] = (string)data["arrays"][i]["real"];
             }
             UpsetGrid(Count);
         }
         catch (System.Exception e)
         {
             Debug.Log(e.Message);
         }
    }

    /// <summary>
    /// Appends count new rows without removing existing children, and does nothing when grid is
    /// unassigned.
    /// </summary>
    public void UpsetGrid(int count)
    {
        if (grid != null)
        {
            
		for (int i = 0; i < count; i++)
        {
            // The prefab is loaded from Resources again on every iteration.
            GameObject ExchangeObectPrefab = Resources.Load("Prefabs/UI/Exchange/ExangeObjectManager") as GameObject;
            ExchangeObectPrefab = NGUITools.AddChild(grid, ExchangeObectPrefab);
            ExchangeEntryItem exiem = ExchangeObectPrefab.GetComponent<ExchangeEntryItem>();
            exiem.setInfoLabel(Money[i], Title[i],id[i],real[i]);
            // Setting repositionNow and calling Reposition lays out the grid again after each row
            // is added.
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
		}
        }
    }
}
