// Stand-in for the game's servers: the game-room server's notices (the operator's system messages, a room
// closed, a user ejected when the account logs on again elsewhere), a part of the game-room stand-in.
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Notices to the rooms' users: a user at a table gets them in the game frame (401/300), any other
    /// through the room (206/160). The operator's system messages go out in turn every Interval from
    /// the first logon; CloseRoom and an account's second logon send the kinds that end the client's stay.
    /// </summary>
    public sealed class RoomNotices : RoomPart
    {
        public const string EjectText = "您的帐号在另一地方进入了此游戏房间，您被迫离开！";

        /// <summary>The operator's system messages, sent in turn.</summary>
        public readonly List<string> Scheduled = new List<string> { "系统公告：文明游戏，理性娱乐，拒绝赌博。" };
        public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(30);

        private readonly Dictionary<(ushort, uint), PacketConnection> m_links = new Dictionary<(ushort, uint), PacketConnection>(); //room, user -> last link
        private System.Threading.Timer m_timer;
        private int m_next;

        /// <summary>Sends the notice to every user of every room.</summary>
        public void Announce(string text)
        {
            foreach (GameRoom room in Server.Rooms)
            {
                lock (room)
                {
                    foreach (RoomUser user in room.Users)
                    {
                        if (user.Table != null)
                        {
                            user.Send(CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_MESSAGE, RoomPackets.Message(CmdFrame.SMT_GLOBAL, text));
                        }
                        else
                        {
                            Server.SystemMessage(user, CmdGame.SMT_INFO | CmdGame.SMT_GLOBAL, text);
                        }
                    }
                }
            }
            Console.WriteLine("[rooms] notice: " + text);
        }

        /// <summary>The operator closes the room: its users are told and sent back (206/160 close-room).</summary>
        public void CloseRoom(GameRoom room, string text)
        {
            lock (room)
            {
                foreach (RoomUser user in room.Users)
                {
                    Server.SystemMessage(user, CmdGame.SMT_EJECT | CmdGame.SMT_CLOSE_ROOM, text);
                }
            }
            Console.WriteLine("[room " + room.ServerID + "] closed: " + text);
        }

        // the account's earlier link to the same room is ejected; the first logon starts the system messages
        public override void OnLogon(RoomUser user)
        {
            GameRoom room = Server.Rooms.Find(r => r.Users.Contains(user));
            PacketConnection earlier;
            lock (m_links)
            {
                m_links.TryGetValue((room.ServerID, user.UserID), out earlier);
                m_links[(room.ServerID, user.UserID)] = user.Link;
                if (m_timer == null)
                {
                    m_timer = new System.Threading.Timer(_ => Tick(), null, Interval, Interval);
                }
            }
            if (earlier != null && earlier != user.Link)
            {
                earlier.Send(CmdGame.MDM_GR_SYSTEM, CmdGame.SUB_GR_MESSAGE,
                    RoomPackets.Message((ushort)(CmdGame.SMT_EJECT | CmdGame.SMT_CLOSE_ROOM | CmdGame.SMT_INTERMIT_LINE), EjectText));
                Console.WriteLine("[rooms] " + user + " logged on again: the earlier link is ejected");
            }
        }

        private void Tick()
        {
            // the rooms stop listening when the servers are disposed
            if (Server.Rooms.Count == 0 || Server.Rooms[0].Listener == null || !Server.Rooms[0].Listener.Server.IsBound)
            {
                m_timer.Dispose();
                return;
            }
            if (Scheduled.Count > 0)
            {
                Announce(Scheduled[m_next++ % Scheduled.Count]);
            }
        }
    }
}
