/// <summary>
/// Constants of the hu and operate panels: action flags, meld kinds and game states.
/// </summary>
public static class GameConstants
{
    public const int WIK_PENG = 2;          //招 (meld "Wei")
    public const int WIK_GANG = 32;         //五藏 / 同
    public const int WIK_HU = 128;          //胡
    public const int CPK_NULL = 0;          //无组合
    public const int CPK_FACE = 64;         //面牌组合
    public const int MASK_BOB = 16;         //花牌标记
    public const int DELETE_LaiZi = 255;    //无癞子替换

    /// <summary>Game states as the game managers hold them (CmdHuapaiMulti.GS_HP_CANG/PLAY).</summary>
    public static class GameStatus
    {
        public const int GS_CANG_OUT = 101;     //藏牌阶段
        public const int GS_PLAYER_OUT = 102;   //出牌阶段
    }
}
