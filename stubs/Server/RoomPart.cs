// Stand-in for the game's servers: a part of the game-room stand-in kept in a file of its own (rounds, gifts, matches...).
namespace Server
{
    /// <summary>
    /// Base of the game-room stand-in's parts. GameRoomServer makes one of every non-abstract
    /// subclass in this assembly when it starts, so a part needs no registration. Every hook runs
    /// on a link's thread under lock (room). A message hook returns true when it handled it.
    /// </summary>
    public abstract class RoomPart
    {
        public GameRoomServer Server { get; internal set; }

        /// <summary>Every message the core does not handle (400 game, 401 frame, 402 presents, 209 match, ...).</summary>
        public virtual bool OnMessage(RoomUser user, int main, int sub, byte[] data)
        {
            return false;
        }

        /// <summary>A sit request 202/101, before the core seats the user; true when the part answered it.</summary>
        public virtual bool OnSitRequest(RoomUser user, CMD_GR_UserSitReq request)
        {
            return false;
        }

        /// <summary>After the logon's 201/112.</summary>
        public virtual void OnLogon(RoomUser user)
        {
        }

        /// <summary>After the user's 202/111 SIT went out (stand-in players are seated by then).</summary>
        public virtual void OnSat(GameTable table, RoomUser user)
        {
        }

        /// <summary>After the table's scene went to the user (its 401/1 answered).</summary>
        public virtual void OnTableScene(GameTable table, RoomUser user)
        {
        }

        /// <summary>After a round's end at the table went out (202/111, 202/112).</summary>
        public virtual void OnRoundEnded(GameTable table)
        {
        }

        /// <summary>Before the user leaves the chair (stand up, leave, link closed); user.Table is still set.</summary>
        public virtual void OnStandUp(GameTable table, RoomUser user)
        {
        }

        /// <summary>After the user's link closed and the user left the room.</summary>
        public virtual void OnLeave(RoomUser user)
        {
        }
    }
}
