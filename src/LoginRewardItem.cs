/*
 * Shows one day's tile in a sign-in reward list. setInfo(index) fills the tile from DataManager's
 * loginNewRewards: the day label, checked state, VIP tag, and which prop sprite and amount text to
 * show, taken from kind, prop and muilt at that index. Clicking the tile sends a sign request only
 * if today is unsigned and the tile's Index label equals nIndex. The reply reaches
 * LoginRewardsResult, which marks the day signed, refreshes user data or the prop box, closes the
 * panel and opens a reward animation. getObject finds today's tile by its child position under the
 * grid.
 */
using UnityEngine;
using System;

public class LoginRewardItem : MonoBehaviour
{
    public UISprite isCheck;
    public UISprite bgSpriteName;
    public UISprite PropRoseName;
    public UISprite PropThumbName;
    public UISprite PropSheesName;
    public UISprite PropBombName;
    public UISprite PropLaBaName;
    public UISprite PropCoin3Name;
    public UISprite PropCoin6Name;
    public UILabel GetRewardNumber;
    public UILabel GetRewardKind;
    public UILabel RewardDes;
    public GameObject btnGet;
    public UILabel Index;
    public GameObject TagVIP;





    private int PropCount;
    private CMD_GP_NewSignStatus loginRewards;
    /// <summary>
    /// Every tile's Awake overwrites this field, so Instance is the most recently created tile.
    /// LoginRewardsManager calls setInfo on it right after adding each tile.
    /// </summary>
    private static LoginRewardItem _instance;

    ///单例
    public static LoginRewardItem Instance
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

    void Start()
    {
        // Every tile subscribes, but LoginRewardsResult returns early on all but the current
        // _instance, so one reply is handled once.
        EventDispatcher.addEventLoginRewardsResult(LoginRewardsResult);
        if (btnGet != null)
            UIEventListener.Get(btnGet).onClick = SelfClickEvent;


        Debug.Log("领取的天数=" + DataManager.Instance.UserData.loginNewRewards.nIndex);
        // After a successful sign, reopening the list shows today's tile with its isget marker and
        // no button.
        if (Global.isGetReward)
        {
            Transform loginItem = getObject();
            if (loginItem != null)
            {
                // Relies on the tile prefab having a child named LoginRewardItem, with isget and
                // btnGet children under it.
                Transform getLoginy = loginItem.FindChild("LoginRewardItem");
                if (getLoginy.FindChild("isget").gameObject.activeSelf == false)
                {
                    getLoginy.FindChild("isget").gameObject.SetActive(true);
                }
                getLoginy.FindChild("btnGet").gameObject.SetActive(false);
            }
        }
        // loginRewards was filled by setInfo, which runs right after the tile is added and before
        // Start. An unsigned state switches today's background to getRewardBg1.
        if (loginRewards.bSigned == false)
        {
            Debug.Log("是否领取：" + loginRewards.bSigned);
            Transform loginItem = getObject();
            if (loginItem != null)
            {
                Transform getLoginy = loginItem.FindChild("LoginRewardItem");
                getLoginy.GetComponent<UISprite>().spriteName = "getRewardBg1";
            }
        }
    }

    void Update()
    {

    }

    public void setInfo(int index)
    {
        // The label keeps the zero-based index, which SelfClickEvent parses back with
        // Convert.ToInt32.
        Index.text = index.ToString();
        loginRewards = DataManager.Instance.UserData.loginNewRewards;
        if (loginRewards == null)
            return;

        // Days before nIndex show as checked and have no button; with nIndex 2, tiles 0 and 1 are
        // checked.
        if (loginRewards.nIndex > index)
        {
            isCheck.transform.gameObject.SetActive(true);
            btnGet.SetActive(false);
        }
        // The VIP tag shows when member is non-zero or Global.isVIP is set.
        if (DataManager.Instance.UserData.member != 0 || Global.isVIP)
        {
            TagVIP.SetActive(true);
        }

        int propType = loginRewards.prop[index];
        Debug.Log("倍数=" + loginRewards.muilt[index]);

        // The label uses index + 1, so tile 0 is labelled day 1 through Number2Hanzi.
        GetRewardNumber.text = "第" + Utility.Number2Hanzi((index + 1)) + "天";
        // Kind 0 means coins, with prop as the base amount: prop 3000 and muilt 2 give "6000金币".
        // Any amount other than 3000 or 6000 shows no sprite and no text.
        if (loginRewards.kind[index] == 0)
        {
            Debug.Log("111111111金币数量：" + loginRewards.prop[index]);
            switch (propType)
            {
                case 3000:
                    RewardDes.text = (3000 * loginRewards.muilt[index]).ToString() + "金币";
                    PropCoin3Name.gameObject.SetActive(true);
                    PropCoin3Name.spriteName = "newRewardCoin";
                    break;
                case 6000:
                    RewardDes.text = (6000 * loginRewards.muilt[index]).ToString() + "金币";
                    PropCoin6Name.gameObject.SetActive(true);
                    PropCoin6Name.spriteName = "newReward";
                    break;
                default:
                    break;
            }
        }
        else if (loginRewards.kind[index] == 1)
        {
            // Kind 1 means items, with prop as an item code from 1001 to 1005 that picks the
            // sprite. The text is "x" plus the multiplier, for example "x3".
            switch (propType)
            {
                case 1001:
                    PropRoseName.gameObject.SetActive(true);
                    PropRoseName.spriteName = "newRewardRose";
                    RewardDes.text = "x" + loginRewards.muilt[index];
                    break;
                case 1002:
                    PropThumbName.gameObject.SetActive(true);
                    PropThumbName.spriteName = "newRewardThumb";
                    RewardDes.text = "x" + loginRewards.muilt[index];
                    break;
                case 1003:
                    PropSheesName.gameObject.SetActive(true);
                    PropSheesName.spriteName = "newRewardShoose";
                    RewardDes.text = "x" + loginRewards.muilt[index];
                    break;
                case 1004:
                    PropBombName.gameObject.SetActive(true);
                    PropBombName.spriteName = "newRewardBomb";
                    RewardDes.text = "x" + loginRewards.muilt[index];
                    break;
                case 1005:
                    PropLaBaName.gameObject.SetActive(true);
                    PropLaBaName.spriteName = "newRewardLaBa";
                    RewardDes.text = "x" + loginRewards.muilt[index];
                    break;
                default:
                    break;
            }
        }
    }
    void SelfClickEvent(GameObject btn)
    {
        // Clicks on an already-checked day are ignored.
        if (isCheck.gameObject.activeSelf)
        {
            return;
        }
        if (loginRewards.bSigned == false)
        {
            Transform lastDay = getObject();
            if (lastDay != null)
            {
                // The day is read from the Index label under the clicked button, not from the
                // tile's own Index field.
                string connectName = btn.transform.FindChild("Index").GetComponent<UILabel>().text;
                int index = Convert.ToInt32(connectName);
                // Only today's tile sends a request; earlier or later unsigned tiles do nothing.
                if (index == loginRewards.nIndex)
                {
                    if (SocketManage.Instance.GetConnected())
                    {
                        SendUtilsPlatform.SendSignRequest();
                    }
                    else
                    {
                        // When disconnected, it connects to the login server and sends the request
                        // immediately afterwards.
                        SocketManage.Instance.ConnectLoginServer();
                        SendUtilsPlatform.SendSignRequest();
                    }
                }
            }
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "今天的奖励领完了!明天再来", true, "确定", null);
        }
    }
    void LoginRewardsResult(CMD_GP_NewSignReturn result)
    {
        // Handles the reply only on the last-created tile, so the many subscribed tiles do not
        // each repeat the work.
        if (_instance != this)
            return;
        if (result.bSuccess == true)//签到成功
        {
            Debug.Log("--领取的道具种类--" + result.prop);

            Global.isGetReward = true;
            // Marks the shared DataManager object, so the signed state carries over to other tiles
            // and to later openings of the list.
            loginRewards = DataManager.Instance.UserData.loginNewRewards;
            loginRewards.bSigned = true;

            Transform lastDay = getObject();
            // A direct reward refreshes the user info, and a packaged reward refreshes the prop
            // box.
            if (result.kind == (int)PROP_Kinds.PROP_KIND_DIRECT)
            {
                DataManager.Instance.RequestUserInfo();

            }
            else if (result.kind == (int)PROP_Kinds.PROP_KIND_PACKAGING)
            {
                DataManager.Instance.EventUserPropBox();
            }

            UIManage.Instance.HidePanel(gameObject);
            int index = loginRewards.nIndex;
            // The multiplier at today's nIndex becomes the count shown in the animation.
            PropCount = loginRewards.muilt[index];
            // The animation panel is shown first and then configured through its Instance.
            UIManage.Instance.ShowPanel("Prefabs/UI/CommonProp/LoginRewardAnim");
            LoginRewardAnim.Instance.setInfo(result.prop, PropCount, result.kind);

        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "奖励领取失败", true, "确定", null);
        }
    }
    private Transform getObject()
    {
        GameObject grid = null;
        if (GameObject.Find("Scroll View/Grid") != null)
        {
            grid = GameObject.Find("Scroll View/Grid");
        }

        int index = DataManager.Instance.UserData.loginNewRewards.nIndex;

        // Child order under the grid must match the reward index, because today's tile is taken at
        // position nIndex.
        Transform connectGetReward = grid.transform.GetChild(index);


        return connectGetReward;
    }




    void OnDestroy()
    {
        EventDispatcher.removeEventLoginRewardsResult(LoginRewardsResult);
    }

}
