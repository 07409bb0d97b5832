namespace RalraNorGameClient
{
    /// <summary>
    /// Constants of the MELRATOR game client (GameMELRATORManager).
    /// </summary>
    public class Constants
    {
        public const int INVALID_CHAIR = CMD.INVALID_CHAIR;     //无效椅子 0xFFFF
    }
}
