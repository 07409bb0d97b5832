// Stand-in for the game's servers: the operator's prepaid cards, invite codes and app-store receipts.
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Vouchers the web service redeems (cardpay.aspx, applepay.aspx). None exists unless a test's own
    /// call creates it; the first redemption uses it up.
    /// </summary>
    public sealed partial class AccountStore
    {
        /// <summary>A card, invite code or receipt and what it gives: 元宝 (ingots) and coins.</summary>
        public sealed class Voucher
        {
            public string Kind;
            public string Password;
            public long Ingots;
            public long Coins;
        }

        private readonly Dictionary<string, Voucher> m_vouchers = new Dictionary<string, Voucher>();

        /// <summary>A prepaid card (number and password) worth the 元宝 given.</summary>
        public void CreateCard(string cardID, string password, long ingots)
        {
            AddVoucher("card", cardID, password, ingots, 0);
        }

        /// <summary>An invite code whose redemption gives the coins.</summary>
        public void CreateInviteCode(string code, long coins)
        {
            AddVoucher("invite", code, null, 0, coins);
        }

        /// <summary>An app-store receipt (its text, as the device hands it over) worth the 元宝 given.</summary>
        public void CreateReceipt(string receipt, long ingots)
        {
            AddVoucher("receipt", receipt, null, ingots, 0);
        }

        /// <summary>Takes the voucher of that kind, key and password out of the store; null if there is none.</summary>
        public Voucher Redeem(string kind, string key, string password)
        {
            lock (m_vouchers)
            {
                Voucher voucher;
                if (key == null || !m_vouchers.TryGetValue(kind + "|" + key, out voucher) || voucher.Password != password)
                {
                    return null;
                }
                m_vouchers.Remove(kind + "|" + key);
                return voucher;
            }
        }

        private void AddVoucher(string kind, string key, string password, long ingots, long coins)
        {
            Voucher voucher = new Voucher();
            voucher.Kind = kind;
            voucher.Password = password;
            voucher.Ingots = ingots;
            voucher.Coins = coins;
            lock (m_vouchers)
            {
                m_vouchers[kind + "|" + key] = voucher;
            }
            Console.WriteLine("[store] " + kind + " " + key + " created: " + ingots + " ingots, " + coins + " coins");
        }
    }
}
