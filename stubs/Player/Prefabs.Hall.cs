// Stand-in for the hall's prefabs whose references the scripts reach by name or path (a child "Scroll View/Grid",
// tab buttons named as a switch expects, a label under a button): login rewards, tasks, leaderboard, mail,
// settings with help and feedback, and the scene root that hall pages open in.
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>The prefab at path, built with its children; null if it is not one of the hall's.</summary>
    static GameObject BuildHall(string path)
    {
        switch (path)
        {
            case "Prefabs/UI/Common/SceneUIRoot":
                return Prefab("SceneUIRoot", "SceneUIRootManager", null);
            case "Prefabs/UI/LoginRewards/LoginRewardsPanel":
                return LoginRewardsPanel();
            case "Prefabs/UI/LoginRewards/newReward":
                return NewReward();
            case "Prefabs/UI/CommonProp/LoginRewardAnim":
                return LoginRewardAnim();
            case "Prefabs/UI/Task/TaskPanel":
                return TaskPanel();
            case "Prefabs/UI/Task/TaskItem":
                return TaskItem();
            case "Prefabs/UI/Top/TopPanel":
                return TopPanel();
            case "Prefabs/UI/Top/TopItem":
                return Prefab("TopItem", "TopItemManager", new Dictionary<string, object> { { "TopTarget", Blank("TopTarget", typeof(UISprite)) } });
            case "Prefabs/UI/SysMsg/SysMsgPanel":
                return SysMsgPanel();
            case "Prefabs/UI/SysMsg/SysMsgItem":
                return Prefab("SysMsgItem", "SysMsgItemManager", null);
            case "Prefabs/UI/Setting/SettingPanel":
                return SettingPanel();
            case "Prefabs/UI/Setting/FeedBack_His_Ask":
                return Prefab("FeedBack_His_Ask", "FeedBackHisItem", null);
            case "Prefabs/UI/Setting/FeedBack_His_Answer":
                return Prefab("FeedBack_His_Answer", "FeedBackHisItem", null);
            default:
                return null;
        }
    }

    /// <summary>A root carrying the script, the given children parented under it and set as its references.</summary>
    static GameObject Prefab(string name, string script, Dictionary<string, object> refs)
    {
        GameObject go = new GameObject(name);
        Adopt(go, refs);
        Scenes.Add(go, script, refs);
        return go;
    }

    // parents the GameObjects and components among refs that have no parent yet under go
    static void Adopt(GameObject go, Dictionary<string, object> refs)
    {
        if (refs == null)
        {
            return;
        }
        foreach (object r in refs.Values)
        {
            GameObject child = r as GameObject ?? (r is Component ? ((Component)r).gameObject : null);
            if (child != null && child.transform.parent == null)
            {
                child.transform.parent = go.transform;
            }
        }
    }

    /// <summary>A loose object (parented by Prefab), carrying the widget if given.</summary>
    static GameObject Blank(string name, System.Type widget, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (widget != null)
        {
            go.AddComponent(widget);
        }
        go.SetActive(active);
        return go;
    }

    static GameObject LoginRewardsPanel()
    {
        GameObject root = new GameObject("LoginRewardsPanel");
        // LoginRewardItem finds the days as "Scroll View/Grid".
        GameObject grid = Scenes.Child(Scenes.Child(root, "Scroll View", null), "Grid", typeof(UIGrid));
        Scenes.Add(root, "LoginRewardsManager", new Dictionary<string, object> { { "grid", grid } });
        return root;
    }

    // one day: the script sits on the child "LoginRewardItem", its check mark is "isget", and the day's
    // index label is read off the get button
    static GameObject NewReward()
    {
        GameObject root = new GameObject("newReward");
        GameObject item = Scenes.Child(root, "LoginRewardItem", typeof(UISprite));
        GameObject btnGet = Scenes.Child(item, "btnGet", null);
        Dictionary<string, object> refs = new Dictionary<string, object>
        {
            { "btnGet", btnGet },
            { "Index", Scenes.Child(btnGet, "Index", typeof(UILabel)).GetComponent<UILabel>() },
            { "isCheck", Blank("isget", typeof(UISprite), false).GetComponent<UISprite>() },
            { "TagVIP", Blank("TagVIP", null, false) },
        };
        foreach (string sprite in new[] { "PropRoseName", "PropThumbName", "PropSheesName", "PropBombName", "PropLaBaName", "PropCoin3Name", "PropCoin6Name" })
        {
            refs.Add(sprite, Blank(sprite, typeof(UISprite), false).GetComponent<UISprite>());
        }
        Adopt(item, refs);
        Scenes.Add(item, "LoginRewardItem", refs);
        return root;
    }

    static GameObject LoginRewardAnim()
    {
        Dictionary<string, object> refs = new Dictionary<string, object> { { "AnimSpriteName", Blank("AnimSpriteName", typeof(UISprite)) } };
        foreach (string sprite in new[] { "ThumbAnim", "RoseAnim", "ShooseAnim", "BombAnim", "LabaAnim", "CoinSprite", "CoinSprite6000" })
        {
            refs.Add(sprite, Blank(sprite, typeof(UISprite), false));
        }
        return Prefab("LoginRewardAnim", "LoginRewardAnim", refs);
    }

    // the daily tab open, the system tab's panel closed until its button opens it
    static GameObject TaskPanel()
    {
        GameObject day = Blank("everyTaskBtn", typeof(UISprite));
        GameObject sys = Blank("systemTaskBtn", typeof(UISprite));
        GameObject dayPanel = Blank("DayTaskPanel", null);
        GameObject sysPanel = Blank("SystemTaskPanel", null, false);
        GameObject root = Prefab("TaskPanel", "TaskManager", new Dictionary<string, object>
        {
            { "everyTaskBtn", day }, { "systemTaskBtn", sys }, { "DayTaskPanel", dayPanel }, { "SystemTaskPanel", sysPanel },
            { "btnGroup", new[] { day, sys } }, { "panelGroup", new[] { dayPanel, sysPanel } },
        });
        Scenes.Add(dayPanel, "EverydayTaskManager", new Dictionary<string, object> { { "gird", Scenes.Child(dayPanel, "Grid", typeof(UIGrid)) } });
        Scenes.Add(sysPanel, "SystemTaskManager", new Dictionary<string, object> { { "gird", Scenes.Child(sysPanel, "Grid", typeof(UIGrid)) } });
        return root;
    }

    static GameObject TaskItem()
    {
        return Prefab("TaskItem", "TaskItem", new Dictionary<string, object> { { "finished", Blank("finished", null, false) } });
    }

    static GameObject TopPanel()
    {
        return Prefab("TopPanel", "TopManager", new Dictionary<string, object>
        {
            { "btn_Money", Blank("btn_Money", typeof(UISprite)) }, { "btn_Time", Blank("btn_Time", typeof(UISprite)) },
        });
    }

    static GameObject SysMsgPanel()
    {
        return Prefab("SysMsgPanel", "SysMsgManager", new Dictionary<string, object>
        {
            { "Contentpanel", Blank("Contentpanel", null, false) },
            { "lb_Title", Blank("lb_Title", typeof(UILabel)) }, { "lb_Content", Blank("lb_Content", typeof(UILabel)) },
        });
    }

    // the settings window: the left buttons named as SettingManager.MsgButton tells them apart, the switches
    // panel open and the help, feedback and about panels closed until their buttons open them
    static GameObject SettingPanel()
    {
        GameObject root = new GameObject("SettingPanel");
        SettingPanelManager switches = (SettingPanelManager)Scenes.Add(root, "SettingPanelManager");
        foreach (GameObject go in new[] { switches.musicbtnonoff, switches.soundbtnonoff, switches.m_goCardSelectBtn })
        {
            Switch(go.GetComponent<UIOnOffSwitchButton>());
        }
        string[] tabs = { "Setting", "Problem", "Feedback", "About" };
        GameObject[] buttons = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            buttons[i] = Scenes.Child(root, "Common_Btn_Gray_" + tabs[i], typeof(UISprite));
        }
        GameObject setting = Scenes.Child(root, "settingcontent", null);
        GameObject problem = Scenes.Child(root, "problempanel", null);
        Scenes.Add(problem, "ProblemManager");
        GameObject feedback = Scenes.Child(root, "feedbackpanel", null);
        GameObject history = Scenes.Child(feedback, "hstorypanel", null);
        Scenes.Add(history, "FeedBackHistoryManager");
        Dictionary<string, object> feedbackRefs = new Dictionary<string, object>
        {
            { "hstorypanel", history }, { "btnok", Scenes.Child(feedback, "btnok", typeof(UISprite)) },
        };
        // FeedbackManager tells the problem types apart by these names
        foreach (string type in new[] { "pay", "coin", "game", "other" })
        {
            feedbackRefs.Add("btn_plm_" + type, Scenes.Child(feedback, "plm_" + type, null));
        }
        Scenes.Add(feedback, "FeedbackManager", feedbackRefs);
        GameObject about = Scenes.Child(root, "aboutpanel", null);
        // AboutManager's tabs and their panels (each with its AboutItem text list), the version labels beside them
        string[] aboutTabs = { "explain", "privacy", "agreement", "declaration" };
        Dictionary<string, object> aboutRefs = new Dictionary<string, object>();
        Dictionary<string, object> textRefs = new Dictionary<string, object>();
        GameObject[] aboutButtons = new GameObject[aboutTabs.Length];
        GameObject[] aboutPanels = new GameObject[aboutTabs.Length];
        for (int i = 0; i < aboutTabs.Length; i++)
        {
            aboutButtons[i] = Scenes.Child(about, aboutTabs[i], typeof(UISprite));
            aboutPanels[i] = Scenes.Child(about, aboutTabs[i] + "Panel", null);
            aboutRefs.Add(aboutTabs[i], aboutButtons[i]);
            aboutRefs.Add(aboutTabs[i] + "Panel", aboutPanels[i]);
            textRefs.Add(aboutTabs[i] + "_textlist", Scenes.Child(aboutPanels[i], aboutTabs[i] + "_textlist", typeof(UITextList)).GetComponent<UITextList>());
        }
        aboutRefs.Add("btnGroup", aboutButtons);
        aboutRefs.Add("panelGroup", aboutPanels);
        Scenes.Add(about, "AboutManager", aboutRefs);
        Scenes.Add(about, "AboutItem", textRefs);
        GameObject[] panels = { setting, problem, feedback, about };
        Scenes.Add(root, "SettingManager", new Dictionary<string, object>
        {
            { "btnGroup", buttons }, { "panleGroup", panels },
            { "msg_g_setting", buttons[0] }, { "msg_g_problem", buttons[1] }, { "msg_g_feedback", buttons[2] }, { "msg_g_about", buttons[3] },
            { "settingcontent", setting }, { "problempanel", problem }, { "feedbackpanel", feedback }, { "aboutpanel", about },
        });
        history.SetActive(false);
        for (int i = 1; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
        return root;
    }

    // the switch shows "on" at first; its knob's tween waits for a tap and calls OnTweenFinished when it ends
    static void Switch(UIOnOffSwitchButton button)
    {
        button.background.GetComponent<UISprite>().spriteName = "set_btn_switch_on";
        TweenPosition tween = button.switchButton.GetComponent<TweenPosition>();
        tween.enabled = false;
        tween.onFinished.Add(new EventDelegate { target = button, methodName = "OnTweenFinished" });
    }
}
