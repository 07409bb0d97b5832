/// <summary>
/// Server type as sent in tagGameServer.wServerType (the GAME_GENRE_* bits).
/// </summary>
public enum AureoleServerType
{
    Normal = CmdGlobal.GAME_GENRE_GOLD,     //金币房间 2
    Match = CmdGlobal.GAME_GENRE_MATCH,     //定时赛 4
    RunMatch = CmdGlobal.GAME_GENRE_MATCH_T,//淘汰赛 16
}
