/*
 * One row of the exchange list. setInfoLabel fills the labels and keeps the ID, ticket cost, real
 * flag and title. A click copies these into Global and picks one of three dialogs: not enough
 * tickets, no phone bound, or a confirm box. The confirm box forwards to Exchange.OK_Event.
 */
using UnityEngine;

public class ExchangeEntryItem : MonoBehaviour {
    public UILabel TitleLabel;
    public UILabel IDLabel;
    public UILabel ContentLabel;
    public UILabel MoneyLabel;
    public UILabel HotLabel;
    public UILabel PictureSprite;
    public GameObject ExchangeButton;
    
	public GameObject btnFinish;
    public string ID = "1";
    public string Ticket;
    private string realid;
    private string ExchangeObject;
	// Use this for initialization
	void Start () {
       
        if (ExchangeButton != null)
        {
            UIEventListener.Get(ExchangeButton).onClick = ButtonEvent;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void ButtonEvent(GameObject btn)
    {
        // The Global values are written before the checks, so they hold this row even when no
        // exchange follows.
        Global.ID = ID;
        Global.ticketCount = Ticket;
        Global.VirtualOrReal = realid;
        Global.ExchangeObject = ExchangeObject;
        // Ticket is parsed with Convert.ToInt32, so a non-numeric price throws here. For example,
        // 80 tickets against a price of "100" shows the tip.
        if (DataManager.Instance.UserData.ticketCount < System.Convert.ToInt32(Ticket))
        {
            UIManage.Instance.ShowCommonTip("您的奖券不足", "如何获得奖券?", "玩家通过比赛可以获得大量奖券，快去参加比赛吧！", "参加比赛",EventOK);
            
        }
        else if (DataManager.Instance.UserData.dtp_user_tel == string.Empty )
        {
            
            UIManage.Instance.ShowMessageBox(string.Empty, "你还没有绑定手机,赶紧去绑定吧", BindIphone, null);
        }
        else
        {
            UIManage.Instance.ShowMessageBox(string.Empty, "你确定要用" + Ticket + "奖券兑换" + ExchangeObject+"吗？", SureExchange, null);

        }
       
    }
    void SureExchange(GameObject btn)
    {
        Exchange.Instance.OK_Event(btn);
    }
    /// <summary>
    /// 弹出绑定窗口
    /// </summary>
    /// <param name="btn"></param>
    void BindIphone(GameObject btn)
    {
        UIManage.Instance.HideMessageBox();
        // The scene to hide is found by the object name "SceneUIRoot(Clone)".
        UIManage.Instance.HideScene(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Userinfo/UserPanel");
    }
    void EventOK(GameObject go)
    {
        // Shows the match group and sets Global.MainUIGroupState to match, so the UI and the
        // stored state agree.
        UIManage.Instance.HideScene(ExchangeManager.Instance.gameObject);
        UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
        Global.MainUIGroupState = Global.EnumMainUIGroupState.MatchGroup;
        UIManage.Instance.HideCommonTip();
    }
    public void setInfoLabel(string money,string title,string id,string real)
    {
        MoneyLabel.text = money;
        TitleLabel.text = title;
        this.ID = id;
        // The money string becomes both the shown price and the Ticket cost checked on click.
        Ticket = money;
        realid = real;
        ExchangeObject = title;
    }
}
