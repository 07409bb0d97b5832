// Stand-in for the game's servers: one player's place in a held match.

namespace Server
{
    /// <summary>One player's place in a held match.</summary>
    public sealed class MatchRank
    {
        public string Account;                  //registered name (RegAccounts)
        public string NickName;                 //shown name (Accounts)
        public int Rank;
        public long Score;
        public int Wins;
        public int Reward;                      //tickets
    }
}
