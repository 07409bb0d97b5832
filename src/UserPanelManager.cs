/*
 * Tab switcher for the user panel. Every tab button calls MsgBtnClose, which first clears the
 * sprite on each btnGroup button and hides each panelGroup panel. It then uses the clicked
 * button's GameObject name to show one panel and, for four of the tabs, to set that tab's
 * background sprite. Start clears the id, log and TeQuan backgrounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserPanelManager : MonoBehaviour
{
    public GameObject[] btnGroup;
    public GameObject[] panelGroup;

    public GameObject btn_MyInfo;
    public GameObject btn_MyVip;
    public GameObject btn_MyProp;
    public GameObject btn_IDManage;
    public GameObject btn_VsLog;
    public GameObject btn_TeQuan;

    public GameObject UserinfoPanel;
    public GameObject MyVipPanel;
    public GameObject MyPropPanel;
    public GameObject IDmanagePanel;
    public GameObject VsLogPanel;
    public GameObject teQuanPanel;

    private static Dictionary<string, int> cj;

    void Start()
    {
        //按钮事件
        if (btn_MyInfo != null) { UIEventListener.Get(btn_MyInfo).onClick = MsgBtnClose; }
        if (btn_MyVip != null) { UIEventListener.Get(btn_MyVip).onClick = MsgBtnClose; }
        if (btn_MyProp != null) { UIEventListener.Get(btn_MyProp).onClick = MsgBtnClose; }
        // bgid and bglog are found by name across the scene with GameObject.Find, which returns
        // only active objects, so they must exist and be active when Start runs.
        if (btn_IDManage != null) { UIEventListener.Get(btn_IDManage).onClick = MsgBtnClose; GameObject.Find("bgid").GetComponent<UISprite>().spriteName = null; }
        if (btn_VsLog != null) { UIEventListener.Get(btn_VsLog).onClick = MsgBtnClose; GameObject.Find("bglog").GetComponent<UISprite>().spriteName = null; }
        if (btn_TeQuan != null) { UIEventListener.Get(btn_TeQuan).onClick = MsgBtnClose; btn_TeQuan.transform.FindChild("bgTeq").gameObject.GetComponent<UISprite>().spriteName = null; }
        
    }

    void MsgBtnClose(GameObject bt)
    {
        SetAllBtnDisable();

        string btnName = bt.name;
        // Matching is on GameObject names, so a renamed button falls to default and leaves every
        // panel hidden.
        switch (btnName)
        {
            case "MyInfo":
                GameObject.Find("bginfo").GetComponent<UISprite>().spriteName = "com_bg_menubt";
                UserinfoPanel.SetActive(true);
                break;
            case "MyVip":
                MyVipPanel.SetActive(true);
                break;
            case "MyProp":
                MyPropPanel.SetActive(true);
                break;
            case "IDManage":
                GameObject.Find("bgid").GetComponent<UISprite>().spriteName = "com_bg_menubt";
                IDmanagePanel.SetActive(true);
                break;
            case "VsLog":
                GameObject.Find("bglog").GetComponent<UISprite>().spriteName = "com_bg_menubt";
                VsLogPanel.SetActive(true);
                break;
            case "MyTeQ":
                // TeQ's background is looked up under the clicked button, while the other tabs
                // search the whole scene by name.
                bt.transform.FindChild("bgTeq").gameObject.GetComponent<UISprite>().spriteName = "com_bg_menubt";
                teQuanPanel.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A null spriteName serves as the unselected look; a null entry in either array would throw.
    /// </summary>
    public void SetAllBtnDisable()
    {
        if (btnGroup != null && btnGroup.Length > 0)
        {
            foreach (GameObject btn in btnGroup)
            {
                btn.GetComponent<UISprite>().spriteName = null;
            }
        }

        if (panelGroup != null && panelGroup.Length > 0)
        {
            foreach (GameObject panel in panelGroup)
            {
                panel.SetActive(false);
            }
        }
    }
}
