/*
 * Panel opened from a player's head that shows that player's info and the viewer's counts of five
 * props, and lets the viewer send a prop. getPlayerByChair shows the panel and calls setInfo,
 * which stores UserID and loads the avatar. A prop click goes through PropEvent, CheckPropCount
 * and SendProp. A count of "x0" stops the send and offers a purchase, and the LaBa prop opens a
 * chat panel instead of sending. Start also queries UserBox, and a reply code other than 1 hides
 * the buy button, which changes what CheckPropCount shows. EventOnUserScore keeps each user's
 * charm in Global.UserCharm.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.IO;
public class PropManager : MonoBehaviour {
    private static PropManager _instance;
    public UITexture HeadbgTex;//头像
    public GameObject btn_Prop1;
    public GameObject btn_Prop2;
    public GameObject btn_Prop3;
    public GameObject btn_Prop4;
    public GameObject btn_Prop5;
    public GameObject btn_BuyProp;
    public GameObject btn_Exit;

    public UILabel NameLabel;
    public UILabel CoinLabel;
    public UILabel LevelLabel;
    public UILabel CharmValueLabel;

    public UILabel Prop1Count;
    public UILabel Prop2Count;
    public UILabel Prop3Count;
    public UILabel Prop4Count;
    public UILabel Prop5Count;
    /// <summary>
    /// Start reads UserID for the charm lookup, so setInfo's value is used only if setInfo ran
    /// before Start.
    /// </summary>
    private int UserID=0;
    private IGameLogic mGameLogic;
	private GameData gameData;
    public static PropManager Instance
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
    void Start()
    {
        gameData = DataManager.Instance.GameData;;
        // Added on every Start. Incoming charm goes into Global.UserCharm, not directly into the
        // label.
        EventDispatcher.addUserScoreEventHandler(EventOnUserScore);
        if (btn_Prop1 != null) UIEventListener.Get(btn_Prop1).onClick = PropEvent;
        if (btn_Prop2 != null) UIEventListener.Get(btn_Prop2).onClick = PropEvent;
        if (btn_Prop3 != null) UIEventListener.Get(btn_Prop3).onClick = PropEvent;
        if (btn_Prop4 != null) UIEventListener.Get(btn_Prop4).onClick = PropEvent;
        if (btn_Prop5 != null) UIEventListener.Get(btn_Prop5).onClick = PropEvent;
        if (btn_Exit != null) UIEventListener.Get(btn_Exit).onClick = destory;
        if (btn_BuyProp != null) UIEventListener.Get(btn_BuyProp).onClick = BuyPropEvent;
        InitUI();
        uint userid = Convert.ToUInt32(UserID);
        // When the dictionary has an entry, it replaces the lLoveliness that setInfo showed.
        if (Global.UserCharm.ContainsKey(userid))
        {
            CharmValueLabel.text = Global.UserCharm[userid].ToString();
        }
        
       
       string url = Define.Web_server + "/webservice/UserBox.aspx";
       Dictionary<string, string> param = new Dictionary<string, string>();
       param.Add("accounts", DataManager.Instance.UserData.username);
       param.Add("type", "1");
       param.Add("token", DataManager.Instance.UserData.token);
       HttpManage.Instance.Get(url, param);
       EventDispatcher.addHttpFinishEventHandler(HttpFinish);
       
    }
   
    void Update()
    {
       

    }
    private void InitUI()
    {
        // Labels read "x" plus the count, and CheckPropCount compares against the exact text "x0".
        Prop1Count.text = "x"+Global.RoseCount;
        Prop2Count.text ="x" +Global.ThumbCount;
        Prop3Count.text = "x" + Global.ShooseCount;
        Prop4Count.text ="x" +Global.BombCount;
        Prop5Count.text = "x" + Global.LaBaCount;
        
    }
    /// <summary>
    /// 设置点击按钮玩家信息
    /// </summary>
    /// <param name="Player"></param>
    public void setInfo(GamePlayer Player)
    {
        string path = DownLoadManager.Instance.headpath;
        UserID = (int)Player.dwUserID;
        CharmValueLabel.text = Player.lLoveliness.ToString();
        NameLabel.text =Utility.GetPlatfromEncodingString(Player.szName);
        CoinLabel.text = Utility.GetThousandSuffixNumber(Player.lScore);
        LevelLabel.text = Player.cUserClassLevel.ToString();
        // Built-in avatar name: "WT0" for gender 1, otherwise "MT0", plus a digit; for example
        // gender 1 with face 3 gives "WT03". Faces 6 and above skip the built-in texture.
        string head = Player.cbGender == 1 ? "WT0" : "MT0";
        int type = Player.wFaceID > 6 ? 1 : Player.wFaceID;
        head += type.ToString();
        if (Player.wFaceID < 6)
        {
            HeadbgTex.mainTexture = Resources.Load("Sprites/Texture/" + head) as Texture;
        }

        else if (File.Exists(path + "/head" + UserID + ".jpg"))
        {
            StartCoroutine(DownLoadManager.Instance.WaitLoad(path + "/head" + UserID + ".jpg", HeadbgTex.gameObject));
        }

        // Looking at your own head disables the five prop buttons; the buy button stays active.
        if (UserID == DataManager.Instance.UserData.userID)
        {
            btn_Prop1.GetComponent<BoxCollider>().enabled=false;
            btn_Prop2.GetComponent<BoxCollider>().enabled=false;
            btn_Prop3.GetComponent<BoxCollider>().enabled=false;
            btn_Prop4.GetComponent<BoxCollider>().enabled=false;
            btn_Prop5.GetComponent<BoxCollider>().enabled=false;
            return;
        }
    }
    /// <summary>
    /// 点击道具事件
    /// </summary>
    /// <param name="btn"></param>
    void PropEvent(GameObject btn)
    {
        int PropID=0;
        // The button is identified by its GameObject name, "Prop1" to "Prop5". Any other name
        // leaves PropID at 0.
        string prop=btn.GetComponent<UISprite>().name;
        switch (prop)
        {
            case "Prop1":

				PropID = (int)E_BR_OP_ID.E_BR_UITEM_ROSE;
                if (!CheckPropCount(Prop1Count.text))
                {
                    return;
                }
                break;
            case "Prop2":
				PropID = (int)E_BR_OP_ID.E_BR_UITEM_THUMB;
                if (!CheckPropCount(Prop2Count.text))
                {
                    return;
                }
                break;
            case "Prop3":
				PropID = (int)E_BR_OP_ID.E_BR_UITEM_SHOOSE;
                if (!CheckPropCount(Prop3Count.text))
                {
                    return;
                }
                break;
            case "Prop4":
				PropID = (int)E_BR_OP_ID.E_BR_UITEM_BOMB;
                if (!CheckPropCount(Prop4Count.text))
                {
                    return;
                }
                break;
            // The LaBa count is checked in SendProp instead.
            case "Prop5":
				PropID = (int)E_BR_OP_ID.E_BR_UITEM_LABA;
                break;
        }
        SendProp(PropID);
    }
    void BuyPropEvent(GameObject go)
    {
        Debug.Log("-----购买道具--------");
        UIManage.Instance.HideMessageBox();
        UIManage.Instance.HidePanel(this.gameObject);
        UIManage.Instance.ShowPanel("Prefabs/UI/CommonProp/buyPropPrefabs");
    }
    /// <summary>
    /// 发送道具
    /// </summary>
    /// <param name="propID"></param>
    void SendProp(int propID)
    {
		// LaBa opens the chat panel under "UI Root" instead of using the socket. Other props are
		// sent only while the socket is connected.
		if (propID ==  (int)E_BR_OP_ID.E_BR_UITEM_LABA)
        {
            if (!CheckPropCount(Prop5Count.text))
            {
                return;
            }
            GameObject NewChatPrefab = Resources.Load("Prefabs/UI/GameChat/GameBuglePropertyPanel") as GameObject;
            NewChatPrefab = NGUITools.AddChild(GameObject.Find("UI Root"), NewChatPrefab);
            UIManage.Instance.HidePanel(this.gameObject);
        }
        else if (SocketManage.Instance.GetConnected())
        {
            SendUtilsPlatform.SendProp(propID, UserID);
        }
        // Reached on every path that passes the count checks, so the panel closes whether or not
        // anything was sent.
        UIManage.Instance.HidePanel(this.gameObject);
    }
    /// <summary>
    /// 判断道具数量
    /// </summary>
    /// <param name="Count"></param>
    /// <returns></returns>
    private bool CheckPropCount(string Count)
    {
        // At zero, a hidden buy button leads to an alert and closing the panel. Otherwise a
        // message box offers the purchase through BuyPropEvent.
        if (Count == "x0")
        {
            if (!btn_BuyProp.activeSelf)
            {

                UIManage.Instance.ShowAlert(string.Empty, "你现在没有道具了，购买保险箱即可购买道具", true, "确定");
                UIManage.Instance.HidePanel(this.gameObject);
            }
            else
            {
                UIManage.Instance.ShowMessageBox(string.Empty, "你没有道具了，赶紧购买吧", BuyPropEvent);
            }
            return false;
        }
        else
        {
            return true;
        }
        
    }
    /// <summary>
    /// http回调
    /// </summary>
    /// <param name="content"></param>
    void HttpFinish(string content)
    {
        Debug.Log(content);
        JsonData data = JsonMapper.ToObject(content);
        // Any code except 1 clears isHaveSafeBox and hides the buy button.
        if ((int)data["code"] != 1)
        {
            Global.isHaveSafeBox = false;
            btn_BuyProp.SetActive(false);
        }
    }
    void EventOnUserScore(byte[] data)
    {
         // Passed through PolishingStruct with CMD_GR_UserScore.Size before Init reads it.
         data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
         CMD_GR_UserScore scr = new CMD_GR_UserScore();
         scr.Init(data);
         // Keyed by dwUserID, so each new score overwrites the earlier charm. No label is
         // refreshed here; the value is read on the next Start.
         Global.UserCharm[scr.dwUserID] = scr.lLoveliness;
    }
    void destory(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
}
