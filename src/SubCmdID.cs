/// <summary>
/// Room sub command ids (GameMELRATORManager).
/// </summary>
public enum SubCmdID
{
    SUB_GR_LOGON_ACCOUNTS = CmdGame.SUB_GR_LOGON_ACCOUNTS,  //101
}
