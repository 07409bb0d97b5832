// Stand-in for the game's servers: one match under way in a match room of the game-room stand-in.
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// The players signed up for a room's next (or current) match, each with its standing, and the
    /// rounds played so far. Changed under lock (room).
    /// </summary>
    public sealed class MatchRun
    {
        public readonly Dictionary<RoomUser, MatchRank> Entrants = new Dictionary<RoomUser, MatchRank>();
        public bool Started;
        public int Rounds;

        public MatchRank Enter(RoomUser user)
        {
            MatchRank rank = new MatchRank();
            rank.Account = user.Account.Name;
            rank.NickName = user.Account.NickName;
            Entrants[user] = rank;
            return rank;
        }
    }
}
