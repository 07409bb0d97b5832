/// <summary>
/// Custom logon of the MELRATOR client; used as the kind id of the free room it logs on to.
/// </summary>
public enum CustomCmdID
{
    CUSTOM_LOGON_MOBILE = GameLogic3A.KIND_ID,  //3001
}
