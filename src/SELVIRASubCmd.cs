/// <summary>
/// Room sub command ids (RoomManager, RoomItemManager).
/// </summary>
public enum SELVIRASubCmd
{
    SUB_GR_LOGON_USERID = CmdGame.SUB_GR_LOGON_USERID,  //102
}
