/// <summary>
/// Prop kind (CMD_GP_PROP.cbKind) of the props sold in the shop list.
/// </summary>
public enum CoolCardProKind
{
    defaultPros = 0,
}
