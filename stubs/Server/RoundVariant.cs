// Stand-in for the game's servers: which table game a round of the game-room stand-in plays.
namespace Server
{
    /// <summary>
    /// The message family of a table game: 三精/五精 (CmdHuapai, 3 chairs), 耍刁子 (CmdHuapaiMulti,
    /// 8 chairs) and 双别杆 (CmdHuapaiSBG, 3 chairs).
    /// </summary>
    public enum RoundVariant
    {
        Huapai,
        Multi,
        SBG,
    }
}
