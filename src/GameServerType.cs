/// <summary>
/// Room category asked of RoomManager.GetServers (client side only).
/// </summary>
public enum GameServerType
{
    Gold,
    Match,
    MatchT,
    Tailor,
    Free,
    Chat,
}
