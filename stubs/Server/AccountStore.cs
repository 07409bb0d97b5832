// Stand-in for the game's servers: the operator's account database, in memory.
using System;
using System.Collections.Generic;
using sysUtility;

namespace Server
{
    /// <summary>
    /// Accounts by name and by user id, shared by the login server and the web service.
    /// </summary>
    public sealed partial class AccountStore
    {
        /// <summary>Coins a new account starts with (above every room's entry limit).</summary>
        public long DefaultScore { get; set; } = 10000;

        private readonly object m_lock = new object();
        private readonly Dictionary<string, Account> m_byName = new Dictionary<string, Account>();
        private readonly Dictionary<uint, Account> m_byId = new Dictionary<uint, Account>();
        private uint m_nextUserID = 1;

        /// <summary>
        /// Creates an account with a new user id; null when the name is empty or taken. The web
        /// registrations give the password as its MD5 already (isMD5).
        /// </summary>
        public Account Create(string name, string password, bool isMD5 = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (m_lock)
            {
                if (m_byName.ContainsKey(name))
                {
                    return null;
                }
                Account account = new Account();
                account.Name = name;
                account.PasswordMD5 = isMD5 ? password : MD5Tool.Encrypt(password ?? string.Empty);
                account.UserID = m_nextUserID++;
                account.GameID = 100000 + account.UserID;
                account.NickName = name;
                account.Score = DefaultScore;
                m_byName.Add(name, account);
                m_byId.Add(account.UserID, account);
                Console.WriteLine("[store] account " + name + " created, user " + account.UserID);
                return account;
            }
        }

        public Account Find(string name)
        {
            lock (m_lock)
            {
                Account account;
                return name != null && m_byName.TryGetValue(name, out account) ? account : null;
            }
        }

        /// <summary>The first account that matches (by phone, by device...); null if none.</summary>
        public Account Find(Predicate<Account> match)
        {
            lock (m_lock)
            {
                foreach (Account account in m_byName.Values)
                {
                    if (match(account))
                    {
                        return account;
                    }
                }
                return null;
            }
        }

        public Account FindById(uint userID)
        {
            lock (m_lock)
            {
                Account account;
                return m_byId.TryGetValue(userID, out account) ? account : null;
            }
        }

        /// <summary>
        /// The account named, if the MD5 password matches it; null otherwise.
        /// </summary>
        public Account Check(uint userID, string passwordMD5)
        {
            Account account = FindById(userID);
            return account != null && account.PasswordMD5 == passwordMD5 ? account : null;
        }
    }
}
