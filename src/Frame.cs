/*
 * Handles game-frame, gift, prop and kernel packets and defines their wire structs. CmdDispatch
 * calls one handler per main ID, and the handler switches on wSubCmdID. It then parses the payload
 * with a StructBase subclass's Init, or passes the raw bytes on. The results go to EventDispatcher
 * events, to DataManager.Instance.UserData, or to CmdHuapai/CmdHuapaiMulti for card-game packets.
 * Sub IDs repeat across main commands (1 means game info, prop list, flower or detect socket), so
 * a sub ID has meaning only with its main ID. Each struct's Size hides the base one with new and
 * equals the bytes its Init reads in field order.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 框架命令
/// </summary>
internal class CmdFrame
{
    //主命令
    public const int MDM_GF_GAME = 400;                 //游戏消息
    public const int MDM_GF_FRAME = 401;                //框架消息
    public const int MDM_GF_PRESENT = 402;              //礼物消息
    public const int MDM_GF_BANK = 403;                 //银行消息
    /// <summary>
    /// The prop main command is 130, outside the 400-series frame range, yet CmdDispatch still
    /// sends it to this class.
    /// </summary>
    public const int MDM_GP_PROP = 130;                 //道具消息

    //道具子命令
    public const int SUB_GP_PROP_LIST = 1;              //道具列表
    public const int SUB_GP_BUY_PROP = 2;               //购买道具
    public const int SUB_GP_USER_PROP_BOX = 3;          //用户道具箱

    //框架子命令
    public const int SUB_GF_INFO = 1;                   //游戏信息
    public const int SUB_GF_USER_READY = 2;             //用户同意
    public const int SUB_GF_LOOKON_CONTROL = 3;         //旁观控制
    public const int SUB_GF_KICK_TABLE_USER = 4;        //踢走用户
    public const int SUB_GF_OPTION = 100;               //游戏配置
    public const int SUB_GF_SCENE = 101;                //场景信息
    public const int SUB_GF_USER_CHAT = 200;            //用户聊天
    public const int SUB_GF_MESSAGE = 300;              //系统消息
    public const int SUB_GF_MATCH_ARRANGE = 400;        //比赛安排

    //银行子命令
    public const int SUB_GF_BANK_STORAGE = 450;         //银行存储
    public const int SUB_GF_BANK_GET = 451;             //银行提取
    public const int SUB_GF_BANK_PRESENT_QUERY = 452;   //赠送查询
    public const int SUB_GF_BANK_PRESENT = 453;         //银行赠送

    //礼物子命令
    public const int SUB_GF_FLOWER_ATTRIBUTE = 501;     //鲜花属性
    /// <summary>
    /// MDM_GF_PRESENT_Handler switches on the small values 1, 2 and 4 (flower, bugle, buy result).
    /// </summary>
    public const int SUB_GF_FLOWER = 1;                 //赠送鲜花
    public const int SUB_GF_EXCHANGE_CHARM = 502;       //兑换魅力
    public const int SUB_GF_PROPERTY = 550;             //道具消息
    public const int SUB_GF_PROPERTY_RESULT = 551;      //道具结果
    public const int SUB_GF_RESIDUAL_PROPERTY = 552;    //剩余道具
    public const int SUB_GF_PROP_ATTRIBUTE = 553;       //道具属性
    public const int SUB_GF_PROP_BUGLE = 2;             //喇叭道具
    public const int BUGLE_MAX_CHAR = 120;              //喇叭字数
    public const int SUB_GF_BUY_PROP = 3;               //购买道具
    public const int SUB_GF_BUY_PROP_RESULT = 4;        //购买结果

    //游戏状态
    public const int GS_FREE = 0;                       //空闲状态
    public const int GS_PLAYING = 100;                  //游戏状态

    //消息类型
    public const int SMT_INFO = 0x0001;                 //信息消息
    public const int SMT_EJECT = 0x0002;                //弹出消息
    public const int SMT_GLOBAL = 0x0004;               //全局消息
    public const int SMT_CLOSE_GAME = 0x1000;           //关闭游戏
    public const int SMT_MATCH_INFO = 0x0010;           //比赛消息

    //内核命令
    public const int MDM_KN_COMMAND = 0;                //内核命令
    public const int SUB_KN_DETECT_SOCKET = 1;          //检测命令
    public const int SUB_KN_SHUT_DOWN_SOCKET = 2;       //中断网络
    public const int SUB_KN_SEND_SERVER_TOKEN = 3;      //发送令牌

    public CmdFrame()
    {
    }

    /// <summary>
    /// A detect-socket probe raises the local event and then sends the same main and sub IDs back
    /// to the server as the reply. Shutdown and token commands are only logged.
    /// </summary>
    public static void MDM_KN_COMMAND_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_KN_DETECT_SOCKET:
                EventDispatcher.EventNetKNDetectSocket();
                SocketManage.Instance.SendCmd(MDM_KN_COMMAND, SUB_KN_DETECT_SOCKET, true);
                break;
            case SUB_KN_SHUT_DOWN_SOCKET:
                Log.Debug("*************中断网络************");
                break;
            case SUB_KN_SEND_SERVER_TOKEN:
                Log.Debug("*************发送令牌************");
                break;
        }
    }

    /// <summary>
    /// Option and message payloads are padded before parsing; the scene payload goes out raw;
    /// lookon and ready are only logged.
    /// </summary>
    public static void MDM_GF_FRAME_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GF_OPTION:
                Log.Debug("SUB_GF_OPTION---游戏配置");
                On_CMD_GF_Option(data);
                break;
            case SUB_GF_SCENE:
                Log.Debug("SUB_GF_SCENE---场景信息");
                On_SUB_GF_SCENE(data);
                break;
            case SUB_GF_MESSAGE:
                Log.Debug("SUB_GF_MESSAGE---系统消息");
                On_SUB_GF_MESSAGE(data);
                break;
            case SUB_GF_LOOKON_CONTROL:
                Log.Debug("SUB_GF_LOOKON_CONTROL---旁观控制");
                break;
            case SUB_GF_USER_CHAT:
                // Chat is parsed into CMD_GR_UserChat, not the CMD_GF_UserChat defined below, and
                // without padding, so Init receives the payload as it arrived.
                CMD_GR_UserChat userChat = new CMD_GR_UserChat();
                userChat.Init(data);
                Debug.Log("游戏中,用户聊天：" + Utility.GetPlatfromEncodingString(userChat.szChatMessage));
                EventDispatcher.EventUserChat(userChat);
                break;
            case SUB_GF_MATCH_ARRANGE:
                Log.Debug("SUB_GF_MATCH_ARRANGE---比赛安排");
                MatchManager.Instance.On_MATCH_SUB_GF_MATCH_ARRANGE(data);
                break;
            case SUB_GF_USER_READY:
                Log.Debug("SUB_GF_USER_READY---用户同意");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// For buy results only the first payload byte is kept; an empty payload makes data[0] throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static void MDM_GF_PRESENT_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GF_FLOWER:
                CMD_GF_GiftNotify giftNotify = new CMD_GF_GiftNotify();
                giftNotify.Init(data);
                EventDispatcher.EventGiftNotify(giftNotify);
                break;
            case SUB_GF_PROP_BUGLE:
                CMD_GF_BugleProperty bugleProperty = new CMD_GF_BugleProperty();
                bugleProperty.Init(data);
                EventDispatcher.EventBugleProperty(bugleProperty);
                break;
            case SUB_GF_BUY_PROP_RESULT:
                DataManager.Instance.UserData.isPropGet = data[0];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A new prop list replaces the stored one without raising an event. A prop box is stored and
    /// also raised as an event. A buy reply stores data[0], as in the gift handler.
    /// </summary>
    public static void MDM_GP_PROP_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GP_PROP_LIST:
                CMD_PROP_LIST propList = new CMD_PROP_LIST();
                propList.Init(data);
                DataManager.Instance.UserData.PropList = propList;
                break;
            case SUB_GP_USER_PROP_BOX:
                CMD_USER_PROP_BOX propBox = new CMD_USER_PROP_BOX();
                propBox.Init(data);
                DataManager.Instance.UserData.UserPropBox = propBox;
                EventDispatcher.UserPropBox(propBox);
                break;
            case SUB_GP_BUY_PROP:
                DataManager.Instance.UserData.isPropGet = data[0];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sub IDs here are plain numbers in the game's own protocol, not constants of this class. Most
    /// go to CmdHuapai; 110 and 105 go to the multi-player CmdHuapaiMulti; 160 goes straight to
    /// EventGameDispatcher without a log; 109 is only logged.
    /// </summary>
    public static void MDM_GF_GAME_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case 98:    //开始藏牌
                Log.Debug("SUB_S_GAME_STARTCANG---开始藏牌");
                CmdHuapai.On_SUB_S_GAME_STARTCANG(data);
                break;
            case 99:    //开始游戏
                Log.Debug("SUB_S_GAME_STARTPLAY---开始游戏");
                CmdHuapai.On_SUB_S_GAME_STARTPLAY(data);
                break;
            case 101:   //用户出牌
                Log.Debug("SUB_S_OUT_CARD---用户出牌");
                CmdHuapai.On_SUB_S_OUT_CARD(data);
                break;
            case 112:   //首轮藏牌发牌
                Log.Debug("SUB_S_SEND_CANGCARD---首轮藏牌发牌消息");
                CmdHuapai.On_SUB_S_SEND_CANGCARD(data);
                break;
            case 102:   //发牌消息
                Log.Debug("SUB_S_SEND_CARD---发牌消息");
                CmdHuapai.On_SUB_S_SEND_CARD(data);
                break;
            case 103:   //操作提示
                Log.Debug("SUB_S_OPERATE_NOTIFY---操作提示");
                CmdHuapai.On_SUB_S_OPERATE_NOTIFY(data);
                break;
            case 124:   //藏牌结果
                Log.Debug("SUB_S_CANG_RESULT---藏牌结果");
                CmdHuapai.On_SUB_S_CANG_RESULT(data);
                break;
            case 104:   //操作结果
                Log.Debug("SUB_S_OPERATE_RESULT---操作结果");
                CmdHuapai.On_SUB_S_OPERATE_RESULT(data);
                break;
            case 160:   //藏牌信息
                EventGameDispatcher.EventGameCangInfo(data);
                break;
            case 106:   //游戏结束
                Log.Debug("SUB_S_GAME_END---游戏结束");
                CmdHuapai.On_SUB_S_GAME_END(data);
                break;
            case 109:   //广告
                Log.Debug("SUB_S_GUANG_GAO---广告");
                break;
            case 110:   //多人花牌胡牌
                Log.Debug("多人花牌胡牌");
                CmdHuapaiMulti.On_SUB_S_TABLE_CARD(data);
                break;
            case 105:   //多人花牌胡牌分数
                Log.Debug("多人花牌胡牌分数");
                CmdHuapaiMulti.On_SUB_S_GAME_END_SCORE(data);
                break;
            case 130:   //托管
                Log.Debug("双别杆托管");
                CmdHuapai.On_SUB_S_TUO_GUAN(data);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Padding to CMD_GF_Option.Size (5) lets Init read all fields even from a short payload; a
    /// 4-byte payload gains one byte, and bAllowLookon is then read from that added byte.
    /// </summary>
    private static void On_CMD_GF_Option(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CMD_GF_Option.Size);
        CMD_GF_Option option = new CMD_GF_Option();
        option.Init(data);
        Log.Debug("option.bAllowLookon:" + option.bAllowLookon);
        Log.Debug("option.bGameStatus:" + option.bGameStatus);
        EventDispatcher.Event_CMD_GF_Option(option);
    }

    /// <summary>
    /// The scene layout depends on the game, so the bytes are forwarded unparsed for the game code
    /// to decode.
    /// </summary>
    private static void On_SUB_GF_SCENE(byte[] data)
    {
        EventDispatcher.EventScene(data);
    }

    /// <summary>
    /// Pads to 1028 bytes so the fixed 1024-byte content read cannot run past a short payload. Type
    /// 0x0011 (info + match) is saved to Global.MatchMsg unless it is the one listed
    /// elimination-start text. Every type except plain SMT_INFO (0x0001), including 0x0011, is also
    /// shown as a system message.
    /// </summary>
    private static void On_SUB_GF_MESSAGE(byte[] data)
    {
        Debug.Log("系统消息");
        data = CmdStruct.PolishingStruct(data, CMD_GF_Message.Size);
        CMD_GF_Message message = new CMD_GF_Message();
        message.Init(data);
        string content = Utility.GetPlatfromEncodingString(message.szContent);
        //比赛消息
        if (message.wMessageType == (SMT_INFO | SMT_MATCH_INFO) && content != "淘汰赛开始，祝您晋级成功!")
        {
            Global.MatchMsg = content;
        }
        if (message.wMessageType != SMT_INFO)
        {
            UIManage.Instance.ShowSysMsg(content);
        }
        Debug.Log("房间消息 F" + message.wMessageType + ":" + Utility.GetPlatfromEncodingString(message.szContent));
    }
}

///选项
public class CMD_GF_Info : StructBase
{
    public byte bAllowLookon;             //允许旁观
    public string szComputerID;            //机器序列号
    public string szPass;                     //游戏密码
    /// <summary>
    /// 67 = 1 (bAllowLookon) + 33 (computer ID) + 33 (password); Init and ToArray use the same
    /// field order, so a round trip keeps the layout.
    /// </summary>
    public static new int Size
    {
        get
        {
            return 67;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        this.bAllowLookon = this.ReadByte();
        this.szComputerID = this.ReadString(33);
        this.szPass = this.ReadString(33);
    }
    /// <summary>
    /// Writes each field and then returns the base buffer, so fields must be written in the same
    /// order Init reads them.
    /// </summary>
    public override byte[] ToArray()
    {
        this.WriteByte(bAllowLookon);
        this.WriteString(szComputerID, 33);
        this.WriteString(szPass, 33);
        return base.ToArray();
    }
}

//配置结构
public class CMD_GF_Option : StructBase
{
    public int bGameStatus;               //游戏状态
    public bool bAllowLookon;             //允许旁观

    public static new int Size
    {
        get
        {
            // Written as 1 + 4, but Init reads the 4-byte int first and the 1-byte bool after it.
            return 1 + 4;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        this.bGameStatus = ReadINT();
        this.bAllowLookon = this.ReadBoolean();
    }
}

//旁观设置
public class CMD_GF_LookonControl : StructBase
{
    public uint dwUserID;                    //用户标示
    public byte bAllowLookon;                //允许旁观

    public static new int Size
    {
        get
        {
            // A 4-byte user ID followed by a 1-byte flag, read in that order.
            return 4 + 1; 
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        this.dwUserID = this.ReadDWord();
        this.bAllowLookon = this.ReadByte();
    }
}

//踢走用户
public class CMD_GF_KickTableUser : StructBase
{
    public uint dwUserID;                    //用户标示
    public static new int Size
    {
        get
        {
            return 4;
        }
    }

    /// <summary>
    /// The payload is a single 4-byte user ID; ToArray writes it back in the same form.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        this.dwUserID = ReadDWord();
    }
    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        return base.ToArray();
    }
}

//聊天信息
public class CMD_GF_UserChat : StructBase
{
    public ushort wChatLength;               //信息长度
    public uint crFontColor;                 //信息颜色
    public uint dwSendUserID;                //发送用户
    public uint dwTargetUserID;              //目标用户
    public byte[] szChatMessage;             //聊天信息
    public static new int Size
    {
        get
        {
            // 142 = 2 + 4 + 4 + 4 + 128. The message field is always 128 bytes whatever
            // wChatLength says, so readers must use wChatLength or the string terminator to find
            // the text's end.
            return 2 + 4 + 4 + 4 + 128;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wChatLength = this.ReadWord();
        crFontColor = this.ReadCOLORREF();
        dwSendUserID = this.ReadDWord();
        dwTargetUserID = this.ReadDWord();
        szChatMessage = ReadBytes(128);
    }
    public override byte[] ToArray()
    {
        this.WriteWord(wChatLength);
        this.WriteCOLORREF(crFontColor);
        this.WriteDWord(dwSendUserID);
        this.WriteDWord(dwTargetUserID);
        WriteBytes(szChatMessage, 128);
        return base.ToArray();
    }
}

//系统消息
public class CMD_GF_Message : StructBase
{
    public ushort wMessageType;                  //消息类型
    public ushort wMessageLength;                 //消息长度
    public byte[] szContent;                     //消息内容
    public static new int Size
    {
        get
        {
            // 1028 = 2 + 2 + 1024; szContent always holds 1024 bytes regardless of wMessageLength.
            return 2 + 2 + 1024;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        this.wMessageType = ReadWord();
        this.wMessageLength = ReadWord();
        this.szContent = ReadBytes(1024);
    }
}
