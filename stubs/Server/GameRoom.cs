// Stand-in for the game's servers: one room the login server lists, as the game-room stand-in keeps it.
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace Server
{
    /// <summary>
    /// One listed room: its kind, level, type, entry limit, its own port on the game-room
    /// stand-in (so a logon's room is the port it came in on), its users and its tables.
    /// The game-room stand-in changes Users and Tables under lock (room).
    /// </summary>
    public sealed partial class GameRoom
    {
        public ushort ServerID;
        public ushort KindID;
        public ushort StationID;
        public string Name;
        public ushort ServerType;               //AureoleServerType
        public byte RoomLev;                    //0 gold, 1 private, 2 free, 3 chat
        public long EnterLimit;                 //IEnterLimitScore
        public int Port;
        /// <summary>Chairs a stand-in player fill a table to when a user sits (0: none).</summary>
        public int FillTo;
        public readonly List<RoomUser> Users = new List<RoomUser>();
        public GameTable[] Tables;
        internal TcpListener Listener;

        public bool IsPrivate
        {
            get { return RoomLev == 1; }
        }

        public GameRoom(int tableCount, int chairCount)
        {
            Tables = new GameTable[tableCount];
            for (int i = 0; i < tableCount; i++)
            {
                Tables[i] = new GameTable(this, (ushort)i, chairCount);
            }
        }

        public RoomUser FindUser(uint userID)
        {
            return Users.Find(u => u.UserID == userID);
        }

        /// <summary>The room as the login server lists it (102/123).</summary>
        public tagGameServer ToServer(uint address)
        {
            tagGameServer server = new tagGameServer();
            server.wSortID = ServerID;
            server.wServerID = ServerID;
            server.wKindID = KindID;
            server.wStationID = StationID;
            server.wServerPort = (ushort)Port;
            server.dwServerAddr = address;
            server.szServerName = Encoding.GetEncoding(936).GetBytes(Name);
            server.wServerType = ServerType;
            server.cbRoomLev = RoomLev;
            server.IEnterLimitScore = EnterLimit;
            server.dwOnLineCount = (uint)Users.Count;
            return server;
        }
    }
}
