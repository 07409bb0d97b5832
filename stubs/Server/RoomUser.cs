// Stand-in for the game's servers: one user (or stand-in player) in a room of the game-room stand-in.
using System;

namespace Server
{
    /// <summary>
    /// A user in a room: the room, the account, the link (null for a stand-in player, whose account is
    /// not in the store), the table and chair (null / 0xFFFF when not seated) and the status
    /// (CmdGlobal.US_*). Partial, so that the rounds can keep a player's own state beside it.
    /// </summary>
    public sealed partial class RoomUser
    {
        public readonly GameRoom Room;
        public readonly Account Account;
        public PacketConnection Link;
        public GameTable Table;
        public ushort Chair = CMD.INVALID_CHAIR;
        public byte Status = CmdGlobal.US_FREE;

        public RoomUser(GameRoom room, Account account, PacketConnection link)
        {
            Room = room;
            Account = account;
            Link = link;
        }

        public uint UserID
        {
            get { return Account.UserID; }
        }

        public bool IsStandIn
        {
            get { return Link == null; }
        }

        public bool Ready
        {
            get { return Status == CmdGlobal.US_READY; }
        }

        public ushort TableID
        {
            get { return Table == null ? (ushort)CMD.INVALID_TABLE : Table.TableID; }
        }

        /// <summary>Sends to this user's link; a stand-in player has none, so nothing goes.</summary>
        public void Send(int main, int sub, byte[] payload)
        {
            if (Link != null)
            {
                Link.Send(main, sub, payload);
            }
        }

        public override string ToString()
        {
            return Account.Name + "(" + UserID + ")";
        }
    }
}
