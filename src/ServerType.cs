/// <summary>
/// Room server types compared with Global.serverType / RoomManager.serverType (the GAME_GENRE_* bits).
/// </summary>
public static class ServerType
{
    public const int TYPE_MATCH = CmdGlobal.GAME_GENRE_MATCH;           //比赛 4
    public const int private_game = CmdGlobal.GAME_GENRE_MATCH;         //4: no table change
    public const int private_game_foe = CmdGlobal.GAME_GENRE_MATCH_T;   //16: no table change
    public const int RECORD_GAME = CmdGlobal.GAME_GENRE_MATCH_T;        //16: no "play again"
}
