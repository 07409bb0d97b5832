/*
 * Tab controller for the exchange screen with two tabs, goods and records. Setting State
 * deactivates every entry of panels and then activates panels[0] or panels[1]. A tab click moves
 * the highlight sprite between ObjectEntity and ObjectRecord before switching. GoldNumber shows
 * the user's ticket count. The first instance to wake becomes the singleton.
 */
using GameNetWork;
using UnityEngine;


public class ExchangeManager : MonoBehaviour
{
    /// <summary>
    /// Entity maps to panels[0] and Record to panels[1].
    /// </summary>
    public enum PanelState
    {
        Entity,
        Record
    }

    public GameObject btnEntity;
    public GameObject btnRecord;
    public GameObject btnProp;
    /// <summary>
    /// Needs at least two entries, or SwitchPanel indexes past the end.
    /// </summary>
    public GameObject[] panels;
    private static ExchangeManager _instance;
    public UILabel GoldNumber;
    public GameObject ObjectEntity;
    public GameObject ObjectRecord;

    public static ExchangeManager Instance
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

    // Use this for initialization
    void Start()
    {
        // Assigning through the property runs SwitchPanel, so the goods panel is shown at start.
        State = PanelState.Entity;
        if (btnEntity != null) UIEventListener.Get(btnEntity).onClick = OnBtnEntityClick;
        if (btnRecord != null) UIEventListener.Get(btnRecord).onClick = OnBtnRecordClick;
        if (btnProp != null) UIEventListener.Get(btnProp).onClick = OnBtnPropClick;
        // Start clears only the record highlight; the goods tab keeps the sprite set in the scene.
        ObjectRecord.GetComponent<UISprite>().spriteName = string.Empty;
        GoldNumber.text = DataManager.Instance.UserData.ticketCount.ToString();
    }

    // Update is called once per frame
    void Update()
    {
    }

    PanelState state;

    /// <summary>
    /// The setter always calls SwitchPanel, even when the value has not changed.
    /// </summary>
    public PanelState State
    {
        set
        {
            state = value;
            SwitchPanel();
        }
        get { return state; }
    }

    void OnBtnRecordClick(GameObject go)
    {
        ObjectRecord.GetComponent<UISprite>().spriteName = "com_bg_menubt";
        ObjectEntity.GetComponent<UISprite>().spriteName = string.Empty;
        State = PanelState.Record;
    }

    void OnBtnEntityClick(GameObject go)
    {
        ObjectRecord.GetComponent<UISprite>().spriteName = string.Empty;
        ObjectEntity.GetComponent<UISprite>().spriteName = "com_bg_menubt";
        State = PanelState.Entity;
    }
    void OnBtnPropClick(GameObject go)
    {
    }

    void SwitchPanel()
    {
        foreach (GameObject go in panels)
        {
            go.SetActive(false);
        }
        switch (state)
        {
            case PanelState.Entity:
                panels[0].SetActive(true);
                break;

            case PanelState.Record:
                panels[1].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Resets both tab buttons to "com_btn_08" and then highlights the given button.
    /// </summary>
    void ResetBtn(GameObject button)
    {
        UISprite sprite = btnEntity.GetComponent<UISprite>();
        sprite.spriteName = "com_btn_08";
        sprite = btnRecord.GetComponent<UISprite>();
        sprite.spriteName = "com_btn_08";
        sprite = button.GetComponent<UISprite>();
        sprite.spriteName = "com_bg_menubt";
    }
    /// <summary>
    /// Shows the given text as is; ResetUserInfo reads ticketCount from DataManager instead.
    /// </summary>
    public void changeTicket(string ticket)
    {
        GoldNumber.text = ticket;
    }

    /// <summary>
    /// 刷新大厅用户信息
    /// </summary>
    public void ResetUserInfo()
    {
        GoldNumber.text = DataManager.Instance.UserData.ticketCount.ToString();
    }
}
