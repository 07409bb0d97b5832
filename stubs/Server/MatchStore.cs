// Stand-in for the game's servers: the match rooms' rules and the matches held, in the operator's database.
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// The rules every match room plays by (fee, players, rounds, prizes) and the matches the
    /// game-room stand-in has run, with their rankings. The web service's match pages read them.
    /// </summary>
    public sealed class MatchStore
    {
        /// <summary>Coins taken at sign-up.</summary>
        public long Fee { get; set; } = 100;
        /// <summary>Players signed up before a match starts (stand-in players fill up to it).</summary>
        public int MinPlayers { get; set; } = 3;
        /// <summary>How long after the first sign-up the stand-in players have signed up and the match starts.</summary>
        public TimeSpan StartDelay { get; set; } = TimeSpan.FromSeconds(3);
        /// <summary>Rounds each player plays in a match.</summary>
        public int GameCount { get; set; } = 1;
        /// <summary>Wins a player needs for a prize.</summary>
        public int WinCount { get; set; } = 0;
        /// <summary>Tickets (奖券) for ranks 1..10; a rank past the end gets none.</summary>
        public int[] Prizes { get; set; } = { 50, 30, 20, 10, 10, 10, 5, 5, 5, 5 };

        private readonly List<HeldMatch> m_held = new List<HeldMatch>();

        /// <summary>The tickets a rank is given: none past the prizes or with fewer wins than WinCount.</summary>
        public int PrizeOf(int rank, int wins)
        {
            return rank >= 1 && rank <= Prizes.Length && wins >= WinCount ? Prizes[rank - 1] : 0;
        }

        /// <summary>Keeps a match that has ended (a test may add past ones).</summary>
        public void Add(HeldMatch match)
        {
            lock (m_held)
            {
                m_held.Add(match);
            }
        }

        /// <summary>The matches held, newest first.</summary>
        public List<HeldMatch> Held()
        {
            lock (m_held)
            {
                List<HeldMatch> held = new List<HeldMatch>(m_held);
                held.Sort((a, b) => b.Time.CompareTo(a.Time));
                return held;
            }
        }
    }
}
