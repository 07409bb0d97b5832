// Stand-in for the game's servers: the web service's money endpoints (safe box, top-up, 元宝 to coins, prizes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;

namespace Server
{
    public sealed partial class WebService
    {
        /// <summary>GiftId of the safe box in GamepointToGold.aspx type 2, and its price in 元宝.</summary>
        public const string SafeBoxGiftId = "100";
        public const long SafeBoxPrice = 10;

        /// <summary>Coin packs of GamepointToGold.aspx: GiftId, GiftName, price in 元宝, coins.</summary>
        public static readonly (string Id, string Name, long Ingots, long Coins)[] CoinPacks =
        {
            ("1", "2500金币", 1, 2500),
            ("2", "25000金币", 10, 25000),
            ("3", "125000金币", 50, 125000),
        };

        /// <summary>Top-up items of PayToGold.aspx: id, price label, 元宝 / 10 (the client shows Money x 10), dollars.</summary>
        public static readonly (string Id, string Title, string Money, string Usd)[] TopUps =
        {
            ("1", "6元", "6", "0.99"),
            ("2", "30元", "30", "4.99"),
            ("3", "98元", "98", "14.99"),
        };

        /// <summary>Prizes of GoldTophysical.aspx: id, title, price in 奖券, real ("1" shipped, "0" virtual).</summary>
        public static readonly (string Id, string Title, int Tickets, string Real)[] Prizes =
        {
            ("1", "10元话费", 100, "0"),
            ("2", "移动电源", 500, "1"),
            ("3", "智能手机", 5000, "1"),
        };

        /// <summary>An order: a top-up the billing stand-in never pays, or a prize exchanged.</summary>
        private sealed class Order
        {
            public string Id;
            public string Account;
            public string Item;
            public bool Paid;
            public DateTime Time;
        }

        private readonly List<Order> m_payOrders = new List<Order>();
        private readonly List<Order> m_prizeOrders = new List<Order>();
        private int m_nextOrder;

        /// <summary>The top-up orders made for an account, and whether each was paid.</summary>
        public List<(string Id, string Item, bool Paid)> PayOrders(string account)
        {
            lock (m_payOrders)
            {
                return m_payOrders.Where(o => o.Account == account).Select(o => (o.Id, o.Item, o.Paid)).ToList();
            }
        }

        // UserBox.aspx (accounts, type 1, token): code 1 owned; code 0 not owned, with its price and GiftId
        private JsonData OnUserBox(Dictionary<string, string> fields)
        {
            Account account = Authorized(fields);
            if (account == null)
            {
                return Reply(2, "登录已失效，请重新登录");
            }
            lock (account)
            {
                if (account.UserRight == 32)
                {
                    return Reply(1, "已拥有保险箱");
                }
            }
            return Reply(0, "未拥有保险箱", Row("GamePoint", SafeBoxPrice.ToString(), "GiftId", SafeBoxGiftId));
        }

        // GamepointToGold.aspx: type 1 lists the coin packs; type 2 (id) takes the 元宝 for a pack (coins) or the safe box
        private JsonData OnGamepointToGold(Dictionary<string, string> fields)
        {
            Account account = Authorized(fields);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            if (Get(fields, "type") == "1")
            {
                return Reply(0, string.Empty, CoinPacks.Select(p => Row("GiftName", p.Name, "GamePoint", p.Ingots.ToString(),
                    "Amount", p.Coins.ToString(), "GiftId", p.Id)).ToArray());
            }
            string id = Get(fields, "id");
            bool safeBox = id == SafeBoxGiftId;
            int pack = Array.FindIndex(CoinPacks, p => p.Id == id);
            if (Get(fields, "type") != "2" || (!safeBox && pack < 0))
            {
                return Reply(1, "参数错误");
            }
            long price = safeBox ? SafeBoxPrice : CoinPacks[pack].Ingots;
            lock (account)
            {
                if (safeBox && account.UserRight == 32)
                {
                    return Reply(1, "已拥有保险箱");
                }
                if (account.GamePoint < price)
                {
                    return Reply(1, "元宝不足");
                }
                account.GamePoint -= price;
                if (safeBox)
                {
                    account.UserRight = 32;
                }
                else
                {
                    account.Score += CoinPacks[pack].Coins;
                }
            }
            return Reply(0, "兑换成功");
        }

        // PayToGold.aspx: type 1 lists the top-ups; type 2 (id) makes an order for the Android billing, its id in msg;
        // type 4 likewise, with the notify address in arrays. The billing stand-in never pays an order.
        private JsonData OnPayToGold(Dictionary<string, string> fields)
        {
            Account account = Authorized(fields);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            string type = Get(fields, "type");
            if (type == "1")
            {
                return Reply(0, string.Empty, TopUps.Select(t => Row("Pic", string.Empty, "Money", t.Money, "Title", t.Title,
                    "id", t.Id, "Usd", t.Usd)).ToArray());
            }
            string id = Get(fields, "id");
            if ((type != "2" && type != "4") || !TopUps.Any(t => t.Id == id))
            {
                return Reply(1, "参数错误");
            }
            Order order = NewOrder(m_payOrders, account.Name, id);
            JsonData reply = Reply(0, order.Id);
            if (type == "4")
            {
                reply["arrays"] = Url + "/webservice/paynotify.aspx";
            }
            return reply;
        }

        // cardpay.aspx: a prepaid card (accounts, cardid, cardpwd) adds its 元宝; an invite code (accounts, cardid,
        // token) its coins. Only those a test created, and each once.
        private JsonData OnCardpay(Dictionary<string, string> fields)
        {
            bool card = fields.ContainsKey("cardpwd");
            Account account = card ? m_accounts.Find(Get(fields, "accounts")) : Authorized(fields);
            if (account == null)
            {
                return Reply(1, card ? "账号不存在" : "登录已失效，请重新登录");
            }
            AccountStore.Voucher voucher = m_accounts.Redeem(card ? "card" : "invite", Get(fields, "cardid"), card ? Get(fields, "cardpwd") : null);
            if (voucher == null)
            {
                return Reply(1, card ? "卡号或密码错误" : "邀请码无效");
            }
            lock (account)
            {
                account.GamePoint += voucher.Ingots;
                account.Score += voucher.Coins;
            }
            return Reply(0, card ? "充值成功，获得" + voucher.Ingots + "元宝" : "领取成功，获得" + voucher.Coins + "金币");
        }

        // applepay.aspx POST (receipt = base64 of the device's receipt text, accounts): a receipt a test created, once
        private JsonData OnApplepay(Dictionary<string, string> fields)
        {
            Account account = m_accounts.Find(Get(fields, "accounts"));
            string receipt;
            try
            {
                receipt = Encoding.UTF8.GetString(Convert.FromBase64String(Get(fields, "receipt")));
            }
            catch (FormatException)
            {
                receipt = null;
            }
            AccountStore.Voucher voucher = account == null ? null : m_accounts.Redeem("receipt", receipt, null);
            if (voucher == null)
            {
                return Reply(1, "支付凭证无效");
            }
            lock (account)
            {
                account.GamePoint += voucher.Ingots;
            }
            return Reply(0, "充值成功");
        }

        // GoldTophysical.aspx: type 1 lists the prizes; type 2 (name, id, add, tel) takes the 奖券 for one, refused with
        // too few or no phone bound; type 3 lists the account's exchanges
        private JsonData OnGoldTophysical(Dictionary<string, string> fields)
        {
            Account account = Authorized(fields);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            switch (Get(fields, "type"))
            {
                case "1":
                    return Reply(0, string.Empty, Prizes.Select(p => Row("id", p.Id, "Hot", "0", "TicketCount", p.Tickets.ToString(),
                        "Title", p.Title, "Pic", string.Empty, "real", p.Real)).ToArray());
                case "2":
                    int prize = Array.FindIndex(Prizes, p => p.Id == Get(fields, "id"));
                    if (prize < 0)
                    {
                        return Reply(1, "奖品不存在");
                    }
                    lock (account)
                    {
                        if (account.Phone.Length == 0 || account.Phone != Get(fields, "tel"))
                        {
                            return Reply(1, "请先绑定手机");
                        }
                        if (account.Tickets < Prizes[prize].Tickets)
                        {
                            return Reply(1, "奖券不足");
                        }
                        account.Tickets -= Prizes[prize].Tickets;
                    }
                    NewOrder(m_prizeOrders, account.Name, Prizes[prize].Id);
                    return Reply(0, "兑换成功");
                case "3":
                    List<Order> orders;
                    lock (m_prizeOrders)
                    {
                        orders = m_prizeOrders.Where(o => o.Account == account.Name).ToList();
                    }
                    return Reply(0, string.Empty, orders.Select(o =>
                    {
                        var p = Prizes.First(x => x.Id == o.Item);
                        return Row("id", o.Id, "TicketCount", p.Tickets.ToString(), "Title", p.Title,
                            "order_time", o.Time.ToString("yyyy-MM-dd HH:mm:ss"), "delivery_time", string.Empty, "status", "0");
                    }).ToArray());
                default:
                    return Reply(1, "参数错误");
            }
        }

        private Order NewOrder(List<Order> orders, string account, string item)
        {
            lock (orders)
            {
                Order order = new Order();
                order.Id = DateTime.Now.ToString("yyyyMMdd") + System.Threading.Interlocked.Increment(ref m_nextOrder).ToString("D6");
                order.Account = account;
                order.Item = item;
                order.Time = DateTime.Now;
                orders.Add(order);
                return order;
            }
        }

        // the account named by accounts, if token is its logon token (the client's token ends in a NUL); null otherwise
        private Account Authorized(Dictionary<string, string> fields)
        {
            Account account = m_accounts.Find(Get(fields, "accounts"));
            if (account == null)
            {
                return null;
            }
            lock (account)
            {
                return account.Token != null && account.Token == Get(fields, "token").TrimEnd('\0') ? account : null;
            }
        }
    }
}
