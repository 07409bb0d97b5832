/*
 * System mail window with a list view and a content view. Start builds one SysMsgItem row under
 * grid for each mail in DataManager whose status is 0. Rows call ShowContent through the static
 * Instance to switch to the content view. The close button first returns from the content view to
 * the list, and hides the whole window only when the list is already showing.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SysMsgManager : MonoBehaviour {

    public GameObject grid;

    public GameObject ListPanel;

    public GameObject Contentpanel;

    public GameObject btnClose;

    public GameObject lb_Title;

    public GameObject lb_Content;

    /// <summary>
    /// Only the first instance to wake is kept; later ones leave _instance unchanged.
    /// </summary>
    private static SysMsgManager _instance;
    public static SysMsgManager Instance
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

    // Use this for initialization
    void Start () {
        lb_Title.GetComponent<UILabel>().text = string.Empty;
        lb_Content.GetComponent<UILabel>().text = string.Empty;

        List<CMD_Mail_Message> listMails =  DataManager.Instance.MailData.GetMails();

        if(listMails != null && listMails.Count > 0)
        {
            foreach(var mail in listMails)
            {
                // Only mails with status 0 get a row, and the grid is repositioned once after all
                // rows are added.
                if(mail.status == 0)
                {
                    GameObject gameObjPrefeb = Resources.Load("Prefabs/UI/SysMsg/SysMsgItem") as GameObject;
                    gameObjPrefeb = NGUITools.AddChild(grid, gameObjPrefeb);
                    
                    SysMsgItemManager item = gameObjPrefeb.GetComponent<SysMsgItemManager>();
                    item.SetInfo(mail);
                }
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition ();
        }

        if (btnClose != null)
        {
            UIEventListener.Get(btnClose).onClick = OnBtnCloseClick;
            
        }
    }

    private void OnBtnCloseClick(GameObject button)
    {
        if(Contentpanel.activeSelf)
        {
            ShowList();
        }
        else
        {
            UIManage.Instance.HidePanel(this.gameObject);
        }
    }

    public void ShowContent(string title , string content)
    {
        ListPanel.SetActive(false);
        Contentpanel.SetActive(true);
        lb_Title.GetComponent<UILabel> ().text = title;
        lb_Content.GetComponent<UILabel>().text = content;
    }

    public void ShowList()
    {
        ListPanel.SetActive(true);
        Contentpanel.SetActive(false);
        lb_Title.GetComponent<UILabel> ().text = string.Empty;
        lb_Content.GetComponent<UILabel>().text = string.Empty;
    }
}
