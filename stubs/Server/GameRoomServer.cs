// Stand-in for the game's servers: the game-room server, which serves every room the login server lists.
//
// Shape, for the parts that build on it:
// - GameRoom: one listed room (kind, level, type, entry limit) on a port of its own, so a logon's room is
//   the port it came in on; its Users and its Tables. Everything in a room changes under lock (room).
// - GameTable (partial): Chairs[] of RoomUser (null = free), Password, Playing.
// - RoomUser (partial): Room, Account, Link (null for a stand-in player), Table, Chair, Status (US_*), Ready.
// - Sending: SendTo(user, ...), SendTable(table, ...), SendRoom(room, ...), SystemMessage(user, type, text);
//   SetStatus(user, US_*) and SendUserScore(user) send 202/111 and 202/112 to the room; StandUp(user).
// - RoomPart: every non-abstract subclass in this assembly is made once at start; its OnMessage gets every
//   message the core does not handle (400 game, 401 frame, 402 presents, 209 match, ...), and OnSitRequest,
//   OnLogon, OnSat, OnStandUp, OnLeave hook the core's own steps. New parts go in new files; the core needs no edit.
//   Hooks run on a link's thread under lock (room); a part's own timers take the same lock.
// - Stand-in players: a sit at a gold or free table seats ready (US_READY) stand-ins until room.FillTo sit; they
//   leave when the table has no user left.
// The core: logon 201/101-102 (201/110, 202/110 both ways, 204/140 in a private room, 206/160 welcome,
// 201/112), 201/200 answered, sit 202/101 (202/111 SIT or 202/113 with the reason; stand-in players fill a
// gold table), stand up 202/103 and leave 202/104 (202/111 FREE), chat 202/120 to the room, and 0/1 every 20 s.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Server
{
    public sealed partial class GameRoomServer : IDisposable
    {
        /// <summary>Text of a refused room logon (unknown user or wrong password).</summary>
        public const string LogonErrorText = "用户名或密码错误，请重新登录！";
        public const string TableFullText = "桌子已满，请换一张桌子！";
        public const string WrongPasswordText = "桌子密码错误，不能加入！";
        public const string NoTableText = "没有空余的座位，请稍后再试！";
        public const string TooFewCoinsText = "您的金币不足，不能进入房间！";

        private readonly AccountStore m_accounts;
        private readonly List<RoomPart> m_parts = new List<RoomPart>();
        private readonly Random m_random = new Random();
        private uint m_nextStandIn = 0x40000001;

        public readonly List<GameRoom> Rooms = new List<GameRoom>();

        /// <summary>Interval of the kernel heartbeat 0/1 sent on each link (taken when a link opens).</summary>
        public TimeSpan HeartbeatInterval { get; set; } = TimeSpan.FromSeconds(20);

        public GameRoomServer(AccountStore accounts, long goldLimit = 1000)
        {
            m_accounts = accounts;
            BuildRooms(goldLimit);
            foreach (Type type in typeof(RoomPart).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(RoomPart)) && !type.IsAbstract)
                {
                    RoomPart part = (RoomPart)Activator.CreateInstance(type);
                    part.Server = this;
                    m_parts.Add(part);
                }
            }
        }

        public IEnumerable<RoomPart> Parts
        {
            get { return m_parts; }
        }

        // per kind: a gold room and a private room; for 3A also the free room and the two matches; the chat room
        private void BuildRooms(long goldLimit)
        {
            for (int i = 0; i < LoginServer.Kinds.Length; i++)
            {
                int kind = LoginServer.Kinds[i].Kind;
                string name = LoginServer.Kinds[i].Name;
                if (kind == (int)GameType.Chat)
                {
                    AddRoom(i, name, (int)AureoleServerType.Normal, 3, 0);
                    continue;
                }
                AddRoom(i, name + "金币场", (int)AureoleServerType.Normal, 0, goldLimit);
                AddRoom(i, name + "私人场", (int)AureoleServerType.Normal, 1, goldLimit);
                if (kind == GameLogic3A.KIND_ID)
                {
                    AddRoom(i, name + "免费场", (int)AureoleServerType.Normal, (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME, 0);
                    AddRoom(i, name + "定时赛", (int)AureoleServerType.Match, 0, 0);
                    AddRoom(i, name + "淘汰赛", (int)AureoleServerType.RunMatch, 0, 0);
                }
            }
        }

        private void AddRoom(int kindIndex, string name, int serverType, int roomLev, long limit)
        {
            int kind = LoginServer.Kinds[kindIndex].Kind;
            // 3 chairs, 8 for 耍刁子 (its chair map), which the client readies with 4 at the table
            int chairs = kind == (int)GameType.SDRSDZ ? 8 : 3;
            GameRoom room = new GameRoom(kind == (int)GameType.Chat ? 0 : 20, chairs);
            room.ServerID = (ushort)(Rooms.Count + 1);
            room.KindID = (ushort)kind;
            room.StationID = (ushort)(kindIndex + 1);
            room.Name = name;
            room.ServerType = (ushort)serverType;
            room.RoomLev = (byte)roomLev;
            room.EnterLimit = limit;
            bool gold = serverType == (int)AureoleServerType.Normal && (roomLev == 0 || roomLev == 2);
            room.FillTo = gold ? Math.Min(chairs, 4) : 0;
            Rooms.Add(room);
        }

        public void Start()
        {
            foreach (GameRoom room in Rooms)
            {
                room.Listener = new TcpListener(IPAddress.Loopback, 0);
                room.Listener.Start();
                room.Port = ((IPEndPoint)room.Listener.LocalEndpoint).Port;
                GameRoom accepting = room;
                Thread accept = new Thread(() => AcceptLoop(accepting));
                accept.IsBackground = true;
                accept.Name = "[room " + room.ServerID + "] accept";
                accept.Start();
            }
        }

        public GameRoom FindRoom(ushort serverID)
        {
            return Rooms.Find(r => r.ServerID == serverID);
        }

        /// <summary>The first room of a kind and level (0 gold, 1 private, 2 free, 3 chat) of the normal type.</summary>
        public GameRoom FindRoom(int kindID, int roomLev)
        {
            return Rooms.Find(r => r.KindID == kindID && r.RoomLev == roomLev && r.ServerType == (int)AureoleServerType.Normal);
        }

        public void Dispose()
        {
            foreach (GameRoom room in Rooms)
            {
                if (room.Listener != null)
                {
                    room.Listener.Stop();
                }
            }
            DropAll();
        }

        /// <summary>Closes every user's link from the server side.</summary>
        public void DropAll()
        {
            foreach (GameRoom room in Rooms)
            {
                RoomUser[] users;
                lock (room)
                {
                    users = room.Users.ToArray();
                }
                foreach (RoomUser user in users)
                {
                    if (user.Link != null)
                    {
                        Console.WriteLine("[room " + room.ServerID + "] closing link of " + user);
                        user.Link.Close();
                    }
                }
            }
        }

        private void AcceptLoop(GameRoom room)
        {
            string tag = "[room " + room.ServerID + "]";
            while (true)
            {
                TcpClient client;
                try
                {
                    client = room.Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                PacketConnection link = new PacketConnection(client, tag, HeartbeatInterval,
                    (l, cmd) => OnPacket(room, l, cmd), l => OnClosed(room, l));
                link.Start();
            }
        }

        #region 发送

        public void SendTo(RoomUser user, int main, int sub, byte[] payload)
        {
            user.Send(main, sub, payload);
        }

        /// <summary>To every user seated at the table.</summary>
        public void SendTable(GameTable table, int main, int sub, byte[] payload)
        {
            foreach (RoomUser user in table.Seated)
            {
                user.Send(main, sub, payload);
            }
        }

        /// <summary>To every user in the room.</summary>
        public void SendRoom(GameRoom room, int main, int sub, byte[] payload)
        {
            // a copy: a failed send closes the link, which takes its user out of the room
            foreach (RoomUser user in room.Users.ToArray())
            {
                user.Send(main, sub, payload);
            }
        }

        /// <summary>Sets the user's status (CmdGlobal.US_*) and sends 202/111 to the room.</summary>
        public void SetStatus(RoomUser user, byte status)
        {
            user.Status = status;
            SendRoom(user.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
        }

        /// <summary>202/112: the user's score as the account holds it, to the room.</summary>
        public void SendUserScore(RoomUser user)
        {
            SendRoom(user.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SCORE, RoomPackets.UserScore(user));
        }

        /// <summary>206/160: type is a set of CmdGame.SMT_* flags.</summary>
        public void SystemMessage(RoomUser user, int type, string text)
        {
            user.Send(CmdGame.MDM_GR_SYSTEM, CmdGame.SUB_GR_MESSAGE, RoomPackets.Message((ushort)type, text));
        }

        #endregion

        private void OnPacket(GameRoom room, PacketConnection link, CmdBuffer cmd)
        {
            int main = cmd.head.cmdCommand.wMainCmdID;
            int sub = cmd.head.cmdCommand.wSubCmdID;
            byte[] data = cmd.cbBuffer;
            lock (room)
            {
                if (main == CmdGame.MDM_GR_LOGON && (sub == CmdGame.SUB_GR_LOGON_USERID || sub == CmdGame.SUB_GR_LOGON_ACCOUNTS))
                {
                    Logon(room, link, data);
                    return;
                }
                RoomUser user = room.Users.Find(u => u.Link == link);
                if (user == null)
                {
                    Console.WriteLine("[room " + room.ServerID + "] " + main + "/" + sub + " before a logon: dropped");
                    return;
                }
                if (main == CmdGame.MDM_GR_LOGON && sub == CmdGame.SUB_GR_DETECT_SOCKET)
                {
                    user.Send(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_DETECT_SOCKET, null);
                }
                else if (main == CmdGame.MDM_GR_USER && sub == CmdGame.SUB_GR_USER_SIT_REQ)
                {
                    SitRequest(user, data);
                }
                else if (main == CmdGame.MDM_GR_USER && (sub == CmdGame.SUB_GR_USER_STANDUP_REQ || sub == CmdGame.SUB_GR_USER_LEFT_GAME_REQ))
                {
                    StandUp(user);
                }
                else if (main == CmdGame.MDM_GR_USER && sub == CmdGame.SUB_GR_USER_CHAT)
                {
                    Chat(user, data);
                }
                else if (!m_parts.Any(p => p.OnMessage(user, main, sub, data)))
                {
                    Console.WriteLine("[room " + room.ServerID + "] " + main + "/" + sub + " (" + data.Length + " bytes) from " + user + " not handled");
                }
            }
        }

        private void OnClosed(GameRoom room, PacketConnection link)
        {
            lock (room)
            {
                RoomUser user = room.Users.Find(u => u.Link == link);
                if (user == null)
                {
                    return;
                }
                StandUp(user);
                Leave(user);
                Console.WriteLine("[room " + room.ServerID + "] " + user + " left");
                foreach (RoomPart part in m_parts)
                {
                    part.OnLeave(user);
                }
            }
        }

        #region 登录

        // 201/102 (or 101) -> 201/110, 202/110 both ways, [204/140], 206/160, 201/112; or 201/111
        private void Logon(GameRoom room, PacketConnection link, byte[] data)
        {
            CMD_GR_LogonByUserID logon = new CMD_GR_LogonByUserID();
            logon.Init(Pad(data, CMD_GR_LogonByUserID.Size));
            Account account = m_accounts.Check(logon.dwUserID, logon.szPassWord);
            string refused = null;
            if (account == null)
            {
                refused = LogonErrorText;
            }
            else if (account.Score < room.EnterLimit)
            {
                refused = TooFewCoinsText;
            }
            if (refused != null)
            {
                link.Send(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_ERROR, RoomPackets.LogonError(1, refused));
                Console.WriteLine("[room " + room.ServerID + "] logon of user " + logon.dwUserID + ": refused (" + refused + ")");
                return;
            }

            // a user back on a new link keeps the chair (reconnect); otherwise an older link's user goes
            RoomUser user = room.FindUser(account.UserID);
            if (user != null && user.Table != null)
            {
                user.Link = link;
            }
            else
            {
                if (user != null)
                {
                    Leave(user);
                }
                user = new RoomUser(room, account, link);
                room.Users.Add(user);
            }
            link.UserID = account.UserID;

            CMD_GR_LogonSuccess success = new CMD_GR_LogonSuccess();
            success.dwUserID = account.UserID;
            user.Send(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_SUCCESS, success.ToArray());
            byte[] come = RoomPackets.UserCome(user);
            user.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_COME, come);
            foreach (RoomUser other in room.Users.ToArray())
            {
                if (other != user)
                {
                    user.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_COME, RoomPackets.UserCome(other));
                    other.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_COME, come);
                }
            }
            if (room.IsPrivate)
            {
                user.Send(CmdGame.MDM_GR_STATUS, CmdGame.SUB_GR_TABLE_INFO, RoomPackets.TableInfo(room));
            }
            SystemMessage(user, CmdGame.SMT_INFO, "欢迎您进入" + room.Name + "！");
            user.Send(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_FINISH, null);
            Console.WriteLine("[room " + room.ServerID + "] logon " + account.Name + " to " + room.Name + ": ok, " + room.Users.Count + " users in the room");
            foreach (RoomPart part in m_parts)
            {
                part.OnLogon(user);
            }
        }

        // takes the user out of the room: 202/111 status 0 to the others
        private void Leave(RoomUser user)
        {
            GameRoom room = user.Room;
            room.Users.Remove(user);
            user.Status = CmdGlobal.US_NULL;
            SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
        }

        #endregion

        #region 坐下 起立

        // 202/101 -> 202/111 SIT to the room, tablemates' status to the user; or 202/113
        private void SitRequest(RoomUser user, byte[] data)
        {
            CMD_GR_UserSitReq request = new CMD_GR_UserSitReq();
            request.Init(Pad(data, CMD_GR_UserSitReq.Size));
            if (m_parts.Any(p => p.OnSitRequest(user, request)))
            {
                return;
            }
            GameRoom room = user.Room;
            int passLen = Math.Min((int)request.cbPassLen, 33);
            string password = RoomPackets.GBKString(request.szTablePass, passLen);
            if (user.Table != null)
            {
                StandUp(user);
            }

            GameTable table = null;
            int chair = -1;
            string refused = null;
            if (user.Account.Score < room.EnterLimit)
            {
                refused = TooFewCoinsText;
            }
            else if (request.wTableID == CMD.INVALID_TABLE)
            {
                table = room.Tables.FirstOrDefault(t => !t.Locked && !t.Playing && t.FreeChair() >= 0);
                refused = table == null ? NoTableText : null;
            }
            else if (request.wTableID >= room.Tables.Length)
            {
                refused = NoTableText;
            }
            else
            {
                table = room.Tables[request.wTableID];
                if (table.Locked && table.Password != password)
                {
                    refused = WrongPasswordText;
                }
                else if (table.FreeChair() < 0)
                {
                    refused = TableFullText;
                }
            }
            if (refused == null)
            {
                chair = request.wChairID < table.Chairs.Length && table.Chairs[request.wChairID] == null
                    ? request.wChairID : table.FreeChair();
            }
            if (refused != null)
            {
                user.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_SIT_FAILED, RoomPackets.LogonError(1, refused));
                Console.WriteLine("[room " + room.ServerID + "] sit of " + user + " at table " + request.wTableID + ": refused (" + refused + ")");
                return;
            }

            if (table.SeatedCount == 0 && password.Length > 0)
            {
                table.Password = password;
            }
            Seat(table, chair, user, CmdGlobal.US_SIT);
            FillWithStandIns(table);
            SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
            foreach (RoomUser mate in table.Seated)
            {
                if (mate != user)
                {
                    user.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(mate));
                }
            }
            if (room.IsPrivate)
            {
                SendRoom(room, CmdGame.MDM_GR_STATUS, CmdGame.SUB_GR_TABLE_STATUS, RoomPackets.TableStatus(table));
            }
            Console.WriteLine("[room " + room.ServerID + "] " + user + " sat at table " + table.TableID + ", chair " + chair
                + (table.Locked ? " (locked)" : "") + ", " + table.SeatedCount + " seated");
            foreach (RoomPart part in m_parts)
            {
                part.OnSat(table, user);
            }
        }

        private static void Seat(GameTable table, int chair, RoomUser user, byte status)
        {
            table.Chairs[chair] = user;
            user.Table = table;
            user.Chair = (ushort)chair;
            user.Status = status;
        }

        // at a gold table, stand-in players (ready) take chairs until FillTo are seated; 202/110 to the room
        private void FillWithStandIns(GameTable table)
        {
            GameRoom room = table.Room;
            while (table.SeatedCount < room.FillTo)
            {
                Account account = new Account();
                account.UserID = m_nextStandIn++;
                account.GameID = account.UserID;
                account.Name = "standin" + (account.UserID & 0xFFFF);
                account.NickName = "玩家" + (account.UserID & 0xFFFF);
                account.FaceID = (ushort)m_random.Next(1, 7);
                account.Gender = (byte)m_random.Next(2);
                account.Score = 5000 + m_random.Next(20000);
                RoomUser standIn = new RoomUser(room, account, null);
                Seat(table, table.FreeChair(), standIn, CmdGlobal.US_READY);
                room.Users.Add(standIn);
                SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_COME, RoomPackets.UserCome(standIn));
            }
        }

        /// <summary>
        /// Takes the user off the chair: 202/111 FREE (0xFFFF, 0xFFFF) to the room. When no user is
        /// left at the table its stand-in players leave and its password goes.
        /// </summary>
        public void StandUp(RoomUser user)
        {
            GameTable table = user.Table;
            if (table == null)
            {
                return;
            }
            foreach (RoomPart part in m_parts)
            {
                part.OnStandUp(table, user);
            }
            GameRoom room = table.Room;
            table.Chairs[user.Chair] = null;
            user.Table = null;
            user.Chair = CMD.INVALID_CHAIR;
            user.Status = CmdGlobal.US_FREE;
            SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
            Console.WriteLine("[room " + room.ServerID + "] " + user + " stood up from table " + table.TableID);
            if (!table.HasUser)
            {
                foreach (RoomUser standIn in table.Seated.ToList())
                {
                    table.Chairs[standIn.Chair] = null;
                    standIn.Table = null;
                    standIn.Chair = CMD.INVALID_CHAIR;
                    Leave(standIn);
                }
                table.Password = null;
                table.Playing = false;
                if (room.IsPrivate)
                {
                    SendRoom(room, CmdGame.MDM_GR_STATUS, CmdGame.SUB_GR_TABLE_STATUS, RoomPackets.TableStatus(table));
                }
            }
        }

        #endregion

        // 202/120 -> 202/120 to every user in the room, from the sender
        private void Chat(RoomUser user, byte[] data)
        {
            CMD_GR_UserChat chat = new CMD_GR_UserChat();
            chat.Init(Pad(data, CMD_GR_UserChat.Size));
            chat.dwSendUserID = user.UserID;
            GameRoom room = user.Room;
            SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_CHAT, chat.ToArray());
            Console.WriteLine("[room " + room.ServerID + "] chat from " + user + ": " + RoomPackets.GBKString(chat.szChatMessage, chat.wChatLength));
        }

        /// <summary>data (null as empty) zero-extended to size by the client's own CmdStruct.PolishingStruct.</summary>
        public static byte[] Pad(byte[] data, int size)
        {
            return CmdStruct.PolishingStruct(data ?? new byte[0], size);
        }
    }
}
