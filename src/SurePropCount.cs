/*
 * Quantity picker for buying one prop with bank gold. setInfo sets the prop ID and unit price and
 * shows the matching icon, and the +/- buttons change Count. BuyEvent checks BankGold against
 * price times Count and sends GameGetProp. Update polls UserData.isPropGet for the result. A 1
 * means success, so it deducts a fixed per-prop price times Count and raises the Global count. A 0
 * means failure. Both reset the flag to 0xff, close the panel and show an alert. Clicking the
 * panel itself hides it.
 */
using UnityEngine;

public class SurePropCount : MonoBehaviour {
    public GameObject btn_add;
    public GameObject btn_rem;
    public GameObject btn_buy;
    
    public UILabel PropCount;
    public int PropID;
    public int CoinCount;
    //提示的道具
    public GameObject PropNameRose;
    public GameObject PropNameThumb;
    public GameObject PropNameShoose;
    public GameObject PropNameBomb;
    public GameObject PropNameLaBa;
    
    /// <summary>
    /// Starts at 1, matching the "1" that Start writes to the label.
    /// </summary>
    private int Count = 1;
    private static  SurePropCount _instance;
    public static  SurePropCount Instance
    {
        get { return _instance; }
    }
	
	void Awake () {
        _instance = this;
	}
	
	void Start () {
        if (btn_add != null) UIEventListener.Get(btn_add).onClick = AddEvent;
        if (btn_rem != null) UIEventListener.Get(btn_rem).onClick = RemoveEvent;
        if (btn_buy != null) UIEventListener.Get(btn_buy).onClick = BuyEvent;
        // The click listener is on the panel's own object, so clicking it closes the panel.
        UIEventListener.Get(this.gameObject).onClick = HideSelf;
        PropCount.text = "1";
	}

	void Update () {
        // isPropGet works as a one-shot result: 1 is success, 0 is failure, and any other value is
        // ignored. Writing 0xff after handling makes each result show once.
        if (DataManager.Instance.UserData.isPropGet == 1)
        {
            tagPropBoxCell [] propList=DataManager.Instance.UserData.UserPropBox.prop;
            switch (PropID)
            {
				case (int)E_BR_OP_ID.E_BR_UITEM_ROSE:
                    // The local deduction uses fixed prices per prop, not CoinCount. For example,
                    // 3 roses subtract 1500 and add 3 to RoseCount.
                    DataManager.Instance.UserData.BankGold -= 500 * Count;
                    // (byte)Count keeps only the low 8 bits, so a Count of 300 adds 44.
                    Global.RoseCount +=(byte)Count;
                    break;
				case (int)E_BR_OP_ID.E_BR_UITEM_THUMB:
                    DataManager.Instance.UserData.BankGold -= 1000 * Count;
                    Global.ThumbCount +=(byte)Count;
                    break;
				case (int)E_BR_OP_ID.E_BR_UITEM_SHOOSE :
                    DataManager.Instance.UserData.BankGold -= 500 * Count;
                    Global.ShooseCount +=(byte)Count;
                    break;
				case (int)E_BR_OP_ID.E_BR_UITEM_BOMB:
                    DataManager.Instance.UserData.BankGold -= 1000 * Count;
                    Global.BombCount +=(byte)Count;
                    break;
				case (int)E_BR_OP_ID.E_BR_UITEM_LABA:
                    DataManager.Instance.UserData.BankGold -= 20000 * Count;
                    Global.LaBaCount +=(byte)Count;
                    break;
            }
            UIManage.Instance.HidePanel(this.gameObject);
            DataManager.Instance.UserData.isPropGet =0xff;
            UIManage.Instance.ShowAlert(string.Empty, "恭喜你道具购买成功", true, "确定");
        }
        if (DataManager.Instance.UserData.isPropGet == 0)
        {
            UIManage.Instance.HidePanel(this.gameObject);
            DataManager.Instance.UserData.isPropGet = 0xff;
            UIManage.Instance.ShowAlert(string.Empty, "你的道具购买失败了！", true, "确定");
        }
	}
    /// <summary>
    /// 道具数量增加
    /// </summary>
    /// <param name="btn"></param>
    void AddEvent(GameObject btn)
    {
        Count++;
        PropCount.text = Count.ToString();
        Debug.Log("加1后的道具数量="+Count);
    }
    /// <summary>
    /// 道具数量减少
    /// </summary>
    /// <param name="btn"></param>
    void RemoveEvent(GameObject btn)
    {
        // Count never drops below 1; AddEvent has no upper limit.
        if (Count <= 1)
        {
            return;
        }
        Count--;
        PropCount.text = Count.ToString();
        Debug.Log("减1后的道具数量=" + Count);
    }
    /// <summary>
    /// 购买道具
    /// </summary>
    /// <param name="btn"></param>
    void BuyEvent(GameObject btn)
    {
        // Uses CoinCount from setInfo; for example, price 500 times 4 needs at least 2000
        // BankGold.
        if (DataManager.Instance.UserData.BankGold < CoinCount * Count)
        {
            UIManage.Instance.ShowAlert(string.Empty, "对不起你的金币不足！", true, "确定");
            return;
        }
        
        // Nothing changes locally here; the result arrives through isPropGet, which Update
        // handles.
        SendUtilsPlatform.GameGetProp(PropID, Count);
        Debug.Log("发送购买信息="+Count);
    }
    /// <summary>
    /// 显示道具ICON
    /// </summary>
    /// <param name="propid"></param>
    /// <param name="coincount"></param>
    public void setInfo(int propid,int coincount)
    {
        PropID = propid;
        CoinCount = coincount;
        // Icons are only switched on here, never off.
        switch (PropID)
        {
			case (int)E_BR_OP_ID.E_BR_UITEM_ROSE:
                PropNameRose.SetActive(true);
                PropNameRose.GetComponent<UISprite>().spriteName = "newRewardRose";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_THUMB:
                PropNameThumb.SetActive(true);
                PropNameThumb.GetComponent<UISprite>().spriteName = "newRewardThumb";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_SHOOSE:
                PropNameShoose.SetActive(true);
                PropNameShoose.GetComponent<UISprite>().spriteName = "newRewardShoose";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_BOMB:
                PropNameBomb.SetActive(true);
                PropNameBomb.GetComponent<UISprite>().spriteName = "newRewardBomb";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_LABA:
                PropNameLaBa.SetActive(true);
                PropNameLaBa.GetComponent<UISprite>().spriteName = "newRewardLaBa";
                break;
        }
    }
    /// <summary>
    /// 隐藏自己
    /// </summary>
    /// <param name="btn"></param>
    void HideSelf(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
}
