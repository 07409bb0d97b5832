/*
 * Holds the protocol constants shared by the client's network code and sends each received packet
 * to its handler. The constants cover the socket version, packet limit, 16-bit "invalid" markers,
 * gender, game genre flags, terminal types, prop type codes and chair counts. CmdDispatch.Dispatch
 * switches on the header's wMainCmdID and passes the header and the raw payload to a static
 * handler on CmdFrame, CmdPlatform or CmdGame. Each of those handlers then switches on the sub
 * command. A main ID with no case, and MDM_GR_LOGON_ROOM, are dropped without any action.
 */
using UnityEngine;

internal class CMD
{
    public const int VER_SOCKET = 0x41;                 //网络版本

    public const int PACKET_MAX_SIZE = 8192;            //数据大小
    /// <summary>
    /// All three markers equal ushort.MaxValue (65535), so real word, chair and table values must
    /// stay below 0xFFFF to be told apart from "none".
    /// </summary>
    public const int INVALID_WORD = 0xFFFF;             //无效数值
    public const int INVALID_CHAIR = 0xFFFF;            //无效椅子
    public const int INVALID_TABLE = 0xFFFF;            //无效桌子

    //语音长度
    public const int SOUND_LEN = 32;                     //语音长度
    public const int MAX_CHAT_LEN = 128;                 //聊天长度

    //性别定义
    public const int GENDER_NULL = 0;                    //类型资料
    /// <summary>
    /// These gender codes (boy 1, girl 2) differ from the GENDER_* values in CmdGlobal (boy 0, girl
    /// 1), so a comparison must use the set that matches where the value came from.
    /// </summary>
    public const int GENDER_BOY = 0x0001;                //类型资料
    public const int GENDER_GIRL = 0x0002;                //类型资料

    //游戏集市
    public const int GAME_GENRE_SCORE = 0x0001;          //游戏类型
    public const int GAME_GENRE_GOLD = 0x0002;           //游戏类型
    public const int GAME_GENRE_MATCH = 0x0004;          //游戏类型
    public const int GAME_GENRE_EDUCATE = 0x0008;          //游戏类型
    public const int GAME_GENRE_MATCH_T = 0x0010;          //游戏类型


    //平台终端
    public const int GP_CT_PC = 0x00;                    //PC 终端
    public const int GP_CT_MOBILE = 0x01;                //手机终端

    //终端子项
    public const int GP_CST_PC_WINDOWS = 0x00;            //Windows 终端
    public const int GP_CST_MOBILE_NOKIA = 0x01;          //Nokia 终端
    public const int GP_CST_MOBILE_SE = 0x02;             //索爱终端
    public const int GP_CST_MOBILE_MOTOLOLA = 0x03;       //摩托罗拉终端

    //道具种类

    public const int PROP_DOUBLE = 0x00;                //双倍积分道具
    public const int PROP_FOURDOLD = 0x01;              //四倍积分道具
    public const int PROP_NEGAGIVE = 0x02;              //负分清零道具
    public const int PROP_FLEE = 0x03;                  //护身符道具
    public const int PROP_BUGLE = 0x04;                 //小喇叭(大喇叭)
    public const int PROP_KICK = 0x05;                  //防踢卡
    public const int PROP_SHIELD = 0x06;                //护盾
    public const int PROP_MEMBER_1 = 0x07;              //一天会员卡
    public const int PROP_MEMBER_2 = 0x08;              //七天会员卡
    public const int PROP_MEMBER_3 = 0x09;              //三十天会员卡
    public const int PROP_MEMBER_4 = 0x0A;              //九十天会员卡
    public const int PROP_MEMBER_5 = 0x0B;              //一天会员魔卡
    public const int PROP_MEMBER_6 = 0x0C;              //七天会员魔卡
    public const int PROP_MEMBER_7 = 0x0D;              //三十天会员魔卡
    public const int PROP_MEMBER_8 = 0x0E;              //九十天会员魔卡

    //桌椅
    public const int MAX_CHAIR = 300;
    public const int MAX_CHAIR_NORMAL =  8;             //玩家的【正式】台子的个数


    /// <summary>
    /// Lists all 15 prop codes in ascending order, so position i holds code i; a new prop must be
    /// added both as a constant and here to be counted.
    /// </summary>
    public static int[] g_PropTypeList = {
                                    PROP_DOUBLE,
                                    PROP_FOURDOLD,
                                    PROP_NEGAGIVE,
                                    PROP_FLEE,
                                    PROP_BUGLE,
                                    PROP_KICK,
                                    PROP_SHIELD,
                                    PROP_MEMBER_1,
                                    PROP_MEMBER_2,
                                    PROP_MEMBER_3,
                                    PROP_MEMBER_4,
                                    PROP_MEMBER_5,
                                    PROP_MEMBER_6,
                                    PROP_MEMBER_7,
                                    PROP_MEMBER_8
                                };

    /// <summary>
    /// Set once during static initialisation from the list length (15). It is a static field rather
    /// than a const, so it does not follow later changes to g_PropTypeList.
    /// </summary>
    public static int PROPERTY_COUNT = g_PropTypeList.Length;
}

/// <summary>
/// 命令转发类
/// </summary>
internal class CmdDispatch
{
    /// <summary>
    /// All members are static, so instances carry no state.
    /// </summary>
    public CmdDispatch()
    {
    }

    /// <summary>
    /// The switch uses only the main command ID, so it needs the header already parsed from the
    /// packet. The same data array is passed on unchanged, and each handler parses it for its own
    /// sub command.
    /// </summary>
    public static void Dispatch(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wMainCmdID)
        {
            // Main ID 0 is the kernel channel; its detect sub command is answered at once by
            // CmdFrame.
            case CmdFrame.MDM_KN_COMMAND: //低级命令
                CmdFrame.MDM_KN_COMMAND_Handler(cmdCommand, data);
                break;
            case CmdPlatform.MDM_GP_LOGON: //平台
                CmdPlatform.OnMainLogon(cmdCommand, data);
                break;
            case CmdPlatform.MDM_GP_LOWPRO: //救济平台消息
                CmdPlatform.OnMainLowPro(cmdCommand, data);
                break;
            case CmdPlatform.MDM_GP_BANK:
                CmdPlatform.OnMainBank(cmdCommand, data);
                break;

            case CmdPlatform.MDM_GP_SERVER_LIST://游戏列表
                CmdPlatform.OnMainServerList(cmdCommand, data);
                break;

            case CmdPlatform.MDM_GP_SYSTEM://系统消息
                CmdPlatform.OnMainSystem(cmdCommand, data);
                break;

            case CmdPlatform.MDM_GP_USER://用戶消息
                CmdPlatform.OnMainUser(cmdCommand, data);
                break;

            case CmdGame.MDM_GR_LOGON:  //登录
                CmdGame.MDM_GR_LOGON_Handler(cmdCommand, data);
                break;
            //用户
            case CmdGame.MDM_GR_USER:
                CmdGame.MDM_GR_USER_Handler(cmdCommand, data);
                break;
            //信息消息
            case CmdGame.MDM_GR_INFO:
                CmdGame.MDM_GR_INFO_Handler(cmdCommand, data);
                break;
            //状态和树
            case CmdGame.MDM_GR_STATUS:
                CmdGame.MDM_GR_STATUS_Handler(cmdCommand, data);
                break;
            //房间登录
            case CmdGame.MDM_GR_LOGON_ROOM:
                // Room logon packets match this case, so they never reach the default branch, but
                // they are not processed.
                break;
            //房间系统消息
            case CmdGame.MDM_GR_SYSTEM:
                CmdGame.MDM_GR_SYSTEM_Handler(cmdCommand, data);
                break;
            //房间信息
            case CmdGame.MDM_GR_SERVER_INFO:
                CmdGame.MDM_GR_SERVER_INFO_Handler(cmdCommand, data);
                break;
            //游戏积分赛
            case CmdGame.MDM_GR_MATCH:
                CmdGame.MDM_GR_MATCH_Handler(cmdCommand, data);
                break;
            //游戏积分赛
            case CmdGame.MDM_GR_MATCH_T:
                CmdGame.MDM_GR_MATCH_T_Handler(cmdCommand, data);
                break;
            //操作
            case CmdFrame.MDM_GF_PRESENT:
                CmdFrame.MDM_GF_PRESENT_Handler(cmdCommand, data);
                break;
            //道具信息
            case CmdFrame.MDM_GP_PROP:
                CmdFrame.MDM_GP_PROP_Handler(cmdCommand, data);
                break;

            //框架消息
            case CmdFrame.MDM_GF_FRAME:
                CmdFrame.MDM_GF_FRAME_Handler(cmdCommand, data);
                break;
            //游戏消息
            case CmdFrame.MDM_GF_GAME:
                CmdFrame.MDM_GF_GAME_Handler(cmdCommand, data);
                break;
            // Unknown main IDs are ignored without a log entry.
            default:
                break;
        }
    }
}
