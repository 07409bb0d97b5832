/*
 * Shows a one-shot reward popup. setInfo activates the icon for a prop ID or coin pack and writes
 * the amount. A non-zero Kind makes Update spin the background sprite at 250 degrees per second.
 * The panel hides itself 2 seconds after Start, whatever setInfo was given.
 */
using UnityEngine;

public class LoginRewardAnim : MonoBehaviour
{

    public GameObject AnimSpriteName;
    public UILabel PropCount;
    public GameObject ThumbAnim;
    public GameObject RoseAnim;
    public GameObject ShooseAnim;
    public GameObject BombAnim;
    public GameObject LabaAnim;
    public GameObject CoinSprite;
    public GameObject CoinSprite6000;
    bool isAnim = false;

    private static LoginRewardAnim _instance;
    public static LoginRewardAnim Instance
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
        // The 2-second timer starts in Start, independent of when setInfo is called.
        Invoke("HideObject", 2.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAnim)
        {
            return;
        }

        // The sprite name is reassigned on every frame of the spin.
        AnimSpriteName.GetComponent<UISprite>().spriteName = "sunshine";
        AnimSpriteName.transform.Rotate(0, 0, 250 * Time.deltaTime, Space.Self); //转动背景图
    }

    public void setInfo(int PropID, int propCount,int Kind)
    {
        // Kind 0 leaves the background still; nothing here ever sets isAnim back to false.
        if (Kind != 0)
        {
            isAnim = true;
        }

        switch (PropID)
        {
            case 1001:
                PropCount.text = "+" + propCount;
                RoseAnim.SetActive(true);
                RoseAnim.GetComponent<UISprite>().spriteName = "newRewardRose";
                break;
            case 1002:
                PropCount.text = "+" + propCount;
                ThumbAnim.SetActive(true);
                ThumbAnim.GetComponent<UISprite>().spriteName = "newRewardThumb";
                break;
            case 1003:
                PropCount.text = "+" + propCount;
                ShooseAnim.SetActive(true);
                ShooseAnim.GetComponent<UISprite>().spriteName = "newRewardShoose";
                break;
            case 1004:
                PropCount.text = "+" + propCount;
                BombAnim.SetActive(true);
                BombAnim.GetComponent<UISprite>().spriteName = "newRewardBomb";
                break;
            case 1005:
                PropCount.text = "+" + propCount;
                LabaAnim.SetActive(true);
                LabaAnim.GetComponent<UISprite>().spriteName = "newRewardLaBa";
                break;
            case 3000:
                CoinSprite.SetActive(true);
                CoinSprite.GetComponent<UISprite>().spriteName = "newRewardCoin";
                // IDs 3000 and 6000 are coin packs whose shown amount is the pack size times the
                // count; for example, ID 3000 with a count of 2 shows "+6000". Other IDs change
                // nothing.
                PropCount.text = "+" + (3000 * propCount).ToString();
                break;
            case 6000:
                CoinSprite6000.SetActive(true);
                CoinSprite6000.GetComponent<UISprite>().spriteName = "newReward";
                PropCount.text = "+" + (6000 * propCount).ToString();
                break;
        }
    }

    void HideObject()
    {
        UIManage.Instance.HidePanel(base.gameObject);
    }
}
