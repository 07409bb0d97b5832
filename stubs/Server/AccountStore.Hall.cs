// Stand-in for the game's servers: the operator's account database, read whole for the leaderboards.
using System.Collections.Generic;

namespace Server
{
    public sealed partial class AccountStore
    {
        /// <summary>Every account, in no order.</summary>
        public List<Account> All()
        {
            lock (m_lock)
            {
                return new List<Account>(m_byName.Values);
            }
        }
    }
}
