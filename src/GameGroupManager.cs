/*
 * Game selection screen. Start binds three icon buttons. One opens the in-app room group and
 * stores the clicked icon's KindIDs in Global. The other two go through RunApp, which asks the
 * current Android activity whether an app is installed and opens a download page if it is not.
 * When Global.isExitRoom is set at start, the room group reopens directly with the first icon's
 * kind IDs and the flag is cleared. WinRun maps a GameType to a registry install path and a
 * process name, then hands both to its overload.
 */
using System;
using UnityEngine;

public class GameGroupManager : MonoBehaviour
{
    public GameObject iconBtnMELRATOR;
    /*斗地主按钮*/
    public GameObject iconBtnLandLord;
    public GameObject iconBtnXueLiu;
    public static GameGroupManager _instance;

    /// <summary>
    /// The instance.
    /// </summary>
    public static GameGroupManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        if (iconBtnMELRATOR != null)
        {
            UIEventListener.Get(iconBtnMELRATOR).onClick = OnGameButtonOnClick;
        }
        if (iconBtnLandLord != null)
        {
            UIEventListener.Get(iconBtnLandLord).onClick = OnLandOnClick;
        }
        if (iconBtnXueLiu != null)
        {
            UIEventListener.Get(iconBtnXueLiu).onClick = OnXueLiuOnClick;
        }


        if ((Convert.ToInt32(Global.VersionContral) < Global.ServerContral))
        {
        }

        if (Global.isExitRoom)
        {
            UIManage.Instance.ShowMainGroup(MainGroup.RoomGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;
            // Uses iconBtnMELRATOR's kind IDs, so that icon must be assigned and carry a
            // GameGroupItemManager whenever isExitRoom is set.
            Global.currentGameKindIDs = iconBtnMELRATOR.GetComponent<GameGroupItemManager>().KindIDs;
            Global.isExitRoom = false;
        }
    }

    void Update()
    {

    }
    void OnLandOnClick(GameObject go)
    {
        // The array holds a package name followed by the stored username and password, and is
        // passed as one argument list to the Java side.
        string[] args = { "com.cyneren.lordland", DataManager.Instance.UserData.username, DataManager.Instance.UserData.password };
        string url = "http://www.cyneren.com/download/landlord.html";
        RunApp("MELRATOR", args, url);

    }
    void OnXueLiuOnClick(GameObject go)
    {
        string[] args = { "com.cyneren.xueliu", DataManager.Instance.UserData.username, DataManager.Instance.UserData.password };
        string url = "http://www.cyneren.com/download/xl.html";
        RunApp("MELRATOR", args, url);
    }
    void OnGameButtonOnClick(GameObject go)
    {
        UIManage.Instance.ShowMainGroup(MainGroup.RoomGroup);
        Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;
        // go is the clicked icon, so each icon with its own GameGroupItemManager selects its own
        // kind list.
        Global.currentGameKindIDs = go.GetComponent<GameGroupItemManager>().KindIDs;
    }

    void RunApp(string game, string[] args, string url)
    {
        // Gets the running Unity activity through the UnityPlayer Java class, which exists only on
        // Android.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (args != null && url != null)
        {
            // installedAPK is a Java method called on the current activity. A false result opens
            // the download page; a true result does nothing more here.
            bool installed = jo.Call<bool>("installedAPK", args);
            if (installed == false)
            {
                Application.OpenURL(url);
            }
        }
    }
    void AppRun(string appURL, string url)
    {
    }
    void WinRun(GameType type)
    {
        string processesByName = null;
        string installPath = null;
        // A throw inside the switch leaves only what was set before it. For XueLiu the process
        // name is "XueLiu" and the path is null; for the other two cases both are null.
        try
        {
            switch (type)
            {
                case GameType.MELRATOR3A:
                    installPath = Regedit.Regedit.getInstallPath("CYNEREN");
                    processesByName = "MELRATOR";
                    break;
                case GameType.LordLand:
                    installPath = Regedit.Regedit.getInstallPath("MELRATOR357LANDLORD");
                    processesByName = "LandLord";
                    break;
                case GameType.XueLiu:
                    processesByName = "XueLiu";
                    installPath = Regedit.Regedit.getInstallPath("MELRATOR357XUELIU");
                    break;
                // Unknown types leave both values null and still reach the overload.
                default:
                    break;
            }


        }
        catch (System.Exception) { }
        WinRun(installPath, processesByName);

    }
    void WinRun(string installPath, string processesByName)
    {
    }
}
