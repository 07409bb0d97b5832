/*
 * Drives the lobby main screen. Awake registers five EventDispatcher handlers and OnDestroy
 * removes them. Start shows a loading overlay, requests user data and the game list unless
 * returning from a table change, wires each button to a panel or scene, and shows the
 * login-rewards panel and the VIP icon. When the game list arrives, EventGamelistFinish runs
 * InitFace, which either uploads a WeChat avatar or loads a stored or downloaded custom head.
 * Custom head images are split into 2048-byte packets by SendChangeHeadImage, and Update sends one
 * packet per deltaTime interval. The safe box, its purchase and the version check use HTTP GETs
 * whose replies return through EventDispatcher handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using sysUtility;

/// <summary>
/// 游戏主界面相关代码
/// </summary>
public class MainManager : MonoBehaviour
{

    //开始界面
    public GameObject btnLoginRewards;//登录礼包按钮
    public GameObject btnMsg;//系统消息按钮
    public GameObject btnSetting;//设置菜单
    public GameObject btnSafeBox;//保险箱按钮
    public GameObject btnChatRoom;//聊天室按钮
    public GameObject iconBtnShop;//商场按钮
    public GameObject iconBtnConversion;//兑换
    public GameObject iconBtnActivity;//活动按钮
    public GameObject iconBtnTask;//任务
    public GameObject iconBtnTop;//排行榜
    public GameObject HeadImg;//头像
    public GameObject mainUIBtnExit;
    public GameObject InitWait;

    public GameObject uiPlayerName;
    public GameObject uiPlayerCoin;
    public UISprite VIPSprite;

    public AudioClip bgMusic;

    private static MainManager _instance = null;
    public static MainManager Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        // Only the first instance takes the singleton slot, but every instance registers the
        // handlers below.
        if (_instance == null)
        {
            _instance = this;
        }

         
        EventDispatcher.addUploadFaceEventHandler(EventUploadFace);
        EventDispatcher.addDownloadFinishEventHandler(EventDownLoadFinish);
        EventDispatcher.addEventModifyIndividualResult(ChangeInfoResult);
        EventDispatcher.addUserPropBoxEventHandler(getUserProp);
        EventDispatcher.addGamelistFinishEventHandler(EventGamelistFinish);



    }

    void OnDestroy()
    {
        // These removals mirror the five registrations in Awake, so the dispatcher stops calling
        // into a destroyed object.
        EventDispatcher.removeUploadFaceEventHandler(EventUploadFace);
        EventDispatcher.removeDownloadFinishEventHandler(EventDownLoadFinish);
        EventDispatcher.removeEventModifyIndividualResult(ChangeInfoResult);
        EventDispatcher.removeUserPropBoxEventHandler(getUserProp);
        EventDispatcher.removeGamelistFinishEventHandler(EventGamelistFinish);
    }

    //初始化
    void Start()
    {
        // The overlay also gets a timed removal through Utility.Wait(10, ...). DestroyInitWait
        // looks the object up by name, so it does nothing if InitFace or ChangeInfoResult already
        // removed it.
        ShowInitWait();

        if ((System.Convert.ToInt32(Global.VersionContral) < Global.ServerContral))
        {
            //企划取消维护
        }

        GameObject go = NGUITools.AddChild(this.gameObject);
        go.AddComponent<AndroidBridge>();


        // The head image path is keyed by user ID, so user 42 gets persistentDataPath +
        // "/head42.jpg". It is set before the requests below, whose replies lead to InitFace,
        // which reads it.
        HeadPath = Application.persistentDataPath + "/head"+ DataManager.Instance.UserData.userID+ ".jpg" ;
        if (!Global.isChangeTable)
        {
            DataManager.Instance.EventUserPropBox();
             // GamelistFinish is raised before the game list is requested, so EventGamelistFinish
             // acts on the reply. On the table-change path it stays at its current value.
             GamelistFinish = true;
            DataManager.Instance.RequestUserInfo();
            SendUtilsPlatform.SendRequestGamelist();//请求最新游戏列表
            Global.changeTableCount = 0;
        }


        // On a return from a table change, the fetches above are skipped and a loading screen is
        // shown instead. Both flags are cleared, so the next Start does the full fetch.
        if (Global.isChangeTable)
        {
            //自动开启下桌之后连桌加入功能，进入游戏时打开加载界面
            UIManage.Instance.ShowLoading(10);
            Global.isChangeTable = false;
            Global.isGotoFreeRoom = false;
        }
        Debug.Log("12");
        
        InitUI();
        SoundManager.Instance.ChangeBgMusic(bgMusic);
        // A missing PlayerPrefs key reads as 0, which is cast to the enum value 0.
        Global.playerCardPatternType = (CardPatternType)(PlayerPrefs.GetInt("CardPatternType"));
        //给按钮添加点击事件
        if (HeadImg != null)
        {
            UIEventListener.Get(HeadImg).onClick = HeadImgonClick;
        }

      
        if (btnLoginRewards != null)
        {
            
            UIEventListener.Get(btnLoginRewards).onClick = OnBtnLoginRewards;
        }
        if (btnMsg != null)
        {
            UIEventListener.Get(btnMsg).onClick = OnBtnMsgClick;
        }
        if (btnSetting != null)
        {
            UIEventListener.Get(btnSetting).onClick = OnBtnSettingClick;
        }
        if (btnSafeBox != null)
        {
            UIEventListener.Get(btnSafeBox).onClick = OnBtnSafeBoxClick;
        }
        if (btnChatRoom != null)
        {
            UIEventListener.Get(btnChatRoom).onClick = OnBtnChatRoomClick;
        }
        if (iconBtnShop != null)
        {
            UIEventListener.Get(iconBtnShop).onClick = OnIconBtnShopClick;
        }
        if (iconBtnConversion != null)
        {
            UIEventListener.Get(iconBtnConversion).onClick = OnIconBtnConversionClick;
        }
        if (iconBtnActivity != null)
        {
            UIEventListener.Get(iconBtnActivity).onClick = OnIconBtnActivityClick;
        }
        if (iconBtnTask != null)
        {
            UIEventListener.Get(iconBtnTask).onClick = OnIconBtnTaskClick;
        }
        if (iconBtnTop != null)
        {
            UIEventListener.Get(iconBtnTop).onClick = OnIconBtnTopClick;
        }
        // 切换界面退出按钮
        if (mainUIBtnExit != null)
        {
            UIEventListener.Get(mainUIBtnExit).onClick = OnMainUIBtnExitClick;
        }

        Debug.Log("头像：" + DataManager.Instance.UserData.faceID);

        ResetUserInfo();
        CMD_GP_NewSignStatus newSign = DataManager.Instance.UserData.loginNewRewards;
        // Without sign-in status Start returns here, so the VIP icon check below is skipped as
        // well.
        if (newSign==null)
        {
            return;
        }
        if (!newSign.bSigned)
        {
            
             UIManage.Instance.ShowPanel("Prefabs/UI/LoginRewards/LoginRewardsPanel");
           
        }

      

        //VIP图标显示
        Debug.Log("会员：" + DataManager.Instance.UserData.member);
        // The icon is switched on when the user is a member or Global.isVIP is set. Nothing here
        // switches it off.
        if (DataManager.Instance.UserData.member != 0 || Global.isVIP)
        {
            VIPSprite.gameObject.SetActive(true);
        }
     }

    void OnMainUIBtnExitClick(GameObject button)
    {
        
        UIManage.Instance.ShowLastGroup();
    }

    //点击头像进入个人资料页面
    void HeadImgonClick(GameObject button)
    {
        // Prop box and user info are re-requested so the user panel shows fresh data.
        DataManager.Instance.EventUserPropBox();
        DataManager.Instance.RequestUserInfo();
        UIManage.Instance.ShowScene("Prefabs/UI/Userinfo/UserPanel");
    }
    //下部主界面按钮跳转
    void OnIconBtnTaskClick(GameObject button)
    {
         
        UIManage.Instance.ShowScene("Prefabs/UI/Task/TaskPanel");
        
    }

    void OnIconBtnTopClick(GameObject button)
    {

      

        
        UIManage.Instance.ShowPanel("Prefabs/UI/Top/TopPanel");
        
    }

    void OnIconBtnActivityClick(GameObject button)
    {
        UIManage.Instance.ShowScene("Prefabs/UI/Activity/ActivityPanel");
    }
    void OnIconBtnConversionClick(GameObject button)
    {
        UIManage.Instance.ShowScene("Prefabs/UI/Exchange/ExchangePanel");
    }
    void OnIconBtnShopClick(GameObject button)
    {
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }
    void OnBtnSettingClick(GameObject button)
    {

        UIManage.Instance.ShowPanel("Prefabs/UI/Setting/SettingPanel");
    }
    void OnBtnChatRoomClick(GameObject button)
    {
        List<tagGameServer> listserver = RoomManager.Instance.GetServers(GameServerType.Chat, 1000);
        // With no chat servers listed, a prompt is shown and nothing is connected.
        if (listserver.Count == 0)
        {
            UIManage.Instance.ShowAlert("提示", "未开启聊天室！", true, "确定", null);
            return;
        }
        Debug.Log("进入聊天室");
        // The chat panel is created only if no "ChatRoom(Clone)" object exists, so repeated clicks
        // do not stack panels. The connection is still attempted on every click.
        if (GameObject.Find("ChatRoom(Clone)") == null)
        {
            
            UIManage.Instance.ShowPanel("Prefabs/UI/Main/ChatRoom");
        }


        // The connection runs from a coroutine instead of inline in the click handler.
        StartCoroutine(Utility.Wait(0, ConnectChatRoom));
    }

    private void ConnectChatRoom()
    {
        //连接
        List<tagGameServer> listserver = RoomManager.Instance.GetServers(GameServerType.Chat, 1000);
        // The server list is read again because this runs later than the click check. An empty
        // list just returns, without a prompt.
        if (listserver.Count == 0)
        {
            return;
        }

        // Random.Range with int arguments excludes the upper bound. With 3 servers, the index is
        // 0, 1 or 2.
        int nextint = Random.Range(0, listserver.Count);
        tagGameServer entry = listserver[nextint];

        // If the coin check fails, it returns before the current socket is closed, so the existing
        // connection stays open.
        if (!RoomManager.Instance.CheckEnterCoin(entry.IEnterLimitScore))
        {
            return;
        }

        SocketManage.Instance.CloseSoket();
        Global.currentGameType = GameType.Chat;
        Global.isTailor = false;

        // Room players are cleared only when not changing tables.
        if (DataManager.Instance != null
                  && DataManager.Instance.RoomData != null &&! Global.isChangeTable)
        {
            DataManager.Instance.RoomData.ClearPlayer();
        }

        // The address integer is converted to an IP string, and the same address and port are also
        // kept in Global.
        SocketManage.Instance.Connect(Utility.Int2IP((int)entry.dwServerAddr), entry.wServerPort);
        Global.GameRoomIP = Utility.Int2IP((int)entry.dwServerAddr);
        Global.GameRoomPort = entry.wServerPort;

        // The game-server login packet is sent right after Connect.
        SocketManage.Instance.SendData((ushort)201,
                                                    (ushort)102,
                                                    RoomManager.Instance.LoginGameServerData(1000)
                                                    , true);
    }

    void OnBtnSafeBoxClick(GameObject button)
    {
       


        // If the safe box is not yet available, the web service is asked about it; otherwise the
        // panel opens at once.
        if (!DataManager.Instance.UserData.ShowSafeBox)
        {
       
         
            
            string server = Define.Web_server + "/webservice/UserBox.aspx";
            Dictionary<string, string> parameter = new Dictionary<string, string>();
       

            parameter.Add("accounts", DataManager.Instance.UserData.username);
            parameter.Add("type", "1");
            parameter.Add("token", DataManager.Instance.UserData.token);
            // Added on every click: EventDispatcher gives it this request's reply, once.
            EventDispatcher.addHttpFinishEventHandler(HttpFinish);
            HttpManage.Instance.Get(server, parameter);
        }
        else
        {
           
            UIManage.Instance.ShowPanel("Prefabs/UI/SafeBox/SafeBox");
        }
                 
    }
    void HttpFinish(string content)
    {
        Debug.Log(content);
        // A reply code of 1 opens the safe box. A code of 0 offers to buy it at a price read from
        // the first entry of "arrays". Any other code does nothing.
        JsonData json = JsonMapper.ToObject(content);
        obj = json;
        if ((int)json["code"] == 1)
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/SafeBox/SafeBox");
        }
        else if ((int)json["code"] == 0)
        {
            // GamePoint and PayID are kept in fields for PayForSafeBox, which runs when the
            // purchase is confirmed.
            GamePoint = (string)json["arrays"][0]["GamePoint"];
            PayID = (string)json["arrays"][0]["GiftId"];
            UIManage.Instance.ShowMessageBox("提示", "是否花费" + GamePoint + "元宝购买保险箱", PayForSafeBox, null);

        }

    }


    //获取登录礼包
    void OnBtnLoginRewards(GameObject button)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/LoginRewards/LoginRewardsPanel");
    }
    //跳转到系统消息界面
    void OnBtnMsgClick(GameObject button)
    {

        UIManage.Instance.ShowPanel("Prefabs/UI/SysMsg/SysMsgPanel");

    }

    /// <summary>
    /// 初始化主界面数据
    /// </summary>
    void InitUI()
    {

        // Setting the state to GameGroup makes Update show the exit button, since Update hides it
        // only in MainGroup.
        uiPlayerName.GetComponent<UILabel>().text = DataManager.Instance.UserData.dtp_user_accounts;

        Global.MainUIGroupState = Global.EnumMainUIGroupState.GameGroup;

        UIManage.Instance.ShowMainGroup(MainGroup.GameGroup);
    }

    public void ResetUserInfo()
    {
        //更新头像，如果为系统自带，可直接显示。自定义需下载
        if (DataManager.Instance.UserData.faceID <= 6)
        {
            string headName = System.Convert.ToInt32(DataManager.Instance.UserData.gender) == 0 ? "MT0" : "WT0";
            headName = headName + DataManager.Instance.UserData.faceID;

            HeadImg.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/" + headName) as Texture;
        }
        else if (File.Exists(HeadPath))
        {
            //如果已存在本地图像 显示
            StartCoroutine(DownLoadManager.Instance.WaitLoad(HeadPath, HeadImg));
        }
        else
        {
            HeadImg.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/MT01") as Texture;
       
        }

        //更新用户名昵称
        uiPlayerName.GetComponent<UILabel>().text = DataManager.Instance.UserData.dtp_user_accounts;
        //更新金币数
        uiPlayerCoin.GetComponent<UILabel>().text = DataManager.Instance.UserData.gameScore.ToString();
        
    }

    /// <summary>
    /// 玩家自定义头像初始化
    /// </summary>
    public void InitFace()
    {
        // The WeChat branch runs only with the flag set and a non-empty URL. Clearing the flag
        // makes it run once, and the overlay is left for the timed removal. Otherwise the overlay
        // goes now, built-in faces stop here, and a custom face is loaded from disk or downloaded.
        if (Global.wechatLogin && Global.wechatHeadImgUrl!=null && !Global.wechatHeadImgUrl.Equals(string.Empty))//判断是否是微信
        {
            Global.wechatLogin = false;
            UploadWeiXinHeadImg();   //上传微信头像
            StartCoroutine(Utility.Wait(10,DestroyInitWait));//取消加载页面
            return;
        }else
        {
            DestroyInitWait();
            if (DataManager.Instance.UserData.faceID <= 6)
            {
              
                return;
            }

            if (File.Exists(HeadPath))
            {
                //如果已存在本地图像 显示
                StartCoroutine(DownLoadManager.Instance.WaitLoad(HeadPath, HeadImg));
            }
            else
            {
                //否则开始下载-头像
                StartDownLoadFace();
              
            }
        }
        


    }

    //现支付
    void PayForSafeBox(GameObject go)
    {
    
        UIManage.Instance.HideMessageBox();
        // The price string stored by HttpFinish is parsed with Convert.ToInt32 and compared with
        // gameGold. If gold is short, a recharge prompt is offered instead.
        if( DataManager.Instance.UserData.gameGold < System.Convert.ToInt32(GamePoint))
        {
            UIManage.Instance.ShowMessageBox("提示", "元宝不足，是否立即充值", ShowPay, null);
            return;
        }

     
        // The purchase request sends type "2" with the stored gift ID. Its reply goes to
        // HttpFinishForPay.
        string server = Define.Web_server + "/webservice/GamepointToGold.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();


        parameter.Add("accounts", DataManager.Instance.UserData.username);
        parameter.Add("type", "2");
        parameter.Add("id", PayID);
        parameter.Add("token", DataManager.Instance.UserData.token);
        EventDispatcher.addHttpFinishEventHandler(HttpFinishForPay);
        HttpManage.Instance.Get(server, parameter);

    }
    void ShowPay (GameObject go)
    {
        UIManage.Instance.HideMessageBox();
        //打开充值界面
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }

    void HttpFinishForPay(string content)
    {
        UIManage.Instance.HideMessageBox();
        JsonData json = JsonMapper.ToObject(content);
        // Any nonzero code shows the server's msg text. Code 0 confirms the purchase, opens the
        // safe box and refreshes user info.
        if ((int)json["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)(json["msg"]), true, "确定", null);

        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "购买成功！", true, "确定", null);
            UIManage.Instance.ShowPanel("Prefabs/UI/SafeBox/SafeBox");
            DataManager.Instance.RequestUserInfo();
        }

    }



    //检查版本
    public void CheckVersion()
    {
        // Sends the channel ID and local version. CheckHttpFinish handles the reply.
        string server = Define.Web_server + "/webservice/version.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("ChannelId", Global.ChannelID.ToString());
        parameter.Add("version", Global.Version.ToString());
        EventDispatcher.addHttpFinishEventHandler(CheckHttpFinish);
        HttpManage.Instance.Get(server, parameter);
    }

    void CheckHttpFinish(string content)
    {
        NGUITools.Destroy(GameObject.Find("LoadRes"));
        Log.Debug(content);
        JsonData json = JsonMapper.ToObject(content);
        Debug.Log("提取信息成功");
        Global.VersionContral = (string)json["arrays"][0]["control"];        
        // Both versions are compared as integers. Local 12 against server 13 opens an update
        // panel, while 13 against 13 returns early.
        int curVersion = System.Convert.ToInt32(Global.Version);
        int serVersion = System.Convert.ToInt32((string)json["arrays"][0]["Version"]);
        if (curVersion >= serVersion)
        {
            Debug.Log("最新版本:" + curVersion + " " + serVersion);
            return;
        }
        // Force "1" shows UpdateVer1, and any other value shows UpdateVer2. Either way the
        // download URL goes to UpdateVersion1.Instance if one exists.
        if ((string)json["arrays"][0]["Force"] == "1")
        {
            //强制更新
            UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer1");
            if(UpdateVersion1.Instance!=null)
            UpdateVersion1.Instance.SetUrl((string)json["arrays"][0]["UdateAdd"]);
        }
        else
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer2");
            if (UpdateVersion1.Instance != null)
            UpdateVersion1.Instance.SetUrl((string)json["arrays"][0]["UdateAdd"]);
        }
    }

    /// <summary>
    /// Gates EventGamelistFinish. Nothing here clears it, so every later game-list event repeats
    /// InitFace.
    /// </summary>
    public bool GamelistFinish = false;
    
    #region 头像上传下载

    /// <summary>
    /// Price and gift ID from the safe-box reply, read by PayForSafeBox.
    /// </summary>
    private string GamePoint;
    private JsonData obj;
    private string PayID;


    public string HeadPath = string.Empty;
    void StartDownLoadFace()
    {
        DownLoadManager.Instance.StartDownLoadFace(DataManager.Instance.UserData.userID, DataManager.Instance.UserData.faceID);
    }

    void EventDownLoadFinish(uint userid, string path)
    {
        // Only the current user's download is shown, and it is loaded from HeadPath rather than
        // the path argument.
        if (userid == DataManager.Instance.UserData.userID)
        {
            StartCoroutine(DownLoadManager.Instance.WaitLoad(HeadPath,HeadImg));
        }
        
    }

    void EventUploadFace(CMD_GP_UploadFaceResult resurt)
    {
        Debug.Log("结果描述：" + Utility.GetPlatfromEncodingString(resurt.szDescribeMsg));
        if (resurt.bOperateSuccess)
        {
            
            SocketManage.Instance.ConnectLoginServer();
            int lastface = DataManager.Instance.UserData.faceID;
            int faceid;
            // The face ID advances only from 7 to 19: 12 becomes 13. Any other value, such as 5 or
            // 20, becomes 10.
            if (lastface > 6 && lastface < 20)
            {
                faceid = lastface + 1;
                if (InfomationManager.Instance != null)
                {
                    InfomationManager.Instance.faceid = lastface + 1;
                }
            }
            else
            {
                faceid = 10;
                if (InfomationManager.Instance != null)
                {
                    InfomationManager.Instance.faceid = 10;
                }
            }


            //更新面板资料
            DataManager.Instance.UserData.faceID = faceid;
            PlayerPrefs.SetInt("FaceID", faceid);
        }
    }

    /// <summary>
    /// Packets built by SendChangeHeadImage and sent one at a time by Update.
    /// </summary>
    CMD_GP_UploadCustomFace[] FaceTexture;

    /// <summary>
    /// uploadtr enables sending in Update, and uploadcount is the index of the next packet to send.
    /// </summary>
    private bool uploadtr = false;
    private int uploadcount =0 ;
    public bool IsUpdateFace = false;

    //上传自定义头像
    public void SendChangeHeadImage(byte[] texture)
    {
        
        SocketManage.Instance.ConnectLoginServer();
        IsUpdateFace = true;
        int applyLen = 0;
        int times = 1;
        // Images over 2048 bytes get length / 2048 + 1 packets. For example, 5000 bytes gives 3
        // packets, and the last carries 5000 - 4096 = 904 bytes.
        if (texture.Length > 2048)
        {
            times = texture.Length / 2048 + 1;//总包数
        }
        int lastCount = texture.Length - (times - 1) * 2048;//最后一次发送的数量
        FaceTexture = new CMD_GP_UploadCustomFace[times];


        for (int i = 0; i < times; i++)
        {
            int sendlen = 0;
            // Every packet holds a full 2048-byte buffer. wCurrentSize tells how many of those
            // bytes are real, and the rest stay zero.
            byte[] curByte = new byte[2048];
            if (i == times - 1)
            {
                Memory.CopyMemory(texture, i * 2048, curByte, 0, lastCount);
                sendlen = lastCount;
            }
            else
            {
                Memory.CopyMemory(texture, i * 2048, curByte, 0, 2048);
                sendlen = 2048;
            }

            CMD_GP_UploadCustomFace customerface = new CMD_GP_UploadCustomFace();
            customerface.dwUserID = DataManager.Instance.UserData.userID;
            // A single-packet upload is marked both first and last.
            customerface.bFirstPacket = i == 0 ? true : false;
            customerface.bLastPacket = i == times - 1 ? true : false;
            customerface.wCurrentSize = (ushort)sendlen;
            customerface.bFaceData = curByte;
            FaceTexture[i] = customerface;
            applyLen = applyLen + sendlen;
            Debug.Log("添加" + applyLen);
        }
        Debug.Log("添加完毕 " + System.DateTime.Now);
        // Sending starts only once every packet is built, on a later Update.
        uploadtr = true;
        
        if (FaceTexture == null)
        {
            Debug.Log("FaceTexture = null");
        }


    }

    private float mFrameTime = 0;

    /// <summary>
    /// The interval in seconds between packet sends, compared against the Time.deltaTime sum in
    /// mFrameTime.
    /// </summary>
    public float deltaTime = 0.3f;

    void Update()
    {
        mainUIBtnExit.SetActive(Global.MainUIGroupState == Global.EnumMainUIGroupState.MainGroup ? false : true);

        mFrameTime += Time.deltaTime;
        // frames counts whole intervals elapsed. With 0.3 and 0.7 accumulated, frames is 2, 0.6 is
        // subtracted and 0.1 remains. Still, only one packet goes per Update.
        int frames = (int)(mFrameTime / deltaTime);
        if (uploadtr && frames > 0 && FaceTexture != null)
        {
            mFrameTime -= frames * deltaTime;
            Debug.Log("开始发送 " + System.DateTime.Now);
            //开始发送
            SocketManage.Instance.ConnectLoginServer();
            // Sends the packet at uploadcount and then advances the index.
            SendUtilsPlatform.SendUploadFace(FaceTexture[uploadcount++]);
            if (UpLoadFaceBar.Instance != null)
            {
                UpLoadFaceBar.Instance.SetLoad(0);
            }
            // After the last packet, the state resets so a new upload can begin.
            if (uploadcount == FaceTexture.Length)
            {
                Debug.Log("发送完成 " + System.DateTime.Now);
                if (UpLoadFaceBar.Instance != null)
                {
                    UpLoadFaceBar.Instance.SetLoad(1);
                }
                uploadtr = false;
                FaceTexture = null;
                uploadcount = 0;
                IsUpdateFace = false;
            }

            
        }
    }

    //打开剪裁界面
    public void ShowCutImgPanel(string filename)
    {
        // ChangeHeadImage.Instance must exist, because its panel is hidden without a null check.
        // The crop panel then receives the file name if its instance exists.
        UIManage.Instance.HidePanel(ChangeHeadImage.Instance.gameObject);
        UIManage.Instance.ShowPanel("Prefabs/UI/Userinfo/CutHeadImgPanel");

        if (CutHeadImg.Instance != null)
        {
            CutHeadImg.Instance.OpenFile(filename);
        }
    }

    #endregion                                                               


    #region 微信头像相关处理
    /// <summary>
    /// 上传微信头像
    /// </summary>
    public void UploadWeiXinHeadImg()
    {
         StartCoroutine(GetHeadByUrl(Global.wechatHeadImgUrl));
       
    }

    /// <summary>
    /// 获取微信头像
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator   GetHeadByUrl(string url)
    {
        
        WWW www = new WWW(url);
        
        yield return www;
        byte[] tex = www.bytes;

        // The downloaded bytes overwrite the user's HeadPath file.
        File.WriteAllBytes(HeadPath, tex);

      
        SocketManage.Instance.ConnectLoginServer();
        int lastface = DataManager.Instance.UserData.faceID;
        int faceid;
        // Uses the same face-ID rule as EventUploadFace: 7 to 19 advance by one, and anything else
        // becomes 10. The new ID is sent to the server and saved in PlayerPrefs.
        if (lastface <= 6 || lastface >= 20)
        {
            faceid = 10;
            if (InfomationManager.Instance != null)
            {
                InfomationManager.Instance.faceid = 10;

            }
        }
        else
        {
            faceid = lastface + 1;
            if (InfomationManager.Instance != null)
            {
               InfomationManager.Instance.faceid = lastface + 1;
            }
        }


        //更新面板资料
        DataManager.Instance.UserData.faceID = faceid;

        SendUtilsPlatform.SendChangeHeadImgCmd(faceid);

        PlayerPrefs.SetInt("FaceID", faceid);


    }

    #endregion



    

    void ChangeInfoResult(CMD_GP_ModifyIndividualResult result)
    {
        UIManage.Instance.HideLoading();
        // Here cbOperateSuccess 0 means success. Any other value is shown to the user as the error
        // code.
        if (result.cbOperateSuccess==0)
        {
            // The nickname is applied only when Global.NiceName is non-empty.
            if (Global.NiceName != string.Empty)
            {
                DataManager.Instance.UserData.dtp_user_accounts = Global.NiceName;
            }
            if (InfomationManager.Instance != null)
            {
                // Genders are compared as 0 or 1, so a stored 2 and a panel value of 1 count as
                // equal and nothing changes.
                if (((int)DataManager.Instance.UserData.gender == 0 ? 0 : 1) != InfomationManager.Instance.gender)
                {
                    DataManager.Instance.UserData.gender = (GameGender)(InfomationManager.Instance.gender == 0 ? 0 : 1);
                }

                DataManager.Instance.UserData.faceID = InfomationManager.Instance.faceid;
                InfomationManager.Instance.ResetUserInfo();
            }
            ResetUserInfo();

			DestroyInitWait();
						
			Debug.Log("成功修改个人信息");
        }else
        {
            UIManage.Instance.ShowAlert("错误", Utility.GetPlatfromEncodingString(result.szErrorDescribe) + " 错误代码：" + result.cbOperateSuccess, true, "确定", null);
        }
    }
    void getUserProp(CMD_USER_PROP_BOX userprop)
    { 
        // All five counts reset first, so props missing from the box read as 0. Unknown prop IDs
        // are ignored, and a repeated ID keeps its last count.
        Global.RoseCount = 0;
        Global.ThumbCount = 0;
        Global.ShooseCount = 0;
        Global.BombCount = 0;
        Global.LaBaCount = 0;
       
        tagPropBoxCell[] proparrays = userprop.prop;
        for (int j = 0; j < proparrays.Length; j++)
        {

            switch (proparrays[j].wPropID)
            {
                case 1001://玫瑰
                    Global.RoseCount = proparrays[j].cbNum;
                    break;
                case 1002://点赞
                    Global.ThumbCount = proparrays[j].cbNum;
                    break;
                case 1003://拖鞋
                    Global.ShooseCount = proparrays[j].cbNum;
                    break;
                case 1004://炸弹
                    Global.BombCount = proparrays[j].cbNum;
                    break;
                case 1005://喇叭
                    Global.LaBaCount = proparrays[j].cbNum;
                    break;
                default:
                    break;

            }


        }

        
    }

    void EventGamelistFinish()
    {
        // Once enabled, the chat service logs in with the user ID when IsOnLine is not 1.
        // Otherwise it leaves the room and clears its cache.
        if (GamelistFinish)
        {
            InitFace();
            if (GotyeManager.Instance != null)
            {
                if (GotyeManager.Instance.api.IsOnLine() != 1)
                {
                    GotyeManager.Instance.Login(DataManager.Instance.UserData.userID.ToString());
                }
                else
                {
                    GotyeManager.Instance.LeaveRoom();
                    GotyeManager.Instance.ClearCache();
                }
            }
        }
    }

    //加载界面
    void ShowInitWait()
    {

        // The overlay is shown and also scheduled for removal through Utility.Wait(10, ...).
        InitWait.SetActive(true);
        StartCoroutine(Utility.Wait(10, DestroyInitWait));
    }

    //销毁加载界面
    void DestroyInitWait()
    {

        // The lookup by name makes repeat calls harmless once the overlay is already gone.
        if (GameObject.Find("InitWait") != null)
        {
            NGUITools.Destroy(GameObject.Find("InitWait"));
        }
    }
}
