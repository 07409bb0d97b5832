// Stand-in for the game's servers: one round an account played at the game-room stand-in (its game record).
using System;

namespace Server
{
    /// <summary>
    /// A round the account played, kept on Account.RoundsPlayed by the game-room stand-in; the web
    /// service's game record and daily tasks are computed from them.
    /// </summary>
    public sealed class PlayedRound
    {
        public DateTime Time;
        public ushort KindID;                   //game kind of the room
        public ushort ServerID;                 //room
        public long Score;                      //coins won (negative: lost)
        public bool Won;
    }
}
