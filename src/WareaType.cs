/// <summary>
/// Meld kind bit kept in WareaCardGroupManager.wareaType.
/// </summary>
public enum WareaType
{
    Wei = 2,    //招 (the WIK_ZHAO / WIK_PENG bit)
}
