/*
 * Drives the match loading panel. Each frame it copies Global.MatchMsg into the label, overrides
 * it with a fixed seating message when Global.serverType is the match server type, and asks
 * MatchManager to show a pending ribbon. The exit button asks for confirmation, then closes the
 * socket and loads the Main scene.
 */
using UnityEngine;

public class MatchLoadingManager : MonoBehaviour {

    
    public GameObject btn_Exit;
    public UILabel labelInfo;
    private static MatchLoadingManager _instance;
    private int count;

    private int max=1;

    public static MatchLoadingManager Instance
    {
        get { return _instance; }
    }
    private void Awake()
    {
        // Only the first instance becomes Instance; later ones leave it unchanged.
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
    }
	
	// Update is called once per frame
	void Update () {
        labelInfo.text = Global.MatchMsg;
        if (Global.serverType == GameConst.SERVER_TYPE_MATCH)
        {

            labelInfo.text = "系统正在配桌，请耐心等待。。。";
        }
        MatchManager.Instance.ShowRibbon();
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
}
