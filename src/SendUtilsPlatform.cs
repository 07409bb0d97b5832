using System.Text;

using sysUtility;

/// <summary>
/// Senders of the requests the screens make. Each fills its payload from the arguments and the
/// logged-in user (DataManager.Instance.UserData) and queues it on the current connection; the
/// callers connect first where the request goes to the login server. Login-server requests carry
/// the user id (and MD5 password) since each may arrive on a new connection.
/// </summary>
public static class SendUtilsPlatform
{
    /// <summary>
    /// 102/1: game list request. The code names no sub for it; the stand-in login server uses this.
    /// </summary>
    public const int SUB_GP_LIST_REQUEST = 1;

    private static UserData User
    {
        get { return DataManager.Instance.UserData; }
    }

    private static string UserPassMD5
    {
        get { return MD5Tool.Encrypt(User.password); }
    }

    private static byte[] GBK(string s)
    {
        return Encoding.GetEncoding(936).GetBytes(s ?? string.Empty);
    }

    #region 登录服务器

    /// <summary>
    /// 101/101 account logon; md5Pwd is MD5Tool.Encrypt of the password.
    /// </summary>
    public static void SendLoginCmd(string account, string md5Pwd)
    {
        CMD_GP_LogonByAccounts logon = new CMD_GP_LogonByAccounts();
        logon.dwPlazaVersion = CmdPlatform.VER_PLAZA_FRAME;
        logon.szAccounts = account;
        logon.szPassWord = md5Pwd;
        logon.dwDeviceType = (uint)DeviceType.Android;
        logon.szComputerID = Device.GetDeviceUniqueIdentifier();
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_LOGON_ACCOUNTS, logon.ToArray());
    }

    /// <summary>
    /// 102/1 game list. The kind, station and type lists are emptied first: their handlers add
    /// without replacing, and the list is asked for every time Main loads.
    /// </summary>
    public static void SendRequestGamelist()
    {
        DataManager.Instance.listGameKind.Clear();
        DataManager.Instance.listGameStation.Clear();
        DataManager.Instance.listGameType.Clear();
        SocketManage.Instance.SendCmd(CmdPlatform.MDM_GP_SERVER_LIST, SUB_GP_LIST_REQUEST);
    }

    /// <summary>
    /// 101/126 daily sign-in.
    /// </summary>
    public static void SendSignRequest()
    {
        CMD_GP_UserRequest request = new CMD_GP_UserRequest();
        request.dwUserID = User.userID;
        request.szPassword = UserPassMD5;
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_NEWSIGN_REQUEST, request.ToArray());
    }

    /// <summary>
    /// 101/106 password change; both passwords are MD5.
    /// </summary>
    public static void SendUpdatePwd(string oldMd5Pwd, string newMd5Pwd)
    {
        CMD_GP_ModifyLogonPwd modify = new CMD_GP_ModifyLogonPwd();
        modify.dwUserID = User.userID;
        modify.szScrPassword = oldMd5Pwd;
        modify.szDesPassword = newMd5Pwd;
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_MODIFY_LOGON_PWD, modify.ToArray());
    }

    /// <summary>
    /// 101/115 set a mail's status.
    /// </summary>
    public static void SendMailOperate(int idx, int kind, MailStatus status)
    {
        CMD_GP_MailOperate operate = new CMD_GP_MailOperate();
        operate.dwUserID = User.userID;
        operate.idx = idx;
        operate.kind = kind;
        operate.status = status;
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_MAIL_OPERATE, operate.ToArray());
    }

    /// <summary>
    /// 104/145 face change (DTP_USER_FACE, a WORD).
    /// </summary>
    public static void SendChangeHeadImgCmd(int faceId)
    {
        StructBase field = new StructBase();
        field.WriteWord((ushort)faceId);
        SendModifyIndividual(CmdPlatform.DTP_USER_FACE, field.ToArray());
    }

    /// <summary>
    /// 104/145 nickname change (DTP_USER_ACCOUNTS, GBK bytes).
    /// </summary>
    public static void SendChangeNiceName(string nickName)
    {
        SendModifyIndividual(CmdPlatform.DTP_USER_ACCOUNTS, GBK(nickName));
    }

    /// <summary>
    /// 104/145 gender change (DTP_USER_GENDER, a BYTE: 0 boy, 1 girl).
    /// </summary>
    public static void SendChangeSex(int gender)
    {
        SendModifyIndividual(CmdPlatform.DTP_USER_GENDER, new byte[] { (byte)gender });
    }

    // the user's identity, then one tagged field
    private static void SendModifyIndividual(int describe, byte[] data)
    {
        CMD_GP_UserRequest request = new CMD_GP_UserRequest();
        request.dwUserID = User.userID;
        request.szPassword = UserPassMD5;
        tagDataDescribe dataDescribe = new tagDataDescribe();
        dataDescribe.wDataSize = (ushort)data.Length;
        dataDescribe.wDataDescribe = (ushort)describe;

        StructBase packet = new StructBase();
        packet.WriteBytes(request.ToArray(), CMD_GP_UserRequest.Size);
        packet.WriteBytes(dataDescribe.ToArray(), tagDataDescribe.Size);
        packet.WriteBytes(data, data.Length);
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_USER, CmdPlatform.SUB_GP_MODIFY_INDIVIDUAL, packet.ToArray());
    }

    /// <summary>
    /// 104/140 one chunk of a custom face.
    /// </summary>
    public static void SendUploadFace(CMD_GP_UploadCustomFace face)
    {
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_USER, CmdPlatform.SUB_GP_USER_UPLOAD_FACE, face.ToArray());
    }

    /// <summary>
    /// 110/140 wealth query.
    /// </summary>
    public static void SendRequestUserInfo()
    {
        CMD_GP_UserRequest request = new CMD_GP_UserRequest();
        request.dwUserID = User.userID;
        request.szPassword = UserPassMD5;
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_BANK, CmdPlatform.SUB_GP_USER_SCORE_REQ, request.ToArray());
    }

    /// <summary>
    /// 110/450 bank: operate 1 deposits, 0 withdraws amount.
    /// </summary>
    public static void SendSafeBoxOpreate(int operate, long amount)
    {
        CMD_GP_BankOperate bank = new CMD_GP_BankOperate();
        bank.dwUserID = User.userID;
        bank.cbOperate = (byte)operate;
        bank.lAmount = amount;
        bank.szPassword = UserPassMD5;
        SocketManage.Instance.SendData(CmdPlatform.MDM_GP_BANK, CmdPlatform.SUM_GP_BANK_OPERATE_REQ, bank.ToArray());
    }

    /// <summary>
    /// 120/1 take the relief money.
    /// </summary>
    public static void SendGetLowPor()
    {
        SendUserID(CmdPlatform.MDM_GP_LOWPRO, CmdPlatform.SUB_GP_LOWPRO_GET);
    }

    /// <summary>
    /// 120/3 relief info.
    /// </summary>
    public static void SendGetLowPorInfo()
    {
        SendUserID(CmdPlatform.MDM_GP_LOWPRO, CmdPlatform.SUB_GP_LOWPRO_INFO_REQ);
    }

    /// <summary>
    /// 130/3 the user's prop box.
    /// </summary>
    public static void SendUserProp()
    {
        SendUserID(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_USER_PROP_BOX);
    }

    /// <summary>
    /// 130/2 buy count of a prop (shop, VIP card).
    /// </summary>
    public static void SendBuyPropRequest(int propId, int count)
    {
        SendBuyProp(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_BUY_PROP, propId, count);
    }

    private static void SendUserID(ushort mainCmdId, ushort subCmdId)
    {
        CMD_GP_UserID request = new CMD_GP_UserID();
        request.dwUserID = User.userID;
        SocketManage.Instance.SendData(mainCmdId, subCmdId, request.ToArray());
    }

    private static void SendBuyProp(ushort mainCmdId, ushort subCmdId, int propId, int count)
    {
        CMD_GP_BuyProp buy = new CMD_GP_BuyProp();
        buy.dwUserID = User.userID;
        buy.wPropID = (ushort)propId;
        buy.dwCount = (uint)count;
        SocketManage.Instance.SendData(mainCmdId, subCmdId, buy.ToArray());
    }

    #endregion

    #region 游戏服务器

    /// <summary>
    /// 202/101 sit anywhere: table and chair 0xFFFF, no password, sent as the 5-byte head of
    /// CMD_GR_UserSitReq like the direct senders do.
    /// </summary>
    public static void SendSitRequest()
    {
        CMD_GR_UserSitReq sit = new CMD_GR_UserSitReq();
        sit.wTableID = CMD.INVALID_TABLE;
        sit.wChairID = CMD.INVALID_CHAIR;
        sit.cbPassLen = 0;
        SocketManage.Instance.SendData(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SIT_REQ, sit.ToArray(), CMD_GR_UserSitReq.Size - 33);
    }

    /// <summary>
    /// 202/120 chat-room message.
    /// </summary>
    public static void SendChat(string content)
    {
        byte[] message = GBK(content);
        CMD_GR_UserChat chat = new CMD_GR_UserChat();
        chat.wChatLength = (ushort)System.Math.Min(message.Length, CMD.MAX_CHAT_LEN);
        chat.dwSendUserID = User.userID;
        chat.szChatMessage = message;
        SocketManage.Instance.SendData(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_CHAT, chat.ToArray());
    }

    /// <summary>
    /// 401/200 table chat; "{n}" is quick phrase n.
    /// </summary>
    public static void SendGameChat(string content)
    {
        byte[] message = GBK(content);
        CMD_GF_UserChat chat = new CMD_GF_UserChat();
        chat.wChatLength = (ushort)System.Math.Min(message.Length, CMD.MAX_CHAT_LEN);
        chat.dwSendUserID = User.userID;
        chat.szChatMessage = message;
        SocketManage.Instance.SendData(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_USER_CHAT, chat.ToArray());
    }

    /// <summary>
    /// 402/1 give gift propId (1001-1004) to the player targetUserId.
    /// </summary>
    public static void SendProp(int propId, int targetUserId)
    {
        CMD_GF_Gift gift = new CMD_GF_Gift();
        gift.dwSendUserID = User.userID;
        gift.dwRcvUserID = (uint)targetUserId;
        gift.wGiftID = (ushort)propId;
        gift.wCount = 1;
        SocketManage.Instance.SendData(CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_FLOWER, gift.ToArray());
    }

    /// <summary>
    /// 402/2 loudspeaker message, signed with the user's account (the handlers compare it with
    /// UserData.username).
    /// </summary>
    public static void SendBugleProperty(string content)
    {
        CMD_GF_BugleProperty bugle = new CMD_GF_BugleProperty();
        bugle.szUserName = GBK(User.username);
        bugle.szContext = GBK(content);
        SocketManage.Instance.SendData(CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_PROP_BUGLE, bugle.ToArray());
    }

    /// <summary>
    /// 402/3 buy count of a prop while in a game.
    /// </summary>
    public static void GameGetProp(int propId, int count)
    {
        SendBuyProp(CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_BUY_PROP, propId, count);
    }

    #endregion
}
