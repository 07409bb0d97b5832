// Stand-in for the game's servers: the login server's relief money (低保) for users short of coins.
using System;

namespace Server
{
    public sealed partial class LoginServer
    {
        /// <summary>Coins one relief pays.</summary>
        public long ReliefGold { get; set; } = 2000;

        /// <summary>Reliefs a user may take a day.</summary>
        public int ReliefsPerDay { get; set; } = 3;

        public const string ReliefUsedUpText = "您今天的低保已经领完了，明天再来吧！";
        public const string ReliefNotPoorText = "您的金币还很充足，不能领取低保！";

        // reliefs the account has left today
        private int ReliefsLeft(Account account)
        {
            return account.ReliefDate == DateTime.Today ? Math.Max(0, ReliefsPerDay - account.ReliefsTaken) : ReliefsPerDay;
        }

        // 120/3 -> 120/4: the relief a user can take now, or (none left today and a free room open) the
        // seconds until the reliefs come back, which sends the client to the free room
        private void LowProInfo(PacketConnection link, byte[] data)
        {
            Account account = UserOf(data, "relief info");
            if (account == null)
            {
                return;
            }
            CMD_GP_LowPro_Info info = ReliefInfo(account);
            link.Send(CmdPlatform.MDM_GP_LOWPRO, CmdPlatform.SUB_GP_LOWPRO_INFO_RETURN, info.ToArray());
            Console.WriteLine("[login] relief info of " + account.Name + ": " + (info.lGold > 0 ? "relief" : "none") + " left today, free room " + (info.ITime > 0 ? "offered" : "not offered"));
        }

        /// <summary>120/4's answer for the account (the game-room stand-in pushes it too).</summary>
        public CMD_GP_LowPro_Info ReliefInfo(Account account)
        {
            CMD_GP_LowPro_Info info = new CMD_GP_LowPro_Info();
            int left;
            lock (account)
            {
                left = ReliefsLeft(account);
            }
            bool freeRoom = Rooms.Exists(r => r.RoomLev == (int)ROOM_LEVEL.ROOM_LEV_FREE_GAME);
            info.lGold = left > 0 ? ReliefGold : 0;
            info.ITime = left == 0 && freeRoom ? (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds : 0;
            return info;
        }

        // 120/1 -> 120/2: pays the relief into the account when its coins and bank are below the
        // smallest entry limit and it has reliefs left today
        private void LowProGet(PacketConnection link, byte[] data)
        {
            Account account = UserOf(data, "relief");
            if (account == null)
            {
                return;
            }
            long limit = 0;
            foreach (GameRoom room in Rooms)
            {
                limit = Math.Max(limit, room.EnterLimit);
            }
            string refused = null;
            long score;
            lock (account)
            {
                if (account.Score + account.BankGold >= limit)
                {
                    refused = ReliefNotPoorText;
                }
                else if (ReliefsLeft(account) == 0)
                {
                    refused = ReliefUsedUpText;
                }
                else
                {
                    if (account.ReliefDate != DateTime.Today)
                    {
                        account.ReliefDate = DateTime.Today;
                        account.ReliefsTaken = 0;
                    }
                    account.ReliefsTaken++;
                    account.Score += ReliefGold;
                }
                score = account.Score;
            }
            CMD_GP_LowPro_Return result = new CMD_GP_LowPro_Return();
            result.cbReturnValue = refused == null ? (byte)0 : (byte)1;
            result.szDescribeString = RoomPackets.GBK(refused ?? "领取成功");
            link.Send(CmdPlatform.MDM_GP_LOWPRO, CmdPlatform.SUB_GP_LOWPRO_RETURN, result.ToArray());
            Console.WriteLine("[login] relief of " + account.Name + ": " + (refused == null ? "paid " + ReliefGold + ", score " + score : "refused (" + refused + ")"));
        }
    }
}
