/*
 * Shows loading progress while checking, in a fixed order, that manager components exist on the
 * Manager object. Update walks ten Load methods from AnySdk to Socket and stops at the first that
 * returns false, so a step is only tried once all earlier ones are done. Finished steps return
 * true at once through their flags. Each newly finished step calls SendLoading, which raises the
 * bar's target width, and Update widens the bar toward it. A timer started in Start opens the
 * timeout panel, which shows the code of the last step tried.
 */
using UnityEngine;

public class LoadResManager : MonoBehaviour {

    public GameObject Manager;
    public GameObject bar;
    public GameObject Tip;

    public GameObject panel;
    private UIWidget barwid;

    /// <summary>
    /// Bar width once all maxLoad steps are done; there are ten Load methods, matching maxLoad.
    /// </summary>
    private int maxLength=300;
    private int maxLoad=10;
    private int curLength;
    private int LoadCount;

    private bool App_isLoad;
    private bool UI_isLoad;
    private bool Socket_isLoad;
    private bool Data_isLoad;
    private bool Anysdk_isLoad;
    private bool Sound_isLoad;
    private bool Http_isLoad;
    private bool Match_isLoad;
    private bool Room_isLoad;
	private bool CheckVer_isLoad;

    /// <summary>
    /// Step code written by each Load method before it checks, and read by OutTime.
    /// </summary>
    private string CurrentLoad = string.Empty;
	private static LoadResManager _instance;
	public static LoadResManager Instance
	{
		get { return _instance; }
	}
	void Awake()
	{
		// Keeps the first instance; later ones leave Instance unchanged.
		if(_instance == null)
		{
			_instance = this;
		}
	}

	void Start () 
    {
        barwid = bar.GetComponent<UIWidget>();
        StartCoroutine(Utility.Wait(60, OutTime));
        panel.SetActive(true);
	}

    void OutTime()
    {
         
        UIManage.Instance.ShowPanel("Prefabs/UI/Login/LoadResOutTime");
        // Instance is read right after ShowPanel; if it is still null, the step code is not shown.
        if (LoadResOutTime.Instance != null)
        {
            LoadResOutTime.Instance.SetText(CurrentLoad);
        }
    }
    void SendLoading()
    {
        if (LoadCount <= maxLoad)
        {
            LoadCount++;
            
        }
         // Integer arithmetic: after three steps curLength is 300 * 3 / 10 = 90.
         curLength = maxLength * LoadCount / maxLoad;
    }
	
	void Update ()
    {
        // Grows 10 per frame while at or below the target, so it can pass it by up to 10: from 90
        // it stops at 100.
        if (barwid.width <= curLength)
        {
            barwid.width += 10;
        }
        
        if (!LoadAnySdkManager())
        {
                return;
        }
		if (!LoadSoundManager())
		{
			return;
		}
        if (!LoadHttpManager())
        {
            return;
        }
		if (!LoadMatchManager())
		{
			return;
		}
        if (!LoadDataManager())
        {
            return;
        }
		if (!LoadRoomManager())
		{
			return;
		}
		if (!LoadCheckVer())
		{
			return;
		}
		if (!LoadAppManager())
		{
			return;
		}
		if (!LoadUIManager())
		{
			return;
		}
		if (!LoadSocketManager())
		{
			return;
		}
    }

	/// <summary>
	/// Every Load method follows this shape. Until its flag is set, it rewrites the Tip text and
	/// CurrentLoad each frame and returns false while the component is missing. Once the component
	/// is found, it counts the step and sets the flag.
	/// </summary>
	bool LoadAppManager()
    {
        if (!App_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "正在加载资源...";          
		    CurrentLoad = "01_APP";
            if (Manager.GetComponent<AppManager>() != null)
            {
                SendLoading();
                App_isLoad = true;
                return true;
            }
        }
        else
        {
            return true;   
        }
        return false;
    }
    bool LoadUIManager()
    {
        if (!UI_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "正在加载界面...";
			CurrentLoad = "02_UIM";
            if (Manager.GetComponent<UIManage>() != null)
            {
                SendLoading();
                UI_isLoad = true;
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }
    bool LoadSocketManager()
    {
        if (!Socket_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "检测网络...";			
			CurrentLoad = "03_SOC";
            if (Manager.GetComponent<SocketManage>() != null)
            {
                Socket_isLoad = true;
                SendLoading();
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }
    bool LoadDataManager()
    {
        if (!Data_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "正在加载数据...";
			CurrentLoad = "04_DATA";
            if (Manager.GetComponent<DataManager>() != null)
            {
				// Once DataManager is present, the step stays on "05_IPW" until UserData.ip is
				// non-empty, so a timeout showing that code means the IP never arrived.
				CurrentLoad = "05_IPW";
				Tip.GetComponent<UILabel>().text = "正在获取IP...";
				if(DataManager.Instance.UserData.ip != string.Empty)
				{
					SendLoading();
					Data_isLoad = true;
					return true;
				}
            }
        }
        else
        {
            return true;
        }
        return false;

    }
    bool LoadAnySdkManager()
    {
        if (!Anysdk_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "支付环境...";
			CurrentLoad = "06_ANY";
            if (Manager.GetComponent<AndsdkBridge>() != null)
            {
                SendLoading();
                Anysdk_isLoad = true;
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;

    }
    bool LoadSoundManager()
    {
        if (!Sound_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "检测声音...";
			CurrentLoad = "07_SND";
            if (Manager.GetComponent<SoundManager>() != null)
            {
                Sound_isLoad = true;
                SendLoading();
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;

    }
    bool LoadHttpManager()
    {
        if (!Http_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "检测网络...";
			CurrentLoad = "08_HTP";
            if (Manager.GetComponent<HttpManage>() != null)
            {
                Http_isLoad = true;
                SendLoading();
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;

    }
    bool LoadMatchManager()
    {
        if (!Match_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "正在加载资源...";
			CurrentLoad = "09_MAT";
            if (Manager.GetComponent<MatchManager>() != null)
            {
                Match_isLoad = true;
                SendLoading();
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;

    }
    bool LoadRoomManager()
    {
        if (!Room_isLoad)
        {
            Tip.GetComponent<UILabel>().text = "正在加载资源...";
			CurrentLoad = "10_ROM";
            if (Manager.GetComponent<RoomManager>() != null)
            {
                Room_isLoad = true;
                SendLoading();
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;

    }
	bool LoadCheckVer()
	{
		
		if (!CheckVer_isLoad)
		{
			Tip.GetComponent<UILabel>().text = "检测版本中...";
			CurrentLoad = "11_VER";
			// Data_isLoad is always true here because the Update chain finishes Data first; the
			// flag set right after makes CheckVersion run once. The reply is handled in
			// LoginManager.HttpFinish.
			if (Data_isLoad)
			{
				LoginManager.Instance.CheckVersion();
				CheckVer_isLoad = true;
				SendLoading();
				return true;
			}
		}
		else
		{
			return true;
		}
		return false;
	}
}
/// <summary>
/// Timeout panel opened by LoadResManager.OutTime: SetText puts the step code on errorNum, and the
/// exit button quits the application.
/// </summary>
public class LoadResOutTime : MonoBehaviour {

    public GameObject btn_Exit;
    public GameObject errorNum;

    private static LoadResOutTime _instance;
    public static LoadResOutTime Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = callback;
        }
    }

    void Update()
    {
    }

    public void SetText(string error)
    {
        errorNum.GetComponent<UILabel>().text = error;
    }
	void callback(GameObject bt)
    {
        Debug.Log("退出");
        Application.Quit();
    }
}
