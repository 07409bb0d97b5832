// Stand-in for the game's servers: the game-room stand-in's bankruptcy notice. When a round's end
// leaves a seated user's coins below the room's entry limit, the user gets 120/4 at the table, the relief
// info as the login server answers 120/3 (relief left today; or none left and the free room open, with the
// seconds until the reliefs come back).
using System;

namespace Server
{
    public sealed class Bankruptcy : RoomPart
    {
        public override void OnRoundEnded(GameTable table)
        {
            if (Server.Login == null)
            {
                return;
            }
            foreach (RoomUser user in table.Seated)
            {
                long score;
                lock (user.Account)
                {
                    score = user.Account.Score;
                }
                if (user.IsStandIn || score >= table.Room.EnterLimit)
                {
                    continue;
                }
                CMD_GP_LowPro_Info info = Server.Login.ReliefInfo(user.Account);
                user.Send(CmdPlatform.MDM_GP_LOWPRO, CmdPlatform.SUB_GP_LOWPRO_INFO_RETURN, info.ToArray());
                Console.WriteLine("[room " + table.Room.ServerID + "] " + user + " below the limit " + table.Room.EnterLimit + " after the round: relief " + info.lGold + ", free room in " + info.ITime + " s");
            }
        }
    }
}
