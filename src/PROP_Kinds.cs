/// <summary>
/// Kind of a sign-in reward (CMD_GP_NewSignReturn.kind): coins or a prop.
/// </summary>
public enum PROP_Kinds
{
    PROP_KIND_DIRECT = 0,       //金币
    PROP_KIND_PACKAGING = 1,    //道具
}
