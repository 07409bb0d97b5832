/// <summary>
/// Room level (tagGameServer.cbRoomLev): 0 gold, 1 tailor, 2 free, 3 chat.
/// </summary>
public enum ROOM_LEVEL
{
    ROOM_LEV_FREE_GAME = 2,
}
