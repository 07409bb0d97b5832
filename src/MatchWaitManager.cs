/*
 * Wait panel for a match. Each frame it shows Global.MatchMsg and the room's player count, and 60
 * seconds after Start it asks whether to leave. Confirming either the exit button or that timeout
 * prompt closes the socket and loads the Main scene.
 */
using UnityEngine;

public class MatchWaitManager : MonoBehaviour {

    public GameObject btn_Exit;
    public UILabel labelInfo;
    public UILabel RoomPlayerCount;
    private static MatchWaitManager _instance;

    int contral = 0;
    public static MatchWaitManager Instance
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
        if (btn_Exit!=null)
        {
            UIEventListener.Get(btn_Exit).onClick = Callback_btn_Exit;
        }
        // The timer runs as a coroutine on this component, so it fires once per panel and only
        // while the panel's object stays active.
        StartCoroutine(Utility.Wait(60, WaitOutTime));
	}
	
	// Update is called once per frame
	void Update () {
        labelInfo.text = Global.MatchMsg;
        RoomPlayerCount.text = DataManager.Instance.RoomData.GetPlayerCount().ToString();
	}

    private void Callback_btn_Exit(GameObject bt)
    {
        UIManage.Instance.ShowMessageBox("提示", "确定要退出吗", EventCallback);
    }
    void EventCallback(GameObject go)
    {
        SocketManage.Instance.CloseSoket();
        Application.LoadLevel("Main");
    }


    void WaitOutTime()
    {
        UIManage.Instance.ShowMessageBox("提示", "比赛人数不够，是否晚点再来？（点击确定退出，点击取消继续等待）", EventOutTime);
    }
    void EventOutTime(GameObject go)
    {
        SocketManage.Instance.CloseSoket();
        Application.LoadLevel("Main");
    }
}
