/// <summary>
/// Result of a prop purchase, as stored in UserData.isPropGet (130/2 data[0]).
/// </summary>
public enum CoolCardProCess
{
    proBuyPropFail = 0,
    proBuyPropSuccess = 1,
}
