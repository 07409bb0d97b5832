/// <summary>
/// Game state of the MELRATOR table, as sent in the scene status (CmdHuapaiMulti.GS_HP_*).
/// </summary>
public enum GameStatus
{
    GS_FREE = 0,        //空闲状态
    GS_CANG = 101,      //藏牌状态
    GS_PLAYING = 102,   //游戏状态
}
