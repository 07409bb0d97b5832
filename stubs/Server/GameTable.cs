// Stand-in for the game's servers: one table of a room on the game-room stand-in.
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// A table: its chairs (a user, a stand-in player or null for a free chair), the password
    /// of whoever created it (private rooms) and whether a round is on. Partial, so that the
    /// rounds keep their own state in a file of their own. Changed under lock (Room).
    /// </summary>
    public sealed partial class GameTable
    {
        public readonly GameRoom Room;
        public readonly ushort TableID;
        public readonly RoomUser[] Chairs;
        /// <summary>Set by the user who sits first with a password; cleared when the table empties.</summary>
        public string Password;
        public bool Playing;

        public GameTable(GameRoom room, ushort tableID, int chairCount)
        {
            Room = room;
            TableID = tableID;
            Chairs = new RoomUser[chairCount];
        }

        public bool Locked
        {
            get { return !string.IsNullOrEmpty(Password); }
        }

        /// <summary>The users and stand-in players seated, by chair.</summary>
        public IEnumerable<RoomUser> Seated
        {
            get
            {
                foreach (RoomUser user in Chairs)
                {
                    if (user != null)
                    {
                        yield return user;
                    }
                }
            }
        }

        public int SeatedCount
        {
            get { return Chairs.Length - FreeChairs; }
        }

        public int FreeChairs
        {
            get
            {
                int n = 0;
                foreach (RoomUser user in Chairs)
                {
                    if (user == null)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        /// <summary>Whether a user (not a stand-in player) sits here.</summary>
        public bool HasUser
        {
            get
            {
                foreach (RoomUser user in Chairs)
                {
                    if (user != null && !user.IsStandIn)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>The first free chair, or -1.</summary>
        public int FreeChair()
        {
            return System.Array.IndexOf(Chairs, null);
        }

        /// <summary>204/140 and 204/141 status: 1 if locked, 1 if playing.</summary>
        public tagTableStatus Status()
        {
            tagTableStatus status = new tagTableStatus();
            status.bTableLock = Locked ? (byte)1 : (byte)0;
            status.bPlayStatus = Playing ? (byte)1 : (byte)0;
            status.szTableNote = new byte[16];
            return status;
        }
    }
}
