/*
 * A Unity component that owns the gotye voice-chat client. Awake registers it as the singleton and
 * starts a repeating poll of the library. Start initializes the API with the package of the
 * current game, adds the login, chat and room listeners, and picks the chat room. Other scripts
 * call EnterRoom, StartTalk and StopTalk through Instance, and the listeners answer through
 * ShowTip and the IfSend flag.
 */
using UnityEngine;
using gotye;

public class GotyeManager : MonoBehaviour
{
    public static string appKey = "YOUR_GOTYE_APP_KEY";
    public GotyeAPI api;
    public GotyeRoom room;
    string packageName="com.WelreRen.SDRN";//测试使用
    public long land_roomid=298926;//欢乐斗地主
    public long melrator_roomid=296638;//三打哈
    public long xueliu_roomid = 296642;//血流成河
    private ListenerLogin listenerLogin;
    private ListenerChat listenerChat;
    private ListenerRoom listenerRoom;
    private static GotyeManager _instance;//单例
    /// <summary>
    /// Read by ListenerChat.onStopTalk to decide whether a finished recording is sent or discarded;
    /// StopTalk sets it.
    /// </summary>
    public bool IfSend = true;
    /// <summary>
    /// Null until this component's Awake has run; nothing creates it lazily.
    /// </summary>
    public static GotyeManager Instance
    {
        get
        {
            return _instance;
        }
    }



    void Awake()
    {
        // Polling starts on the first frame, every 0.05 s. mainLoop calls GotyeAPI.GetInstance()
        // rather than the api field, so these early ticks do not depend on Start.
        InvokeRepeating("mainLoop", 0, 0.05f);
        _instance = this;
    }
    void Start()
    {
        // Any game ID other than MELRATOR or LAND falls through to the xueliu package and room.
        if (Global.gameid == (int)GAME_GENRE.GAME_GENRE_MELRATOR)//三打哈
        {
            packageName = "com.WelreRen.SDRN";
        }
        else if (Global.gameid == (int)GAME_GENRE.GAME_GENRE_LAND)//斗地主
        {
            packageName = "com.cyneren.lordland";
        }
        else//血流成河
        {
            packageName = "com.cyneren.xueliu";
        }

        Debug.Log("gotye初始化");
        // api is assigned only here, so Login, EnterRoom and the other wrappers need Start to have
        // run first, or they hit a null api.
        api = GotyeAPI.GetInstance();
        api.Init(appKey, packageName);
        Debug.Log("gotye初始化完毕");

        listenerLogin = new ListenerLogin();
        listenerChat = new ListenerChat();
        listenerRoom = new ListenerRoom();

        api.AddListener(listenerLogin);
        api.AddListener(listenerChat);
        api.AddListener(listenerRoom);
        Debug.Log("gotye添加监听完毕");

        // The room uses the same three-way test on Global.gameid as the package name above, so
        // package and room always correspond.
        if (Global.gameid==(int)GAME_GENRE.GAME_GENRE_MELRATOR)//三打哈
        {
            room = new GotyeRoom(melrator_roomid);
        }
        else if (Global.gameid == (int)GAME_GENRE.GAME_GENRE_LAND)//斗地主
        {
            room = new GotyeRoom(land_roomid);
        }
        else//血流成河
        {
            room = new GotyeRoom(xueliu_roomid);
        }

        Debug.Log("gotye创建聊天室完毕");
    }

    /*
     * 用户id，如果为null，则表示使用手机id号作为id
     */
    public void Login(string userid)
    {
        Debug.Log("gotye Login");
        api.Login(userid, null);
    }
    /*
     * 进入默认config中的聊天室
     */
    public void EnterRoom()
    {
        Debug.Log("gotye EnterRoom");
        api.EnterRoom(room);
    }
    /*
     * 离开聊天室
     */
    public void LeaveRoom()
    {
        Debug.Log("gotye LeaveRoom");
        api.LeaveRoom(room);
    }

    /*
     * 登出
     */
    public void Logout()
    {
        api.Logout();
    }

    /*
     * 开始录音
     */
    public void StartTalk()
    {
        Debug.Log("gotye StartTalk");
        api.StartTalk(room, GotyeWhineMode.GotyeWhineModeDefault, false, 20000);
    }
    /*
     * 停止录音
     */
    public void StopTalk(bool send)
    {
        Debug.Log("gotye StopTalk");
        // IfSend is stored before stopping so the onStopTalk callback sees the caller's choice.
        IfSend = send;
        api.StopTalk();
    }

    /*
     * 清楚缓存
     */
    public void ClearCache()
    {
        Debug.Log("gotye ClearCache");
        api.ClearCache();
    }

    public void OnlineTest()
    {
    }

    void OnGUI()
    {
    }


    void mainLoop()
    {
        GotyeAPI.GetInstance().MainLoop();
    }

    /// <summary>
    /// Tips are dropped when no VoicePanelManager exists, so callers need no check of their own.
    /// </summary>
    public void ShowTip(string tip)
    {
        if (VoicePanelManager.Instance!=null)
        {
            VoicePanelManager.Instance.ShowTip(tip);
        }
        
    }

}
