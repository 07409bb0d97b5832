/// <summary>
/// User status as sent in cbUserStatus (CmdGlobal.US_*), as RoomManager names it.
/// </summary>
public enum GameUserStatus
{
    USER_NO_STATUS = CmdGlobal.US_NULL,     //0 离开
    USER_STANDUP = CmdGlobal.US_FREE,       //1 站立
    USER_SIT = CmdGlobal.US_SIT,            //2 坐下
    USER_READY = CmdGlobal.US_READY,        //3 同意
    USER_LOOKON = CmdGlobal.US_LOOKON,      //4 旁观
}
