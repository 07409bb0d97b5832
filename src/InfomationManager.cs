/*
 * Fills the user info panel from DataManager and routes its buttons to other panels, scenes and
 * server requests. Start binds every assigned button and then calls ResetUserInfo, which draws the
 * face, currencies, win rate, charm tier, VIP expiry and experience bar; the method is public and
 * can be called again to redraw. The gender buttons show a loading wait, connect to the login
 * server and send the change. The pay and exchange buttons destroy the scene UI root before
 * opening their scene.
 */
using UnityEngine;
using System;
using LitJson;
public class InfomationManager : MonoBehaviour {
    #region 变量保存==============================
    public GameObject btn_HeadImge;
    public GameObject btn_BindPhone;
    public GameObject btn_InviteReward;
    public GameObject btn_ExchangeName;
    public GameObject btn_SexMen;
    public GameObject btn_SexWomen;
    public GameObject btn_Coin;
    public GameObject btn_Gold;
    public GameObject btn_Ticket;
    public GameObject VIPTag;
    public GameObject CharmTag;
    public UILabel VIPOverData;

    public UIWidget ExpBar;
    public UILabel lb_Name;
    public UILabel lb_Coin;
    public UILabel lb_Gold;
    public UILabel lb_Level;
    public UILabel lb_Raffle;
    public UILabel lb_WinRate;
    public UILabel lb_Win;
    public UILabel lb_Lost;
    public UILabel lb_Exit;
    public UILabel lb_Exp;
    public UILabel lb_ID;
    public UILabel lb_Tel;
    public UILabel lb_Laba;
    /// <summary>
    /// Fraction of the way to the level's experience threshold, as last computed by ResetUserInfo.
    /// </summary>
    public float exprate;
    public string nickName = null;
    public int faceid;
    public int gender;
    static InfomationManager _instance;
    #endregion
    public static InfomationManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // The first instance to wake is kept; Instance is null before any Awake.
        if (_instance == null)
            _instance = this;
    }
    #region 设置头像===============
    void ChangeHeadPicture(GameObject button)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Userinfo/ChangeHeadImage");
    }
    #endregion

    #region 绑定手机=================
    void BindingPhone(GameObject button)
    {
        // With a phone already bound, a confirmation box comes first, and EventBindPhoneOK closes
        // that box before opening the bind panel.
        if (DataManager.Instance.UserData.dtp_user_tel != string.Empty)
        {
            UIManage.Instance.ShowMessageBox("提示", "您已经绑定了手机，确定要重新绑定吗", EventBindPhoneOK, null);
        }
        else
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/BindPhone/BindPhonePanel");
        }
    }

    void EventBindPhoneOK(GameObject bt)
    {
        UIManage.Instance.HideMessageBox();
        UIManage.Instance.ShowPanel("Prefabs/UI/BindPhone/BindPhonePanel");
    }
    #endregion

    void InviteReward(GameObject button)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/InvateReward/InvateReward");
    }
    /// <summary>
    /// Shows the loading wait, connects to the login server, then sends the change. The gender is
    /// updated locally before any reply, while the checkbox sprites change only when ResetUserInfo
    /// runs again.
    /// </summary>
    void SetSexMen(GameObject button)
    {
        StartWait();
        SocketManage.Instance.ConnectLoginServer();
        gender = 0;
        SendUtilsPlatform.SendChangeSex(0);
    }
    void SetSexWoMen(GameObject button)
    {
        StartWait();
        SocketManage.Instance.ConnectLoginServer();
        gender = 1;
        SendUtilsPlatform.SendChangeSex(1);
    }
    void CoinButtonCallBack(GameObject button)
    {
        // The current scene UI root is destroyed before the pay scene is shown.
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }
    void GoldButtonCallBack(GameObject button)
    {
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }
    void TicketButtonCallBack(GameObject button)
    {
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Exchange/ExchangePanel");
    }

    /// <summary>
    /// Looks up the threshold one position ahead in a 40-entry table, so level 0 gives 100 and
    /// level 2 gives 230; the level must lie between -1 and 38 for the index to stay in range.
    /// </summary>
    uint GetExpByLevel(int level)
    {
        uint[] exp = new uint[40] { 0, 100, 150, 230, 350, 530, 800, 1200, 1800, 2700, 4050, 6080, 9120, 13680,     
    20520, 
 30780, 
 46170, 
 69260, 
 103890, 
 155840, 
 218180, 
 305450, 
 427630, 
 598680, 
 938150, 
 1313410, 
 1838780, 
 2574300, 
 3604020, 
 5045630, 
 6054760, 
 7265710, 
 8718850, 
 10462620, 
 12555140, 
 15066170, 
 18079400, 
 21695280, 
 26034340, 
 31241200};
        return exp[level+1];
    }
    public void SetTel()
    {
        lb_Tel.text = DataManager.Instance.UserData.dtp_user_tel;
    }
    /// <summary>
    /// Offers to set a password once a phone is bound; confirming opens SetPassword through
    /// EventSetPwd.
    /// </summary>
    public void SetPassword()
    {
        UIManage.Instance.ShowMessageBox("提示", "您已绑定完手机，是否马上修改密码", EventSetPwd, null);
    }
    void EventSetPwd(GameObject bt)
    {
        // the box is closed as in EventBindPhoneOK (HidePanel(bt) took away only its OK button)
        UIManage.Instance.HideMessageBox();
        UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/SetPassword");
    }
    public void ResetUserInfo()
    {
        // Any non-zero gender is treated as 1.
        gender = (DataManager.Instance.UserData.gender == 0) ? 0 : 1;
        faceid = DataManager.Instance.UserData.faceID;
        nickName = DataManager.Instance.UserData.dtp_user_accounts;
        btn_SexMen.GetComponent<UISprite>().spriteName = (gender == 0) ? "Userinfo_Checked" : "Userinfo_Uncheck";
        btn_SexWomen.GetComponent<UISprite>().spriteName = (gender == 1) ? "Userinfo_Checked" : "Userinfo_Uncheck";

        // Face IDs up to 6 are built-in textures named by gender prefix and ID, so gender 1 with
        // face 3 loads WT03. Higher IDs load the saved head file if it exists and otherwise fall
        // back to MT01.
        if (DataManager.Instance.UserData.faceID <= 6)
        {
            string fname = ((int)DataManager.Instance.UserData.gender == 0 ? "MT0" : "WT0") + DataManager.Instance.UserData.faceID.ToString();
            btn_HeadImge.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + fname) as Texture;
        }
        else
        {
            if (System.IO.File.Exists(MainManager.Instance.HeadPath))
            {
                StartCoroutine(DownLoadManager.Instance.WaitLoad(MainManager.Instance.HeadPath, btn_HeadImge));
            }
            else
            {
                btn_HeadImge.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/MT01") as Texture;
            }
        }
        lb_Coin.text = DataManager.Instance.UserData.gameScore.ToString();
        lb_Gold.text = (DataManager.Instance.UserData.gameGold).ToString();
        UnityEngine.Debug.Log("DataManager.Instance.UserData.gameGold = " + DataManager.Instance.UserData.gameGold);
        lb_Raffle.text = (DataManager.Instance.UserData.ticketCount).ToString();
        lb_ID.text = DataManager.Instance.UserData.username;
        lb_Name.text = DataManager.Instance.UserData.dtp_user_accounts;
        // The phone label is only overwritten when a number is bound, so it otherwise keeps its
        // earlier text.
        if (DataManager.Instance.UserData.dtp_user_tel != string.Empty)
        {
            lb_Tel.text = DataManager.Instance.UserData.dtp_user_tel;
        }
        int level = DataManager.Instance.UserData.userClassLevel;
        lb_Level.text = level.ToString();
        uint winValue = DataManager.Instance.UserData.winCount;
        uint lossValue = DataManager.Instance.UserData.lostCount;
        // The rate is wins over all games, including flees and draws, truncated to a whole
        // percent; with no wins and no losses it is 0. Example: 30 wins, 10 losses, 5 flees and 5
        // draws give 30/50, shown as 60%.
        uint sumValue = winValue + lossValue + DataManager.Instance.UserData.fleeCount + DataManager.Instance.UserData.drawcount;
        float rate = (winValue == 0 && lossValue == 0) ? 0.00f : (float)winValue / (float)sumValue;
        rate = (int)(rate * 100);
        // the rate was worked out and shown nowhere
        lb_WinRate.text = rate + "%";

        //魅力
        if (DataManager.Instance.UserData.loveliness < 0)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml1";
        }
        else if (DataManager.Instance.UserData.loveliness < 2000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml2";
        }
        else if (DataManager.Instance.UserData.loveliness < 10000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml3";
        }
        else if (DataManager.Instance.UserData.loveliness < 50000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml4";
        }
        else
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml5";
        }
        // The tier sprite above steps at 0, 2000, 10000 and 50000, so 5000 shows ml3; the raw
        // charm value goes in the child label.
        CharmTag.transform.FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.UserData.loveliness.ToString();

        //VIP
        if (DataManager.Instance.UserData.member != 0 || Global.isVIP)
        {
            // Either the membership field or the global VIP flag shows the tag and the expiry date
            // as year/month/day; nothing in this method hides them again.
            VIPTag.SetActive(true);
            VIPOverData.gameObject.SetActive(true);
            VIPOverData.transform.FindChild("Lable").GetComponent<UILabel>().text = DataManager.Instance.UserData.year + "/" + DataManager.Instance.UserData.Mouth + "/" + DataManager.Instance.UserData.day;
        }

        // The bar is 200 wide at the threshold. Example: level 2 needs 230, so 115 experience
        // gives 0.5 and a width of 100; a rate of 0 or less empties the bar.
        long experience = DataManager.Instance.UserData.experience;
        string s = experience.ToString() + "/" + GetExpByLevel(level).ToString();
        lb_Exp.text = s;
        exprate = (float)experience / (float)GetExpByLevel(level);
        if (exprate <= 0)
            ExpBar.width = 0;
        else
            ExpBar.width = (int)(200f * exprate);
    }
    void Start()
	{
        if (btn_HeadImge != null)
        {
            UIEventListener.Get(btn_HeadImge).onClick = ChangeHeadPicture;
        }
        if (btn_BindPhone != null)
        {
            UIEventListener.Get(btn_BindPhone).onClick = BindingPhone;
        }
        if (btn_InviteReward != null)
        {
            UIEventListener.Get(btn_InviteReward).onClick = InviteReward;
        }
        if (btn_SexMen != null)
        {
            UIEventListener.Get(btn_SexMen).onClick = SetSexMen;
        }
        if (btn_SexWomen != null)
        {
            UIEventListener.Get(btn_SexWomen).onClick = SetSexWoMen;
        }
        if (btn_Coin != null)
        {
            UIEventListener.Get(btn_Coin).onClick = CoinButtonCallBack;
        }
        if (btn_Gold != null)
        {
            UIEventListener.Get(btn_Gold).onClick = GoldButtonCallBack;
        }
        if (btn_Ticket != null)
        {
            UIEventListener.Get(btn_Ticket).onClick = TicketButtonCallBack;
        }
        if (btn_ExchangeName != null)
        {
            UIEventListener.Get(btn_ExchangeName).onClick = ExchangeNameCallBack;
        }
        if (System.Convert.ToInt32(Global.VersionContral) < Global.ServerContral)
        {
        }
        // User data is drawn now, and again when the head click's queued 130/3 and 110/140 are
        // answered on the link, which stays open for them (closed here, they went out with the next
        // change and their answer reset the gender or face being changed). The gender buttons
        // reconnect to the login server when they send a change.
        ResetUserInfo();
	}
    void ExchangeNameCallBack(GameObject btn)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Userinfo/ChangeNiceNamePanel");
    }
    void OnDestroy()
    {
    }
    /// <summary>
    /// Shows the loading indicator, passing 10, before a gender change is sent.
    /// </summary>
    public void StartWait()
    {
        UIManage.Instance.ShowLoading(10);
    }
}
