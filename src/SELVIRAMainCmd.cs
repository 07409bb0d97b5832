/// <summary>
/// Room main command ids (RoomManager, RoomItemManager).
/// </summary>
public enum SELVIRAMainCmd
{
    MDM_GR_LOGON = CmdGame.MDM_GR_LOGON,    //201
}
