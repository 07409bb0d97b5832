/*
 * Tab controller for the shop. The four tab buttons share btnEvent, which picks a PanelState from
 * the clicked button's label text. SwitchPanel hides every entry of panels and btnGroup, then
 * shows the pair at that state's index. ChangeToPay lets other panels jump to the recharge tab.
 * Coincount is the coin label that CoinManager and ResetUserInfo write.
 */
using UnityEngine;

public class PayManager : MonoBehaviour 
{
	public GameObject btnPay;
	public GameObject btnCoin;
	public GameObject btnProp;
	public GameObject btnVIP;
	public GameObject[] btnGroup;
	public GameObject[] panels;
	public UILabel Coincount;
	public UILabel RationForCoin;
	/// <summary>
	/// 单利模式变量
	/// </summary>
	private static PayManager _instance;
	public static PayManager Instance
    {
		get
        {
			return _instance;
		}
	}
	/// <summary>
	/// 状态枚举
	/// </summary>
	private enum PanelState
    {
		Pay,
		Coin,
		Prop,
		VIP
	}
	private PanelState panelState;
	void Awake()
	{
		// Only the first instance is kept as the static Instance.
		if (_instance == null)
            _instance = this;
	}
	// Use this for initialization
	void Start () 
	{
		// Global.Coinration is read once in Start, so a value that CoinItem.SetInfo sets later is
		// not shown until the next Start.
		RationForCoin.text = Global.Coinration.ToString();
		if (btnPay != null)
		{
			UIEventListener.Get(btnPay).onClick = btnEvent;
		}
		if (btnCoin != null)
		{
			UIEventListener.Get(btnCoin).onClick = btnEvent;
		}
		if (btnProp != null)
		{
			UIEventListener.Get(btnProp).onClick = btnEvent;
		}
		if (btnVIP != null)
		{
			UIEventListener.Get(btnVIP).onClick = btnEvent;
		}
	}
	
	// Update is called once per frame
    void Update()
    { 
    }
    void OnDestroy() 
    {
        // Refreshes user info each time the shop object is destroyed.
        DataManager.Instance.RequestUserInfo();
    }

    /// <summary>
	/// 按钮响应事件
	/// </summary>
	/// <param name="btn"></param>
	public void btnEvent(GameObject btn)
    {
        // The button object itself must carry a UILabel. Text that matches no case leaves
        // panelState as it was, and SwitchPanel shows the current tab again.
        string btnStr = btn.GetComponent<UILabel>().text;
		switch (btnStr)
		{
		case "元 宝":
			panelState = PanelState.Pay;
			break;
		case "金 币":
			panelState = PanelState.Coin;
			break;
		case "道 具":
			panelState = PanelState.Prop;
			break;
		case "VIP":
			panelState = PanelState.VIP;
			break;
		default:
			break;
		}

		SwitchPanel ();
	}
	public  void ChangeToPay()
	{
		panelState = PanelState.Pay;
		SwitchPanel();
}
	/// <summary>
	/// 界面切换
	/// </summary>
    void SwitchPanel() 
	{
		foreach(GameObject each in panels)
		{
			each.SetActive(false);
		}
		foreach(GameObject each in btnGroup)
		{
			each.SetActive(false);
		}
        // panels and btnGroup need at least four entries in enum order (Pay, Coin, Prop, VIP); a
        // shorter array throws when that tab is picked.
        switch (panelState)
        {
            case PanelState.Pay:
                panels[0].SetActive(true);
                btnGroup[0].SetActive(true);
                break;
            case PanelState.Coin:
                panels[1].SetActive(true);
                btnGroup[1].SetActive(true);
                break;
            case PanelState.Prop:
                panels[2].SetActive(true);
                btnGroup[2].SetActive(true);
                break;
            case PanelState.VIP:
                panels[3].SetActive(true);
                btnGroup[3].SetActive(true);
                break;
            default:
                break;
        }
	}
    /// <summary>
    /// 重置用户信息
    /// </summary>
    
    public void ResetUserInfo() 
    {
        Coincount.text = DataManager.Instance.UserData.gameScore.ToString();
    }
}
