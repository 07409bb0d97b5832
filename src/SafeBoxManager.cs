/*
 * Lets the player split a fixed total of coins between the wallet and the safe box by dragging a
 * bar. Init adds gameScore and BankGold into Money and places the bar at SafeCoin/Money of a
 * 760-unit track. On each drag frame, Move maps the bar's local x back to SafeCoin and gives the
 * rest to Coin. On OK, the difference from the stored BankGold is sent as a deposit or a
 * withdrawal. The result event then updates BankGold and asks for fresh user info.
 */
using UnityEngine;

public class SafeBoxManager : MonoBehaviour
{
    public GameObject btn_Bar;
    public GameObject btn_Exit;
    public GameObject btn_OK;
    public GameObject btn_Reset;

    public UILabel lb_Coin;
    public UILabel lb_SafeCoin;

    public GameObject LPoint;
    public GameObject RPoint;
    public Camera camera;

    float MouseX; //鼠标水平坐标
    /// <summary>
    /// Set by a press on the bar and cleared by any mouse-up. While it is set, Move runs every
    /// frame.
    /// </summary>
    bool IsTouch;

    long Money = 0;
    long Coin = 0;
    long SafeCoin = 0;

    /// <summary>
    /// Registered in Awake and removed in OnDestroy, so the handler lives exactly as long as this
    /// component.
    /// </summary>
    private void Awake()
    {
        EventDispatcher.addSafeBoxOperateEventHanlder(EventSafeBoxOperateResurt);
    }

    // Use this for initialization
    void Start()
    {
        Init();
        if (null != btn_Exit)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_Exit;
        }
        if (null != btn_OK)
        {
            UIEventListener.Get(btn_OK).onClick = CallBack_OK;
        }
        if (null != btn_Reset)
        {
            UIEventListener.Get(btn_Reset).onClick = CallBack_Reset;
        }
        // Found by object name, replacing any camera set in the inspector. Move needs it to turn
        // screen points into world x.
        camera = GameObject.Find("Camera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject == btn_Bar)
        {
            IsTouch = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            IsTouch = false;
        }
        if (IsTouch)
        {
            Move();
        }
    }

    void OnDestroy()
    {
        EventDispatcher.removeSafeBoxOperateEventHanlder(EventSafeBoxOperateResurt);
    }

    void OnGUI()
    {
    }

    /***************回调*********************/
    void CallBack_Exit(GameObject go)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    void CallBack_OK(GameObject go)
    {
        // Compares with the stored bank value, not the value read at Init. For example, with
        // BankGold 1000, SafeCoin 3000 sends operation 1 with 2000, and SafeCoin 400 sends
        // operation 0 with 600.
        if (SafeCoin > DataManager.Instance.UserData.BankGold)
        {
            //存入
            SocketManage.Instance.ConnectLoginServer();
            long SafeboxDif = SafeCoin - DataManager.Instance.UserData.BankGold;
            SendUtilsPlatform.SendSafeBoxOpreate(1, SafeboxDif);
        }
        else if (SafeCoin < DataManager.Instance.UserData.BankGold)
        {
            //取出
            SocketManage.Instance.ConnectLoginServer();
            long SafeboxDif = DataManager.Instance.UserData.BankGold - SafeCoin;
            SendUtilsPlatform.SendSafeBoxOpreate(0, SafeboxDif);
        }
        else
        {
            // Nothing changed, so nothing is sent and the panel just closes.
            UIManage.Instance.HidePanel(gameObject);
        }
    }

    void CallBack_Reset(GameObject go)
    {
        // Moves everything back to the wallet. The bar goes to x 0 because SafeCoin is 0.
        Coin = Money;
        SafeCoin = 0;
        lb_Coin.text = Coin.ToString();
        lb_SafeCoin.text = SafeCoin.ToString();
        float x = SafeCoin / (float)Money * 760;

        btn_Bar.transform.localPosition = new Vector3(x, btn_Bar.transform.position.y, btn_Bar.transform.position.z);
    }

    void Move()
    {
		Vector3 vPosition;
        // Reads the first touch when there is one, otherwise the mouse position.
        vPosition= Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;

        // A pointer left of LPoint pins the bar at local 0, and one right of RPoint pins it at
        // local 760. Between them, the bar follows the pointer in world space.
        if (camera.ScreenToWorldPoint(vPosition).x < LPoint.transform.position.x)
        {
            btn_Bar.transform.localPosition = new Vector3(0, btn_Bar.transform.position.y, btn_Bar.transform.position.z);
        }
        else if (camera.ScreenToWorldPoint(vPosition).x > RPoint.transform.position.x)
        {
            btn_Bar.transform.localPosition = new Vector3(760, btn_Bar.transform.position.y, btn_Bar.transform.position.z);
        }
        else
        {
            btn_Bar.transform.position = new Vector3(camera.ScreenToWorldPoint(vPosition).x, btn_Bar.transform.position.y, btn_Bar.transform.position.z);
        }

        // Proportional mapping: Money 40000 with the bar at local x 380 gives 20000.
        SafeCoin = (long)(  Money * btn_Bar.transform.localPosition.x / 760.0f);
        SafeCoin = IntagerDeal(SafeCoin);
        if (SafeCoin < 0)
        {
            SafeCoin = 0;
        }

        // Coin is the remainder of the fixed total, so after the clamps the two labels always add
        // up to Money.
        Coin = Money - SafeCoin;
        if (Coin < 0)
        {
            Coin = 0;
            SafeCoin = Money - Coin;
        }

        lb_SafeCoin.text = SafeCoin.ToString();
        lb_Coin.text = Coin.ToString();
    }

    /****************************************************/
    /*******************数据初始化***********************/
    /****************************************************/
    void Init()
    {
        Coin = DataManager.Instance.UserData.gameScore;
        SafeCoin = DataManager.Instance.UserData.BankGold;
        // Money is the fixed total for the session. Dragging only shifts it between the two sides.
        Money = Coin + SafeCoin;
        lb_Coin.text = Coin.ToString();
        lb_SafeCoin.text = SafeCoin.ToString();

        float x = SafeCoin / (float)Money * 760;
        btn_Bar.transform.localPosition = new Vector3(x, btn_Bar.transform.position.y, btn_Bar.transform.position.z);
    }
    /// <summary>
    /// Snaps values within 500 of a multiple of 10000 to that multiple, so 19600 becomes 20000 and
    /// 30400 becomes 30000. Values within 500 of 0 or of Money are left alone, so the ends of the
    /// track stay exact, and a rounded-up value stays below Money.
    /// </summary>
    long IntagerDeal(long num)
    {
        if(num>500 && num<Money-500)
        {
            long i=0;
            i=num/10000;
            if((num-i*10000)>=9500)
            {
                num=(i+1)*10000;
            }
            if((num-i*10000)<=500)
            {
                num=i*10000;
            }
        }     
        return num;
    }
    void EventSafeBoxOperateResurt(CMD_GP_BankOpreateResult resurt)
    {
        if (resurt.IReturnValue == 0)
        {
            // BankGold still holds the old value here, so the comparison picks the message before
            // the assignment below overwrites it.
            if (SafeCoin > DataManager.Instance.UserData.BankGold)
            {
                UIManage.Instance.ShowAlert(string.Empty, "存款成功", true, "确定", null);
            }
            if (SafeCoin < DataManager.Instance.UserData.BankGold)
            {
                UIManage.Instance.ShowAlert(string.Empty, "取款成功", true, "确定", null);
            }
            DataManager.Instance.UserData.BankGold = SafeCoin;
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "操作失败，请重试重试：" + Utility.GetPlatfromEncodingString(resurt.szDescribeString), true, "确定", null);
        }
        Debug.Log("IReturnValue:" + resurt.IReturnValue);
        Debug.Log("IGold:" + resurt.IGold);
        Debug.Log("IBankGold:" + resurt.IBankGold);
        Debug.Log("szDescribeString:" + Utility.GetPlatfromEncodingString(resurt.szDescribeString));
        // Runs on success and on failure alike.
        DataManager.Instance.RequestUserInfo();
    }
}
