/// <summary>
/// Constants of the match game (GameMatchManager, SettlementPanelManager).
/// </summary>
public static class GameConst
{
    public const int INVALID_CHAIR = CMD.INVALID_CHAIR;                 //无效椅子 0xFFFF
    public const int SERVER_TYPE_MATCH = CmdGlobal.GAME_GENRE_MATCH;    //比赛房间 4
    public const int ALERT_DIME = 5;                                    //倒计时提示秒数
    // Together the 76 cards of the opening deal (GameMELRATORManager takes 76 off the deck).
    public const int SANG_CARD_COUNT = 76;
    public const int MAX_LEFT_COUNT = 0;
}
