/// <summary>
/// State of a UIOnOffSwitchButton.
/// </summary>
public enum UIOnOffSwitchButtonState
{
    ON,
    OFF,
}
