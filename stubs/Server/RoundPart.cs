// Stand-in for the game's servers: the rounds at the gold tables of the game-room stand-in (三精/五精,
// 耍刁子, 双别杆): the frame messages 401/1 and 401/2, the game messages 400/x (TableRound) and the
// statuses and scores at a round's end.
using System;

namespace Server
{
    /// <summary>
    /// 401/1 → 401/100 (free) and the scene 401/101; 401/2 → 202/111 READY, and when every chair
    /// seated (2 or more) is ready, a TableRound (202/111 PLAY); 400/x → the table's round; a user
    /// standing up mid-round ends it; at its end 202/111 (users SIT, stand-in players READY at
    /// once) and 202/112 with the new scores.
    /// </summary>
    public sealed class RoundPart : RoomPart
    {
        /// <summary>How long a stand-in player takes to act.</summary>
        public static TimeSpan StandInDelay = TimeSpan.FromSeconds(1);

        /// <summary>The deck of the next round, in dealing order (a test's own); null shuffles.</summary>
        public static int[] NextDeck;

        public static RoundVariant? VariantOf(int kindID)
        {
            switch (kindID)
            {
                case (int)GameType.MELRATOR3A:
                case (int)GameType.MELRATOR5A:
                    return RoundVariant.Huapai;
                case (int)GameType.SDRSDZ:
                    return RoundVariant.Multi;
                case (int)GameType.SDRSBG:
                    return RoundVariant.SBG;
                default:
                    return null;
            }
        }

        public override bool OnMessage(RoomUser user, int main, int sub, byte[] data)
        {
            GameTable table = user.Table;
            if (table == null || VariantOf(table.Room.KindID) == null)
            {
                return false;
            }
            if (main == CmdFrame.MDM_GF_FRAME && sub == CmdFrame.SUB_GF_INFO)
            {
                Info(table, user);
            }
            else if (main == CmdFrame.MDM_GF_FRAME && sub == CmdFrame.SUB_GF_USER_READY)
            {
                Ready(table, user);
            }
            else if (main == CmdFrame.MDM_GF_GAME)
            {
                if (table.Round != null && !table.Round.Over)
                {
                    table.Round.OnGameMessage(user.Chair, sub, data);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public override void OnStandUp(GameTable table, RoomUser user)
        {
            if (!user.IsStandIn && table.Round != null && !table.Round.Over)
            {
                table.Round.Leave(user.Chair);
            }
        }

        static long CellScore(GameRoom room)
        {
            return Math.Max(1, room.EnterLimit / 100);
        }

        // 401/1 -> 401/100 free, 401/101 CMD_S_StatusFree
        void Info(GameTable table, RoomUser user)
        {
            CMD_GF_Option option = new CMD_GF_Option();
            option.bGameStatus = 0;
            user.Send(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_OPTION, option.ToArray());
            CmdHuapai.CMD_S_StatusFree free = new CmdHuapai.CMD_S_StatusFree();
            free.lCellScore = CellScore(table.Room);
            free.wBankerUser = TableRound.NoChair;
            user.Send(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_SCENE, free.ToArray());
            foreach (RoomPart part in Server.Parts)
            {
                part.OnTableScene(table, user);
            }
        }

        void Ready(GameTable table, RoomUser user)
        {
            if (table.Playing)
            {
                return;
            }
            user.Status = CmdGlobal.US_READY;
            Server.SendRoom(table.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
            Console.WriteLine("[room " + table.Room.ServerID + "] " + user + " ready at table " + table.TableID);
            if (table.SeatedCount < 2)
            {
                return;
            }
            foreach (RoomUser mate in table.Seated)
            {
                if (!mate.Ready)
                {
                    return;
                }
            }
            Start(table);
        }

        void Start(GameTable table)
        {
            GameRoom room = table.Room;
            Account[] accounts = new Account[table.Chairs.Length];
            bool[] standIn = new bool[table.Chairs.Length];
            for (int chair = 0; chair < table.Chairs.Length; chair++)
            {
                RoomUser user = table.Chairs[chair];
                accounts[chair] = user == null ? null : user.Account;
                standIn[chair] = user != null && user.IsStandIn;
            }
            // the banker moves on to the next seated chair each round
            int banker = table.Banker;
            do
            {
                banker = (banker + 1) % table.Chairs.Length;
            }
            while (table.Chairs[banker] == null);
            table.Banker = banker;
            table.Playing = true;
            foreach (RoomUser user in table.Seated)
            {
                user.Status = CmdGlobal.US_PLAY;
                Server.SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
            }
            TableRound round = new TableRound(VariantOf(room.KindID).Value, room.KindID, accounts, standIn, banker,
                (chair, main, sub, payload) =>
                {
                    RoomUser to = table.Chairs[chair];
                    if (to != null)
                    {
                        to.Send(main, sub, payload);
                    }
                }, room, NextDeck);
            NextDeck = null;
            round.ServerID = room.ServerID;
            round.CellScore = CellScore(room);
            round.StandInDelay = StandInDelay;
            round.Ended = r => Ended(table, r);
            table.Round = round;
            round.Start();
        }

        // 202/111 SIT (stand-in players READY) and 202/112 for each seated chair
        void Ended(GameTable table, TableRound round)
        {
            table.Playing = false;
            foreach (RoomUser user in table.Seated)
            {
                user.Status = user.IsStandIn ? (byte)CmdGlobal.US_READY : (byte)CmdGlobal.US_SIT;
                Server.SendRoom(table.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
                Server.SendRoom(table.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SCORE, RoomPackets.UserScore(user));
            }
            foreach (RoomPart part in Server.Parts)
            {
                part.OnRoundEnded(table);
            }
        }
    }
}
