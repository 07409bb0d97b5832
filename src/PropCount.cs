/*
 * Quantity picker for buying a prop. ShopPropItem opens it and calls SetInfo with the prop id and
 * unit coin price. The add and minus buttons adjust PropNumber, which cannot go below 1. Buy
 * checks gameScore against price times count, then sends the buy request over the socket. Update
 * polls UserData.isPropGet for a result set elsewhere.
 */
using UnityEngine;
/// <summary>
/// 选择购买道具的数量
/// </summary>
/// 
public class PropCount : MonoBehaviour {

    public GameObject btn_add;
    public GameObject btn_dis;
    public GameObject btn_buy;
    public GameObject btn_Exit;
    //道具名称
    public UISprite UIPropName;
    //道具数量
    public UILabel   UIPropCount;

    //道具数量
    private int PropNumber = 1;
    //道具ID
    private int PropID=1;

       //单例模式实例
    private static PropCount _instance;
    public static PropCount Instance
    {
        get
        {
            return _instance;
        }
    }
    //实例赋值
    void Awake()
    {
        // Each Awake overwrites the field, so Instance is the panel opened last.
        _instance = this;
    }
    // Use this for initialization
    void Start () {
        if (btn_add != null)
        {
            UIEventListener.Get(btn_add).onClick = AddPropEvent;
        }
        if (btn_dis != null)
        {
            UIEventListener.Get(btn_dis).onClick = DisPropEvent;
        }
        if (btn_buy != null)
        {
            UIEventListener.Get(btn_buy).onClick = BuyPropEvent;
        }
        if (btn_Exit!=null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitPropEvent;
        }
        UIPropCount.text = "x" + PropNumber;
    }
	
	// Update is called once per frame
    void Update()
    {
        // Checked every frame. A success hides this panel, refreshes user info and the prop box,
        // then shows the alert.
        if (DataManager.Instance.UserData.isPropGet == (int)CoolCardProCess.proBuyPropSuccess)
        {
            // 0xff marks the result as handled, so neither branch fires again on the next frame.
            DataManager.Instance.UserData.isPropGet = 0xff;
            UIManage.Instance.HidePanel(this.gameObject);
            DataManager.Instance.RequestUserInfo();
            DataManager.Instance.EventUserPropBox();
            UIManage.Instance.ShowAlert(string.Empty, "恭喜你!道具购买成功", true, "确定", null);

        }
        else if (DataManager.Instance.UserData.isPropGet == (int)CoolCardProCess.proBuyPropFail)
        {
            DataManager.Instance.UserData.isPropGet = 0xff;
            UIManage.Instance.ShowAlert(string.Empty, "你的道具购买失败了！", true, "确定", null);
        }
    }
    //背包数量增加
    private void AddPropEvent(GameObject btn)
    {
        PropNumber++;
        UIPropCount.text = "x" + PropNumber;
    }
    //背包数量减少
    private void DisPropEvent(GameObject btn)
    {
        // Minimum is 1; a press at 1 does nothing.
        if (PropNumber <= 1)
        {
            return;
        }
        PropNumber--;
        UIPropCount.text = "x" + PropNumber;
    }

    //购买道具
    private void BuyPropEvent(GameObject btn)
    {
        //判断用户的金币
        if ((DataManager.Instance.UserData.gameScore) < (CoinCount* PropNumber))
        {
            // Example: a price of 200 and a count of 3 need 600, so a gameScore of 500 lands here.
            // The confirm button runs PayGold, which opens the recharge tab.
            UIManage.Instance.ShowMessageBox(string.Empty, "对不起！你的金币不足快去充值吧", PayGold, null);
            return;
        }
        // When disconnected, it calls ConnectLoginServer and then sends the request straight away
        // in the same call.
        if (SocketManage.Instance.GetConnected()) 
        {
            //调用购买协议
            SendUtilsPlatform.SendBuyPropRequest(PropID, PropNumber);
        
        }
        else 
        {
            SocketManage.Instance.ConnectLoginServer();
            SendUtilsPlatform.SendBuyPropRequest(PropID, PropNumber);
        }
    }
    private void ExitPropEvent(GameObject btn) 
    {
        UIManage.Instance.HidePanel(this.gameObject); 
    }


    /// <summary>
    /// Unit price from SetInfo; stays 0 until SetInfo receives one of the five known ids.
    /// </summary>
    private int CoinCount;
    /// <summary>
    /// 设置信息type 道具ID，Coin 道具价格
    /// </summary>
    /// <param name="PropKind"></param>
    /// <param name="coin"></param>
    public void SetInfo( int PropKind ,int coin ) 
    {
        // Only ids 1001 to 1005 are accepted; any other id leaves the sprite, PropID and CoinCount
        // as they were.
        switch (PropKind)
        {
            case 1001:  
                UIPropName.spriteName = "newRewardRose";
                PropID = PropKind;
                CoinCount = coin;
                break;
            case 1002: 
                UIPropName.spriteName = "newRewardThumb";
                PropID = PropKind;
                CoinCount = coin;
                break;
            case 1003: 
                UIPropName.spriteName = "newRewardShoose";
                PropID = PropKind;
                CoinCount = coin;
                break;
            case 1004: 
                UIPropName.spriteName = "newRewardBomb";
                PropID = PropKind;
                CoinCount = coin;
                break;
            case 1005:
                UIPropName.spriteName = "newRewardLaBa";
                PropID = PropKind;
                CoinCount = coin;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 弹出确定框
    /// </summary>
    private void PayGold(GameObject btn)
    {
        // The incoming button is replaced with PayManager's pay button, whose label text makes
        // btnEvent pick the recharge tab.
        btn = PayManager.Instance.btnPay;
        PayManager.Instance.btnEvent(btn);
        UIManage.Instance.HideMessageBox();
    }
}
