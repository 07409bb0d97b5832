// Stand-in for the game's servers: the match rooms of the game-room stand-in, 定时赛 (wServerType 4) and
// 淘汰赛 (16), by the rules in MatchStore.
// - Sign-up: a knock-out room sends its description 209/408 after the logon. A sit request 202/101 is
//   answered with the fee 209/400; the fee echoed back (209/400) takes the coins and signs the user up:
//   202/112 the coins left, 209/406 [1] (sign-up status), then 401/400 [0] (arranged: the timed match's
//   wait panel) or, in a knock-out room, 401/300 the wait text (INFO|MATCH_INFO).
// - Start: StartDelay after the first sign-up, stand-in players have signed up to MinPlayers: each
//   user is seated at a table of its own with stand-in players (202/110, 202/111: SIT in a timed match,
//   where the user readies; READY in a knock-out, which starts without) and the table plays rounds as a
//   gold table does.
// - After each round: 209/405 {rank, gold, experience, medal}, rank 0 until the match's last round (its
//   GameCount), then the final rank by coins won (wins break ties) and that rank's prize in tickets;
//   the user stands up (202/111 FREE), back to waiting, and the match is kept with its ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Server
{
    public sealed class MatchPart : RoomPart
    {
        public const string StartedText = "比赛已开始，请等待下一场比赛！";
        public const string TooFewCoinsText = "您的金币不足，不能报名比赛！";

        private MatchStore Rules
        {
            get { return Server.Accounts.Matches; }
        }

        private static bool IsMatch(GameRoom room)
        {
            return room != null && (room.ServerType == (int)AureoleServerType.Match || room.ServerType == (int)AureoleServerType.RunMatch);
        }

        private static bool IsKnockOut(GameRoom room)
        {
            return room.ServerType == (int)AureoleServerType.RunMatch;
        }

        private static MatchRun Run(GameRoom room)
        {
            if (room.Match == null)
            {
                room.Match = new MatchRun();
            }
            return room.Match;
        }

        private static void Log(GameRoom room, string text)
        {
            Console.WriteLine("[room " + room.ServerID + "] match: " + text);
        }

        /// <summary>Runs action under lock (room) after delay.</summary>
        private static void Later(GameRoom room, TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(t =>
            {
                lock (room)
                {
                    action();
                }
            });
        }

        public override void OnLogon(RoomUser user)
        {
            GameRoom room = user.Room;
            if (IsMatch(room) && IsKnockOut(room))
            {
                user.Send(CmdGame.MDM_GR_MATCH_T, CmdGame.SUB_GR_MATCH_DESC, Description());
                Log(room, "description to " + user);
            }
        }

        // 209/408: titles and descriptions of the players, the lowest and the top prize, the fee
        private byte[] Description()
        {
            string[] titles = { "参赛人数", "起始奖券", "最高奖券", "报名费" };
            string[] texts =
            {
                "满" + Rules.MinPlayers + "人开赛",
                Rules.PrizeOf(Rules.Prizes.Length, Rules.WinCount) + "奖券",
                Rules.PrizeOf(1, Rules.WinCount) + "奖券",
                Rules.Fee + "金币",
            };
            StructBase desc = new StructBase();
            foreach (string title in titles)
            {
                desc.WriteBytes(RoomPackets.GBK(title), 16);
            }
            foreach (string text in texts)
            {
                desc.WriteBytes(RoomPackets.GBK(text), 64);
            }
            desc.WriteDWord(0);
            desc.WriteDWord(0);
            return desc.ToArray();
        }

        public override bool OnSitRequest(RoomUser user, CMD_GR_UserSitReq request)
        {
            GameRoom room = user.Room;
            if (!IsMatch(room))
            {
                return false;
            }
            if (user.Table != null || Run(room).Entrants.ContainsKey(user))
            {
                Log(room, user + " is signed up already");
                return true;
            }
            CMD_GR_Match_FEE fee = new CMD_GR_Match_FEE();
            fee.dwFEE = (uint)Rules.Fee;
            user.Send(CmdGame.MDM_GR_MATCH_T, CmdGame.SUB_GR_MATCH_FEE, fee.ToArray());
            Log(room, "fee " + Rules.Fee + " asked of " + user);
            return true;
        }

        public override bool OnMessage(RoomUser user, int main, int sub, byte[] data)
        {
            GameRoom room = user.Room;
            if (main != CmdGame.MDM_GR_MATCH_T || sub != CmdGame.SUB_GR_MATCH_FEE || !IsMatch(room))
            {
                return false;
            }
            MatchRun run = Run(room);
            if (run.Entrants.ContainsKey(user))
            {
                return true;
            }
            string refused = run.Started ? StartedText : null;
            lock (user.Account)
            {
                if (refused == null && user.Account.Score < Rules.Fee)
                {
                    refused = TooFewCoinsText;
                }
                if (refused == null)
                {
                    user.Account.Score -= Rules.Fee;
                }
            }
            if (refused != null)
            {
                Server.SystemMessage(user, CmdGame.SMT_EJECT | CmdGame.SMT_INFO, refused);
                Log(room, "sign-up of " + user + ": refused (" + refused + ")");
                return true;
            }
            run.Enter(user);
            Server.SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SCORE, RoomPackets.UserScore(user));
            user.Send(CmdGame.MDM_GR_MATCH_T, CmdGame.SUB_GR_MATCH_STATUS, new byte[] { 1 });
            if (IsKnockOut(room))
            {
                user.Send(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_MESSAGE, RoomPackets.Message(CmdFrame.SMT_INFO | CmdFrame.SMT_MATCH_INFO,
                    "报名成功，满" + Rules.MinPlayers + "人开赛，请耐心等待！"));
            }
            else
            {
                user.Send(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_MATCH_ARRANGE, new byte[] { 0 });
            }
            Log(room, user + " paid " + Rules.Fee + " and signed up, " + run.Entrants.Count + " signed up");
            if (run.Entrants.Count == 1)
            {
                Later(room, Rules.StartDelay, () => Start(room, run));
            }
            return true;
        }

        // the stand-in players have signed up: each user signed up sits at an empty table
        private void Start(GameRoom room, MatchRun run)
        {
            if (room.Match != run)
            {
                // every user gave it up meanwhile
                return;
            }
            run.Started = true;
            byte status = (byte)(IsKnockOut(room) ? CmdGlobal.US_READY : CmdGlobal.US_SIT);
            foreach (RoomUser user in run.Entrants.Keys.ToList())
            {
                GameTable table = room.Tables.First(t => t.SeatedCount == 0);
                Server.SeatForMatch(table, user, status);
                foreach (RoomUser mate in table.Seated)
                {
                    if (!run.Entrants.ContainsKey(mate))
                    {
                        run.Enter(mate);
                    }
                }
            }
            Log(room, "started with " + run.Entrants.Count + " players");
        }

        // a knock-out table starts without the client's ready: once the table's scene is up, the
        // user is readied as 401/2 would
        public override void OnTableScene(GameTable table, RoomUser user)
        {
            if (IsMatch(table.Room) && IsKnockOut(table.Room) && !table.Playing)
            {
                Server.Parts.First(p => p is RoundPart).OnMessage(user, CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_USER_READY, new byte[0]);
            }
        }

        // a user leaving the match table before its end, or the room while signed up, gives the match up
        public override void OnStandUp(GameTable table, RoomUser user)
        {
            GiveUp(user);
        }

        public override void OnLeave(RoomUser user)
        {
            GiveUp(user);
        }

        private void GiveUp(RoomUser user)
        {
            MatchRun run = user.Room.Match;
            if (!user.IsStandIn && run != null && run.Entrants.Remove(user))
            {
                Log(user.Room, user + " left the match");
                if (!run.Entrants.Keys.Any(u => !u.IsStandIn))
                {
                    user.Room.Match = null;
                }
            }
        }

        /// <summary>A round at a match table is over: the standings, 209/405, and at the last round the match's end.</summary>
        public override void OnRoundEnded(GameTable table)
        {
            GameRoom room = table.Room;
            TableRound round = table.Round;
            MatchRun run = room.Match;
            if (!IsMatch(room) || run == null)
            {
                return;
            }
            foreach (RoomUser player in table.Seated)
            {
                MatchRank rank;
                if (run.Entrants.TryGetValue(player, out rank))
                {
                    rank.Score += round.Scores[player.Chair];
                    rank.Wins += round.Winner == player.Chair ? 1 : 0;
                }
            }
            run.Rounds++;
            if (run.Rounds < Rules.GameCount)
            {
                foreach (RoomUser user in table.Seated.Where(u => !u.IsStandIn))
                {
                    user.Send(CmdGame.MDM_GR_MATCH_T, CmdGame.SUB_GR_MATCH_RESULT2, Result(0, round.Scores[user.Chair], 0));
                }
                return;
            }
            Finish(room, run);
        }

        // the ranking, the prizes, 209/405 to each user, who stands up; the match is kept
        private void Finish(GameRoom room, MatchRun run)
        {
            HeldMatch held = new HeldMatch();
            held.ServerID = room.ServerID;
            held.RoomName = room.Name;
            DateTime now = DateTime.Now;
            held.Time = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            held.Ranking = run.Entrants.Values.OrderByDescending(r => r.Score).ThenByDescending(r => r.Wins).ToList();
            for (int i = 0; i < held.Ranking.Count; i++)
            {
                held.Ranking[i].Rank = i + 1;
                held.Ranking[i].Reward = Rules.PrizeOf(i + 1, held.Ranking[i].Wins);
            }
            Rules.Add(held);
            room.Match = null;
            foreach (KeyValuePair<RoomUser, MatchRank> entrant in run.Entrants.Where(e => !e.Key.IsStandIn))
            {
                RoomUser user = entrant.Key;
                MatchRank rank = entrant.Value;
                lock (user.Account)
                {
                    user.Account.Tickets += rank.Reward;
                    user.Account.Experience += (uint)run.Rounds;
                }
                user.Send(CmdGame.MDM_GR_MATCH_T, CmdGame.SUB_GR_MATCH_RESULT2, Result(rank.Rank, rank.Score, rank.Reward, run.Rounds));
                Log(room, user + " ranked " + rank.Rank + " of " + held.Ranking.Count + ", " + rank.Score + " coins, " + rank.Reward + " tickets");
                Server.StandUp(user);
            }
        }

        // CMD_GR_MatchResult2 on the wire: rank, gold, experience, medal
        private static byte[] Result(int rank, long gold, int medal, int experience = 1)
        {
            StructBase result = new StructBase();
            result.WriteWord((ushort)rank);
            result.WriteDWord((uint)Math.Max(0, gold));
            result.WriteDWord((uint)experience);
            result.WriteDWord((uint)medal);
            return result.ToArray();
        }
    }
}
