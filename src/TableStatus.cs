/// <summary>
/// Table states of the match game (GameMatchManager); the same values as the game states the
/// server sends in the scene (free 0, cang 101, play 102).
/// </summary>
public static class TableStatus
{
    public const int TABLE_STATUS_FREE = 0;     //空闲
    public const int TABLE_STATUS_SEND = 101;   //藏牌
    public const int TABLE_STATUS_PLAY = 102;   //出牌
}
