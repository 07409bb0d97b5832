/*
 * One buyable ingot item. SetInfo or SetIosInfo fills the price label, the ingot label and the
 * item's own id and count. PayEvent then publishes the item into the statics that the payment
 * panels read (Global.goldcount and the static ID) and opens the method picker.
 */
using UnityEngine;
/// <summary>
/// 支付书库管理类
/// </summary>
public class PayItemManager : MonoBehaviour {
    public IPayVO vo;
    public GameObject btnPay;
    public UILabel GoldNumber;
    public UILabel Money;
    public UILabel Picture;
    private int PayMoney;
    public string SingleID;
    //ID
    public static string ID;
    public string id="1";
    public string goldCount;
    //单利
    public static PayItemManager _instance;
    public static PayItemManager instance
    { 
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Only the first item to wake becomes instance; later items leave it unchanged.
        if (_instance == null)
        {
            _instance = this;
        }
    }
	// Use this for initialization
	void Start () 
    {
        if (btnPay != null)
        {
            UIEventListener.Get(btnPay).onClick = PayEvent;
        }
	}
    private void OnSelfClick(GameObject go) 
    {
        System.Collections.Generic.Dictionary<string, string> paramaeter = new System.Collections.Generic.Dictionary<string,string>();
        paramaeter["Product_Price"] = "1";
        paramaeter["Product_Id"] = "10";
        paramaeter["Product_Name"] = "gold";
        paramaeter["Server_Id"] = "13";
        paramaeter["Product_Count"] = "1";
        paramaeter["Role_Id"] = "1";
        paramaeter["Role_Name"] = "1";
        paramaeter["Role_Grade"] = "1";
        paramaeter["Role_Balance"] = "1";   
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="money"></param>
    /// <param name="title"></param>
    public void SetInfo(string money, string title,string ID)
    {
        PayMoney = System.Convert.ToInt32(title);
        Money.text = money;
        // The ingot label shows ten times title: a title of "6" shows 60, while goldCount keeps
        // "6". Converting and printing back also normalizes input such as "06".
        GoldNumber.text = (System.Convert.ToInt32(title)*10).ToString();
        id = ID;
        goldCount = (System.Convert.ToInt32(title)).ToString();
    }

    /// <summary>
    /// Same as SetInfo, except that the first argument is shown as the price text.
    /// </summary>
    public void SetIosInfo(string usd, string title, string ID)
    {
        PayMoney = System.Convert.ToInt32(title);
        Money.text = usd;
        GoldNumber.text = (System.Convert.ToInt32(title) * 10).ToString();
        id = ID;
        goldCount = (System.Convert.ToInt32(title)).ToString();
    }

    private void PayEvent(GameObject btn) 
    {
        Global.goldcount = goldCount;
        ID = id;
        UIManage.Instance.ShowPanel("Prefabs/UI/Pay/ChoosePayMethod");
    }
}
