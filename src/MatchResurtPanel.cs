/*
 * Result panel filled by MatchResurtItem. SetInfo stores the raw JSON reply and either fills the
 * player's match name, time, rank and reward, or, when isReword is false, shows the tip and hides
 * the player's info. The search button switches to the match list and, the first time only, builds
 * one MatchTop10Item per returned row from the stored reply. The back button switches back to
 * whichever view IsReword selects.
 */
using LitJson;
using System;
using UnityEngine;

public class MatchResurtPanel : MonoBehaviour {

    private static MatchResurtPanel _instance;
    public GameObject btn_Exit;
    public GameObject btn_Back;
    public GameObject btn_Search;
    public UILabel Name;
    public UILabel Time;
    public UILabel Rank;
    public UILabel Ticket;
    public GameObject Tip;
    public GameObject MyInfoPanel;
    public GameObject MatchInfoPanel;
    public GameObject Grid;

    /// <summary>
    /// Raw JSON passed to SetInfo; CallBack_Search parses it again to build the list.
    /// </summary>
    private string Content;
    /// <summary>
    /// Defaults to true, so the back button shows the player's info unless SetInfo was called with
    /// false.
    /// </summary>
    private bool IsReword=true;
    public static MatchResurtPanel Instance
    {
        get { return _instance; }
    }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
	// Use this for initialization
	void Start () {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_Exit;

        }
        if (btn_Back != null)
        {
            UIEventListener.Get(btn_Back).onClick = CallBack_Back;

        }
        if (btn_Search != null)
        {
            UIEventListener.Get(btn_Search).onClick = CallBack_Search;
        }
	}

    public void SetInfo(string content,string matchname,string matchtime,string rank,string ticket,bool isReword=true)
    {

        Content = content;

        IsReword = isReword;

        if (IsReword)
        {
            if (Name != null)
            {
                Name.text = matchname;
            }

            if (Time != null)
            {
                Time.text = matchtime;
            }

            if (Rank != null)
            {
                Rank.text = rank;
            }

            if (Ticket != null)
            {
                Ticket.text = ticket;
            }
        }
        else
        {
            // In the no-reward form the four labels are left untouched.
            Tip.SetActive(true);
            MyInfoPanel.SetActive(false);
        }
    }

   

    private void CallBack_Exit(GameObject go)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    private void CallBack_Back(GameObject go)
    {
        // Restores the view chosen in SetInfo: player info when a reward row was found, otherwise
        // the tip.
        if (IsReword)
        {
            MyInfoPanel.SetActive(true);
        }
        else
        {
            Tip.SetActive(true);
        }
        btn_Search.SetActive(true);
        btn_Back.SetActive(false);
        MatchInfoPanel.SetActive(false);
    }

    private void CallBack_Search(GameObject go)
    {
        Tip.SetActive(false);
        btn_Search.SetActive(false);
        btn_Back.SetActive(true);
        MyInfoPanel.SetActive(false);
        MatchInfoPanel.SetActive(true);

        // The list is built only while Grid has no children, so later searches reuse the first set
        // of rows instead of adding duplicates.
        if (Grid.transform.childCount == 0)
        {
            JsonData data = JsonMapper.ToObject(Content);
            try
            {
               // Rows are read by index up to count. A short array or missing key throws and is
               // logged, keeping the rows added so far and skipping the repositioning.
               int count = (int)data["count"];
               for (int i = 0; i < count; i++)
               {
                   GameObject prefab = Resources.Load("Prefabs/UI/Match/MatchTop10Item") as GameObject;
                   prefab = NGUITools.AddChild(Grid, prefab);
                   string name = (string)data["arrays"][i]["Accounts"];
                   string rank = (string)data["arrays"][i]["Rank"];
                   string ticket = (string)data["arrays"][i]["reward"];
                   prefab.GetComponent<MatchTop10Item>().Setinfo(name, rank, ticket);
               }
                Grid.GetComponent<UIGrid>().repositionNow = true;
                Grid.GetComponent<UIGrid>().Reposition();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
           
        }
        
    }
}
