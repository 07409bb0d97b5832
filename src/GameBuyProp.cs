/*
 * Fills the prop shop panel and opens the purchase step for five props with IDs 1001 to 1005. On
 * Start, setInfo reads the user's prop list from DataManager and fills each slot's icon, gold
 * price and charm label, keeping the prices in Count1 to Count5. A click on any prop button is
 * mapped by the button's name to an ID and price. That pair goes to CheckCoinCount, which opens
 * the BuyPropCount panel and hands both to SurePropCount.
 */
using UnityEngine;

public class GameBuyProp : MonoBehaviour
{

    public GameObject btn_Prop1;
    public GameObject btn_Prop2;
    public GameObject btn_Prop3;
    public GameObject btn_Prop4;
    public GameObject btn_Prop5;

    public UISprite SpriteProp1;
    public UISprite SpriteProp2;
    public UISprite SpriteProp3;
    public UISprite SpriteProp4;
    public UISprite SpriteProp5;

    public UILabel CoinCount1;
    public UILabel CoinCount2;
    public UILabel CoinCount3;
    public UILabel CoinCount4;
    public UILabel CoinCount5;
    public UILabel Prop1Count;
    public UILabel Prop2Count;
    public UILabel Prop3Count;
    public UILabel Prop4Count;
    public UILabel Prop5Count;
    public GameObject btn_Exit;


    /// <summary>
    /// Gold price per prop slot; stays 0 when the prop list has no entry for that ID.
    /// </summary>
    int Count1;
    int Count2;
    int Count3;
    int Count4;
    int Count5;
    int PropIDTag;

    private static GameBuyProp _instance;

    public static GameBuyProp Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        setInfo();

        if (btn_Prop1 != null)
        {
            UIEventListener.Get(btn_Prop1).onClick = btnPropEvent;
        }

        if (btn_Prop2 != null)
        {
            UIEventListener.Get(btn_Prop2).onClick = btnPropEvent;
        }
        if (btn_Prop3 != null)
        {
            UIEventListener.Get(btn_Prop3).onClick = btnPropEvent;
        }
        if (btn_Prop4 != null)
        {
            UIEventListener.Get(btn_Prop4).onClick = btnPropEvent;
        }
        if (btn_Prop5 != null)
        {
            UIEventListener.Get(btn_Prop5).onClick = btnPropEvent;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void btnPropEvent(GameObject btn)
    {
        // Routing depends on the GameObject being named exactly "btn_Prop1" to "btn_Prop5";
        // renaming a button in the prefab silently stops its purchase, since other names fall to
        // default.
        string btnName = btn.GetComponent<UISprite>().name;
        Debug.Log("name=" + btnName);

        switch (btnName)
        {
            case "btn_Prop1":
                CheckCoinCount(1001, Count1);
                break;
            case "btn_Prop2":
                CheckCoinCount(1002, Count2);
                break;
            case "btn_Prop3":
                CheckCoinCount(1003, Count3);
                break;
            case "btn_Prop4":
                CheckCoinCount(1004, Count4);
                break;
            case "btn_Prop5":
                CheckCoinCount(1005, Count5);
                break;
            default:
                break;
        }
    }

    void setInfo()
    {
        CMD_PROP_LIST userProp = DataManager.Instance.UserData.PropList;
        // A missing prop list leaves every slot showing the prefab's defaults and every price at
        // 0.
        if (null == userProp)
        {
            return;
        }

        // Walks the first cnCnt entries. IDs outside 1001 to 1005 are skipped, and a repeated ID
        // overwrites the slot filled earlier.
        for (int i = 0; i < userProp.cnCnt; i++)
        {
            int propid = userProp.prop[i].wPropID;
            switch (propid)
            {
                case 1001:
                    SpriteProp1.spriteName = "newRewardRose";
                    CoinCount1.text = userProp.prop[i].gold.ToString();
                    Count1 = userProp.prop[i].gold;
                    // The charm label gets a "+" for 1001 and 1002 only; 1003 and 1004 show the
                    // bare number, and 1005 shows nothing.
                    Prop1Count.text = "+" + userProp.prop[i].nCharm;
                    break;
                case 1002:
                    SpriteProp2.spriteName = "newRewardThumb";
                    CoinCount2.text = userProp.prop[i].gold.ToString();
                    Prop2Count.text = "+" + userProp.prop[i].nCharm;
                    Count2 = userProp.prop[i].gold;
                    break;
                case 1003:
                    SpriteProp3.spriteName = "newRewardShoose";
                    CoinCount3.text = userProp.prop[i].gold.ToString();
                    Prop3Count.text = userProp.prop[i].nCharm.ToString();
                    Count3 = userProp.prop[i].gold;
                    break;
                case 1004:
                    SpriteProp4.spriteName = "newRewardBomb";
                    CoinCount4.text = userProp.prop[i].gold.ToString();
                    Prop4Count.text = userProp.prop[i].nCharm.ToString();
                    Count4 = userProp.prop[i].gold;
                    break;
                case 1005:
                    SpriteProp5.spriteName = "newRewardLaBa";
                    CoinCount5.text = userProp.prop[i].gold.ToString();
                    Prop5Count.text = string.Empty;
                    Count5 = userProp.prop[i].gold;
                    break;

                default:
                    break;
            }
        }
    }

    void CheckCoinCount(int PropID, int CoinCount)
    {
        // The quantity panel is shown first, then given the prop ID and unit price through
        // SurePropCount.Instance.
        UIManage.Instance.ShowPanel("Prefabs/UI/CommonProp/BuyPropCount");
        SurePropCount.Instance.setInfo(PropID, CoinCount);

    }

    void ExitEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
}
