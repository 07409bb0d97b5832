using System.Collections.Generic;
using GameNetWork.Socket;

/// <summary>
/// Static event hub of the lobby and network layer. Each event has a delegate type, a raise method
/// and add/remove methods. A raise calls the handlers synchronously on the caller's thread, in the
/// order they were added; a handler that throws stops the ones after it. Adding a handler that is
/// already there does not add it twice.
/// </summary>
public static class EventDispatcher
{
    #region HttpFinish
    /// <summary>
    /// Reply text of a web request.
    /// </summary>
    public delegate void HttpFinishEventHandler(string content);

    /// <summary>
    /// The handlers of one request sent by HttpManage; null when none was added before it was sent.
    /// </summary>
    public class HttpFinishRequest
    {
        internal List<HttpFinishEventHandler> handlers;
    }

    /// <summary>
    /// Handlers added since the last request was sent.
    /// </summary>
    private static List<HttpFinishEventHandler> httpFinishPending = new List<HttpFinishEventHandler>();
    /// <summary>
    /// Requests in flight.
    /// </summary>
    private static List<HttpFinishRequest> httpFinishRequests = new List<HttpFinishRequest>();

    /// <summary>
    /// Callers add the handler right before the request it is for. Each handler is called for
    /// one reply only, so a handler that sends a further request adds its next handler again.
    /// </summary>
    public static void addHttpFinishEventHandler(HttpFinishEventHandler func)
    {
        if (!httpFinishPending.Contains(func))
        {
            httpFinishPending.Add(func);
        }
    }

    public static void removeHttpFinishEventHandler(HttpFinishEventHandler func)
    {
        httpFinishPending.Remove(func);
        foreach (HttpFinishRequest request in httpFinishRequests)
        {
            if (request.handlers != null)
            {
                request.handlers.Remove(func);
            }
        }
    }

    /// <summary>
    /// HttpManage calls this as it sends a request: the handlers added since the previous request
    /// become this request's.
    /// </summary>
    public static HttpFinishRequest BindHttpFinishRequest()
    {
        HttpFinishRequest request = new HttpFinishRequest();
        if (httpFinishPending.Count > 0)
        {
            request.handlers = httpFinishPending;
            httpFinishPending = new List<HttpFinishEventHandler>();
        }
        httpFinishRequests.Add(request);
        return request;
    }

    /// <summary>
    /// HttpManage calls this on the main thread with the reply of a request: its handlers are
    /// called once, then dropped. Handlers added meanwhile wait for the next request.
    /// </summary>
    public static void EventHttpFinish(HttpFinishRequest request, string content)
    {
        foreach (HttpFinishEventHandler handler in TakeHttpFinishHandlers(request))
        {
            handler(content);
        }
    }

    /// <summary>
    /// A request failed: its handlers are dropped without a call.
    /// </summary>
    public static void DropHttpFinishRequest(HttpFinishRequest request)
    {
        TakeHttpFinishHandlers(request);
    }

    /// <summary>
    /// HttpDispose: every request in flight and every handler waiting is dropped.
    /// </summary>
    public static void ClearHttpFinishEventHandler()
    {
        httpFinishRequests.Clear();
        httpFinishPending.Clear();
    }

    /// <summary>
    /// A request sent before any handler was added (PropManager adds its handler right after Get)
    /// takes the handlers added since, when it finishes.
    /// </summary>
    private static HttpFinishEventHandler[] TakeHttpFinishHandlers(HttpFinishRequest request)
    {
        if (!httpFinishRequests.Remove(request))
        {
            return new HttpFinishEventHandler[0];
        }
        List<HttpFinishEventHandler> handlers = request.handlers;
        if (handlers == null)
        {
            handlers = httpFinishPending;
            httpFinishPending = new List<HttpFinishEventHandler>();
        }
        return handlers.ToArray();
    }
    #endregion

    #region Socket callbacks
    // Raised on the socket's threads; the scripts' handlers only log.

    /// <summary>
    /// The socket connected.
    /// </summary>
    public delegate void EventConnectCallbackHandler();
    private static EventConnectCallbackHandler connectCallbackHandler;
    public static void EventConnectCallback()
    {
        EventConnectCallbackHandler handler = connectCallbackHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addEventConnectCallback(EventConnectCallbackHandler func)
    {
        connectCallbackHandler -= func;
        connectCallbackHandler += func;
        SocketClient.m_eSocketConnectEventHandler = EventConnectCallback;
    }

    /// <summary>
    /// A packet was written to the socket.
    /// </summary>
    public delegate void EventSendCallbackHandler();
    private static EventSendCallbackHandler sendCallbackHandler;
    public static void EventSendCallback()
    {
        EventSendCallbackHandler handler = sendCallbackHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addEventSendCallback(EventSendCallbackHandler func)
    {
        sendCallbackHandler -= func;
        sendCallbackHandler += func;
        SocketClient.m_eSocketSendEventHandler = EventSendCallback;
    }

    /// <summary>
    /// Bytes were read from the socket. SocketManage.Connect chains this after ReceiveHandler.Handle,
    /// which keeps the bytes.
    /// </summary>
    public delegate void EventReceiveCallbackHandler();
    private static EventReceiveCallbackHandler receiveCallbackHandler;
    public static void EventReceiveCallback(byte[] data, int length)
    {
        EventReceiveCallbackHandler handler = receiveCallbackHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addEventReceiveCallback(EventReceiveCallbackHandler func)
    {
        receiveCallbackHandler -= func;
        receiveCallbackHandler += func;
    }
    #endregion

    #region NetError
    /// <summary>
    /// A socket error, passed on by SocketManage.Update on the main thread.
    /// </summary>
    public delegate void NetErrorEventHandler(SocketEvent e);
    private static NetErrorEventHandler netErrorHandler;
    public static void EventNetError(SocketEvent e)
    {
        NetErrorEventHandler handler = netErrorHandler;
        if (handler != null)
        {
            handler(e);
        }
    }
    public static void addNetErrorEventHandler(NetErrorEventHandler func)
    {
        netErrorHandler -= func;
        netErrorHandler += func;
    }
    public static void removeNetErrorEventHandler(NetErrorEventHandler func)
    {
        netErrorHandler -= func;
    }
    #endregion

    #region NetKNDetectSocket
    /// <summary>
    /// The login server's heartbeat.
    /// </summary>
    public delegate void NetKNDetectSocketEventHandler();
    private static NetKNDetectSocketEventHandler netKNDetectSocketHandler;
    public static void EventNetKNDetectSocket()
    {
        NetKNDetectSocketEventHandler handler = netKNDetectSocketHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addNetKNDetectSocketEventHandler(NetKNDetectSocketEventHandler func)
    {
        netKNDetectSocketHandler -= func;
        netKNDetectSocketHandler += func;
    }
    #endregion

    #region LoginResult
    /// <summary>
    /// Login server answer: a MessageIdentifier code and the message.
    /// </summary>
    public delegate void EventLoginResultHandler(int result, string msg);
    private static EventLoginResultHandler loginResultHandler;
    public static void EventLoginResult(int result, string msg)
    {
        EventLoginResultHandler handler = loginResultHandler;
        if (handler != null)
        {
            handler(result, msg);
        }
    }
    public static void addEventLoginResult(EventLoginResultHandler func)
    {
        loginResultHandler -= func;
        loginResultHandler += func;
    }
    public static void removeEventLoginResult(EventLoginResultHandler func)
    {
        loginResultHandler -= func;
    }
    #endregion

    #region LoginRewardsResult
    /// <summary>
    /// Daily sign-in reward result.
    /// </summary>
    public delegate void EventLoginRewardsResultHandler(CMD_GP_NewSignReturn result);
    private static EventLoginRewardsResultHandler loginRewardsResultHandler;
    public static void EventLoginRewardsResult(CMD_GP_NewSignReturn result)
    {
        EventLoginRewardsResultHandler handler = loginRewardsResultHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addEventLoginRewardsResult(EventLoginRewardsResultHandler func)
    {
        loginRewardsResultHandler -= func;
        loginRewardsResultHandler += func;
    }
    public static void removeEventLoginRewardsResult(EventLoginRewardsResultHandler func)
    {
        loginRewardsResultHandler -= func;
    }
    #endregion

    #region MailOperateResult
    /// <summary>
    /// Mail read/delete result.
    /// </summary>
    public delegate void EventMailOperateResultHandler(CMD_Mail_Operate_result result);
    private static EventMailOperateResultHandler mailOperateResultHandler;
    public static void EventMailOperateResult(CMD_Mail_Operate_result result)
    {
        EventMailOperateResultHandler handler = mailOperateResultHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addEventMailOperateResult(EventMailOperateResultHandler func)
    {
        mailOperateResultHandler -= func;
        mailOperateResultHandler += func;
    }
    #endregion

    #region ModifyIndividualResult
    /// <summary>
    /// Profile change result.
    /// </summary>
    public delegate void EventModifyIndividualResultHandler(CMD_GP_ModifyIndividualResult result);
    private static EventModifyIndividualResultHandler modifyIndividualResultHandler;
    public static void EventModifyIndividualResult(CMD_GP_ModifyIndividualResult result)
    {
        EventModifyIndividualResultHandler handler = modifyIndividualResultHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addEventModifyIndividualResult(EventModifyIndividualResultHandler func)
    {
        modifyIndividualResultHandler -= func;
        modifyIndividualResultHandler += func;
    }
    public static void removeEventModifyIndividualResult(EventModifyIndividualResultHandler func)
    {
        modifyIndividualResultHandler -= func;
    }
    #endregion

    #region ModifyPwdResult
    /// <summary>
    /// Password change result.
    /// </summary>
    public delegate void EventModifyPwdResultHandler(CMD_GP_ModifyLogonPwdResult result);
    private static EventModifyPwdResultHandler modifyPwdResultHandler;
    public static void EventModifyPwdResult(CMD_GP_ModifyLogonPwdResult result)
    {
        EventModifyPwdResultHandler handler = modifyPwdResultHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addEventModifyPwdResult(EventModifyPwdResultHandler func)
    {
        modifyPwdResultHandler -= func;
        modifyPwdResultHandler += func;
    }
    public static void removeEventModifyPwdResult(EventModifyPwdResultHandler func)
    {
        modifyPwdResultHandler -= func;
    }
    #endregion

    #region GamelistFinish
    /// <summary>
    /// The game list (types, kinds, rooms) has arrived.
    /// </summary>
    public delegate void GamelistFinishEventHandler();
    private static GamelistFinishEventHandler gamelistFinishHandler;
    public static void EventGamelistFinish()
    {
        GamelistFinishEventHandler handler = gamelistFinishHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addGamelistFinishEventHandler(GamelistFinishEventHandler func)
    {
        gamelistFinishHandler -= func;
        gamelistFinishHandler += func;
    }
    public static void removeGamelistFinishEventHandler(GamelistFinishEventHandler func)
    {
        gamelistFinishHandler -= func;
    }
    #endregion

    #region ReqUserInfo
    /// <summary>
    /// User wealth reply.
    /// </summary>
    public delegate void ReqUserInfoEventHandler(CMD_GP_UserScore userScore);
    private static ReqUserInfoEventHandler reqUserInfoHandler;
    public static void EventReqUserInfo(CMD_GP_UserScore userScore)
    {
        ReqUserInfoEventHandler handler = reqUserInfoHandler;
        if (handler != null)
        {
            handler(userScore);
        }
    }
    public static void addReqUserInfoEventHandler(ReqUserInfoEventHandler func)
    {
        reqUserInfoHandler -= func;
        reqUserInfoHandler += func;
    }
    public static void removeReqUserInfoEventHandler(ReqUserInfoEventHandler func)
    {
        reqUserInfoHandler -= func;
    }
    #endregion

    #region SafeBoxOperate
    /// <summary>
    /// Safe box (bank) operation result.
    /// </summary>
    public delegate void SafeBoxOperateEventHanlder(CMD_GP_BankOpreateResult result);
    private static SafeBoxOperateEventHanlder safeBoxOperateHandler;
    public static void EventSafeBoxOperate(CMD_GP_BankOpreateResult result)
    {
        SafeBoxOperateEventHanlder handler = safeBoxOperateHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addSafeBoxOperateEventHanlder(SafeBoxOperateEventHanlder func)
    {
        safeBoxOperateHandler -= func;
        safeBoxOperateHandler += func;
    }
    public static void removeSafeBoxOperateEventHanlder(SafeBoxOperateEventHanlder func)
    {
        safeBoxOperateHandler -= func;
    }
    #endregion

    #region GetLowPro
    /// <summary>
    /// Bankruptcy relief claim result.
    /// </summary>
    public delegate void GetLowProEventHandler(CMD_GP_LowPro_Return result);
    private static GetLowProEventHandler getLowProHandler;
    public static void EventGetLowPro(CMD_GP_LowPro_Return result)
    {
        GetLowProEventHandler handler = getLowProHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addGetLowProEventHandler(GetLowProEventHandler func)
    {
        getLowProHandler -= func;
        getLowProHandler += func;
    }
    public static void removeGetLowProEventHandler(GetLowProEventHandler func)
    {
        getLowProHandler -= func;
    }
    #endregion

    #region GameBankRuptcy
    /// <summary>
    /// Bankruptcy relief info (the user went broke).
    /// </summary>
    public delegate void GameBankRuptcyEventHandler(CMD_GP_LowPro_Info info);
    private static GameBankRuptcyEventHandler gameBankRuptcyHandler;
    public static void EventOnBankRuptcy(CMD_GP_LowPro_Info info)
    {
        GameBankRuptcyEventHandler handler = gameBankRuptcyHandler;
        if (handler != null)
        {
            handler(info);
        }
    }
    public static void addGameBankRuptcyEventHandler(GameBankRuptcyEventHandler func)
    {
        gameBankRuptcyHandler -= func;
        gameBankRuptcyHandler += func;
    }
    public static void removeGameBankRuptcyEventHandler(GameBankRuptcyEventHandler func)
    {
        gameBankRuptcyHandler -= func;
    }
    #endregion

    #region UploadFace
    /// <summary>
    /// Custom avatar upload result.
    /// </summary>
    public delegate void UploadFaceEventHandler(CMD_GP_UploadFaceResult result);
    private static UploadFaceEventHandler uploadFaceHandler;
    public static void EventUploadFace(CMD_GP_UploadFaceResult result)
    {
        UploadFaceEventHandler handler = uploadFaceHandler;
        if (handler != null)
        {
            handler(result);
        }
    }
    public static void addUploadFaceEventHandler(UploadFaceEventHandler func)
    {
        uploadFaceHandler -= func;
        uploadFaceHandler += func;
    }
    public static void removeUploadFaceEventHandler(UploadFaceEventHandler func)
    {
        uploadFaceHandler -= func;
    }
    #endregion

    #region DownloadFinish
    /// <summary>
    /// An avatar is in the cache: user ID and file path.
    /// </summary>
    public delegate void DownloadFinishEventHandler(uint userid, string path);
    private static DownloadFinishEventHandler downloadFinishHandler;
    public static void EventDownloadFinish(uint userid, string path)
    {
        DownloadFinishEventHandler handler = downloadFinishHandler;
        if (handler != null)
        {
            handler(userid, path);
        }
    }
    public static void addDownloadFinishEventHandler(DownloadFinishEventHandler func)
    {
        downloadFinishHandler -= func;
        downloadFinishHandler += func;
    }
    public static void removeDownloadFinishEventHandler(DownloadFinishEventHandler func)
    {
        downloadFinishHandler -= func;
    }
    #endregion

    #region UserPropBox
    /// <summary>
    /// The user's prop box has arrived.
    /// </summary>
    public delegate void UserPropBoxEventHandler(CMD_USER_PROP_BOX propBox);
    private static UserPropBoxEventHandler userPropBoxHandler;
    public static void UserPropBox(CMD_USER_PROP_BOX propBox)
    {
        UserPropBoxEventHandler handler = userPropBoxHandler;
        if (handler != null)
        {
            handler(propBox);
        }
    }
    public static void addUserPropBoxEventHandler(UserPropBoxEventHandler func)
    {
        userPropBoxHandler -= func;
        userPropBoxHandler += func;
    }
    public static void removeUserPropBoxEventHandler(UserPropBoxEventHandler func)
    {
        userPropBoxHandler -= func;
    }

    /// <summary>
    /// Prop purchase result (1 bought), the form vipitem subscribes with. The result reaches the
    /// scripts as UserData.isPropGet, which Frame sets and vipitem's Update polls and alerts on;
    /// nothing raises this form, as a raise would repeat that alert and user-info request.
    /// </summary>
    public delegate void BuyPropResultEventHandler(byte success);
    private static BuyPropResultEventHandler buyPropResultHandler;
    public static void addUserPropBoxEventHandler(BuyPropResultEventHandler func)
    {
        buyPropResultHandler -= func;
        buyPropResultHandler += func;
    }
    public static void removeUserPropBoxEventHandler(BuyPropResultEventHandler func)
    {
        buyPropResultHandler -= func;
    }
    #endregion

    #region SendGiftNotify
    /// <summary>
    /// A gift was sent at the table.
    /// </summary>
    public delegate void SendGiftNotifyEventHandler(CMD_GF_GiftNotify giftNotify);
    private static SendGiftNotifyEventHandler sendGiftNotifyHandler;
    public static void EventGiftNotify(CMD_GF_GiftNotify giftNotify)
    {
        SendGiftNotifyEventHandler handler = sendGiftNotifyHandler;
        if (handler != null)
        {
            handler(giftNotify);
        }
    }
    public static void addSendGiftNotifyEventHandler(SendGiftNotifyEventHandler func)
    {
        sendGiftNotifyHandler -= func;
        sendGiftNotifyHandler += func;
    }
    public static void removeSendGiftNotifyEventHandler(SendGiftNotifyEventHandler func)
    {
        sendGiftNotifyHandler -= func;
    }
    #endregion

    #region BugleProperty
    /// <summary>
    /// A loudspeaker message.
    /// </summary>
    public delegate void BuglePropertyEventHandler(CMD_GF_BugleProperty bugle);
    private static BuglePropertyEventHandler buglePropertyHandler;
    public static void EventBugleProperty(CMD_GF_BugleProperty bugle)
    {
        BuglePropertyEventHandler handler = buglePropertyHandler;
        if (handler != null)
        {
            handler(bugle);
        }
    }
    public static void addBuglePropertyEventHandler(BuglePropertyEventHandler func)
    {
        buglePropertyHandler -= func;
        buglePropertyHandler += func;
    }
    public static void removeBuglePropertyEventHandler(BuglePropertyEventHandler func)
    {
        buglePropertyHandler -= func;
    }
    #endregion

    #region CMD_GF_Option
    /// <summary>
    /// Table options (game status) of the frame.
    /// </summary>
    public delegate void CMD_GF_Option_EventHandler(CMD_GF_Option option);
    private static CMD_GF_Option_EventHandler gfOptionHandler;
    public static void Event_CMD_GF_Option(CMD_GF_Option option)
    {
        CMD_GF_Option_EventHandler handler = gfOptionHandler;
        if (handler != null)
        {
            handler(option);
        }
    }
    public static void addCMD_GF_Option_EventHandler(CMD_GF_Option_EventHandler func)
    {
        gfOptionHandler -= func;
        gfOptionHandler += func;
    }
    public static void removeCMD_GF_Option_EventHandler(CMD_GF_Option_EventHandler func)
    {
        gfOptionHandler -= func;
    }
    #endregion

    #region Scene
    /// <summary>
    /// Game scene (table state on entering), raw payload.
    /// </summary>
    public delegate void SceneEventHandler(byte[] data);
    private static SceneEventHandler sceneHandler;
    public static void EventScene(byte[] data)
    {
        SceneEventHandler handler = sceneHandler;
        if (handler != null)
        {
            handler(data);
        }
    }
    public static void addSceneEventHandler(SceneEventHandler func)
    {
        sceneHandler -= func;
        sceneHandler += func;
    }
    public static void removeSceneEventHandler(SceneEventHandler func)
    {
        sceneHandler -= func;
    }
    #endregion

    #region UserChat
    /// <summary>
    /// A chat message in the room or at the table.
    /// </summary>
    public delegate void UserChatEventHandler(CMD_GR_UserChat chat);
    private static UserChatEventHandler userChatHandler;
    public static void EventUserChat(CMD_GR_UserChat chat)
    {
        UserChatEventHandler handler = userChatHandler;
        if (handler != null)
        {
            handler(chat);
        }
    }
    public static void addUserChatEventHandler(UserChatEventHandler func)
    {
        userChatHandler -= func;
        userChatHandler += func;
    }
    public static void removeUserChatEventHandler(UserChatEventHandler func)
    {
        userChatHandler -= func;
    }
    #endregion

    #region UserCome
    /// <summary>
    /// A user entered the room.
    /// </summary>
    public delegate void UserComeEventHandler(GamePlayer player);
    private static UserComeEventHandler userComeHandler;
    public static void EventUserCome(GamePlayer player)
    {
        UserComeEventHandler handler = userComeHandler;
        if (handler != null)
        {
            handler(player);
        }
    }
    public static void addUserComeEventHandler(UserComeEventHandler func)
    {
        userComeHandler -= func;
        userComeHandler += func;
    }
    public static void removeUserComeEventHandler(UserComeEventHandler func)
    {
        userComeHandler -= func;
    }
    #endregion

    #region UserStatus
    /// <summary>
    /// A user's status changed (sit, ready, play, leave).
    /// </summary>
    public delegate void UserStatusEventHandler(CMD_GR_UserStatus userStatus);
    private static UserStatusEventHandler userStatusHandler;
    public static void EventUserStatus(CMD_GR_UserStatus userStatus)
    {
        UserStatusEventHandler handler = userStatusHandler;
        if (handler != null)
        {
            handler(userStatus);
        }
    }
    public static void addUserStatusEventHandler(UserStatusEventHandler func)
    {
        userStatusHandler -= func;
        userStatusHandler += func;
    }
    public static void removeUserStatusEventHandler(UserStatusEventHandler func)
    {
        userStatusHandler -= func;
    }
    #endregion

    #region RoomUserStatus
    /// <summary>
    /// A user's status, passed on by RoomManager after it updated the room data.
    /// </summary>
    public delegate void RoomUserStatusEventHandler(CMD_GR_UserStatus userStatus);
    private static RoomUserStatusEventHandler roomUserStatusHandler;
    public static void EventRoomUserStatus(CMD_GR_UserStatus userStatus)
    {
        RoomUserStatusEventHandler handler = roomUserStatusHandler;
        if (handler != null)
        {
            handler(userStatus);
        }
    }
    public static void addRoomUserStatusEventHandler(RoomUserStatusEventHandler func)
    {
        roomUserStatusHandler -= func;
        roomUserStatusHandler += func;
    }
    public static void removeRoomUserStatusEventHandler(RoomUserStatusEventHandler func)
    {
        roomUserStatusHandler -= func;
    }
    #endregion

    #region UserScore
    /// <summary>
    /// A user's score changed, raw payload.
    /// </summary>
    public delegate void UserScoreEventHandler(byte[] data);
    private static UserScoreEventHandler userScoreHandler;
    public static void EventUserScore(byte[] data)
    {
        UserScoreEventHandler handler = userScoreHandler;
        if (handler != null)
        {
            handler(data);
        }
    }
    public static void addUserScoreEventHandler(UserScoreEventHandler func)
    {
        userScoreHandler -= func;
        userScoreHandler += func;
    }
    public static void removeUserScoreEventHandler(UserScoreEventHandler func)
    {
        userScoreHandler -= func;
    }
    #endregion

    #region UserSitFailed
    /// <summary>
    /// Sitting down failed, raw payload.
    /// </summary>
    public delegate void UserSitFailedEventHandler(byte[] data);
    private static UserSitFailedEventHandler userSitFailedHandler;
    public static void EventSitFailed(byte[] data)
    {
        UserSitFailedEventHandler handler = userSitFailedHandler;
        if (handler != null)
        {
            handler(data);
        }
    }
    public static void addUserSitFailedEventHandler(UserSitFailedEventHandler func)
    {
        userSitFailedHandler -= func;
        userSitFailedHandler += func;
    }
    public static void removeUserSitFailedEventHandler(UserSitFailedEventHandler func)
    {
        userSitFailedHandler -= func;
    }
    #endregion

    #region UserLogonError
    /// <summary>
    /// Game room login failed.
    /// </summary>
    public delegate void UserLogonErrorEventHandler(CMD_GR_LogonError logonError);
    private static UserLogonErrorEventHandler userLogonErrorHandler;
    public static void EventUserLogonError(CMD_GR_LogonError logonError)
    {
        UserLogonErrorEventHandler handler = userLogonErrorHandler;
        if (handler != null)
        {
            handler(logonError);
        }
    }
    public static void addUserLogonErrorEventHandler(UserLogonErrorEventHandler func)
    {
        userLogonErrorHandler -= func;
        userLogonErrorHandler += func;
    }
    public static void removeUserLogonErrorEventHandler(UserLogonErrorEventHandler func)
    {
        userLogonErrorHandler -= func;
    }
    #endregion

    #region UserLogonFinish
    /// <summary>
    /// Game room login finished; the user's own player.
    /// </summary>
    public delegate void UserLogonFinishEventHandler(GamePlayer player);
    private static UserLogonFinishEventHandler userLogonFinishHandler;
    public static void EventUserLogonFinish(GamePlayer player)
    {
        UserLogonFinishEventHandler handler = userLogonFinishHandler;
        if (handler != null)
        {
            handler(player);
        }
    }
    public static void addUserLogonFinishEventHandler(UserLogonFinishEventHandler func)
    {
        userLogonFinishHandler -= func;
        userLogonFinishHandler += func;
    }
    public static void removeUserLogonFinishEventHandler(UserLogonFinishEventHandler func)
    {
        userLogonFinishHandler -= func;
    }
    #endregion

    #region UserDetectSocket
    /// <summary>
    /// The game room's heartbeat.
    /// </summary>
    public delegate void UserDetectSocketEventHandler();
    private static UserDetectSocketEventHandler userDetectSocketHandler;
    public static void EventUserDetectSocke()
    {
        UserDetectSocketEventHandler handler = userDetectSocketHandler;
        if (handler != null)
        {
            handler();
        }
    }
    public static void addUserDetectSocketEventHandler(UserDetectSocketEventHandler func)
    {
        userDetectSocketHandler -= func;
        userDetectSocketHandler += func;
    }
    public static void removeUserDetectSocketEventHandler(UserDetectSocketEventHandler func)
    {
        userDetectSocketHandler -= func;
    }
    #endregion

    #region SystemMessage
    /// <summary>
    /// A room system message.
    /// </summary>
    public delegate void SystemMessageEventHandler(CMD_GR_Message message);
    private static SystemMessageEventHandler systemMessageHandler;
    public static void EventSystemMessage(CMD_GR_Message message)
    {
        SystemMessageEventHandler handler = systemMessageHandler;
        if (handler != null)
        {
            handler(message);
        }
    }
    public static void addSystemMessageEventHandler(SystemMessageEventHandler func)
    {
        systemMessageHandler -= func;
        systemMessageHandler += func;
    }
    public static void removeSystemMessageEventHandler(SystemMessageEventHandler func)
    {
        systemMessageHandler -= func;
    }
    #endregion

    #region TableInfo
    /// <summary>
    /// Status of every table of the room.
    /// </summary>
    public delegate void TableInfoEventHandler(CMD_GR_TableInfo tableInfo);
    private static TableInfoEventHandler tableInfoHandler;
    public static void EventTableInfo(CMD_GR_TableInfo tableInfo)
    {
        TableInfoEventHandler handler = tableInfoHandler;
        if (handler != null)
        {
            handler(tableInfo);
        }
    }
    public static void addTableInfoEventHandler(TableInfoEventHandler func)
    {
        tableInfoHandler -= func;
        tableInfoHandler += func;
    }
    public static void removeTableInfoEventHandler(TableInfoEventHandler func)
    {
        tableInfoHandler -= func;
    }
    #endregion

    #region TableStatus
    /// <summary>
    /// One table's status changed.
    /// </summary>
    public delegate void TableStatusEventHandler(CMD_GR_TableStatus tableStatus);
    private static TableStatusEventHandler tableStatusHandler;
    public static void EventTableStatus(CMD_GR_TableStatus tableStatus)
    {
        TableStatusEventHandler handler = tableStatusHandler;
        if (handler != null)
        {
            handler(tableStatus);
        }
    }
    public static void addTableStatusEventHandler(TableStatusEventHandler func)
    {
        tableStatusHandler -= func;
        tableStatusHandler += func;
    }
    public static void removeTableStatusEventHandler(TableStatusEventHandler func)
    {
        tableStatusHandler -= func;
    }
    #endregion
    #region MatchStatus
    /// <summary>
    /// Match status byte of the room, handed to the handlers as an int.
    /// </summary>
    public delegate void MatchStatusEventHandler(int status);
    private static MatchStatusEventHandler matchStatusHandler;
    public static void EventMatchStatus(byte status)
    {
        MatchStatusEventHandler handler = matchStatusHandler;
        if (handler != null)
        {
            handler(status);
        }
    }
    public static void addMatchStatusEventHandler(MatchStatusEventHandler func)
    {
        matchStatusHandler -= func;
        matchStatusHandler += func;
    }
    #endregion

    #region Raised without subscribers
    /// <summary>
    /// A custom avatar was downloaded over the socket; no script subscribes to it.
    /// </summary>
    public static void EventDownloadFace(CMD_GP_DownloadFaceSuccess result)
    {
    }

    /// <summary>
    /// Match result of the second kind; no script subscribes to it.
    /// </summary>
    public static void EventMatchResult2(CMD_GR_MatchResult2 result)
    {
    }
    #endregion
}
