// Stand-in for the game's servers: what the game-room stand-in's match rooms (MatchPart) take from its core.
using System;

namespace Server
{
    public sealed partial class GameRoomServer
    {
        /// <summary>The account store, whose MatchStore holds the match rules and the matches held.</summary>
        public AccountStore Accounts
        {
            get { return m_accounts; }
        }

        /// <summary>
        /// Seats a signed-up user at an empty match table with stand-in players (who fill the match)
        /// as a sit request does: 202/110 for them to the room, the user's 202/111 with status, the
        /// tablemates' 202/111 to the user, then the parts' OnSat. Under lock (room).
        /// </summary>
        public void SeatForMatch(GameTable table, RoomUser user, byte status)
        {
            GameRoom room = table.Room;
            room.FillTo = table.Chairs.Length;
            Seat(table, table.FreeChair(), user, status);
            FillWithStandIns(table);
            SendRoom(room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(user));
            foreach (RoomUser mate in table.Seated)
            {
                if (mate != user)
                {
                    user.Send(CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_STATUS, RoomPackets.UserStatus(mate));
                }
            }
            Console.WriteLine("[room " + room.ServerID + "] " + user + " sat at match table " + table.TableID + ", chair " + user.Chair);
            foreach (RoomPart part in m_parts)
            {
                part.OnSat(table, user);
            }
        }
    }
}
