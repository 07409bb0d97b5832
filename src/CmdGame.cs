/*
 * Decodes room-server packets and passes them on to the rest of the client. Each public static
 * handler serves one main command id and switches on the packet's sub id. Recognised payloads are
 * parsed into StructBase subclasses through Init and handed to EventDispatcher, MatchManager,
 * UIManage or SocketManage; unmatched sub ids fall through with no effect. Several cases only log.
 * The struct classes below fix each message's byte layout. Init reads fields in a fixed sequence,
 * ToArray (where present) writes the same sequence, and the static Size is the byte count the
 * handlers pass to CmdStruct.PolishingStruct before Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sysUtility;

/// <summary>
/// 这些是与房间交互的游戏指令
/// </summary>
class CmdGame
{
    //登录指令
    public const int MDM_GR_LOGON = 201;				//登录消息
    /// <summary>
    /// Sub ids are only unique within their main id. For example, 101 means account logon here, a
    /// sit request under MDM_GR_USER and a match request under MDM_GR_MATCH. A handler therefore
    /// has to be chosen by main id before a sub id means anything.
    /// </summary>
    public const int SUB_GR_LOGON_ACCOUNTS = 101;			//帐户登录
    public const int SUB_GR_LOGON_USERID = 102;				//用户 I D 登录
    public const int SUB_GR_LOGON_SUCCESS = 110;			//登录成功
    public const int SUB_GR_LOGON_ERROR = 111;				//登录失败
    public const int SUB_GR_LOGON_FINISH = 112;		        //登录完成
    public const int SUB_GR_DETECT_SOCKET = 200;            //主动探测
    public const int MDM_GR_LOGON_ROOM = 210;                //房间登录 (value unknown; unique among the dispatched main ids)

    //用户命令
    public const int MDM_GR_USER = 202;						//用户信息
    /// <summary>
    /// Values 101–104 repeat the logon sub ids above. MDM_GR_USER_Handler only matches ids from 110
    /// upward.
    /// </summary>
    public const int SUB_GR_USER_SIT_REQ = 101;				//用户坐下

    public const int SUB_GR_USER_LOOKON_REQ = 102;			//用户旁观
    public const int SUB_GR_USER_STANDUP_REQ = 103;			//用户起立
    public const int SUB_GR_USER_LEFT_GAME_REQ = 104;		//用户离开
    public const int SUB_GR_USER_COME = 110;				//用户进入
    public const int SUB_GR_USER_STATUS = 111;				//用户状态
    public const int SUB_GR_USER_SCORE = 112;				//用户分数
    public const int SUB_GR_SIT_FAILED = 113;				//坐下失败
    public const int SUB_GR_USER_RIGHT = 114;				//用户权限
    public const int SUB_GR_MEMBER_ORDER = 115;				//会员等级
    public const int SUB_GR_USER_CHAT = 120;				//用户聊天
    public const int SUB_GR_USER_WISPER = 121;				//用户私语
    public const int SUB_GR_USER_RULE = 122;				//用户规则
    public const int SUB_GR_USER_INVITE = 130;				//邀请用户
    public const int SUB_GR_USER_INVITE_REQ = 131;          //请求邀请
    public const int SUB_GR_ACTIVE_OPTION = 132;            //开启宝箱
    public const int SUB_GR_BANK_PRESENT_QUERY = 133;       //赠送查询
    public const int SUB_GR_CLIENT_CHECK = 134;             //客户端的检查
    //配置命令
    public const int MDM_GR_INFO = 203;						//配置信息
    /// <summary>
    /// These reuse 130–134, the same values as the invite, treasure-box, present-query and
    /// client-check ids under MDM_GR_USER. MDM_GR_INFO_Handler only logs them, so the shared values
    /// never conflict.
    /// </summary>
    public const int SUB_GR_SERVER_INFO = 130;				//房间配置
    public const int SUB_GR_ORDER_INFO = 131;				//等级配置
    public const int SUB_GR_MEMBER_INFO = 132;				//会员配置
    public const int SUB_GR_COLUMN_INFO = 133;				//列表配置
    public const int SUB_GR_CONFIG_FINISH = 134;			//配置完成

    //状态命令
    public const int MDM_GR_STATUS = 204;					//状态信息
    /// <summary>
    /// Of these three, MDM_GR_STATUS_Handler parses only table info and table status. The note id
    /// is logged and its payload is not read.
    /// </summary>
    public const int SUB_GR_TABLE_INFO = 140;				//桌子信息
    public const int SUB_GR_TABLE_STATUS = 141;				//桌子状态
    public const int SUB_GR_TABLE_NOTE = 142;				//注释信息
    //管理命令
    public const int MDM_GR_MANAGER = 205;					//管理命令
    public const int SUB_GR_SEND_WARNING = 151;				//发送警告
    public const int SUB_GR_SEND_MESSAGE = 152;				//发送消息
    public const int SUB_GR_LOOK_USER_IP = 153;				//查看地址
    public const int SUB_GR_KILL_USER = 154;				//踢出用户
    public const int SUB_GR_LIMIT_ACCOUNS = 155;			//禁用帐户
    public const int SUB_GR_SET_USER_RIGHT = 156;			//权限设置
    public const int SUB_GR_OPTION_SERVER = 157;			//修改配置
    //客户端能力
    public const int OSF_ROOM_CHAT = 1;		//房间聊天 
    public const int OSF_GAME_CHAT = 2;		//游戏聊天
    public const int OSF_ROOM_WISPER = 3;		//房间私聊
    public const int OSF_ENTER_GAME = 4;		//进入游戏
    public const int OSF_ENTER_ROOM = 5;		//进入房间
    public const int OSF_SHALL_CLOSE = 6;		//是否关闭
    //系统消息
    public const int MDM_GR_SYSTEM = 206;					//系统消息
    public const int SUB_GR_MESSAGE = 160;					//系统消息

    //消息标志
    public const int SMT_INFO = (1 << 0);					//信息消息
    public const int SMT_EJECT = (1 << 1);					//弹出消息
    public const int SMT_GLOBAL = (1 << 2);				//游戏消息
    public const int SMT_CLOSE_GAME_CLIENT = (1 << 3);     //关闭游戏客户端
    public const int SMT_CLOSE_ROOM = (1 << 12);			//关闭房间
    public const int SMT_INTERMIT_LINE = (1 << 14);        //中断连接
    public const int SMT_MATCH_INFO = (1 << 4);             //比赛信息

    public const int MDM_GR_SERVER_INFO = 207;
    public const int SUB_GR_ONLINE_COUNT_INFO = 170; //在线信息

    //喜报
    public const int MDM_GP_LOWPRO = 120;						//机器喜报
    public const int SUB_GP_LOWPRO_GET = 1;						//请求喜报信息
    public const int SUB_GP_LOWPRO_RETURN = 2;					//返回喜报信息

    //比赛消息
    public const int MDM_GR_MATCH = 208;						//比赛消息
    /// <summary>
    /// MDM_GR_MATCH_Handler only logs 101 and 102. It forwards 406 (SUB_GR_MATCH_STATUS) when it
    /// arrives under this main id.
    /// </summary>
    public const int SUB_GR_MATCH_REQUEST = 101;				//比赛请求
    public const int SUB_GR_MATCH_RESULT = 102;					//比赛结果
    public const int SUB_GR_START_MATCH = 103;					//开始比赛
    public const int SUB_GR_MATCH_REGISTER = 110;				//比赛报名
    //比赛消息1
    public const int MDM_GR_MATCH_T = 209;						//比赛消息
    /// <summary>
    /// Ids 400–408 are forwarded to MatchManager only by MDM_GR_MATCH_T_Handler.
    /// MDM_GR_MATCH_Handler also tests them but logs all except 406.
    /// </summary>
    public const int SUB_GR_MATCH_FEE = 400;					//报名费用
    public const int SUB_GR_MATCH_NUM = 401;					//等待人数
    public const int SUB_GR_LEAVE_MATCH = 402;					//退出比赛
    public const int SUB_GR_MATCH_INFO = 403;					//比赛信息
    public const int SUB_GR_MATCH_WAIT_TIP = 404;				//等待提示
    public const int SUB_GR_MATCH_RESULT2 = 405;				//比赛结果
    public const int SUB_GR_MATCH_STATUS = 406;					//比赛状态
    public const int SUB_GR_MATCH_USER_COUNT = 407;				//参赛人数
    public const int SUB_GR_MATCH_DESC = 408;					//比赛描述
    public const int MAX_MATCH_DESC = 4;						//最大描述
    /// <summary>
    /// Match states are sequential values 0–4, not flags, so exactly one applies at a time.
    /// </summary>
    public const int MS_NULL = 0;							//状态
    public const int MS_SIGNUP = 1;							//状态
    public const int MS_MATCHING = 2;							//状态
    public const int MS_OUT = 3;							//状态
    public const int MS_TRUSTEE = 4;							//状态
    /*********************************************************************************************/
    //外部函数
    /*********************************************************************************************/
    #region MDM_GR_LOGON

    public static void MDM_GR_LOGON_Handler(CmdCommand cmdCommand, byte[] data)
    {
        // Only six sub ids are matched. Account logon and user-id logon do nothing beyond an
        // optional log line, and any other id is ignored.
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GR_LOGON_ACCOUNTS://帐户登录
                {
                    Log.Debug("SUB_GR_LOGON_ACCOUNTS---帐户登录");
                    break;
                }
            case SUB_GR_LOGON_ERROR: //登录失败
                {
                    Log.Debug("SUB_GR_LOGON_ERROR---登录失败");
                    // The error payload is first run through PolishingStruct with 136, the byte
                    // count of the error code, 128-byte description and two words. Init then reads
                    // from whatever array comes back.
                    data = CmdStruct.PolishingStruct(data, CMD_GR_LogonError.Size);
                    CMD_GR_LogonError logonError = new CMD_GR_LogonError();
                    logonError.Init(data);
                    //进入登陆失败的UI
                    EventDispatcher.EventUserLogonError(logonError);
                    break;
                }
            case SUB_GR_LOGON_FINISH://登录完成
                {
                    Log.Debug("SUB_GR_LOGON_FINISH---登录完成");
                    // The player forwarded is whatever DataManager's room data returns for the
                    // logged-in user's id from UserData. It is passed on unchecked.
                    GamePlayer player = DataManager.Instance.RoomData.GetPlayer(DataManager.Instance.UserData.userID);
                    EventDispatcher.EventUserLogonFinish(player);
                    break;
                }
            case SUB_GR_LOGON_SUCCESS://登录成功
                {
                    Log.Debug("SUB_GR_LOGON_SUCCESS---登录成功");
                    // The success payload is matched against the 4-byte Size before parsing.
                    // dwUserID is then only logged, not stored anywhere.
                    data = CmdStruct.PolishingStruct(data, CMD_GR_LogonSuccess.Size);
                    CMD_GR_LogonSuccess logonSuccess = new CMD_GR_LogonSuccess();
                    logonSuccess.Init(data);
                        Log.Debug("logonSuccess.dwUserID:" + logonSuccess.dwUserID);
                    // Right after success the client sends a command through SocketManage with the
                    // literal arguments 0, 1 and true. Nothing here waits for an answer.
                    SocketManage.Instance.SendCmd(0, 1, true);
                    break;
                }
            // Sub id 102 has an empty case, so such a packet has no effect.
            case SUB_GR_LOGON_USERID:
                {
                    break;
                }
            // The probe is answered by raising the detect event. The payload is never read.
            case SUB_GR_DETECT_SOCKET://心跳
                  {
                      UnityEngine.Debug.Log("主动心跳回复");
                      EventDispatcher.EventUserDetectSocke();
                      break;
                  }
        }
    }

    #endregion

    #region MDM_GR_INFO

    /// <summary>
    /// Each configuration sub id from 130 to 134 is only logged and data is never read. These
    /// messages therefore leave no state behind.
    /// </summary>
    public static void MDM_GR_INFO_Handler(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GR_SERVER_INFO://房间配置
                {
                    Log.Debug("SUB_GR_SERVER_INFO---房间配置");
                    break;
                }
            case SUB_GR_ORDER_INFO://等级配置
                {
                    Log.Debug("SUB_GR_ORDER_INFO---等级配置");
                    break;
                }
            case SUB_GR_MEMBER_INFO://会员配置
                {
                    Log.Debug("SUB_GR_MEMBER_INFO---会员配置");
                    break;
                }
            case SUB_GR_COLUMN_INFO://列表配置
                {
                    Log.Debug("SUB_GR_COLUMN_INFO---列表配置");
                    break;
                }
            case SUB_GR_CONFIG_FINISH://配置完成
                {
                    Log.Debug("SUB_GR_COLUMN_INFO---配置完成");
                    break;
                }
        }
    }

    #endregion

    #region MDM_GR_USER

    /// <summary>
    /// Only user come, status, score, sit-failed and chat raise events. Rights and member order
    /// only log, and other ids are ignored. Score and sit-failed hand the raw bytes to
    /// EventDispatcher, leaving parsing to the receiver.
    /// </summary>
    public static void MDM_GR_USER_Handler(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GR_USER_COME:			//用户进入
                {
                    Log.Debug("SUB_GR_USER_COME---用户进入");

                    //构造玩家的信息
                    tagUserInfoHead userInfo = new tagUserInfoHead();
                    // The fixed header is parsed from the start of the payload. Its fields are
                    // copied one by one into a new GamePlayer, with the score counters taken from
                    // the nested UserScoreInfo.
                    userInfo.Init(data);

                    GamePlayer player = new GamePlayer();
                    player.wFaceID = userInfo.wFaceID;
                    player.dwUserID = userInfo.dwUserID;
                    player.dwUserRight = userInfo.dwUserRight;
                    player.lLoveliness = userInfo.lLoveliness;
                    player.cbGender = userInfo.cbGender;
                    player.cbMemberOrder = userInfo.cbMemberOrder;
                    player.wTableID = userInfo.wTableID;
                    player.wChairID = userInfo.wChairID;
                    player.cbUserStatus = userInfo.cbUserStatus;
                    player.lScore = userInfo.UserScoreInfo.lScore;
                    player.lWinCount = userInfo.UserScoreInfo.lWinCount;
                    player.lLostCount = userInfo.UserScoreInfo.lLostCount;
                    player.lDrawCount = userInfo.UserScoreInfo.lDrawCount;
                    player.lFleeCount = userInfo.UserScoreInfo.lFleeCount;
                    player.dwPropResidualTime = userInfo.dwPropResidualTime;
                    player.cUserClassLevel = userInfo.cUserClassLevel;

                    //剪协议
                    List<byte> list = new List<byte>(data);
                    // After the header comes a run of records, each a tagDataDescribe followed by
                    // wDataSize bytes. A payload shorter than tagUserInfoHead.Size makes
                    // RemoveRange throw, so nothing below runs and no event is raised.
                    list.RemoveRange(0, tagUserInfoHead.Size);
                    // The loop ends when less than one descriptor remains, or when a descriptor
                    // claims more data than is left. For example, with 8 bytes after the
                    // descriptor and a wDataSize of 12, it breaks and drops those bytes. Each pass
                    // parses from index 0 because the consumed record is removed at the end.
                    while (list.Count >= tagDataDescribe.Size)
                    {
                        tagDataDescribe DataDescribe = new tagDataDescribe();
                        DataDescribe.Init(list.ToArray());
                        if (DataDescribe.wDataSize > list.Count - tagDataDescribe.Size)
                        {
                            break;
                        }

                        //读取数据
                        byte[] bytes = new byte[DataDescribe.wDataSize];

                        // Copies wDataSize bytes starting right after the descriptor. list.ToArray
                        // builds a fresh array on every pass, so the list itself is not touched
                        // here.
                        Memory.CopyMemory(list.ToArray(), tagDataDescribe.Size, bytes, 0, DataDescribe.wDataSize);

                        // Only type 3 is kept, stored as raw bytes without decoding. Types 9, 301
                        // and 304, and any unlisted type, are consumed and discarded.
                        switch (DataDescribe.wDataDescribe)
                        {
                            case 3:     //DTP_GR_NICK_NAME
                                {   //Nicki Name
                                    player.szName = bytes;
                                    break;
                                }
                            case 9:     //DTP_GR_UNDER_WRITE
                                {   //Signature 签名
                                    break;
                                }
                            case 301:   //DTP_GR_USER_NOTE
                                {

                                    break;
                                }
                            case 304:   //DTP_GR_COMPANION
                                {
                                    break;
                                }
                        }
                        // Drops the descriptor and its data together so the next record starts at
                        // index 0. Without this the loop would re-read the same record
                        // indefinitely.
                        list.RemoveRange(0, tagDataDescribe.Size + DataDescribe.wDataSize);
                    }
                    // The event fires even when the record loop broke early or found no type-3
                    // record. The player may then arrive with szName unset.
                    EventDispatcher.EventUserCome(player);

                    break;
                }
            case SUB_GR_USER_STATUS:		//用户状态
                {
                    Log.Debug("SUB_GR_USER_STATUS---用户状态");
                    CMD_GR_UserStatus userStatus = new CMD_GR_UserStatus();
                    // Status is parsed straight from data with no PolishingStruct call. The
                    // payload must therefore already hold the 9 bytes Init reads.
                    userStatus.Init(data);
                    EventDispatcher.EventUserStatus(userStatus);

                    break;
                }
            case SUB_GR_USER_SCORE:			//用户分数
                {
                    Log.Debug("SUB_GR_USER_SCORE---用户分数----------");

                    EventDispatcher.EventUserScore(data);

                    break;
                }
            case SUB_GR_SIT_FAILED:			//坐下失败
                {
                    Log.Debug("SUB_GR_SIT_FAILED-------坐下失败----------Length:" + data.Length);

                    // The raw bytes go to the event unparsed. The length is logged first, which
                    // helps compare against the 256-byte CMD_GR_SitFailed layout.
                    EventDispatcher.EventSitFailed(data);
                    break;

                }
            case SUB_GR_USER_RIGHT:			//用户权限
                {
                    Log.Debug("SUB_GR_USER_RIGHT-------用户权限----------");
                    break;
                }
            case SUB_GR_MEMBER_ORDER:		//会员等级
                {
                    Log.Debug("SUB_GR_MEMBER_ORDER-------会员等级----------");
                    break;
                }
            case SUB_GR_USER_CHAT:			//用户聊天
                {
                    // Chat is parsed directly from data. The 128-byte message is decoded with the
                    // platform encoding only for the log line, and the event receives the struct
                    // with raw bytes.
                    CMD_GR_UserChat userChat = new CMD_GR_UserChat();
                    userChat.Init(data);
                    Debug.Log("聊天室,用户聊天：" + Utility.GetPlatfromEncodingString(userChat.szChatMessage));
                    EventDispatcher.EventUserChat(userChat);
                    break;
                }
        }
    }

    #endregion

    #region MDM_GR_SYSTEM

    /// <summary>
    /// Only SUB_GR_MESSAGE is handled. For a type of 4098 (close room plus eject), the socket
    /// closes and the Loading scene is requested first. The text is then stored, dispatched and
    /// shown, and an alert also opens on a match server. The flags are tested independently, so
    /// several branches can run for one message.
    /// </summary>
    public static void MDM_GR_SYSTEM_Handler(CmdCommand cmd, byte[] data)
    {
        Debug.Log("系统消息");
        switch (cmd.wSubCmdID)
        {
            case SUB_GR_MESSAGE://系统消息
                {
                    // Matched against the 1028-byte layout before Init. The content is decoded
                    // once into content for the system-message display and decoded again in the
                    // branches below.
                    data = CmdStruct.PolishingStruct(data, CMD_GR_Message.Size);
                    CMD_GR_Message message = new CMD_GR_Message();
                    message.Init(data);
                    string content = Utility.GetPlatfromEncodingString(message.szContent);

                    // Either disconnect flag, 16384 or 4096, sets isTips. The socket is then
                    // closed and the client sent through the Loading scene with
                    // Global.loadSceneName set to "Main". This happens before the message text is
                    // shown, so the display calls below still run in the same call.
                    bool isTips = false;
                    if ((message.wMessageType & SMT_INTERMIT_LINE) != 0)
                    {
                        isTips = true;
                    }
                    if ((message.wMessageType & SMT_CLOSE_ROOM) != 0)
                    {
                        isTips = true;
                    }
                    if (isTips)
                    {                        
                        SocketManage.Instance.CloseSoket();
                        Global.loadSceneName = "Main";
                        Application.LoadLevel("Loading");
                    }

                    //游戏信息
                    if ((message.wMessageType & SMT_INFO) != 0 || (message.wMessageType & SMT_EJECT) != 0)
                    {
                        Global.MatchMsg = Utility.GetPlatfromEncodingString(message.szContent);
                        Debug.Log("游戏消息 G" + message.wMessageType + ":" + Utility.GetPlatfromEncodingString(message.szContent));

                        EventDispatcher.EventSystemMessage(message);

                        UIManage.Instance.ShowSysMsg(content);

                        if ((message.wMessageType & SMT_EJECT) != 0)
                        {
                            if (RoomManager.Instance.serverType == ServerType.TYPE_MATCH)
                            {
                                UIManage.Instance.ShowAlert(string.Empty, Utility.GetPlatfromEncodingString(message.szContent), true, "确定", null);
                            }
                        }
                    }
                    // Checked last, after the socket, scene and UI calls in this method have been
                    // issued. Application.Quit has no effect when running inside the Unity editor.
                    if ((message.wMessageType & SMT_CLOSE_GAME_CLIENT) != 0)
                    {
                        Application.Quit();
                    }
                    break;
                }
        }
    }

    #endregion

    #region MDM_GR_SERVER_INFO

    /// <summary>
    /// The online-count sub id is matched but does nothing. Every message under this main id is
    /// dropped.
    /// </summary>
    public static void MDM_GR_SERVER_INFO_Handler(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GR_ONLINE_COUNT_INFO:
                {
                    break;
                }
        }
    }

    #endregion

    #region MDM_GR_STATUS

    /// <summary>
    /// Table info is matched against 2 + 18 × 512 = 9218 bytes and parsed into all 512 slots. Table
    /// status is parsed directly from its 4-byte payload. The note sub id is logged only.
    /// </summary>
    public static void MDM_GR_STATUS_Handler(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GR_TABLE_INFO://桌子信息
                {
                    data = CmdStruct.PolishingStruct(data, CMD_GR_TableInfo.Size);
                    CMD_GR_TableInfo tableStatus = new CMD_GR_TableInfo();
                    tableStatus.Init(data);
                    EventDispatcher.EventTableInfo(tableStatus);
                    Log.Debug("SUB_GR_TABLE_INFO---桌子信息");
                    break;
                }
            case SUB_GR_TABLE_STATUS://桌子状态
                {
                    Log.Debug("SUB_GR_TABLE_STATUS---桌子状态");
                    CMD_GR_TableStatus tableStatus = new CMD_GR_TableStatus();
                    tableStatus.Init(data);
                    EventDispatcher.EventTableStatus(tableStatus);
                    break;
                }
            case SUB_GR_TABLE_NOTE://
                {
                    Log.Debug("SUB_GR_TABLE_NOTE");
                    break;
                }
        }
    }

    #endregion

    #region MDM_GR_MATCH
    /// <summary>
    /// Two switches on the same sub id run one after the other. The first holds 101, 102 and 406,
    /// and the second holds 400–408 except 406, so at most one case fires. Only 406 reaches
    /// MatchManager; every other match id just logs.
    /// </summary>
    public static void MDM_GR_MATCH_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GR_MATCH_REQUEST:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 要求报名比赛");
                    break;
                }
            case SUB_GR_MATCH_RESULT:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 报名结果");
                    break;
                }
            case SUB_GR_MATCH_STATUS:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_STATUS- 比赛消息1 - 比赛状态");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_STATUS(data);
                    break;
                }
        }

        switch (cmd.wSubCmdID)
        {
            case SUB_GR_MATCH_FEE:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 报名费用");
                    break;
                }
            case SUB_GR_MATCH_NUM:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_NUM- 比赛消息1 - 等待人数");
                    break;
                }
            case SUB_GR_LEAVE_MATCH:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_LEAVE_MATCH- 比赛消息1 - 退出比赛");
                    break;
                }
            case SUB_GR_MATCH_INFO:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_INFO- 比赛消息1 - 比赛信息");
                    break;
                }
            case SUB_GR_MATCH_WAIT_TIP:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_WAIT_TIP- 比赛消息1- 等待提示");
                    break;
                }
            case SUB_GR_MATCH_RESULT2:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_RESULT2- 比赛消息1 - 比赛结果");
                    break;
                }
            case SUB_GR_MATCH_USER_COUNT:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_USER_COUNT- 比赛消息1 - 参赛人数");
                    break;
                }
            case SUB_GR_MATCH_DESC:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_DESC- 比赛消息1 - 比赛描述");
                    break;
                }
        }
    }

    /// <summary>
    /// Each of the nine sub ids 400–408 is logged and its raw bytes are passed to the MatchManager
    /// method of the same name. Parsing is left to MatchManager, and unlisted ids are ignored.
    /// </summary>
    public static void MDM_GR_MATCH_T_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GR_MATCH_FEE:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息2 - 报名费用");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_FEE(data);
                    break;
                }
            case SUB_GR_MATCH_NUM:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_NUM- 比赛消息2 - 等待人数");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_NUM(data);
                    break;
                }
            case SUB_GR_LEAVE_MATCH:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_LEAVE_MATCH- 比赛消息2 - 退出比赛");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_LEAVE_MATCH(data);
                    break;
                }
            case SUB_GR_MATCH_INFO:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_INFO- 比赛消息2 - 比赛信息");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_INFO(data);
                    break;
                }
            case SUB_GR_MATCH_WAIT_TIP:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_WAIT_TIP- 比赛消息2 - 等待提示");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_WAIT_TIP(data);
                    break;
                }
            case SUB_GR_MATCH_RESULT2:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_RESULT2- 比赛消息2 - 比赛结果");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_RESULT2(data);
                    break;
                }
            case SUB_GR_MATCH_STATUS:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_STATUS- 比赛消息2 - 比赛状态");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_STATUS(data);
                    break;
                }
            case SUB_GR_MATCH_USER_COUNT:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_USER_COUNT- 比赛消息2 - 参赛人数");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_USER_COUNT(data);
                    break;
                }
            case SUB_GR_MATCH_DESC:
                {
                    UnityEngine.Debug.Log("On_MATCH_T_SUB_GR_MATCH_DESC- 比赛消息2 - 比赛描述");
                    MatchManager.Instance.On_MATCH_T_SUB_GR_MATCH_DESC(data);
                    break;
                }
        }
    }
    #endregion
    /*********************************************************************************************/
}


/*******************************************************************************************
  *结构体集合
 */
/*********************************************************************************************/
#region MUD_GR_LOGIN
/******************************************************************/
//CMD_GR_LogonByUserID 
public class CMD_GR_LogonByUserID : StructBase
{

    /// <summary>
    /// Layout: three DWORDs, a 33-byte password, a DWORD device type and a 33-byte machine id. That
    /// totals 4 + 4 + 4 + 33 + 4 + 33 = 82, the value of Size.
    /// </summary>
    public uint dwLabbyVersion;						    //大厅版本
    public uint dwProcessVersion;					        //进程版本
    public uint dwUserID;							        //用户 I D
    public string szPassWord;						            //登录密码
    public uint dwDeviceType;						        //设备类型
    public string szComputerID;					            //机器标识
    public CMD_GR_LogonByUserID()
    {

    }

    public static int Size
    {
        get
        {
            return 82;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        dwLabbyVersion = ReadDWord();
        dwProcessVersion = ReadDWord();
        dwUserID = ReadDWord();
        szPassWord = ReadString(33);
        dwDeviceType = ReadDWord(); ;
        szComputerID = ReadString(33);

    }

    /// <summary>
    /// Writes the fields in the same sequence Init reads them, so a struct written here and read
    /// back by Init ends up with the same values. base.ToArray returns the accumulated bytes.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwLabbyVersion);
        WriteDWord(dwProcessVersion);
        WriteDWord(dwUserID);
        WriteString(szPassWord, 33);
        WriteDWord(dwDeviceType);
        WriteString(szComputerID, 33);

        return base.ToArray();
    }
}

/******************************************************************/
//CMD_GR_LogonSuccess 登录成功
public class CMD_GR_LogonSuccess : StructBase
{

    public uint dwUserID;							        //用户标识

    public CMD_GR_LogonSuccess()
    {

    }


    public static int Size
    {
        get
        {
            // A single DWORD user id, 4 bytes.
            return 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        dwUserID = ReadDWord();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);


        return base.ToArray();
    }
}

/******************************************************************/
//CMD_GR_LogonError  登录失败
public class CMD_GR_LogonError : StructBase
{

    public int lErrorCode;							        //错误代码
    /// <summary>
    /// The description is kept as raw bytes. Decoding is left to whoever handles
    /// EventUserLogonError.
    /// </summary>
    public byte[] szErrorDescribe;                          //错误描述

    public ushort wKindID;                                    //经常列表
    public ushort wServerID;								//类型索引

    public CMD_GR_LogonError()
    {

    }

    public static int Size
    {
        get
        {
            // 4 + 128 + 2 + 2 = 136: error code, description, then the two word fields.
            return 136;
        }

    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        lErrorCode = ReadLong();
        szErrorDescribe = ReadBytes(128 );
        wKindID = ReadWord();
        wServerID = ReadWord();
    }
}
#endregion

#region MDM_GR_USER
#region CMD_GR_UserStatus 用户状态

public class CMD_GR_UserStatus : StructBase
{
    public uint dwUserID;							        //用户标识
    public ushort wTableID;							        //桌子位置
    public ushort wChairID;							        //椅子位置
    public byte cbUserStatus;							        //用户状态

    public CMD_GR_UserStatus()
    {

    }

    public static int Size
    {
        get
        {
            // 4 + 2 + 2 + 1 = 9 bytes: user id, table, chair, then a one-byte status.
            return 4 + 2 + 2 + 1;
        }

    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        dwUserID = ReadDWord();
        wTableID = ReadWord();
        wChairID = ReadWord();
        cbUserStatus = ReadByte();

    }
}
#endregion
#region CMD_GR_UserScore 用户分数
public class CMD_GR_UserScore : StructBase
{
    public int lLoveliness;							        //用户魅力
    public uint dwUserID;							        //用户标识
    /// <summary>
    /// Created with the object so Init can fill it in place from a slice of tagUserScore.Size
    /// bytes.
    /// </summary>
    public tagUserScore UserScore = new tagUserScore();						        //积分信息

    public CMD_GR_UserScore()
    {

    }


    public static int Size
    {
        get
        {
            return 4 + 2 + tagUserScore.Size;
        }

    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        // Reads a 4-byte loveliness value, then a DWORD user id, then hands the next
        // tagUserScore.Size bytes to the nested struct's own Init.
        lLoveliness = ReadLong();
        dwUserID = ReadDWord();
        UserScore.Init(ReadBytes(tagUserScore.Size));
    }
}
#endregion
#region CMD_GR_UserSitReq 用户坐下

public class CMD_GR_UserSitReq : StructBase
{
    public ushort wTableID;							        //桌子号码
    public ushort wChairID;							        //椅子号码
    public byte cbPassLen;							        //密码长度
    public byte[] szTablePass;

    public CMD_GR_UserSitReq()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 2 + 1 + 33 = 38 bytes. cbPassLen is carried separately from the fixed 33-byte
            // password field.
            return 2 + 2 + 1 + 33;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wTableID = ReadWord();
        wChairID = ReadWord();
        cbPassLen = ReadByte();
        szTablePass = ReadBytes(33);

    }
    public override byte[] ToArray()
    {
        WriteWord(wTableID);
        WriteWord(wChairID);
        WriteByte(cbPassLen);
        // The password is written as a fixed 33-byte field regardless of cbPassLen.
        WriteBytes(szTablePass, 33);

        return base.ToArray();
    }
}
#endregion
#region CMD_GR_SitFailed 坐下失败
public class CMD_GR_SitFailed : StructBase
{
    public byte[] szFailedDescribe;
    public CMD_GR_SitFailed()
    {

    }

    public static int Size
    {
        get
        {
            // One 256-byte description field, kept undecoded.
            return 256;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        szFailedDescribe = ReadBytes(256);


    }
}
#endregion
#region CMD_GR_UserChat 用户聊天
public class CMD_GR_UserChat : StructBase
{
    public ushort wChatLength;							    //信息长度
    public uint crFontColor;							    //信息颜色
    public uint dwSendUserID;							    //发送用户
    public uint dwTargetUserID;						        //目标用户
    public byte[] szChatMessage;

    public CMD_GR_UserChat()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 4 + 4 + 4 + 128 = 142 bytes, header fields before the message.
            return 128 + 14;
        }

    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wChatLength = ReadWord();
        crFontColor = ReadCOLORREF();
        dwSendUserID = ReadDWord();
        dwTargetUserID = ReadDWord();
        // Always reads 128 bytes whatever wChatLength says. ToArray likewise writes a fixed
        // 128-byte field.
        szChatMessage = ReadBytes(128);
    }

    public override byte[] ToArray()
    {
        WriteWord(wChatLength);
        WriteCOLORREF(crFontColor);
        WriteDWord(dwSendUserID);
        WriteDWord(dwTargetUserID);
        WriteBytes(szChatMessage, 128);
        return base.ToArray();
    }


}
#endregion
#endregion

#region MDM_GR_STATUS
#region tagTableStatus 桌子信息
public class tagTableStatus : StructBase
{
    public byte bTableLock;
    public byte bPlayStatus;							    //游戏状态
    public byte[] szTableNote;

    public tagTableStatus()
    {

    }

    public static int Size
    {
        get
        {
            // Two status bytes plus a 16-byte note, 18 bytes. This is the per-table stride inside
            // CMD_GR_TableInfo.
            return 2 + 16;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        bTableLock = ReadByte();
        bPlayStatus = ReadByte();
        szTableNote = ReadBytes(16);

    }

    public override byte[] ToArray()
    {
        WriteByte(bTableLock);
        WriteByte(bPlayStatus);
        WriteBytes(szTableNote, 16);
        return base.ToArray();
    }
}
#endregion

#region CMD_GR_TableInfo  桌子配置
public class CMD_GR_TableInfo : StructBase
{
    public ushort wTableCount;							    //桌子数目
    /// <summary>
    /// A fixed 512 slots independent of wTableCount. ToArray writes every slot, so each must hold
    /// an object before it is called; Init fills them all.
    /// </summary>
    public tagTableStatus[] TableStatus = new tagTableStatus[512];

    public CMD_GR_TableInfo()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 18 × 512 = 9218 bytes.
            return 2 + tagTableStatus.Size * 512;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wTableCount = ReadWord();
        // Parses all 512 slots even when wTableCount is smaller. Slots beyond the count are still
        // built from whatever bytes occupy those positions.
        for (int i = 0; i < TableStatus.Length; i++)
        {
            TableStatus[i] = new tagTableStatus();
            TableStatus[i].Init(ReadBytes(tagTableStatus.Size));
        }


    }

    public override byte[] ToArray()
    {
        WriteWord(wTableCount);
        for (int i = 0; i < TableStatus.Length; i++)
        {
            WriteBytes(TableStatus[i].ToArray(), tagTableStatus.Size);
        }
        return base.ToArray();

    }
}
#endregion

#region CMD_GR_TableStatus 桌子状态
public class CMD_GR_TableStatus : StructBase
{
    public ushort wTableID;							        //桌子位置
    public byte bTableLock;							        //锁定标志
    public byte bPlayStatus;							        //游戏状态

    public CMD_GR_TableStatus()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 1 + 1 = 4 bytes: table id, lock flag, play status.
            return 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wTableID = ReadWord();
        bTableLock = ReadByte();
        bPlayStatus = ReadByte();
    }
}
#endregion
#endregion

#region MDM_GR_SYSTEM

#region CMD_GR_Message 系统消息
public class CMD_GR_Message : StructBase
{
    public ushort wMessageType;							    //消息类型
    public ushort wMessageLength;							//消息长度
    public byte[] szContent;							        //消息内容

    public CMD_GR_Message()
    {

    }

    public static int Size
    {
        get
        {
            // Two words plus 1024 content bytes, 1028 in all.
            return 2 * 2 + 1024; 
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wMessageType = ReadWord();
        wMessageLength = ReadWord();
        // Always takes 1024 bytes; wMessageLength does not limit the read. The handler decodes the
        // whole array.
        szContent = ReadBytes(1024);

    }
}
#endregion
#endregion

#region MDM_GR_MATCH
#region CMD_GR_MatchReq 请求比赛
public class CMD_GR_MatchReq : StructBase
{
    public ushort wUserCounts;        //总人数
    public byte[] szMatchTime;				//开赛时间
    public byte cbCanRegister;			    //是否已经开赛
    public long lMatchFare;			            //报名费用
    public int lMatchLength;				//比赛时间

    public CMD_GR_MatchReq()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 60 + 1 + 8 + 4 = 75 bytes. The start time spans 30 × 2 bytes and the fare is
            // read as an 8-byte value.
            return 2 + 30 * 2 + 1 + 8 + 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wUserCounts = ReadWord();
        szMatchTime= ReadBytes(30 * 2);
        cbCanRegister = ReadByte();
        lMatchFare = ReadLongLong();
        lMatchLength = ReadLong();
    }
}
#endregion

#region CMD_GR_MatchAck 应答比赛
public class CMD_GR_MatchAck : StructBase
{
    /// <summary>
    /// DWORD - 用户I D
    /// </summary>
    public uint dwUserID;						
    /// <summary>
    /// BYTE - 是否已报名
    /// </summary>
    public byte cbMatchRegister;		
    /// <summary>
    /// BYTE - 是否已经开赛
    /// </summary>
    public byte cbMatchTime;

    public CMD_GR_MatchAck()
    {

    }


    public static int Size
    {
        get
        {
            // 4 + 1 + 1 = 6 bytes. Init and ToArray use the same sequence, so this struct
            // round-trips.
            return 4 + 1 + 1;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        dwUserID = ReadDWord();
        cbMatchRegister = ReadByte();
        cbMatchTime = ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteByte(cbMatchRegister);
        WriteByte(cbMatchTime);


        return base.ToArray();
    }
}
#endregion

#region CMD_GR_MatchResult 比赛结果
public class CMD_GR_MatchResult : StructBase
{
    public byte cbMatchResult;			//结果标志
    public byte[] szContent;           //操作提示

    public CMD_GR_MatchResult()
    {

    }

    public static int Size
    {
        get
        {
            // A one-byte result flag then a 100-byte text field, 101 bytes.
            return 1 + 100;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        cbMatchResult = ReadByte();
        szContent = ReadBytes(100);
    }
}
#endregion

#region CMD_GR_MatchRegister  比赛报名
public class CMD_GR_MatchRegister : StructBase
{
    public byte bNullity;
    public CMD_GR_MatchRegister()
    {

    }

    public static int Size
    {
        get
        {
            // A single byte.
            return 1;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        bNullity = ReadByte();
    }
}
#endregion

#region MDM_GR_MATCH_T

#region CMD_GR_Match_FEE
public class CMD_GR_Match_FEE : StructBase
{
    public uint dwFEE;

    public CMD_GR_Match_FEE()
    {

    }

    public static int Size
    {
        get
        {
            // One DWORD fee, 4 bytes. It is written back by ToArray in the same position.
            return 4;
        }
    }


    public override void Init(byte[] data)
    {
        base.Init(data);
        dwFEE = ReadDWord();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwFEE);
        return base.ToArray();
    }
}
#endregion

#region CMD_GR_Match_Num
public class CMD_GR_Match_Num : StructBase
{
    public uint dwWaitting;
    public uint dwTotal;
    public uint dwMatchTotal;

    public CMD_GR_Match_Num()
    {

    }

    public static int Size
    {
        get
        {
            // Three DWORD counters, 12 bytes, read in declaration order.
            return 4 + 4 + 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        dwWaitting = ReadDWord();
        dwTotal = ReadDWord();
        dwMatchTotal = ReadDWord();
    }

}
#endregion

#region CMD_GR_Match_Info

public class CMD_GR_Match_Info : StructBase
{
    public byte[] szTitle;
    public ushort wGameCount;

    public CMD_GR_Match_Info()
    {

    }

    public static int Size
    {
        get
        {
            // A 256-byte title followed by a word count, 258 bytes.
            return 256 + 2;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        szTitle = ReadBytes(256);
        wGameCount = ReadWord();

    }
}
#endregion

#region CMD_GR_Match_Wait_Tip

public class CMD_GR_Match_Wait_Tip : StructBase
{
    public long lScore;
    public ushort wRank;
    public ushort wCurTableRank;
    public ushort wUserCount;
    public ushort wPlayingTable;
    public byte[] szMatchName;

    public CMD_GR_Match_Wait_Tip()
    {

    }

    public static int Size
    {
        get
        {
            // 8 + 4 × 2 + 16 × 2 = 48: an 8-byte score, four words, then a 32-byte name.
            return 8 + 4 * 2 + 16 * 2;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        lScore = ReadLongLong();
        wRank = ReadWord();
        wCurTableRank = ReadWord();
        wUserCount = ReadWord();
        wPlayingTable = ReadWord();
        szMatchName = ReadBytes(16 * 2);
    }
}
#endregion

#region CMD_GR_MatchResult2
public class CMD_GR_MatchResult2 : StructBase
{
    public ushort wRank;
    public uint dwGold;
    public uint dwMedal;
    public uint dwExperience;

    public CMD_GR_MatchResult2()
    {

    }

    public static int Size
    {
        get
        {
            // 2 + 4 + 4 + 4 = 14 bytes.
            return 2 + 4 + 4 + 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        wRank = ReadWord();
        dwGold = ReadDWord();
        // dwExperience is read before dwMedal, so the byte order differs from the order the fields
        // are declared.
        dwExperience = ReadDWord();
        dwMedal = ReadDWord();
    }
}
#endregion


#region CMD_GR_MatchDesc
public class CMD_GR_MatchDesc : StructBase
{
    public byte[] szTitle;
    public byte[] szDescribe;
    public uint crTitleColor;
    public uint crDescribeColor;

    public CMD_GR_MatchDesc()
    {

    }

    public static int Size
    {
        get
        {
            // 64 + 256 + 4 + 4 = 328 bytes. Both colours come after the two text fields.
            return 64 + 256 + 4 + 4;
        }

    }

    public override void Init(byte[] data)
    {
        base.Init(data);

        szTitle = ReadBytes(64);
        szDescribe = ReadBytes(256);
        crTitleColor = ReadCOLORREF();
        crDescribeColor = ReadCOLORREF();
    }

}
#endregion

/*********************************************************************************************/
#endregion
#endregion
