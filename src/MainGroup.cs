/// <summary>
/// Lobby sub-panel shown by UIManage.ShowMainGroup.
/// </summary>
public enum MainGroup
{
    GameGroup,
    RoomGroup,
    MatchGroup,
    MatchListGroup,
    TailorGroup,
}
