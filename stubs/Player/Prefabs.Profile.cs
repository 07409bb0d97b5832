// Stand-in for the profile's prefabs (Prefabs/UI/Userinfo, BindPhone, RealName, ChangePassword, VsLog), which are
// not in the project: each is built from the scripts the code shows on it, with the children the scripts look up
// by name (the tab buttons' names, "bgid", "Lable"...) and the parts a script shows later made inactive.
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>Profile prefabs that are one script on the root.</summary>
    static readonly Dictionary<string, string> ProfileScripts = new Dictionary<string, string>
    {
        { "Prefabs/UI/Userinfo/ChangeNiceNamePanel", "Changename" },
        { "Prefabs/UI/BindPhone/BindPhonePanel", "BindPhone" },
        { "Prefabs/UI/RealName/RealName", "RealName" },
        { "Prefabs/UI/ChangePassword/ChangePassword", "UpdatePasswordManager" },
        { "Prefabs/UI/ChangePassword/SetPassword", "SetPassword" },
        { "Prefabs/UI/VsLog/VslogMessage", "VsLogPanelManager" },
    };

    /// <summary>A profile prefab, or null for any other path.</summary>
    static GameObject BuildProfile(string path)
    {
        string script;
        bool known = ProfileScripts.TryGetValue(path, out script);
        if (!known && path != "Prefabs/UI/Userinfo/UserPanel" && path != "Prefabs/UI/Userinfo/ChangeHeadImage")
        {
            return null;
        }
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        if (known)
        {
            Scenes.Add(go, script);
        }
        else if (go.name == "UserPanel")
        {
            BuildUserPanel(go);
        }
        else
        {
            BuildChangeHeadImage(go);
        }
        return go;
    }

    // UserPanelManager switches tabs by the buttons' names; the info tab is open, the others wait for their button
    static void BuildUserPanel(GameObject root)
    {
        string[] tabs = { "MyInfo", "MyVip", "MyProp", "IDManage", "VsLog", "MyTeQ" };
        string[] panels = { "UserinfoPanel", "MyVipPanel", "MyPropPanel", "IDmanagePanel", "VsLogPanel", "teQuanPanel" };
        string[] scripts = { "InfomationManager", null, "MyTeQuanManager", "IDManager", "VsLog", "MyTeQuanManager" };
        Dictionary<string, object> refs = new Dictionary<string, object>();
        GameObject[] buttons = new GameObject[tabs.Length];
        GameObject[] groups = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            buttons[i] = Scenes.Child(root, tabs[i], typeof(UISprite));
            refs.Add("btn_" + (tabs[i] == "MyTeQ" ? "TeQuan" : tabs[i]), buttons[i]);
            groups[i] = Scenes.Child(root, panels[i], null);
            refs.Add(panels[i], groups[i]);
        }
        // the highlights MsgBtnClose sets and btnGroup clears: the info tab's lit, as it opens first
        GameObject[] highlights =
        {
            Scenes.Child(buttons[0], "bginfo", typeof(UISprite)), Scenes.Child(buttons[3], "bgid", typeof(UISprite)),
            Scenes.Child(buttons[4], "bglog", typeof(UISprite)), Scenes.Child(buttons[5], "bgTeq", typeof(UISprite)),
        };
        highlights[0].GetComponent<UISprite>().spriteName = "com_bg_menubt";
        refs.Add("btnGroup", highlights);
        refs.Add("panelGroup", groups);
        for (int i = 0; i < tabs.Length; i++)
        {
            if (scripts[i] == "InfomationManager")
            {
                BuildInfomation(groups[i]);
            }
            else if (scripts[i] == "IDManager")
            {
                GameObject logo = Scenes.Child(groups[i], "logo", typeof(UISprite));
                logo.SetActive(false);
                Scenes.Add(groups[i], scripts[i], new Dictionary<string, object> { { "logo", logo } });
            }
            else if (scripts[i] != null)
            {
                Scenes.Add(groups[i], scripts[i]);
            }
            groups[i].SetActive(i == 0);
        }
        Scenes.Add(root, "UserPanelManager", refs);
    }

    static void BuildInfomation(GameObject panel)
    {
        GameObject charm = Scenes.Child(panel, "CharmTag", typeof(UISprite));
        Scenes.Child(charm, "Label", typeof(UILabel));
        GameObject vipTag = Scenes.Child(panel, "VIPTag", typeof(UISprite));
        vipTag.SetActive(false);
        GameObject vipOver = Scenes.Child(panel, "VIPOverData", typeof(UILabel));
        Scenes.Child(vipOver, "Lable", typeof(UILabel));
        vipOver.SetActive(false);
        Scenes.Add(panel, "InfomationManager", new Dictionary<string, object>
        {
            { "btn_HeadImge", Scenes.Child(panel, "btn_HeadImge", typeof(UITexture)) },
            { "btn_SexMen", Scenes.Child(panel, "btn_SexMen", typeof(UISprite)) },
            { "btn_SexWomen", Scenes.Child(panel, "btn_SexWomen", typeof(UISprite)) },
            { "CharmTag", charm },
            { "VIPTag", vipTag },
            { "VIPOverData", vipOver.GetComponent<UILabel>() },
        });
    }

    // the presets of the user's gender show (Start), the photo buttons after btn_Choose
    static void BuildChangeHeadImage(GameObject root)
    {
        Dictionary<string, object> refs = new Dictionary<string, object>();
        foreach (string set in new[] { "Whead", "MHead" })
        {
            GameObject heads = Scenes.Child(root, set, null);
            for (int i = 1; i <= 6; i++)
            {
                string name = set.Substring(0, 1).ToLowerInvariant() + "head" + i;
                refs.Add(name, Scenes.Child(heads, name, typeof(UISprite)));
            }
            heads.SetActive(false);
            refs.Add(set, heads);
        }
        GameObject choose = Scenes.Child(root, "ChoosePanel", null);
        refs.Add("btn_Camera", Scenes.Child(choose, "btn_Camera", null));
        refs.Add("btn_Picture", Scenes.Child(choose, "btn_Picture", null));
        choose.SetActive(false);
        refs.Add("ChoosePanel", choose);
        GameObject back = Scenes.Child(root, "btn_Back", null);
        back.SetActive(false);
        refs.Add("btn_Back", back);
        Scenes.Add(root, "ChangeHeadImage", refs);
    }
}
