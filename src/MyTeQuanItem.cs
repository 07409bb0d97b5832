/*
 * Shows one privilege or prop entry and links its add button to the pay scene. setInfo switches on
 * the icon and text for a prop ID, reading counts from Global. AddPropEvent opens the pay scene
 * and triggers that scene's prop button.
 */
using UnityEngine;

public class MyTeQuanItem : MonoBehaviour {
    static MyTeQuanItem _instance;
    public GameObject PropRose;
    public GameObject PropThumb;
    public GameObject PropShoose;
    public GameObject PropBomb;
    public GameObject PropLaba;
    public GameObject PropVIP;

    public GameObject Rose;
    public GameObject Thumb;
    public GameObject Shoose;
    public GameObject Bomb;
    public GameObject Laba;
    public GameObject Charm;
    public UILabel PropNumber;
    public UILabel PropDes;
    public UILabel VIPTag;
    public UILabel addProp;
    public static MyTeQuanItem Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Every instance overwrites the static reference, so Instance is the last one to wake.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }
	void Start () {
        if (addProp != null)
        {
            UIEventListener.Get(addProp.gameObject).onClick = AddPropEvent;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// IDs 0 to 4 show a prop with its count from Global, and ID 2000 shows the charm value; any
    /// other ID leaves the item unchanged. Only the matching icon is switched on, and none is
    /// switched off here.
    /// </summary>
    public void setInfo(int PropID,int PropCount)
    {
        switch (PropID)
        {
            case 0:
                Rose.SetActive(true);
                PropRose.GetComponent<UISprite>().spriteName = "newRewardRose";
                PropDes.text = "道具：";
                PropNumber.text = "x " + Global.RoseCount;
                break;
            case 1:
                Thumb.SetActive(true);
                PropThumb.GetComponent<UISprite>().spriteName = "newRewardThumb";
                PropDes.text = "道具：";
                PropNumber.text = "x " + Global.ThumbCount;
                break;
            case 2:
                Shoose.SetActive(true);
                PropShoose.GetComponent<UISprite>().spriteName = "newRewardShoose";
                PropDes.text = "道具：";
                PropNumber.text = "x " + Global.ShooseCount;
                break;
            case 3:
                Bomb.SetActive(true);
                PropBomb.GetComponent<UISprite>().spriteName = "newRewardBomb";
                PropDes.text = "道具：";
                PropNumber.text = "x " + Global.BombCount;
                break;
			case 4:
			Laba.SetActive(true);
			PropBomb.GetComponent<UISprite>().spriteName = "newRewardBomb";
			PropDes.text = "道具：";
		    PropNumber.text = "x " + Global.LaBaCount;
			break;
            case 2000:
                Charm.SetActive(true);
                PropDes.text = "特权：";
                PropNumber.text = DataManager.Instance.UserData.loveliness.ToString();
                break;
            default:
                break;
        }

    }
    void AddPropEvent(GameObject btn)
    {
        // Destroys the current scene UI root before opening the pay scene, then hands PayManager's
        // prop button to its btnEvent as though it had been clicked; this needs
        // PayManager.Instance to exist as soon as ShowScene returns.
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
        btn = (PayManager.Instance.btnProp);
        PayManager.Instance.btnEvent(btn);
    }
}
