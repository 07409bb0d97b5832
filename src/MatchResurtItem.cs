/*
 * One row of the timed-match results list. SetInfo fills the name and time labels and keeps the
 * server ID, and a click queries the web service for that server and time. The reply handler
 * parses the JSON, looks for the logged-in account among the returned rows, and opens the result
 * panel either with that row's rank and reward or in its no-reward form. The full reply is also
 * handed to the panel for its top list.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchResurtItem : MonoBehaviour {

    public UILabel Name;
    public UILabel Time;

    /// <summary>
    /// Set only by SetInfo and sent as the ServerID query parameter.
    /// </summary>
    private string serverID;

	// Use this for initialization
	void Start () {
        if (gameObject != null)
        {
            UIEventListener.Get(gameObject).onClick = OnSelfClick;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnSelfClick(GameObject go)
    {
        string weburl = Define.Web_server + "/webservice/MatchList.aspx";
        string time = Time.text;
        // Spaces in the shown time become commas for the query, so "20 00" is sent as "20,00".
        time = time.Replace(" ", ",");
        // A time label of "?" sends no request.
        if (time != "?")
        {
            Dictionary<string, string> pam = new Dictionary<string, string>();
            pam.Add("type", "2");
            pam.Add("ServerID", serverID);
            pam.Add("MatchTime", time);
            // Added on every click: EventDispatcher gives it this request's reply, once.
            EventDispatcher.addHttpFinishEventHandler(HttpFinish);
            HttpManage.Instance.Get(weburl, pam);
        }
    }

    public void SetInfo(string name,string time,string serverid)
    {
        if (Name != null)
        {
            Name.text = name;
        }
        if (Time != null)
        {
            Time.text = time;
        }
        serverID = serverid;
    }

    private void HttpFinish(string content)
    {
        Debug.Log(content);
        JsonData data = JsonMapper.ToObject(content);
        // A nonzero code shows the server's msg text and stops; a count of 0 below shows a waiting
        // notice instead of a panel.
        if ((int)data["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)data["msg"], true, "确定", null);
        }
        else
        {
            try
            {
                int count = (int)data["count"];
                bool b = false;
                if (count == 0)
                {
                    UIManage.Instance.ShowAlert(string.Empty, "系统正在排名，请稍等...", true, "确定", null);
                    return;
                }
                for (int i = 0; i < count; i++)
                {
                    // Rows are compared on RegAccounts against the user's registration account.
                    // The first match that finds a panel Instance fills it and ends the loop.
                    if (DataManager.Instance.UserData.dtp_regist_acounts == (string)data["arrays"][i]["RegAccounts"])
                    {
                        UIManage.Instance.ShowPanel("Prefabs/UI/Match/MatchResultPanel");
                        if (MatchResurtPanel.Instance != null)
                        {
                            string matchname = Name.text;
                            string matchtime = Time.text;
                            string rank = (string)data["arrays"][i]["Rank"];
                            string ticket = (string)data["arrays"][i]["reward"];
                            MatchResurtPanel.Instance.SetInfo(content, matchname, matchtime, rank, ticket);
                            b = true;
                            break;
                        }
                    }
                }
                // With no matching row, the panel opens with isReword false, which shows its tip
                // instead of the player's info.
                if (!b)
                {
                    UIManage.Instance.ShowPanel("Prefabs/UI/Match/MatchResultPanel");
                    MatchResurtPanel.Instance.SetInfo(content, string.Empty, string.Empty, string.Empty, string.Empty, false);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
