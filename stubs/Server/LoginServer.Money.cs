// Stand-in for the game's servers: the login server's bank (safe box) and shop.
using System;
using System.Linq;
using TPlaza;

namespace Server
{
    public sealed partial class LoginServer
    {
        #region 保险箱 商城

        // 110/450 -> 110/460: moves the amount between wallet and safe box, refused beyond what is there
        private void BankOperate(PacketConnection link, byte[] data)
        {
            CMD_GP_BankOperate request = new CMD_GP_BankOperate();
            request.Init(data);
            Account account = m_accounts.Check(request.dwUserID, request.szPassword);
            CMD_GP_BankOpreateResult result = new CMD_GP_BankOpreateResult();
            string why = null;
            if (account == null)
            {
                why = "用户不存在或密码错误";
            }
            else
            {
                lock (account)
                {
                    bool deposit = request.cbOperate == 1;
                    if (request.lAmount <= 0)
                    {
                        why = "金额错误";
                    }
                    else if (deposit && request.lAmount > account.Score)
                    {
                        why = "身上金币不足";
                    }
                    else if (!deposit && request.lAmount > account.BankGold)
                    {
                        why = "保险箱金币不足";
                    }
                    else
                    {
                        long move = deposit ? request.lAmount : -request.lAmount;
                        account.Score -= move;
                        account.BankGold += move;
                    }
                    result.IGold = account.Score;
                    result.IBankGold = account.BankGold;
                }
            }
            result.IReturnValue = why == null ? 0 : 1;
            result.szDescribeString = Fixed(RoomPackets.GBK(why ?? "操作成功"), 128);
            link.Send(CmdPlatform.MDM_GP_BANK, CmdPlatform.SUM_GP_BANK_OPERATE_RESURT, result.ToArray());
            Console.WriteLine("[login] bank " + (request.cbOperate == 1 ? "deposit " : "withdrawal ") + request.lAmount + " of user " + request.dwUserID
                + ": " + (why ?? "ok") + ", score " + result.IGold + ", bank " + result.IBankGold);
        }

        // 130/2 -> 130/2 {1 ok, 0 refused}: a shop prop for coins, a VIP card (1100-1102) for 元宝, at the 130/1 prices
        private void BuyProp(PacketConnection link, byte[] data)
        {
            CMD_GP_BuyProp request = new CMD_GP_BuyProp();
            request.Init(data);
            Account account = m_accounts.FindById(request.dwUserID);
            int[] prop = ShopProps.FirstOrDefault(p => p[0] == request.wPropID);
            string why = null;
            if (account == null || prop == null || request.dwCount == 0)
            {
                why = "no such user or prop";
            }
            else
            {
                lock (account)
                {
                    long coins = (long)prop[1] * request.dwCount;
                    long ingots = (long)prop[2] * request.dwCount;
                    if (account.Score < coins || account.GamePoint < ingots)
                    {
                        why = "too few coins or ingots";
                    }
                    else
                    {
                        account.Score -= coins;
                        account.GamePoint -= ingots;
                        if (!AddVip(account, request.wPropID, (int)request.dwCount))
                        {
                            account.AddProp(request.wPropID, (int)request.dwCount);
                        }
                    }
                }
            }
            link.Send(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_BUY_PROP, new byte[] { why == null ? (byte)1 : (byte)0 });
            Console.WriteLine("[login] buy prop " + request.wPropID + " x" + request.dwCount + " for user " + request.dwUserID + ": " + (why ?? "ok")
                + (account != null ? ", score " + account.Score + ", ingots " + account.GamePoint + ", vip until " + account.VipDate : string.Empty));
        }

        // a VIP card: a week, a month or a year on top of the expiry (or of today, when it has passed)
        private static bool AddVip(Account account, int propID, int count)
        {
            if (propID < 1100 || propID > 1102)
            {
                return false;
            }
            DateTime from = account.IsVip ? account.VipDate.Value : DateTime.Today;
            for (int i = 0; i < count; i++)
            {
                from = propID == 1100 ? from.AddDays(7) : propID == 1101 ? from.AddMonths(1) : from.AddYears(1);
            }
            account.VipDate = from;
            return true;
        }

        private static byte[] Fixed(byte[] text, int size)
        {
            byte[] b = new byte[size];
            Array.Copy(text, b, Math.Min(text.Length, size - 1));
            return b;
        }

        #endregion
    }
}
