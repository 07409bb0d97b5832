/*
 * Scene-level singleton that loads UI prefabs from Resources, adds them under the cached "UI Root"
 * object and destroys them again. Panels, scenes and main groups are tracked in lists, so each
 * Show call can destroy the earlier instances before adding a new one. Tips, message boxes, masks
 * and the wait panel are found by the "(Clone)" names that instantiated copies get. Panels are
 * parented under a shared Mask and scenes under a shared SceneUIRoot, both created on demand, and
 * most Hide calls end with Resources.UnloadUnusedAssets. The wait panel is paired with a timeout
 * coroutine that, unless HideLoading stops it, closes the socket and HTTP connections and shows an
 * alert.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;
using sysUtility;
using  LitJson;
using  Network;

public class UIManage : MonoBehaviour
{
    //单利
    private static UIManage _instance;
    //协同
	private Coroutine WaitCor;
    //等待进度条
    private GameObject loadingPanel;
    //现实主群列表的值
	public MainGroup CurrentGroup;
    //ui根节点
    private GameObject mUIRoot;
    //信息面板
    private List<GameObject> messageBoxList = new List<GameObject>();
    //面板
    private List<GameObject> panelList = new List<GameObject>();
    //弹框
    private List<GameObject> alertList = new List<GameObject>();
    //场景
    private List<GameObject> sceneList = new List<GameObject>();
    //预设
	private List<GameObject> pfbList = new List<GameObject>();
    //主面板
    private List<GameObject> mainGroupList = new List<GameObject>();

    //判断单利
    public static UIManage Instance
    {
        // Null until some UIManage has run Awake.
        get { return _instance; }
    }
    //获取ui根节点
    public GameObject UIRoot
    {
        get
        {
            // The root is looked up by name once and then cached. If no "UI Root" exists, this
            // stays null and the search is repeated on the next access.
            if (mUIRoot == null)
            {
                mUIRoot = GameObject.Find("UI Root");
            }
            return mUIRoot;
        }
    }
    //初始化
    void Awake()
    {
        // Only the first UIManage to wake becomes Instance. A later copy leaves the existing one
        // in place and is not destroyed here.
        if (_instance == null)
        {
            _instance = this;
        }
    }
    //初始化
    void Start()
    {
        Log.Debug("UI Manager Start");
    }
    //每帧更新
    void Update()
    {

    }
    public void Init()
    {

    }
    //显示面板
    public void ShowPanel(string prefab)
    {
        // Only one panel is kept. Earlier panels are destroyed and the list is cleared before the
        // new one is added.
        if (panelList.Count > 0)
        {
            foreach (GameObject g in panelList)
            {
                NGUITools.Destroy(g);
            }
            Resources.UnloadUnusedAssets();
            panelList.Clear();
        }
        //查询根节点下的遮罩
        Transform tf = UIRoot.transform.FindChild("Mask(Clone)");
        // The mask is searched only among UI Root's direct children. A missing mask is created
        // from Prefabs/UI/Mask, and the new panel becomes a child of the mask.
        GameObject mask = null;
        //不存在则创建mask
        if (tf == null)
        {
            mask = Resources.Load<GameObject>("Prefabs/UI/Mask");
            mask = NGUITools.AddChild(UIRoot, mask);
        }
        else
        {
            // An existing mask is fetched again with a scene-wide name search rather than taken
            // from tf.
            mask = GameObject.Find("Mask(Clone)");
        }
        GameObject panel = Resources.Load<GameObject>(prefab);
        panel = NGUITools.AddChild(mask, panel);

        panelList.Add(panel);

    }
    //隐藏面板
    public void HidePanel(GameObject panel)
    {
        // Hiding any panel also destroys the whole mask under UI Root, together with any other
        // children it still holds.
        panelList.Remove(panel);
        NGUITools.Destroy(panel);
        Transform tf = UIRoot.transform.FindChild("Mask(Clone)");
        if (tf != null)
        {
            NGUITools.Destroy(tf.gameObject);
        }
        Resources.UnloadUnusedAssets();

    }
    //显示弹框
    public void ShowCommonTip(string title,string problem,string solution,string btnname,UIEventListener.VoidDelegate okFunc)
    {
        // Does nothing when no UI Root is found. Each call adds a new CommonTip, so repeated calls
        // stack copies.
        if (UIRoot != null)
        {
            GameObject commontip = Resources.Load<GameObject>("Prefabs/UI/CommonTip");
            commontip = NGUITools.AddChild(UIRoot, commontip);
            //获取脚本设置信息
            commontip.GetComponent<CommonTipManager>().SetLableInfo(title,problem,solution,btnname,okFunc);
        }

    }
    //关闭弹框
    public void HideCommonTip()
    {
        // Only the first object named CommonTip(Clone) is destroyed, so when several are open one
        // call closes one of them.
        if (GameObject.Find("CommonTip(Clone)") != null)
        {
            NGUITools.Destroy(GameObject.Find("CommonTip(Clone)"));
        }
        Resources.UnloadUnusedAssets();
    }
    //显示信息弹出框
	public void ShowMessageBox(string title,string content, UIEventListener.VoidDelegate okFunc, UIEventListener.VoidDelegate cancelFunc = null)
	{
		// Cancel is wired before OK. A null cancelFunc gives the cancel button the default close
		// action, while a null okFunc leaves the prefab's OK handler unchanged.
		if(UIRoot != null)
		{
			GameObject messageBoxprefab = Resources.Load<GameObject>("Prefabs/UI/MessageBox");
			messageBoxprefab = NGUITools.AddChild(UIRoot, messageBoxprefab);
			
			UIMessagebox script = messageBoxprefab.GetComponent<UIMessagebox>();
			script.Content = content;
			script.SetCancelClickFunc(cancelFunc);
			script.SetOkBtnClickFunc(okFunc);
		}
	}
    //关闭信息弹出框
	public void HideMessageBox()
	{
        if (GameObject.Find("MessageBox(Clone)") != null)
        {
            NGUITools.Destroy(GameObject.Find("MessageBox(Clone)"));
        }
        Resources.UnloadUnusedAssets();
	}
    //显示弹出框
	public void ShowAlert(string title, string content, bool okBtn = true, string okBtnStr = "确定", UIEventListener.VoidDelegate okFunc = null)
	{
        // Each call adds a separate alert under UI Root. HideAlert destroys whichever alert object
        // it is given.
        GameObject alertPrefab = Resources.Load<GameObject>("Prefabs/UI/AlertPrefab");
        alertPrefab = NGUITools.AddChild(UIRoot, alertPrefab);
        alertPrefab.GetComponent<AlertController>().SetAlert(title, content, okBtn, okBtnStr, okFunc);
	}
    //关闭弹出框
	public void HideAlert(GameObject alert)
	{
        NGUITools.Destroy(alert);
        Resources.UnloadUnusedAssets();
	}

    //显示主群
	public void ShowMainGroup(MainGroup groupEnum)
	{
        // Every previously shown group is destroyed before the new one is added, so only the
        // newest group stays on screen.
        if (mainGroupList.Count > 0)
        {
            foreach (GameObject g in mainGroupList)
            {
                NGUITools.Destroy(g);
            }
            Resources.UnloadUnusedAssets();
        }

        GameObject mainGroupPrefab = null;
        // Each case records CurrentGroup, which ShowLastGroup later reads to pick the parent
        // group. MatchGroup and MatchListGroup load from the Match folder, the others from Main.
        switch (groupEnum)
        {
            case MainGroup.GameGroup:
                {
                    CurrentGroup = MainGroup.GameGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Main/GameGroup") as GameObject;
                    break;
                }
            case MainGroup.RoomGroup:
                {
                    CurrentGroup = MainGroup.RoomGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Main/RoomGroup") as GameObject;
                    break;
                }
            case MainGroup.MatchGroup:
                {
                    CurrentGroup = MainGroup.MatchGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Match/MatchGroup") as GameObject;
                    break;
                }
            case MainGroup.TailorGroup:
                {
                    CurrentGroup = MainGroup.TailorGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Main/TailorGroup") as GameObject;
                    break;
                }
            case MainGroup.MatchListGroup:
            {
                CurrentGroup = MainGroup.MatchListGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Match/MatchListGroup") as GameObject;
                    break;
                }
        }

        //当返回房间界面时需要初始化房间界面
        if (groupEnum == MainGroup.RoomGroup)
        {
            GameObject user = GameObject.Find("Userinfo");
            if (user != null)
            {

            }
        }

        mainGroupPrefab = NGUITools.AddChild(UIRoot, mainGroupPrefab);
        mainGroupList.Add(mainGroupPrefab);
    }
	
    //返回上级主群界面
	public void ShowLastGroup()
	{
        // GameGroup is the top level, so going back from it does nothing and leaves the current
        // group on screen.
        if (CurrentGroup == MainGroup.GameGroup)
        {
            return;
        }
        if (mainGroupList.Count > 0)
        {
            foreach (GameObject g in mainGroupList)
            {
                NGUITools.Destroy(g);
            }
            Resources.UnloadUnusedAssets();
        }
        GameObject mainGroupPrefab = null;
        // Back navigation goes RoomGroup to GameGroup, MatchGroup and TailorGroup to RoomGroup,
        // and MatchListGroup to MatchGroup. Global.MainUIGroupState is set to match the new
        // CurrentGroup.
        switch (CurrentGroup)
        {
            case MainGroup.GameGroup:
                
                break;
            case MainGroup.RoomGroup:
                Global.MainUIGroupState = Global.EnumMainUIGroupState.GameGroup;
                CurrentGroup = MainGroup.GameGroup;
                mainGroupPrefab = Resources.Load("Prefabs/UI/Main/GameGroup") as GameObject;
                break;
            case MainGroup.MatchGroup:
                Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;
                CurrentGroup = MainGroup.RoomGroup;
                mainGroupPrefab = Resources.Load("Prefabs/UI/Main/RoomGroup") as GameObject;
                break;
            case MainGroup.TailorGroup:
                Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;
                CurrentGroup = MainGroup.RoomGroup;
                mainGroupPrefab = Resources.Load("Prefabs/UI/Main/RoomGroup") as GameObject;
                break;
            case MainGroup.MatchListGroup:
                {
                    Global.MainUIGroupState = Global.EnumMainUIGroupState.MatchGroup;
                    CurrentGroup = MainGroup.MatchGroup;
                    mainGroupPrefab = Resources.Load("Prefabs/UI/Match/MatchGroup") as GameObject;
                    break;
                }
        }

        mainGroupPrefab = NGUITools.AddChild(UIRoot, mainGroupPrefab);
        mainGroupList.Add(mainGroupPrefab);
	}

    //显示场景
	public void ShowScene(string sceneName)
	{
        // Like panels, only one scene is kept at a time.
        if (sceneList.Count > 0)
        {
            foreach (GameObject g in sceneList)
            {
                NGUITools.Destroy(g);
            }
            sceneList.Clear();
            Resources.UnloadUnusedAssets();
        }
        // Scenes share a SceneUIRoot child of UI Root, which is created from
        // Prefabs/UI/Common/SceneUIRoot when absent.
        Transform tf = UIRoot.transform.FindChild("SceneUIRoot(Clone)");
        GameObject sceneRoot = null;
        if (tf == null)
        {
            sceneRoot = Resources.Load("Prefabs/UI/Common/SceneUIRoot") as GameObject;
            sceneRoot = NGUITools.AddChild(UIRoot, sceneRoot);
        }
        else
        {
            sceneRoot = tf.gameObject;
        }
        // sceneName is a Resources path to a prefab, not a Unity scene.
        GameObject scene = Resources.Load(sceneName) as GameObject;
        scene = NGUITools.AddChild(sceneRoot, scene);

        sceneList.Add(scene);
	}

    //关闭场景
    public void HideScene(GameObject scene)
    {
        // The scene is removed from sceneList before it is destroyed, so a later ShowScene does
        // not try to destroy it again.
        sceneList.Remove(scene);
        NGUITools.Destroy(scene);
        Transform tf = UIRoot.transform.FindChild("SceneUIRoot(Clone)");
        if (tf != null)
        {
            NGUITools.Destroy(tf);
        }

        Resources.UnloadUnusedAssets();
    }

    //等待
    public void ShowLoading(int time)
	{
        Debug.Log("ShowLoading");
		if (Instance != null)
		{
			// Each call starts a new timeout, even when the panel already exists. The previous one is
			// stopped, and only the latest is kept for HideLoading to stop.
			if (WaitCor != null)
			{
				StopCoroutine(WaitCor);
			}
			// LoadingOutTime is passed as the callback of this wait. HideLoading stops the
			// coroutine held in WaitCor.
			WaitCor = StartCoroutine(Utility.StartWait(time, LoadingOutTime));
		}
        // A Wait panel is created only when none is held, so repeated calls share one panel.
        if (loadingPanel == null)
        {
            loadingPanel = Resources.Load("Prefabs/UI/Common/Wait") as GameObject;
            loadingPanel = NGUITools.AddChild(UIRoot, loadingPanel);
        }
	}
	//超时
	public void LoadingOutTime()
	{
        //判断是否删除
		if (loadingPanel != null)
		{
			// On timeout the wait panel is removed, an alert is shown, and both the socket and
			// HTTP managers are shut down.
			NGUITools.Destroy(loadingPanel);
		}
        //打开信息弹出框
		ShowAlert("提示", "连接失败，请检查网络稍后再试！", true, "确定", null);
        //关闭socket链接
		SocketManage.Instance.CloseSoket();
        //关闭http
		HttpManage.Instance.HttpDispose();

		Resources.UnloadUnusedAssets();
	}
	//关闭等待
	public void HideLoading()
	{
		// Stops the timeout started by the latest ShowLoading, so LoadingOutTime does not run for
		// it.
		if(WaitCor != null)
		{
            Debug.Log("  =====  WaitCor hash :" + WaitCor.GetHashCode());
			StopCoroutine(WaitCor);
		}
		if (loadingPanel != null)
		{
			NGUITools.Destroy(loadingPanel);
		}
		Resources.UnloadUnusedAssets();
	}
    //显示遮罩
    public GameObject ShowMask()
    {
        // Unlike ShowPanel, this searches the whole scene for an existing mask. The mask, existing
        // or new, is returned to the caller.
        GameObject mask = GameObject.Find("Mask(Clone)");
        if (mask == null)
        {
            mask = Resources.Load<GameObject>("Prefabs/UI/Mask");
            mask = NGUITools.AddChild(UIRoot, mask);
        }
        return mask;
    }
   //关闭遮罩
    public void HideMask()
    {
        // Unused assets are unloaded only when a mask was actually destroyed.
        GameObject mask = GameObject.Find("Mask(Clone)");
        if (mask != null)
        {
            NGUITools.Destroy(mask);
            Resources.UnloadUnusedAssets();
        }
    }

    //显示系统消息
    public void ShowSysMsg(string msg)
    {
		MsgPanelManager.Instance.AddMsg(msg);
    }

    //显示聊天
    public void ShowChatPanel()
    {
        // Each call adds a new chat panel under UI Root. It is not stored in any list here, so
        // none of these Hide methods removes it.
        GameObject panel = Resources.Load("Prefabs/UI/GameChat/GameChatPanel") as GameObject;
        panel = NGUITools.AddChild(UIRoot,panel);
    }
}
