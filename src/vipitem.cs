/*
 * One VIP membership row in the shop. setInfo sets the price, icon and description for a week,
 * month or year prop, and the button buys that prop with in-game gold over the socket connection.
 * Purchase results arrive two ways: through the isPropGet flag checked in Update, and through the
 * prop box event. A success seen through the flag extends the VIP expiry date in UserData through
 * addTime. Instance points to the row that woke most recently.
 */
using UnityEngine;

public class vipitem : MonoBehaviour {

    /// <summary>
    /// Prop IDs that setInfo and addTime recognize. They also serve as the type sent in the buy
    /// request.
    /// </summary>
    private const int MEMBER_PROP_WEEK = 1100;
    private const int MEMBER_PROP_MONTH = 1101;
    private const int MEMBER_PROP_YEAR = 1102;

    public GameObject btn;
    public UILabel GoldCount;
    public UILabel VIPDes;
    public GameObject VIPicon;
    private static vipitem _instance;
    public static vipitem Instance
    {
        get
        {
            return _instance;
        }
    }

    int type;

    void Awake()
    {
        // Every row overwrites this on waking, so callers must use it right after creating a row.
        _instance = this;
    }

    void Start()
    {
        if (null != btn)
        {
            UIEventListener.Get(btn).onClick = VIPEvent;
        }
        EventDispatcher.addUserPropBoxEventHandler(getBuyPropCallBack);
    }

    void OnDestroy()
    {
        EventDispatcher.removeUserPropBoxEventHandler(getBuyPropCallBack);
    }

    void Update()
    {
        // Every row checks the same shared flag. Setting it to 255 lets the first row to run
        // handle each result once, and the others then ignore it. Any value other than 1 or 0
        // means no result is waiting.
        if (DataManager.Instance.UserData.isPropGet == 1)
        {
            DataManager.Instance.UserData.isPropGet = 255;
            DataManager.Instance.RequestUserInfo();
            DataManager.Instance.EventUserPropBox();
            Global.isVIP = true;
            // Global.VIPKind was set by the row whose button was pressed, so the expiry is
            // extended for the kind that was bought, not for this row's kind.
            addTime(Global.VIPKind);
            UIManage.Instance.ShowAlert(string.Empty, "恭喜你道具购买成功", true, "确定", null);
            MainManager.Instance.VIPSprite.gameObject.SetActive(true);
        }
        else if (DataManager.Instance.UserData.isPropGet == 0)
        {
            DataManager.Instance.UserData.isPropGet = 255;
            UIManage.Instance.ShowAlert(string.Empty, "你的道具购买失败了！", true, "确定", null);
        }
    }

    private void VIPEvent(GameObject btn)
    {
        // Stored globally before sending so that the result handled in Update knows which kind was
        // bought.
        Global.VIPKind = type;

        // goldCount stays 0 until setInfo receives a known prop ID.
        if (goldCount > (long)DataManager.Instance.UserData.gameGold)
        {
            UIManage.Instance.ShowMessageBox(string.Empty, "对不起！你的元宝不足快去充值吧", PayGold, null);
        }
        else if (SocketManage.Instance.GetConnected())
        {
            SendUtilsPlatform.SendBuyPropRequest(type, 1);
        }
        else
        {
            // Connects first when the socket is down, then sends the same request.
            SocketManage.Instance.ConnectLoginServer();
            SendUtilsPlatform.SendBuyPropRequest(type, 1);
        }
    }
    int goldCount;
    public void setInfo(int PropID,int gold)
    {
        // Unknown IDs fall through without touching type, goldCount or the labels.
        switch(PropID)
        {
            case MEMBER_PROP_WEEK:
                type = MEMBER_PROP_WEEK;
                goldCount = gold;
                GoldCount.text = gold.ToString();
                VIPicon.GetComponent<UISprite>().spriteName = "aWeek";
                VIPDes.text = "有效期一周";
                break;
            case MEMBER_PROP_MONTH:
                type = MEMBER_PROP_MONTH;
                goldCount = gold;
                GoldCount.text = gold.ToString();
                VIPicon.GetComponent<UISprite>().spriteName = "aMouth";
                VIPDes.text = "有效期一个月";
                break;
            case MEMBER_PROP_YEAR:
                type = MEMBER_PROP_YEAR;
                goldCount = gold;
                GoldCount.text = gold.ToString();
                VIPicon.GetComponent<UISprite>().spriteName = "aYear";
                VIPDes.text = "有效期一年";
                break;
        }
    }

    void getBuyPropCallBack(byte success)
    {
        if (success == 1)
        {
            DataManager.Instance.RequestUserInfo();
            UIManage.Instance.ShowAlert(string.Empty, "恭喜你道具购买成功", true, "确定", null);           
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "道具购买失败了", true, "确定", null);
        }
    }

    void PayGold(GameObject btn)
    {
        // The clicked button is ignored. The payment screen's own button is passed to its handler,
        // and then the message box closes.
        btn = PayManager.Instance.btnPay;
        PayManager.Instance.btnEvent(btn);
        UIManage.Instance.HideMessageBox();
    }

    void addTime(int type)
    {
        // A stored year behind the current year restarts the count from today.
        if (DataManager.Instance.UserData.year < System.DateTime.Now.Year)
        {
            DataManager.Instance.UserData.year = System.DateTime.Now.Year;
            DataManager.Instance.UserData.Mouth = System.DateTime.Now.Month;
            DataManager.Instance.UserData.day = System.DateTime.Now.Day;
        }
        switch (type)
        {
            case MEMBER_PROP_WEEK:
                // Days 1 to 22 gain seven, so day 20 becomes 27. From day 23 on, the week becomes
                // a month step with the day unchanged, and December rolls into January of the next
                // year.
                if (DataManager.Instance.UserData.day < 23)
                {
                    DataManager.Instance.UserData.day += 7;
                    Debug.Log("日=" + DataManager.Instance.UserData.day);
                }
                else if (DataManager.Instance.UserData.Mouth < 12)
                {                   
                    DataManager.Instance.UserData.Mouth++;                   
                }
                else
                {
                    DataManager.Instance.UserData.year += 1;                  
                    DataManager.Instance.UserData.Mouth = 1;
                }
                    break;
            case MEMBER_PROP_MONTH:
                // December rolls into January of the next year; any other month simply increments.
                if (DataManager.Instance.UserData.Mouth < 12)
                {
                    DataManager.Instance.UserData.Mouth++;                  
                    Debug.Log("月=" + DataManager.Instance.UserData.Mouth);
                }
                else
                {
                    DataManager.Instance.UserData.year++;                
                    DataManager.Instance.UserData.Mouth = 1;                    
                }
                break;
            case MEMBER_PROP_YEAR:
                DataManager.Instance.UserData.year++;
                Debug.Log("年=" + DataManager.Instance.UserData.year);
                break;
        }
    }
}
