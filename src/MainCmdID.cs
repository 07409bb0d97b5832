/// <summary>
/// Room main command ids (GameMELRATORManager).
/// </summary>
public enum MainCmdID
{
    MDM_GR_LOGON = CmdGame.MDM_GR_LOGON,    //201
}
