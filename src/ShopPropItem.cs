/*
 * One prop card in the shop list. setInfo branches on the prop type: it stores the type and price,
 * shows the price, fills the description and charm labels, and switches on and skins that prop's
 * icon. Clicking the card opens the quantity panel and passes type and price to
 * PropCount.Instance. Each new card becomes the static Instance in Awake, which ShopPropManager
 * relies on to reach the card it has just created.
 */
using UnityEngine;

public class ShopPropItem : MonoBehaviour {

    public GameObject btn;
    public UILabel GoldCount;
    public UILabel PropDes;
    public UILabel CharmCount;
    public GameObject PropIconRose;
    public GameObject PropIconThumb;
    public GameObject PropShoose;
    public GameObject PropBomb;
    public GameObject PropLaBa;

    /// <summary>
    /// 单例模式变量对象
    /// </summary>
    public static ShopPropItem _instance;
    public static ShopPropItem Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake() 
    {
        // Overwritten by every card, so Instance is the card woken most recently.
        _instance = this;
    }
    /// <summary>
    /// type and Count are what the click passes on; both stay 0 until setInfo matches a known prop
    /// type.
    /// </summary>
    private int type;
    private int Count; 

    // Use this for initialization
	void Start () {
        if (btn != null)
        {
            UIEventListener.Get(btn).onClick = btnEvent;
        }
	}
	
	// Update is called once per frame
    void Update()
    { 
    
    }
    private void btnEvent(GameObject btn) 
    {
        Debug.Log("---购买道具----");
        // The panel is shown before SetInfo is called on PropCount.Instance, which PropCount
        // assigns in its Awake.
        UIManage.Instance.ShowPanel("Prefabs/UI/Pay/ShopBuyPropCount");
        PropCount.Instance.SetInfo(type, Count);
    }

    public void setInfo(int PropID,int CoinCount,int charmCount) 
    {
        string str = null;
        switch (PropID)
        {
            case (int)CoolCardPropType.propMessageRose:

                type = (int)CoolCardPropType.propMessageRose;
                this.GoldCount.text = CoinCount.ToString();

                Count = CoinCount;
                this.PropDes.text = "魅力值";
                // A positive charm value gets a plus sign, so 5 shows "+5"; zero or a negative
                // value such as -3 is shown as the bare number.
                if (charmCount > 0)
                {
                    str = "+" + charmCount;
                    this.CharmCount.text = str;
                }
                else
                {
                    this.CharmCount.text = charmCount.ToString();
                }
                this.PropIconRose.SetActive(true);
                PropIconRose.GetComponent<UISprite>().spriteName = "newRewardRose";
                break;
            case (int)CoolCardPropType.propMessageThumb:

                type = (int)CoolCardPropType.propMessageThumb;

                Count = CoinCount;
                this.GoldCount.text = CoinCount.ToString();
                this.PropDes.text = "魅力值";
                if (charmCount > 0)
                {
                    str = "+" + charmCount;
                    this.CharmCount.text = str;
                }
                else
                {
                    // In this case a non-positive value is shown after the description text, for
                    // example "魅力值-2".
                    this.CharmCount.text = "魅力值" + charmCount;
                }
                this.PropIconThumb.SetActive(true);
                PropIconThumb.GetComponent<UISprite>().spriteName = "newRewardThumb";
                break;
            case (int)CoolCardPropType.propMessageShoose:

                type = (int)CoolCardPropType.propMessageShoose;

                Count = CoinCount;
                GoldCount.text = CoinCount.ToString();
                PropDes.text = "魅力值";
                if (charmCount > 0)
                {
                    str = "+" + charmCount;
                    this.CharmCount.text = str;
                }
                else
                {
                    this.CharmCount.text = charmCount.ToString();
                }
                PropShoose.SetActive(true);
                PropShoose.GetComponent<UISprite>().spriteName = "newRewardShoose";
                break;
            case (int)CoolCardPropType.propMessageBomb:

                type = (int)CoolCardPropType.propMessageBomb;


                Count = CoinCount;
                GoldCount.text = CoinCount.ToString();
                PropDes.text = "魅力值";
                if (charmCount > 0)
                {
                    str = "+" + charmCount;
                    this.CharmCount.text = str;
                }
                else
                {
                    this.CharmCount.text = charmCount.ToString();
                }
                this.PropBomb.SetActive(true);
                PropBomb.GetComponent<UISprite>().spriteName = "newRewardBomb";
                break;
            case (int)CoolCardPropType.propMessageLaBa:

                type = (int)CoolCardPropType.propMessageLaBa;


                Count = CoinCount;
                GoldCount.text = CoinCount.ToString();
                // This prop has no charm value: the charm label is hidden, and charmCount is not
                // read.
                this.CharmCount.gameObject.SetActive(false);
                PropDes.text = "房间喊话";
                this.PropLaBa.SetActive(true);
                PropLaBa.GetComponent<UISprite>().spriteName = "newRewardLaBa";
                break;
            default:
                // An unknown id leaves the card's labels and icons untouched and type at 0.
                break;
        }

    }
}
