/*
 * Holds the client's shared session state behind a static Instance: user and mail data, game-list
 * dictionaries, the current table's players and the room's players. Balances can be refreshed two
 * ways. RequestUserInfo sends a request over the login-server socket, and the CMD_GP_UserScore
 * reply reaches the handler registered in Awake. RequestUserInfoWeb issues an HTTP GET, and the
 * reply reaches HttpFinish. Both handlers write the numbers into UserData and then ask each UI
 * manager that currently has an instance to redraw. UserData and MailData are created in Start, so
 * both are null until Start has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class DataManager : MonoBehaviour
{

    /// <summary>
    /// Awake assigns the backing field only while it is still null, so the first DataManager to
    /// wake stays the Instance and later ones leave it unchanged.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private static DataManager _instance;

    /// <summary>
    /// Stays null until Start, so another component reading UserData from its own Awake gets null.
    /// </summary>
    private UserData _userData;

    internal UserData UserData
    {
        get
        {
            return _userData;
        }
    }

    private MailData _mailData;

    internal MailData MailData
    {
        get
        {
            return _mailData;
        }
    }

    /// 游戏列表数据
    private CMD_GP_ListConfig listConfig = new CMD_GP_ListConfig();
    public CMD_GP_ListConfig ListConfig
    {
        get
        {
            return listConfig;
        }
        set
        {
            listConfig = value;
        }
    }

    //包括服务器
    public Dictionary<int, tagGameKind> listGameKind = new Dictionary<int, tagGameKind>();

    /// <summary>
    /// Each key maps to a list, so one key can hold several servers.
    /// </summary>
    public Dictionary<int, List<tagGameServer>> listGameServer = new Dictionary<int, List<tagGameServer>>();

    public Dictionary<int, tagGameStation> listGameStation = new Dictionary<int, tagGameStation>();

    public Dictionary<int, tagGameType> listGameType = new Dictionary<int, tagGameType>();

    // 游戏数据
    private GameData gameData = new GameData();
    internal GameData GameData
    {
        get
        {
            return gameData;
        }
        set
        {
            gameData = value;
        }
    }

    //房间
    private RoomData roomData = new RoomData();
    internal RoomData RoomData
    {
        get
        {
            return roomData;
        }
        set
        {
            roomData = value;
        }
    }


    /// <summary>
    /// Every DataManager that wakes registers its handler, even one that did not become Instance;
    /// OnDestroy removes it again, tying the subscription to this object's lifetime.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        EventDispatcher.addReqUserInfoEventHandler(EventUserInfoResurt);
    }

    // Use this for initialization
    void Start()
    {
        Log.Debug("Data Manager Start");
        _userData = new UserData();
        _mailData = new MailData();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        EventDispatcher.removeReqUserInfoEventHandler(EventUserInfoResurt);
    }

    //查询财富
    public void RequestUserInfo()
    {
        // The connection is opened before the send. The answer is not returned here; it arrives
        // later at EventUserInfoResurt.
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendRequestUserInfo();
    }

    /// <summary>
    /// Copies the balances from the server reply into the shared UserData and then refreshes
    /// whichever UI managers exist; lGamePoint is cast to uint to fit gameGold.
    /// </summary>
    void EventUserInfoResurt(CMD_GP_UserScore result)
    {
        Debug.Log("更新财富结果");
        // Writes go through Instance rather than this, so a handler on a second DataManager still
        // updates the one shared UserData.
        Instance.UserData.gameScore = result.lGold;
        Instance.UserData.gameGold = (uint)result.lGamePoint;
        Debug.Log("result.lGamePoint = " + result.lGamePoint);
        Instance.UserData.ticketCount = result.lUserMedal;
        Instance.UserData.experience = result.lExperience;
        Instance.UserData.BankGold = result.lBankGold;


        // Each manager is refreshed only if it currently has an instance, so this can run from any
        // scene where some of these panels are absent.
        if (MainManager.Instance != null)
        {
            MainManager.Instance.ResetUserInfo();
        }

        if (InfomationManager.Instance != null)
        {
            InfomationManager.Instance.ResetUserInfo();
        }

        if (YuanBaoManager.Instance != null)
        {
            YuanBaoManager.Instance.ResetUserInfo();
        }
        if (PayManager.Instance != null)
        {
            PayManager.Instance.ResetUserInfo();
        }
        if (ExchangeManager.Instance != null)
        {
            ExchangeManager.Instance.ResetUserInfo();
        }
    }

    //查询道具背包
    public void EventUserPropBox()
    {
        SendUtilsPlatform.SendUserProp();
    }

    //web计算财富
    public void RequestUserInfoWeb()
    {
        Debug.Log("计算财富");
        // The overlay opened here is closed by the first line of HttpFinish, so it is hidden on
        // both the error and the success reply.
        UIManage.Instance.ShowLoading(10);
        string url = Define.Web_server + "/webservice/userinfo.aspx";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("userid", Instance.UserData.userID.ToString());
        dictionary.Add("token", Instance.UserData.token);
        // HttpFinish is registered here, just before the GET, and no code in this class removes
        // it.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, dictionary);
    }

    /// <summary>
    /// Parses the userinfo JSON. A nonzero code shows msg. Code 0 reads the first element of
    /// arrays, whose Score, GamePoint, TicketCount and Experience arrive as strings and go through
    /// Convert.ToInt32. Any parse or conversion exception is only logged, so a bad reply can leave
    /// UserData partly updated and skips the UI refresh.
    /// </summary>
    private void HttpFinish(string content)
    {
        UIManage.Instance.HideLoading();
        try
        {
            JsonData jsonData = JsonMapper.ToObject(content);
            if ((int)jsonData["code"] != 0)
            {
                UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
            }
            else
            {
                // Each field is parsed in turn, so an exception on a later field keeps the earlier
                // assignments; e.g. a bad TicketCount leaves the new Score and GamePoint in place.
                Instance.UserData.gameScore = Convert.ToInt32((string)jsonData["arrays"][0]["Score"]);
                Instance.UserData.gameGold = (uint)Convert.ToInt32((string)jsonData["arrays"][0]["GamePoint"]);
                Instance.UserData.ticketCount = Convert.ToInt32((string)jsonData["arrays"][0]["TicketCount"]);
                Instance.UserData.experience = (uint)Convert.ToInt32((string)jsonData["arrays"][0]["Experience"]);


                if (MainManager.Instance != null)
                {
                    MainManager.Instance.ResetUserInfo();
                }

                if (InfomationManager.Instance != null)
                {
                    InfomationManager.Instance.ResetUserInfo();
                }

                if (YuanBaoManager.Instance != null)
                {
                    YuanBaoManager.Instance.ResetUserInfo();
                }
                if (PayManager.Instance != null)
                {
                    PayManager.Instance.ResetUserInfo();
                }
                if (ExchangeManager.Instance != null)
                {
                    ExchangeManager.Instance.ResetUserInfo();
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    //PropSound
    public void PlayPropSound(int PropID)
    {
        Debug.Log("声音1");
        // The clip path is built from the id, e.g. PropID 3 plays "PropSound/Prop3".
        SoundManager.Instance.PlayEfSound("PropSound/Prop" + PropID);
    }

    public void PlayPropMoveSound()
    {
        Debug.Log("声音2");
        SoundManager.Instance.PlayEfSound("PropSound/m5");

    }
}

/// <summary>
/// Indexes the same GamePlayer objects two ways, by chair and by user id; meChairID and meTableID
/// start at the invalid markers until set.
/// </summary>
public class GameData
{
    public Dictionary<int, GamePlayer> playersByChairID = new Dictionary<int, GamePlayer>();

    public Dictionary<uint, GamePlayer> playersByUserID = new Dictionary<uint, GamePlayer>();

    public int meChairID = CMD.INVALID_CHAIR;
    public int meTableID = CMD.INVALID_TABLE;

    /// <summary>
    /// Adds to each index only if that key is free, so a duplicate chair or user id keeps the
    /// earlier player in that index without throwing, and the two maps can then hold different
    /// players.
    /// </summary>
    public void AddPlayer(GamePlayer player)
    {

        if (!playersByChairID.ContainsKey(player.wChairID))
        {
            playersByChairID.Add(player.wChairID, player);
        }

        if (!playersByUserID.ContainsKey(player.dwUserID))
        {
            playersByUserID.Add(player.dwUserID, player);
        }
    }

    /// <summary>
    /// Removes by the player's own ids, but only from an index that holds this exact object
    /// somewhere as a value; ContainsValue scans every entry.
    /// </summary>
    public void RemovePlayer(GamePlayer player)
    {
        if (playersByUserID.ContainsValue(player))
        {
            playersByUserID.Remove(player.dwUserID);
        }

        if (playersByChairID.ContainsValue(player))
        {
            playersByChairID.Remove(player.wChairID);
        }
    }

    /// <summary>
    /// Looks the player up by user id first so its chair can be found; an unknown id returns with
    /// nothing changed.
    /// </summary>
    public void RemovePlayer(uint userID)
    {
        GamePlayer player;
        if (!playersByUserID.TryGetValue(userID, out player))
        {
            return;
        }
        if (playersByUserID.ContainsKey(userID))
        {
            playersByUserID.Remove(userID);
        }

        if (playersByChairID.ContainsKey(player.wChairID))
        {
            playersByChairID.Remove(player.wChairID);
        }
    }

    public void ClearPlayer()
    {
        playersByChairID.Clear();
        playersByUserID.Clear();
    }

    private void Show()
    {
        Log.Debug("playersByChairID.Count:" + playersByChairID.Count);
        Log.Debug("playersByUserID.Count:" + playersByUserID.Count);
    }
}

public class ListConfig
{

}

/// <summary>
/// Mails are appended in arrival order with no duplicate check.
/// </summary>
class MailData
{
    private List<CMD_Mail_Message> mailList = new List<CMD_Mail_Message>();

    public void SetMail(CMD_Mail_Message mail)
    {
        mailList.Add(mail);
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers alter the stored mails.
    /// </summary>
    public List<CMD_Mail_Message> GetMails()
    {
        return mailList;
    }
}

class RoomData
{
    private Dictionary<uint, GamePlayer> roomPlayers = new Dictionary<uint, GamePlayer>();

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<uint, GamePlayer> GetRoomPlayers()
    {
        return roomPlayers;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the user id is already present, unlike
    /// GameData.AddPlayer, which skips duplicates.
    /// </summary>
    public void AddPlayer(GamePlayer user)
    {
        roomPlayers.Add(user.dwUserID, user);
    }

    /// <summary>
    /// Removing an id that is not present does nothing.
    /// </summary>
    public void RemovePlayer(uint userID)
    {
        roomPlayers.Remove(userID);
    }

    public GamePlayer GetPlayer(uint userID)
    {
        if (roomPlayers.ContainsKey(userID))
        {
            return roomPlayers[userID];
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// Only replaces an existing entry; an unknown id is ignored rather than added.
    /// </summary>
    public void SetPlayer(uint userID, GamePlayer userInfo)
    {
        if (roomPlayers.ContainsKey(userID))
        {
            roomPlayers[userID] = userInfo;
        }
    }

    public void ClearPlayer()
    {
        roomPlayers.Clear();
    }

    public int GetPlayerCount()
    {
        return roomPlayers.Count;
    }

    void Show()
    {
        Log.Debug("-----RoomData-----" + roomPlayers.Count);
        List<uint> keyList = new List<uint>(roomPlayers.Keys);

        foreach (uint userID in keyList)
        {
            Log.Debug("-----RoomData-----dwUserID:" + roomPlayers[userID].dwUserID);
            Log.Debug("-----RoomData-----cbUserStatus:" + roomPlayers[userID].cbUserStatus);
        }
    }

}
