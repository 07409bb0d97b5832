/*
 * A smaller method picker. Exit hides the panel, card pay swaps to the card recharge panel, and
 * the pay button starts a store purchase through UnityInteractive.RequestBuy instead of a server
 * request.
 */
using UnityEngine;
public class IOSChoosePay : MonoBehaviour {
    public GameObject btn_Exit;
    public GameObject btn_Pay;
    public GameObject btn_CardPay;
    public GameObject PayMask;
	// Use this for initialization
	void Start () 
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        if (btn_Pay != null)
        {
            UIEventListener.Get(btn_Pay).onClick = IAPayEvent;
        }
        if (btn_CardPay !=null)
        {
            UIEventListener.Get(btn_CardPay).onClick = CardPayEvent;
        }
	}
	
	// Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 点卡充值
    /// </summary>
    /// <param name="btn"></param>
    private void CardPayEvent(GameObject btn)
    {
        Debug.Log("点卡充值");
        UIManage.Instance.HidePanel(this.gameObject);
        UIManage.Instance.ShowPanel("Prefabs/UI/Pay/CardPay");
    }

    /// <summary>
    /// 退出
    /// </summary>
    /// <param name="btn"></param>
    private void ExitEvent(GameObject btn)
    {
        Debug.Log("Exit");
        UIManage.Instance.HidePanel(this.gameObject);
    }

    /// <summary>
    /// IPay支付
    /// </summary>
    private void IAPayEvent(GameObject btn)
    {
        Debug.Log("立即充值");
        // The product id is "Money" plus the selected item id minus one: ID "3" gives "Money2". A
        // null ID converts to 0, which gives "Money-1".
        UnityInteractive.RequestBuy("Money" + (System.Convert.ToInt32(PayItemManager.ID) - 1).ToString());
        // The mask is switched on here; nothing in this class switches it off.
        PayMask.SetActive(true);
    }
}
