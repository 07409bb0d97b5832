// Stand-in for the game's servers: the web service's match pages (match.aspx, MatchList.aspx).
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Server
{
    public sealed partial class WebService
    {
        /// <summary>MatchTime as the pages write it; the client sends it back with ',' for the space.</summary>
        public const string MatchTimeFormat = "yyyy-MM-dd HH:mm:ss";

        private void AddMatchRoutes()
        {
            m_routes.Add("match", OnMatch);
            m_routes.Add("MatchList", OnMatchList);
        }

        // match.aspx type 3 (ServerID, KindID): the match rooms' rules, as strings for the description labels
        private JsonData OnMatch(Dictionary<string, string> fields)
        {
            if (Get(fields, "type") != "3")
            {
                return Reply(1, "参数错误");
            }
            MatchStore rules = m_accounts.Matches;
            return Reply(0, string.Empty, Row(
                "MatchStarTime", "满" + rules.MinPlayers + "人即",
                "MatchFlee", rules.Fee + "金币",
                "NO1", Tickets(rules, 1, 1), "NO2", Tickets(rules, 2, 2), "NO3", Tickets(rules, 3, 3),
                "NO4To6", Tickets(rules, 4, 6), "NO7To10", Tickets(rules, 7, 10),
                "TimeLength", "共" + rules.GameCount + "局",
                "MinPlayer", rules.MinPlayers.ToString(),
                "GameCount", rules.GameCount.ToString(),
                "WinCount", rules.WinCount.ToString()));
        }

        // the prize of ranks first..last: "N奖券", or "N-M奖券" when they differ
        private static string Tickets(MatchStore rules, int first, int last)
        {
            int high = rules.PrizeOf(first, rules.WinCount);
            int low = rules.PrizeOf(last, rules.WinCount);
            return (high == low ? high.ToString() : low + "-" + high) + "奖券";
        }

        // MatchList.aspx: type 4, the matches held (RoomName, MatchTime, ServerID), newest first;
        // type 2 (ServerID, MatchTime with ',' for the space), that match's ranking (Accounts, RegAccounts, Rank, reward)
        private JsonData OnMatchList(Dictionary<string, string> fields)
        {
            List<HeldMatch> held = m_accounts.Matches.Held();
            switch (Get(fields, "type"))
            {
                case "4":
                    List<JsonData> rows = new List<JsonData>();
                    foreach (HeldMatch match in held)
                    {
                        rows.Add(Row("RoomName", match.RoomName, "MatchTime", match.Time.ToString(MatchTimeFormat, CultureInfo.InvariantCulture),
                            "ServerID", match.ServerID.ToString()));
                    }
                    return Reply(0, string.Empty, rows.ToArray());
                case "2":
                    string time = Get(fields, "MatchTime").Replace(',', ' ');
                    HeldMatch found = held.Find(m => m.ServerID.ToString() == Get(fields, "ServerID")
                        && m.Time.ToString(MatchTimeFormat, CultureInfo.InvariantCulture) == time);
                    if (found == null)
                    {
                        return Reply(1, "没有该场比赛");
                    }
                    List<JsonData> ranks = new List<JsonData>();
                    foreach (MatchRank rank in found.Ranking)
                    {
                        ranks.Add(Row("Accounts", rank.NickName, "RegAccounts", rank.Account, "Rank", rank.Rank.ToString(),
                            "reward", rank.Reward.ToString()));
                    }
                    return Reply(0, string.Empty, ranks.ToArray());
                default:
                    return Reply(1, "参数错误");
            }
        }
    }
}
