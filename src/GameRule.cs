/// <summary>
/// Constants of the SBG game (GameSBGManager).
/// </summary>
public static class GameRule
{
    public const int INVALID_CHAIR = CMD.INVALID_CHAIR;     //无效椅子 0xFFFF
    public const int WIK_NULL = 0;                          //没有动作
    public const int GS_MJ_FREE = 0;                        //空闲状态
    public const int GS_MJ_CANG = 101;                      //藏牌状态
    public const int GS_MJ_PLAY = 102;                      //游戏状态

    /// <summary>User status as sent in cbUserStatus (CmdGlobal.US_*).</summary>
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

    /// <summary>Gender as sent in cbGender by the room server (0 boy, 1 girl).</summary>
    public enum Gender
    {
        GENDER_MALE = 0,
        GENDER_FAMALE = 1,
    }
}
