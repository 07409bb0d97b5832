/// <summary>
/// User status as sent in cbUserStatus (CmdGlobal.US_*).
/// </summary>
public enum UserStatus
{
    US_NULL = CmdGlobal.US_NULL,        //没有状态
    US_FREE = CmdGlobal.US_FREE,        //站立状态
    US_SIT = CmdGlobal.US_SIT,          //坐下状态
    US_READY = CmdGlobal.US_READY,      //同意状态
    US_LOOKON = CmdGlobal.US_LOOKON,    //旁观状态
    US_PLAYING = CmdGlobal.US_PLAY,     //游戏状态
    US_OFFLINE = CmdGlobal.US_OFFLINE,  //断线状态
}
