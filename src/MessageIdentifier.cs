/// <summary>
/// Login result codes passed to EventDispatcher.EventLoginResult (the login server sub ids).
/// </summary>
public enum MessageIdentifier
{
    ID_LOGIN_SUCCEEDED = CmdPlatform.SUB_GP_LOGON_SUCCESS,  //110
    ID_LOGIN_FAILED = CmdPlatform.SUB_GP_LOGON_ERROR,       //111
}
