// Stand-in for the game's servers: the match under way in a match room of the game-room stand-in.
namespace Server
{
    public sealed partial class GameRoom
    {
        /// <summary>The match signed up for or under way (MatchPart), null when none; under lock (room).</summary>
        public MatchRun Match;
    }
}
