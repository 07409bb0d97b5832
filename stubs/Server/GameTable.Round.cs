// Stand-in for the game's servers: the round state of a table of the game-room stand-in.
namespace Server
{
    public sealed partial class GameTable
    {
        /// <summary>The table's last round (RoundPart), null before the first.</summary>
        public TableRound Round;
        /// <summary>The chair of the last round's banker.</summary>
        public int Banker = -1;
    }
}
