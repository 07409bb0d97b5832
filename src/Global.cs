using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Process-wide state shared by the scenes: build values, the current game and room, hand-off
/// values between panels, and caches of texts fetched from the web service.
/// </summary>
public static class Global
{
    /// <summary>
    /// Which lobby group is shown; set together with UIManage's MainGroup.
    /// </summary>
    public enum EnumMainUIGroupState
    {
        MainGroup,
        GameGroup,
        RoomGroup,
        MatchGroup,
        MatchListGroup,
        TailorGroup,
    }

    #region Build values
    /// <summary>
    /// Sent to version.aspx as ChannelId.
    /// </summary>
    public static int ChannelID = 1;
    /// <summary>
    /// Whole number: compared with the server's Version by Convert.ToInt32.
    /// </summary>
    public static string Version = "1";
    /// <summary>
    /// Version text of the About panel.
    /// </summary>
    public static string strVersion = "1.0";
    /// <summary>
    /// Maintenance threshold compared with VersionContral; no branch acts on it.
    /// </summary>
    public static int ServerContral = 0;
    /// <summary>
    /// This client is the MELRATOR game: it picks the voice package and room.
    /// </summary>
    public static int gameid = (int)GAME_GENRE.GAME_GENRE_MELRATOR;
    /// <summary>
    /// Room types without table change (compared with serverType, beside the genre flags 1..16).
    /// </summary>
    public const int SERVER_TYPE_CAILIAO = 0x0020;
    public const int SERVER_TYPE_CAILIAO_1000 = 0x0040;
    #endregion

    #region Web service replies
    /// <summary>
    /// "control" of version.aspx.
    /// </summary>
    public static string VersionContral;
    /// <summary>
    /// Shop and exchange lists, null until loaded.
    /// </summary>
    public static string CoinContent;
    public static string GoldContent;
    public static string ExchangeContent;
    /// <summary>
    /// Leaderboard replies, "" until loaded.
    /// </summary>
    public static string money = "";
    public static string time = "";
    /// <summary>
    /// Help articles; "请稍等" means not loaded yet.
    /// </summary>
    public static string problemText = "请稍等";
    public static string explainText = "请稍等";
    public static string privacyText = "请稍等";
    public static string agreementText = "请稍等";
    public static string declarationText = "请稍等";
    #endregion

    #region Shop and exchange hand-off
    public static string goldcount;
    public static string GoldToCoinID;
    public static string CoinCount;
    public static string GoldDir;
    public static int Coinration;
    public static string ID;
    public static string ticketCount;
    public static string VirtualOrReal;
    public static string ExchangeObject;
    public static bool isHaveSafeBox;
    #endregion

    #region Login
    /// <summary>
    /// Set by the iOS bridge with ExchangeName/ExchangePwd: the login scene logs in with them.
    /// </summary>
    public static bool isLogin = false;
    public static string ExchangeName;
    public static string ExchangePwd;
    public static bool wechatLogin = false;
    public static string wechatHeadImgUrl;
    public static string NiceName = "";
    #endregion

    #region Props and charm
    public static int RoseCount;
    public static int ThumbCount;
    public static int ShooseCount;
    public static int BombCount;
    public static int LaBaCount;
    /// <summary>
    /// Charm by user ID, from the gift notices.
    /// </summary>
    public static Dictionary<uint, int> UserCharm = new Dictionary<uint, int>();
    public static bool isVIP = false;
    public static int VIPKind;
    #endregion

    #region Navigation and room
    public static EnumMainUIGroupState MainUIGroupState = EnumMainUIGroupState.MainGroup;
    public static int[] currentGameKindIDs;
    public static GameType currentGameType = GameType.NONE;
    /// <summary>
    /// wServerType of the room: 2 gold, 4 match, 16 top match, or a ServerType value.
    /// </summary>
    public static int serverType;
    public static bool isTailor = false;
    public static bool isChangeTable = false;
    public static bool isGotoFreeRoom = false;
    public static bool isExitRoom = false;
    public static bool isGetReward = false;
    public static bool changeTableEanble = true;
    public static int changeTableCount = 0;
    /// <summary>
    /// 1 after CloseSoket, 0 after Connect.
    /// </summary>
    public static int closeScoket = 0;
    public static string lastSceneName = "Login";
    public static string loadSceneName = "Login";
    public static string GameRoomIP;
    public static int GameRoomPort;
    /// <summary>
    /// Lowest entry score of the rooms listed; 0 until the list arrives.
    /// </summary>
    public static long EnterLimitScore = 0;
    public static int MatchFee;
    public static string MatchMsg;
    public static string StrMessage;
    public static CardPatternType playerCardPatternType;
    public static int PlayerTag;
    public static Vector3 TargetPosition;
    #endregion
}
