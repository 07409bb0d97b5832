// Stand-in for the game's servers: a match the game-room stand-in has run (the operator's record of it).
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>A match that has been played: its room, when it ended and its ranking, first place first.</summary>
    public sealed class HeldMatch
    {
        public ushort ServerID;
        public string RoomName;
        public DateTime Time;
        public List<MatchRank> Ranking = new List<MatchRank>();
    }
}
