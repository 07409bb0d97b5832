/*
 * Turns raw platform-server payloads into client state and events: the class holds the numeric
 * protocol IDs, and one static handler per main command switches on the sub-command ID. Most
 * branches size the payload with CmdStruct.PolishingStruct or pass it as is, fill a fixed-layout
 * struct through Init, and then either write it into the DataManager.Instance singleton or Global,
 * or hand it to an EventDispatcher event. The login handler is the densest path: a fixed
 * CMD_GP_LogonSuccess block followed by a run of tagged variable-length records, all copied into
 * the shared UserData. The success login-result event is raised only when SUB_GP_LOGON_FINISH
 * arrives, not on SUB_GP_LOGON_SUCCESS. Listeners therefore see a filled UserData only if the
 * success packet came before the finish packet.
 */
using UnityEngine;
using System.Collections.Generic;
using TPlaza;
using System.Text;
using System;
using sysUtility;

/// <summary>
/// Protocol ID table plus stateless static dispatch methods. All shared state lives outside the
/// class, in DataManager.Instance, RoomManager.Instance and Global.
/// </summary>
class CmdPlatform
{

    #region 版本号
    /**
	 * 大厅版本
	 **/
    public const int VER_PLAZA_LOW = 11;
    public const int VER_PLAZA_HIGH = 6;
    public const int VER_PLAZA_FRAME = 393227;
    #endregion

    #region 登录结果
    /**
	 * 登录结果
	 */
    public const int ERC_GP_LOGON_SUCCESS = 0;
    public const int ERC_GP_ACCOUNTS_NOT_EXIST = 1;
    public const int ERC_GP_LONG_NULLITY = 2;
    public const int ERC_GP_PASSWORD_ERCOR = 3;
    #endregion


    #region 主命令 （ 银行 ）

    /**
	 * 银行 110
	 * */
    public const int MDM_GP_BANK = 110;
    /// <summary>
    /// 查询财富 140
    /// </summary>
    public const int SUB_GP_USER_SCORE_REQ = 140;
    /// <summary>
    /// 返回财富 141
    /// </summary>
    public const int SUB_GP_USER_SCORE_RETURN = 141;
    /// <summary>
    /// 银行操作 450
    /// </summary>
    public const int SUM_GP_BANK_OPERATE_REQ = 450;
    /// <summary>
    /// 返回银行操作结果 460
    /// </summary>
    public const int SUM_GP_BANK_OPERATE_RESURT = 460;

    #endregion

    #region  主命令 （ 低保 ）

    /**
     * 低保 120
     * */
    public const int MDM_GP_LOWPRO = 120;
    /// <summary>
    /// 领取 1
    /// </summary>
    public const int SUB_GP_LOWPRO_GET = 1;
    /// <summary>
    /// 返回 2
    /// </summary>
    public const int SUB_GP_LOWPRO_RETURN = 2;
    /// <summary>
    /// 参数 3
    /// </summary>
    public const int SUB_GP_LOWPRO_INFO_REQ = 3;
    /// <summary>
    /// 参数返回 4
    /// </summary>
    public const int SUB_GP_LOWPRO_INFO_RETURN = 4;

    #endregion

    #region 主命令 （ 登录 ）
	/// <summary>
	/// 登录命令 101
	/// </summary>
    public const int MDM_GP_LOGON = 101;
    /// <summary>
    /// 帐号登录 101
    /// </summary>
    public const int SUB_GP_LOGON_ACCOUNTS = 101;
    /// <summary>
    /// 用户ID登录 102
    /// </summary>
    public const int SUB_GP_LOGON_USERID = 102;
    /// <summary>
    /// 注册帐号 103
    /// </summary>
    public const int SUB_GP_REGISTER_ACCOUNTS = 103;
    /// <summary>
    /// 上传头像 104
    /// </summary>
    public const int SUB_GP_UPLOAD_CUSTOM_FACE = 104;
    /// <summary>
    /// 可选论坛ID登录 105
    /// </summary>
    public const int SUB_GP_LOGON_FORUMID = 105;
    /// <summary>
    /// 修改登录密码 106
    /// </summary>
    public const int SUB_GP_MODIFY_LOGON_PWD = 106;
    /// <summary>
    /// 登录成功 110
    /// </summary>
    public const int SUB_GP_LOGON_SUCCESS = 110;
    /// <summary>
    /// 登录失败 111
    /// </summary>
    public const int SUB_GP_LOGON_ERROR = 111;
    /// <summary>
    /// 登录完成 112
    /// </summary>
    public const int SUB_GP_LOGON_FINISH = 112;
    /// <summary>
    /// 修改登录密码结果 113
    /// </summary>
    public const int SUB_GP_MODIFY_RESULT = 113;
	/// <summary>
	/// 邮件消息
	/// </summary>
	public const int SUB_GP_MAIL_MESSAGE = 114;
	/// <summary>
	/// 邮件操作结果
	/// </summary>
	public const int SUB_GP_MAIL_OPERATE = 115; 

    /// <summary>
    /// 签到状态 120
    /// </summary>
    public const int SUB_GP_SIGN_STATUS = 120;
    /// <summary>
    /// 签到请求 121
    /// </summary>
    public const int SUB_GP_SIGN_REQUEST = 121;
    /// <summary>
    /// 签到返回 122
    /// </summary>
    public const int SUB_GP_SIGN_RETURN = 122;
    /// <summary>
    /// 新的签到状态 125
    /// </summary>
    public const int SUB_GP_NEWSIGN_STATUS = 125;
    /// <summary>
    /// 请求签到 126
    /// </summary>
    public const int SUB_GP_NEWSIGN_REQUEST = 126;
    /// <summary>
    /// 签到奖励 127
    /// </summary>
    public const int SUB_GP_NEWSIGN_RETURN = 127;
    #endregion

    #region 主命令 （ 列表 ）
    /// <summary>
    /// 服务器列表命令
    /// </summary>
    public const int MDM_GP_SERVER_LIST = 102;
    /// <summary>
    /// 种类 120
    /// </summary>
    public const int SUB_GP_LIST_TYPE = 120;
    /// <summary>
    /// 游戏种类 121
    /// </summary>
    public const int SUB_GP_LIST_KIND = 121;
    /// <summary>
    /// 游戏节点 122
    /// </summary>
    public const int SUB_GP_LIST_STATION = 122;
    /// <summary>
    /// 游戏房间 123
    /// </summary>
    public const int SUB_GP_LIST_SERVER = 123;
    /// <summary>
    /// 列表完成 124
    /// </summary>
    public const int SUB_GP_LIST_FINISH = 124;
    /// <summary>
    /// 列表配置 125
    /// </summary>
    public const int SUB_GP_LIST_CONFIG = 125;
    #endregion

    #region 主命令 （ 系统 ）

    /**
    * 系统 103
    **/
    public const int MDM_GP_SYSTEM = 103;
    /// <summary>
    /// 版本 130
    /// </summary>
    public const int SUB_GP_VERSION = 130;
    /// <summary>
    /// 系统消息 131
    /// </summary>
    public const int SUB_SP_SYSTEM_MSG = 131;
    #endregion

    #region 主命令 （ 用户 ）
    /// <summary>
    /// 用户 104
    /// </summary>
    public const int MDM_GP_USER = 104;
    /// <summary>
    /// 上传头像 140
    /// </summary>
    public const int SUB_GP_USER_UPLOAD_FACE = 140;
    /// <summary>
    /// 下载头像 141
    /// </summary>
    public const int SUB_GP_USER_DOWNLOAD_FACE = 141;
    /// <summary>
    /// 上传头像结果 142
    /// </summary>
    public const int SUB_GP_UPLOAD_FACE_RESULT = 142;
    /// <summary>
    /// 删除头像结果 143
    /// </summary>
    public const int SUB_GP_DELETE_FACE_RESULT = 143;
    /// <summary>
    /// 删除头像 144
    /// </summary>
    public const int SUB_GP_CUSTOM_FACE_DELETE = 144;
    /// <summary>
    /// 修改个性签名
    /// </summary>
    public const int SUB_GP_MODIFY_INDIVIDUAL = 145;

    /// <summary>
    /// 修改个性签名结果
    /// </summary>
    public const int SUB_GP_MODIFY_INDIVIDUAL_RESULT = 146;

    /// <summary>
    /// 兑换TICKET
    /// </summary>
    public const int SUB_GP_EXCHANGELOTTERY = 109;


    #endregion

    #region 变长数据

    /// <summary>
    /// Data-type tag zero. If a record with this tag appears in the login tag loop, it falls to the
    /// default case and its payload is skipped.
    /// </summary>
    public const int DTP_NULL = 0;

    #endregion


    #region GSP命令


    #region 服务器列表 ( 102 ) 

    /// <summary>
    /// 广播消息		131
    /// </summary>
    public const int SUB_GP_GLOBAL_MESSAGE_REQUEST = 131;
    /// <summary>
    /// 广播消息返回	132
    /// </summary>
    public const int SUB_GP_GLOBAL_MESSAGE_RETURN = 132;

    #endregion


    #region DTP_GP_ 用户属性

    /// <summary>
    /// 用户 I D
    /// </summary>
    public const int DTP_USER_ID = 1;
    /// <summary>
    /// 游戏 I D
    /// </summary>
    public const int DTP_GAME_ID = 2;
    /// <summary>
    /// 用户帐号
    /// </summary>
    public const int DTP_USER_ACCOUNTS = 3;
    /// <summary>
    /// 用户密码
    /// </summary>
    public const int DTP_USER_PASS = 4;
    /// <summary>
    /// 用户性别
    /// </summary>
    public const int DTP_USER_GENDER = 5;
    /// <summary>
    /// The login tag loop has no case for this tag. The face ID is taken from the fixed wFaceID
    /// field instead, so a record with this tag is skipped.
    /// </summary>
    public const int DTP_USER_FACE = 6;
    /// <summary>
    /// 用户权限
    /// </summary>
    public const int DTP_USER_RIGHT = 7;
    /// <summary>
    /// 管理权限
    /// </summary>
    public const int DTP_MASTER_RIGHT = 8;
    /// <summary>
    /// 个性签名
    /// </summary>
    public const int DTP_UNDER_WRITE = 9;
    /// <summary>
    /// 用户魅力值
    /// </summary>
    public const int DTP_LOVE_LINESS = 10;
    /// <summary>
    /// 保险箱密码
    /// </summary>
    public const int DTP_INSURE_PASS = 11;
    /// <summary>
    /// 注册帐号
    /// </summary>
    public const int DTP_USER_REGACCOUNTS = 12;
    /// <summary>
    /// 证件编号
    /// </summary>
    public const int DTP_USER_CERTIFICATIONS = 13;
    #endregion

    #region DTP_GR_ 用户属性

    /// <summary>
    /// 用户状态
    /// </summary>
    public const int DTP_USER_STATUS = 100;
    /// <summary>
    /// 所在数组
    /// </summary>
    public const int DTP_USER_TABLE = 101;
    /// <summary>
    /// 椅子位置
    /// </summary>
    public const int DTP_USER_CHAIR = 102;
    /// <summary>
    /// 延时状态
    /// </summary>
    public const int DTP_USER_PING = 103;
    /// <summary>
    /// 当前桌子号
    /// </summary>
    public const int DTP_USER_INDEX = 104;
    /// <summary>
    /// 局数统计
    /// </summary>
    public const int DTP_USER_ROUND = 105;
    /// <summary>
    /// 旁观用户
    /// </summary>
    public const int DTP_LOOK_ON_USER = 106;
    /// <summary>
    /// 等级排序
    /// </summary>
    public const int DTP_MEMBER_ORDER = 107;
    /// <summary>
    /// 用户关系
    /// </summary>
    public const int DTP_USER_RELATION = 108;
    /// <summary>
    /// 游戏状态
    /// </summary>
    public const int DTP_GAME_STATUS = 109;
    /// <summary>
    /// 管理人员等级
    /// </summary>
    public const int DTP_MASTER_ORDER = 110;

    #endregion

    #region DTP_UG_ 统计信息

    /// <summary>
    /// 胜局
    /// </summary>
    public const int DTP_USER_WIN = 200;
    /// <summary>
    /// 输局
    /// </summary>
    public const int DTP_USER_LOST = 201;
    /// <summary>
    /// 乱局
    /// </summary>
    public const int DTP_USER_DRAW = 202;
    /// <summary>
    /// 逃局
    /// </summary>
    public const int DTP_USER_FLEE = 203;
    /// <summary>
    /// 胜率
    /// </summary>
    public const int DTP_WIN_RATE = 204;
    /// <summary>
    /// 输率
    /// </summary>
    public const int DTP_LOST_RATE = 205;
    /// <summary>
    /// 乱率
    /// </summary>
    public const int DTP_DRAW_RATE = 206;
    /// <summary>
    /// 逃率
    /// </summary>
    public const int DTP_FLEE_RATE = 207;
    /// <summary>
    /// 服务费
    /// </summary>
    public const int DTP_USER_TAX = 208;
    /// <summary>
    /// 银行金币
    /// </summary>
    public const int DTP_INSURE_SCORE = 209;
    /// <summary>
    /// 游戏库存
    /// </summary>
    public const int DTP_GAME_GOLD = 210;

    /// <summary>
    /// 游戏积分
    /// </summary>
    public const int DTP_USER_SCORE = 211;
    /// <summary>
    /// 游戏次数
    /// </summary>
    public const int DTP_USER_PLAY_COUNT = 212;
    /// <summary>
    /// 用户经验
    /// </summary>
    public const int DTP_USER_EXPERIENCE = 213;
    /// <summary>
    /// 会员等级
    /// </summary>
    public const int DTP_GAME_LEVEL = 214;
    /// <summary>
    /// 社区等级
    /// </summary>
    public const int DTP_COMMUNITY_LEVEL = 215;
    #endregion

    #region DTP_EX_ 扩展属性

    /// <summary>
    /// 用户 I D
    /// </summary>
    public const int DTP_USER_GROUP_ID = 300;
    /// <summary>
    /// 用户名
    /// </summary>
    public const int DTP_USER_GROUP_NAME = 301;
    /// <summary>
    /// 真实姓名
    /// </summary>
    public const int DTP_USER_NOTE = 302;
    /// <summary>
    /// 电子邮件
    /// </summary>
    public const int DTP_USER_DESCRIBE = 303;
    /// <summary>
    /// 联系电话
    /// </summary>
    public const int DTP_USER_COMPANION = 304;
	
	/// <summary> 
	///  用户bank密码
	///  </summary> 
	public const int DTP_USER_TEL					= 305; 	




    /// 系统属性
    /// <summary>
    /// 计算机
    /// </summary>
    public const int DTP_COMPUTER_ID = 1000;
    /// <summary>
    /// 页面数量
    /// </summary>
    public const int DTP_STATION_PAGE = 1001;
    /// <summary>
    /// 附加数据
    /// </summary>
    public const int DTP_OPTION_BUFFER = 1002;
    /// <summary>
    /// 连接地址
    /// </summary>
    public const int DTP_SOURCE_IP = 1003;
    #endregion

    /**
     *  exp1
     *  会员过期时间
     *  */
    public const int DTP_MEMBER_OVERDATE = 13;

    #endregion


    #region 登录
	/// <summary>
	/// 最大邮件数量
	/// </summary>
	public const int MAX_MAIL_MSG = 30;
   

    #endregion

    /// <summary>
    /// Handles payloads for MDM_GP_LOGON. The same switch also receives the global rolling-message
    /// reply, even though that ID is declared in the server-list region.
    /// </summary>
    public static void OnMainLogon(CmdCommand cmdCommand, byte[] data)
    {
        // A sub ID only has meaning together with its main command, because values repeat across
        // groups. For example, 120 is both SUB_GP_SIGN_STATUS and SUB_GP_LIST_TYPE.
        switch (cmdCommand.wSubCmdID)
        {
			case SUB_GP_LOGON_SUCCESS:
				// The returned array replaces data. The tag parsing below starts right after the
				// first CMD_GP_LogonSuccess.Size bytes of this returned array, not of the array as
				// received.
				data = CmdStruct.PolishingStruct(data, CMD_GP_LogonSuccess.Size);
				CMD_GP_LogonSuccess cmd_gp_logonSuccess = new CMD_GP_LogonSuccess();
				cmd_gp_logonSuccess.Init (data);
				string tokenStr = string.Empty;
				// Each of the first 33 token bytes is cast straight to a char with no text
				// decoding. Any zero bytes inside those 33 stay in the string as '\0' characters
				// rather than ending it.
				for (int i = 0; i < 33; ++i) {
					tokenStr += (char)cmd_gp_logonSuccess.szToken[i];
				}
				UserData userData = DataManager.Instance.UserData;

				userData.token = tokenStr;
				userData.faceID = cmd_gp_logonSuccess.wFaceID;
				// Only 0 maps to boy. Any other byte value, such as 1 or 2, maps to girl.
				userData.gender = cmd_gp_logonSuccess.cbGender == 0 ? GameGender.GAME_GENDER_BOY : GameGender.GAME_GENDER_GIRL;
				userData.member = cmd_gp_logonSuccess.cbMember;
				userData.userID = cmd_gp_logonSuccess.dwUserID;
				userData.gameID = cmd_gp_logonSuccess.dwGameID;
				userData.experience = cmd_gp_logonSuccess.dwExperience;
				userData.loveliness = cmd_gp_logonSuccess.lLoveliness;
				userData.userClassLevel = cmd_gp_logonSuccess.cUserClassLevel;
				userData.ticketCount = cmd_gp_logonSuccess.nTicketCount;
                Debug.Log("cmd_gp_logonSuccess.lGamePoint = " + cmd_gp_logonSuccess.lGamePoint);
				userData.gameGold = cmd_gp_logonSuccess.lGamePoint;
                Debug.Log("userData.gameGold = " + userData.gameGold);
				userData.tourist =  cmd_gp_logonSuccess.cbAccountType;
				Debug.Log("--游客表示--" + userData.tourist);
				userData.realname = cmd_gp_logonSuccess.cbCertiStatus;
				userData.gameScore = cmd_gp_logonSuccess.lGameScore;
				userData.winCount = cmd_gp_logonSuccess.lWinCount;
				userData.lostCount = cmd_gp_logonSuccess.lLostCount;
				userData.drawcount = cmd_gp_logonSuccess.lDrawCount;
				userData.fleeCount = cmd_gp_logonSuccess.lFleeCount;

				// The bytes after the fixed block are a sequence of records. Each record is a
				// tagDataDescribe header, which gives wDataSize and the tag wDataDescribe,
				// followed by wDataSize payload bytes.
				List<byte> bytes = new List<byte>(data);
				bytes.RemoveRange(0, CMD_GP_LogonSuccess.Size);
				while(bytes.Count > 0){
					// Trailing bytes too short to form a header are ignored silently.
					if (bytes.Count < tagDataDescribe.Size) {
						break;
					}
					tagDataDescribe tagdataDescribe = new tagDataDescribe();
					// Init is given the whole remaining buffer and reads the header from its
					// start. This works because each processed record is removed from the front at
					// the bottom of the loop.
					tagdataDescribe.Init(bytes.ToArray());
					// If a header claims more payload than remains, parsing stops for all later
					// records too. Everything already copied into userData is kept.
					if (tagdataDescribe.wDataSize > bytes.Count - tagDataDescribe.Size) {
						break;
					}
					byte[] tagData = new byte[tagdataDescribe.wDataSize];
					// The payload starts right after the header. For example, a record with
					// wDataSize 12 copies bytes tagDataDescribe.Size through tagDataDescribe.Size
					// + 11 of the remaining buffer.
					Memory.CopyMemory(bytes.ToArray(), tagDataDescribe.Size, tagData, 0, tagdataDescribe.wDataSize);
					// Tags without a case fall to default. Their payload is still consumed at the
					// bottom of the loop, so the records after them parse normally.
					switch (tagdataDescribe.wDataDescribe){
					case DTP_USER_ACCOUNTS:
						// The text tags are all decoded with Utility.GetPlatfromEncodingString,
						// the same decoder used elsewhere in this class for server strings.
						userData.dtp_user_accounts = Utility.GetPlatfromEncodingString(tagData);
						break;
					case DTP_USER_PASS:
						userData.dtp_user_pass = Utility.GetPlatfromEncodingString(tagData);
						break;
					case DTP_INSURE_PASS:
						userData.dtp_insure_pass = Utility.GetPlatfromEncodingString(tagData);
						break;
					case DTP_UNDER_WRITE:
						userData.dtp_under_write = Utility.GetPlatfromEncodingString(tagData);
						break;
					case DTP_USER_GROUP_NAME:
						userData.dtp_user_group_name = Utility.GetPlatfromEncodingString(tagData);
						break;
                    case DTP_USER_TEL:
                        userData.dtp_user_tel = Utility.GetPlatfromEncodingString(tagData);
                        break;
                    case DTP_STATION_PAGE:
                        userData.dtp_station_page = Utility.GetPlatfromEncodingString(tagData);
                        break;
					case DTP_USER_REGACCOUNTS:
						userData.dtp_regist_acounts = Utility.GetPlatfromEncodingString(tagData);
                        // The registration account is also copied into username on the UserData
                        // held by DataManager.Instance.
                        DataManager.Instance.UserData.username = userData.dtp_regist_acounts;
						break;
                    case DTP_USER_RIGHT:
                        // Reads the first four payload bytes in the machine's byte order.
                        // BitConverter throws if the payload is shorter than 4 bytes, and nothing
                        // in this branch catches that.
                        int right = System.BitConverter.ToInt32(tagData, 0);
                        // The safe-box flag is true only for exactly 32. Any other value,
                        // including one with the same bit plus others set such as 33, turns it
                        // off.
                        if (right == 32)
                        {
                            DataManager.Instance.UserData.ShowSafeBox = true;
                        }
                        else
                        {
                            DataManager.Instance.UserData.ShowSafeBox = false;
                        }
                        break;
                    case DTP_INSURE_SCORE:
                        // Needs at least 8 payload bytes, or BitConverter throws.
                        DataManager.Instance.UserData.BankGold = System.BitConverter.ToInt64(tagData, 0);
                        break;
                    // DTP_MEMBER_OVERDATE shares the value 13 with DTP_USER_CERTIFICATIONS, so a
                    // tag of 13 is always decoded here as a SYSTEMTIME expiry date. Only the year,
                    // month and day are kept from it.
                    case DTP_MEMBER_OVERDATE:
                        SYSTEMTIME stl = new SYSTEMTIME();
                        stl.Init(tagData);
                        DataManager.Instance.UserData.year = stl.wYear;
                        DataManager.Instance.UserData.Mouth = stl.wMonth;
                        DataManager.Instance.UserData.day = stl.wDay;
                        break;
					default:
						break;
					}
					// Advances past the header and payload together. For example, a record with
					// wDataSize 12 removes tagDataDescribe.Size + 12 bytes.
					bytes.RemoveRange(0, tagDataDescribe.Size + tagdataDescribe.wDataSize);
				}
                break;

			// Any exception while padding, parsing or decoding the error text is only logged. In
			// that case no login-result event is raised for the failure.
			case SUB_GP_LOGON_ERROR:
				Log.Debug("data.Length:" + data.Length);
				try {
					data = CmdStruct.PolishingStruct( data, CMD_GP_LogonError.Size);
					CMD_GP_LogonError cmd_GP_LogonError = new CMD_GP_LogonError();
					cmd_GP_LogonError.Init(data);
					string context = Utility.GetPlatfromEncodingString(cmd_GP_LogonError.szErrorDescribe);
					Log.Debug("cmd_GP_LogonError.szErrorDescribe:" + context);
					// Listeners tell failure from success by the code: SUB_GP_LOGON_ERROR here
					// with the server's text, versus SUB_GP_LOGON_SUCCESS with an empty string on
					// finish.
					EventDispatcher.EventLoginResult(CmdPlatform.SUB_GP_LOGON_ERROR, context);
				} catch (Exception e){
					Log.Debug(e.Message);
				}
				break;

			case SUB_GP_LOGON_FINISH:
				// Success is reported here rather than in the SUB_GP_LOGON_SUCCESS branch.
				// Anything the listener reads from UserData depends on that earlier branch having
				// already run.
				EventDispatcher.EventLoginResult(CmdPlatform.SUB_GP_LOGON_SUCCESS, string.Empty);
				break;

			case SUB_GP_NEWSIGN_STATUS:	
			
					data = CmdStruct.PolishingStruct(data,CMD_GP_NewSignStatus.Size);
					CMD_GP_NewSignStatus signstatus = new CMD_GP_NewSignStatus();
					signstatus.Init(data);
					// The sign-in status is only stored for later reads and no event is raised.
					// The sign-in reward reply below is the one that notifies listeners.
					DataManager.Instance.UserData.loginNewRewards = signstatus;

					break;

			case SUB_GP_NEWSIGN_RETURN:
				data = CmdStruct.PolishingStruct(data,CMD_GP_NewSignReturn.Size);
				CMD_GP_NewSignReturn resultNewData = new CMD_GP_NewSignReturn();
				resultNewData.Init(data);
				EventDispatcher.EventLoginRewardsResult(resultNewData);
				break;

			case SUB_GP_MAIL_MESSAGE:
				//邮件消息
				{
					// The group holds a count and a packed buffer of CMD_Mail_Message records.
					// Each record is stored through MailData.SetMail.
					data = CmdStruct.PolishingStruct(data,CMD_Mail_MessageGroup.Size);
					CMD_Mail_MessageGroup resultGroup = new CMD_Mail_MessageGroup();
					resultGroup.Init(data);
					List<byte> bytes1 = new List<byte>(resultGroup.msg);
					// The loop runs from 1 to num inclusive, which is num messages. It stops early
					// when the buffer is shorter than one message. For example, num 3 with room
					// for only 2 messages stores 2, and a num of 0 or below stores none.
					for (int i=1;i<=resultGroup.num;i++){
						if (bytes1.Count < CMD_Mail_Message.Size) {
							break;
						}
						CMD_Mail_Message resultData = new CMD_Mail_Message();
						resultData.Init(bytes1.ToArray());
						DataManager.Instance.MailData.SetMail(resultData);
						// Drops the message just read from the front, so the next Init reads the
						// following record at offset zero.
						bytes1.RemoveRange(0, CMD_Mail_Message.Size);
					}

				}
				break;

			case SUB_GP_MAIL_OPERATE:
				{
					data = CmdStruct.PolishingStruct (data, CMD_Mail_Operate_result.Size);
					CMD_Mail_Operate_result resultData = new CMD_Mail_Operate_result ();
					resultData.Init (data);
					EventDispatcher.EventMailOperateResult (resultData);
				}

				break;

			case SUB_GP_MODIFY_RESULT:
				{
					// Unlike the neighbouring branches, the payload is not passed through
					// PolishingStruct first, so Init gets the bytes exactly as received.
					CMD_GP_ModifyLogonPwdResult resultData = new CMD_GP_ModifyLogonPwdResult();
					resultData.Init(data);
					EventDispatcher.EventModifyPwdResult(resultData);
				}
				break;

		case SUB_GP_GLOBAL_MESSAGE_RETURN:

				CMD_Global_MessageGroup resultMess = new CMD_Global_MessageGroup();
				resultMess.Init(data);
				// Decodes with the runtime's Encoding.Default rather than
				// Utility.GetPlatfromEncodingString. It overwrites any earlier rolling message.
				Global.StrMessage = System.Text.Encoding.Default.GetString(resultMess.strMsg);
				Debug.Log("--------------------提取滚动消息");
				break;

		#region 不使用
		// These IDs are accepted and ignored.
		case SUB_GP_LOGON_ACCOUNTS:
			break;
		case SUB_GP_LOGON_USERID:
			break;
		
		
		#endregion
		default:
			break;
		}
    }

    /// <summary>
    /// Handles MDM_GP_SERVER_LIST and fills the game type, kind, station and server tables in
    /// DataManager.Instance. Each list reply is read as back-to-back fixed-size records.
    /// </summary>
    public static void OnMainServerList(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_LIST_CONFIG:
                {
                    CMD_GP_ListConfig cmd_gp_listConfig = new CMD_GP_ListConfig();
                    // Init receives the raw payload without PolishingStruct, and the result
                    // replaces any previous ListConfig.
                    cmd_gp_listConfig.Init(data);
                    DataManager.Instance.ListConfig = cmd_gp_listConfig;
                }
                break;
            case SUB_GP_LIST_FINISH:
                Log.Debug("列表完成");
                // Signals listeners that the list replies have arrived. The tables are filled by
                // whichever list replies came before this one.
                EventDispatcher.EventGamelistFinish();
                break;
            case SUB_GP_LIST_KIND:
                // The payload length must be a whole multiple of tagGameKind.Size. If a shorter
                // tail is left, RemoveRange throws because fewer bytes remain than it is asked to
                // remove.
                List<byte> bytes = new List<byte>(data);
                while (bytes.Count > 0)
                { 
                    tagGameKind kind = new tagGameKind();
					kind.Init(bytes.ToArray());
					// Kinds are keyed by wKindID. This table is not cleared here, unlike the
					// server table, so entries from earlier messages stay.
					DataManager.Instance.listGameKind.Add(kind.wKindID, kind);
					Log.Debug("==================gameKind.wTypeID==============:" + kind.wTypeID);
					Log.Debug("==================gameKind.wKindID==============:" + kind.wKindID);
					Log.Debug("==================gameKind.dwMaxVersion==============:" + kind.dwMaxVersion);
					Log.Debug("==================gameKind.dwOnLineCount==============:" + kind.dwOnLineCount);
					Log.Debug("==================gameKind.szKindName==============:" + Utility.GetPlatfromEncodingString(kind.szKindName));
                    bytes.RemoveRange(0, tagGameKind.Size);
                }
                break;
            case SUB_GP_LIST_SERVER:
                List<byte> gameServer = new List<byte>(data);
                Dictionary<int, List<tagGameServer>> listServer = DataManager.Instance.listGameServer;
                // Each server-list message replaces the whole server map. If servers arrive over
                // several messages, only the last message's entries remain.
                listServer.Clear();
                while (gameServer.Count > 0)
                {
                    tagGameServer kind = new tagGameServer();
                    kind.Init(gameServer.ToArray());
					// If several servers in one message are free-game rooms, the last one read is
					// the one kept.
					if(kind.cbRoomLev == (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME){
						RoomManager.Instance.FreeRoomServer = kind;
					}
                    // Tracks the smallest entry limit above 1, where 0 means unset. For example,
                    // limits 500, 1 and 200 give 500 after the first, skip the 1, then lower to
                    // 200. Global is not reset here, so the minimum carries over between messages.
                    if (kind.IEnterLimitScore > 1)
                    {
                        if (Global.EnterLimitScore == 0)
                        {
                            Global.EnterLimitScore = kind.IEnterLimitScore;
                        }
                        if (Global.EnterLimitScore > kind.IEnterLimitScore)
                        {
                            Global.EnterLimitScore = kind.IEnterLimitScore;
                        }
                    }
                    // Servers are grouped into one list per kind ID. The first server of a kind
                    // creates its list.
                    if (listServer.ContainsKey(kind.wKindID))
                    {
                        listServer[(int)kind.wKindID].Add(kind);
                    }
                    else
                    {
                        listServer.Add(kind.wKindID, new List<tagGameServer>() { kind });
                    }
                    // The address field is cast to int and turned into text by Utility.Int2IP, for
                    // the log only.
                    Log.Debug("======================gameServer.dwServerAddr======================:" + Utility.Int2IP((int)kind.dwServerAddr));
                    Log.Debug("======================gameServer.wServerPort======================:" + kind.wServerPort);
                    Log.Debug("======================gameServer.wKindID============:" + kind.wKindID);
					Log.Debug("======================gameServer.cbRoomLev============:" + kind.cbRoomLev);
					Log.Debug("======================gameServer.wServerType============:" + kind.wServerType);
                    Log.Debug("======================gameServer.szServerName============:" + Utility.GetPlatfromEncodingString(kind.szServerName));
                    // Same whole-record rule as the kind loop. A partial trailing record makes
                    // RemoveRange throw.
                    gameServer.RemoveRange(0, tagGameServer.Size);
                }
                break;
            case SUB_GP_LIST_STATION:
                List<byte> station = new List<byte>(data);
                while (station.Count > 0)
                {
                    tagGameStation kind = new tagGameStation();
                    kind.Init(station.ToArray());
                    // Stations are keyed by wStationID and added to the existing table without
                    // clearing it first.
                    DataManager.Instance.listGameStation.Add(kind.wStationID, kind);
                    station.RemoveRange(0, tagGameStation.Size);
                }
                break;
            case SUB_GP_LIST_TYPE:
                List<byte> type = new List<byte>(data);
                while (type.Count > 0)
                {
                    tagGameType kind = new tagGameType();
                    kind.Init(type.ToArray());
                    // Types are keyed by wTypeID and added without clearing the table first.
                    DataManager.Instance.listGameType.Add(kind.wTypeID, kind);
					Log.Debug("================gameType.szTypeName============" + Utility.GetPlatfromEncodingString(kind.szTypeName));
					Log.Debug("================gameType.wSortID============" + kind.wSortID);
					Log.Debug("================gameType.wTypeID============" + kind.wTypeID);
                    type.RemoveRange(0, tagGameType.Size);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every sub-command of MDM_GP_SYSTEM falls to default and is ignored.
    /// </summary>
    public static void OnMainSystem(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            default:
                break;
        }
    }

    /// <summary>
    /// Handles MDM_GP_USER replies and turns each one into an EventDispatcher event. The
    /// delete-face result is the exception and is ignored.
    /// </summary>
    public static void OnMainUser(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_MODIFY_INDIVIDUAL_RESULT://修改个性签名
                Log.Debug("SUB_GP_MODIFY_INDIVIDUAL_RESULT");
                try
                {
                    CMD_GP_ModifyIndividualResult cmd_GP_ModifyIndividualResult;
                    // There are three paths. A payload of exactly 1 byte sets only
                    // cbOperateSuccess from that byte. A payload that is short but longer than 1
                    // byte is still passed to Init as is. A full-size payload goes straight to
                    // Init. If any of these throws, the empty catch drops it and no event is
                    // raised.
                    if (data.Length < CMD_GP_ModifyIndividualResult.Size)
                    {
                        cmd_GP_ModifyIndividualResult = new CMD_GP_ModifyIndividualResult();
                        if (data.Length == 1)
                        {
                            cmd_GP_ModifyIndividualResult.cbOperateSuccess = data[0];
                        }
                        else
                        {
                            cmd_GP_ModifyIndividualResult = new CMD_GP_ModifyIndividualResult();
                            cmd_GP_ModifyIndividualResult.Init(data);
                        }
                    }
                    else
                    {
                        cmd_GP_ModifyIndividualResult = new CMD_GP_ModifyIndividualResult();
                        cmd_GP_ModifyIndividualResult.Init(data);
                    }
                    EventDispatcher.EventModifyIndividualResult(cmd_GP_ModifyIndividualResult);
                }
                catch (Exception)
                {
                }
                break;
            case SUB_GP_USER_DOWNLOAD_FACE:
                CMD_GP_DownloadFaceSuccess cmd_GP_DownloadFaceSuccess = new CMD_GP_DownloadFaceSuccess();
                // Init reads the raw payload with no size padding, and the result goes straight to
                // the download-face event.
                cmd_GP_DownloadFaceSuccess.Init(data);
                EventDispatcher.EventDownloadFace(cmd_GP_DownloadFaceSuccess);
                break;
            case SUB_GP_UPLOAD_FACE_RESULT:
                CMD_GP_UploadFaceResult cmd_GP_UploadFaceResult = new CMD_GP_UploadFaceResult();
                cmd_GP_UploadFaceResult.Init(data);
                EventDispatcher.EventUploadFace(cmd_GP_UploadFaceResult);
                break;
            case SUB_GP_DELETE_FACE_RESULT:
                // The delete-face result is received and ignored.
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles MDM_GP_BANK replies. Neither branch pads the payload, and each forwards the parsed
    /// struct straight to an event.
    /// </summary>
    public static void OnMainBank(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUM_GP_BANK_OPERATE_RESURT:
                Debug.Log("安全箱操作结果");
                CMD_GP_BankOpreateResult bankOperateResult = new CMD_GP_BankOpreateResult();
                bankOperateResult.Init(data);
                EventDispatcher.EventSafeBoxOperate(bankOperateResult);
                break;
            // The value 141 is also SUB_GP_USER_DOWNLOAD_FACE. This branch is only correct because
            // OnMainBank handles bank main-command packets.
            case SUB_GP_USER_SCORE_RETURN:
                Debug.Log("查询财富");
                CMD_GP_UserScore userScore = new CMD_GP_UserScore();
                userScore.Init(data);
                EventDispatcher.EventReqUserInfo(userScore);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles MDM_GP_LOWPRO replies. The claim result and the parameter info each raise their own
    /// event, and the info reply goes to EventOnBankRuptcy.
    /// </summary>
    public static void OnMainLowPro(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_LOWPRO_RETURN:
                Debug.Log("领取低保");
                CMD_GP_LowPro_Return lowproReturn = new CMD_GP_LowPro_Return();
                lowproReturn.Init(data);
                EventDispatcher.EventGetLowPro(lowproReturn);
                break;
            case SUB_GP_LOWPRO_INFO_RETURN:
                Debug.Log("低保信息");
                CMD_GP_LowPro_Info lowproInfo = new CMD_GP_LowPro_Info();
                lowproInfo.Init(data);
                // The parameter reply is reported through the bankruptcy event, not a separate
                // info event. Listeners for it must subscribe to EventOnBankRuptcy.
                EventDispatcher.EventOnBankRuptcy(lowproInfo);
                break;
            default:
                break;
        }

    }

}
