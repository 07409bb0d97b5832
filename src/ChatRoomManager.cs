/*
 * Drives a chat panel. Awake subscribes three handlers with EventDispatcher, OnDestroy removes
 * them, and Start wires the send and exit buttons. Outgoing text is echoed into list at once and
 * is sent only when the socket reports a connection. Chat from other users is appended in a
 * different colour, while the sender's own messages are dropped because SendChat already showed
 * them. userlist gains a name on each arrival and is rebuilt from the room's player dictionary
 * when a status of 0 arrives.
 */
using UnityEngine;

public class ChatRoomManager : MonoBehaviour
{

    public UITextList list;
    public UITextList userlist;
    public UIInput input;
    public GameObject btn_Send;
    public GameObject btn_Exit;
    /// <summary>
    /// Reads the live input text on every access, so after SendChat rewrites input.value, later
    /// reads see the flattened text.
    /// </summary>
    private string Content { get { return input.value; } }
    void Awake()
    {
        EventDispatcher.addUserChatEventHandler(EventUserChat);
        EventDispatcher.addUserComeEventHandler(UserComeEvent);
        EventDispatcher.addUserStatusEventHandler(UserStatusEvent);
    }
    // Use this for initialization
    void Start()
    {
        if (btn_Send != null)
        {
            UIEventListener.Get(btn_Send).onClick = SendCallback;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitCallback;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnDestroy()
    {
        // Closing the socket here means destroying the chat panel also ends the SocketManage
        // connection.
        SocketManage.Instance.CloseSoket();
        EventDispatcher.removeUserChatEventHandler(EventUserChat);
        EventDispatcher.removeUserComeEventHandler(UserComeEvent);
        EventDispatcher.removeUserStatusEventHandler(UserStatusEvent);
    }
    void SendCallback(GameObject go)
    {
        SendChat();
    }
    void ExitCallback(GameObject go)
    {

        UIManage.Instance.HidePanel(gameObject);
    }

    void SendChat()
    {
        // Null or empty input sends nothing and leaves the field untouched.
        if (string.IsNullOrEmpty(Content))
        {
            return;
        }
        // Newlines become spaces, so "hi\nall" is echoed and sent as "hi all" on one line.
        input.value = Content.Replace("\n", " ");

        // The bracketed hex values are NGUI colour tags closed by [-]: a grey name, then a light
        // blue body for the user's own lines.
        string chat = "[a6a6a6]" + DataManager.Instance.UserData.dtp_user_accounts + ":[-]" + "[a8d8fa]" + Content + "[-]";
        list.Add(chat);
        // When not connected, the message still appears locally but is not sent.
        if (SocketManage.Instance.GetConnected())
        {
            SendUtilsPlatform.SendChat(Content);
        }
        input.value = string.Empty;



    }
    /*聊天*/
    void EventUserChat(CMD_GR_UserChat chat)
    {
        uint sendId = chat.dwSendUserID;
        string name = Utility.GetPlatfromEncodingString(DataManager.Instance.RoomData.GetPlayer(sendId).szName);
        string content = Utility.GetPlatfromEncodingString(chat.szChatMessage);
        string hyperText = string.Empty;
        hyperText += "[a6a6a6]" + name + ":[-]" + "[faeba8]" + content + "[-]";

        // The user's own message is skipped because SendChat already added it to the list.
        if (sendId == DataManager.Instance.UserData.userID)
        {
            return;
        }

        list.Add(hyperText);
    }

    /*用户进入*/
    void UserComeEvent(GamePlayer player)
    {
        string name = Utility.GetPlatfromEncodingString(player.szName);
        userlist.Add(name);
    }

    /*用户状态*/
    void UserStatusEvent(CMD_GR_UserStatus userStatus)
    {
        /*清楚数据 然后去房间 重新拿列表*/
        if (userStatus.cbUserStatus == 0)
        {
            userlist.Clear();
            
            System.Collections.Generic.Dictionary<uint, GamePlayer> dic = DataManager.Instance.RoomData.GetRoomPlayers();
            // The local list shadows the list field, so this loop fills userlist only.
            System.Collections.Generic.List<GamePlayer> list = new System.Collections.Generic.List<GamePlayer>(dic.Values);
            foreach (var item in list)
            {
                string name = Utility.GetPlatfromEncodingString(item.szName);
                userlist.Add(name);
            }
        }
        Debug.Log("用户状态");
    }
}
