// Stand-in for the game's servers: the game-room server's prop purchase at the table (402/3 -> 402/4).
using System;
using System.Linq;

namespace Server
{
    /// <summary>
    /// A prop bought at the table is paid from the safe box at the shop's price (LoginServer.ShopProps),
    /// as the client's gift panel checks it, and goes into the prop box; refused beyond the safe box.
    /// </summary>
    public sealed class RoomPropShop : RoomPart
    {
        public override bool OnMessage(RoomUser user, int main, int sub, byte[] data)
        {
            if (main != CmdFrame.MDM_GF_PRESENT || sub != CmdFrame.SUB_GF_BUY_PROP)
            {
                return false;
            }
            CMD_GP_BuyProp request = new CMD_GP_BuyProp();
            request.Init(CmdStruct.PolishingStruct(data, CMD_GP_BuyProp.Size));
            int[] prop = LoginServer.ShopProps.FirstOrDefault(p => p[0] == request.wPropID && p[1] > 0);
            Account account = user.Account;
            string why = null;
            lock (account)
            {
                long price = prop == null ? 0 : (long)prop[1] * request.dwCount;
                if (prop == null || request.dwCount == 0 || request.dwUserID != account.UserID)
                {
                    why = "no such prop";
                }
                else if (account.BankGold < price)
                {
                    why = "too few coins in the safe box";
                }
                else
                {
                    account.BankGold -= price;
                    account.AddProp(request.wPropID, (int)request.dwCount);
                }
            }
            user.Send(CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_BUY_PROP_RESULT, new byte[] { why == null ? (byte)1 : (byte)0 });
            Console.WriteLine("[room] " + user + " buys prop " + request.wPropID + " x" + request.dwCount + ": " + (why ?? "ok")
                + ", bank " + account.BankGold);
            return true;
        }
    }
}
