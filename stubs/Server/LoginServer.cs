// Stand-in for the game's servers: the login (platform) server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TPlaza;

namespace Server
{
    /// <summary>
    /// The login server on 127.0.0.1 (a free port): account logon, the game list, the user score and
    /// the prop box, on any link (the client opens a new link for almost every request, so each
    /// request names its user). Payloads are the game's own struct classes.
    /// </summary>
    public sealed partial class LoginServer : IDisposable
    {
        /// <summary>Text of the logon error (unknown account or wrong password).</summary>
        public const string LogonErrorText = "帐号不存在或密码错误，请重新输入！";

        /// <summary>The shop list 130/1: props 1001-1005 priced in coins, with the client's own prices and charm
        /// (SurePropCount.Update, charmAnim.SetInfo); VIP cards 1100-1102 in ingots.</summary>
        public static readonly int[][] ShopProps =
        {
            // wPropID, gold, nIngot, nCharm
            new int[] { 1001, 500, 0, 1 },
            new int[] { 1002, 1000, 0, 3 },
            new int[] { 1003, 500, 0, -1 },
            new int[] { 1004, 1000, 0, -3 },
            new int[] { 1005, 20000, 0, 0 },
            new int[] { 1100, 0, 10, 0 },
            new int[] { 1101, 0, 30, 0 },
            new int[] { 1102, 0, 300, 0 },
        };

        /// <summary>The 7 days of the sign-in: reward (coins, or a prop id), multiple, kind (0 coins, 1 prop).</summary>
        public static readonly int[] SignProp = { 3000, 1001, 3000, 1002, 6000, 1005, 6000 };
        public static readonly int[] SignMuilt = { 1, 1, 2, 1, 1, 1, 2 };
        public static readonly int[] SignKind = { 0, 1, 0, 1, 0, 1, 0 };

        private readonly AccountStore m_accounts;
        private readonly List<PacketConnection> m_links = new List<PacketConnection>();
        private bool m_dropNext;
        private TcpListener m_listener;

        /// <summary>Where the listed rooms point: the game-room stand-in's address and its rooms.</summary>
        public string GameRoomHost { get; set; } = "127.0.0.1";
        public List<GameRoom> Rooms { get; set; } = new List<GameRoom>();

        /// <summary>Interval of the kernel heartbeat 0/1 sent on each link (taken when a link opens).</summary>
        public TimeSpan HeartbeatInterval { get; set; } = TimeSpan.FromSeconds(20);

        public int Port { get; private set; }

        public LoginServer(AccountStore accounts)
        {
            m_accounts = accounts;
        }

        public void Start()
        {
            m_listener = new TcpListener(IPAddress.Loopback, 0);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Name = "[login] accept";
            accept.Start();
        }

        /// <summary>Closes every client link from the server side; with none open, the next one once it is made.</summary>
        public void DropAll()
        {
            PacketConnection[] links;
            lock (m_links)
            {
                links = m_links.ToArray();
                m_dropNext = links.Length == 0;
            }
            foreach (PacketConnection link in links)
            {
                Console.WriteLine("[login] closing link " + link.Remote);
                link.Close();
            }
        }

        public void Dispose()
        {
            if (m_listener != null)
            {
                m_listener.Stop();
            }
            DropAll();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                PacketConnection link = new PacketConnection(client, "[login]", HeartbeatInterval, OnPacket, OnClosed);
                bool drop;
                lock (m_links)
                {
                    m_links.Add(link);
                    drop = m_dropNext;
                }
                link.Start();
                if (drop)
                {
                    DropAll();
                }
            }
        }

        private void OnClosed(PacketConnection link)
        {
            lock (m_links)
            {
                m_links.Remove(link);
            }
        }

        private void OnPacket(PacketConnection link, CmdBuffer cmd)
        {
            int main = cmd.head.cmdCommand.wMainCmdID;
            int sub = cmd.head.cmdCommand.wSubCmdID;
            byte[] data = cmd.cbBuffer;
            if (ProfilePacket(link, main, sub, data))
            {
                return;
            }
            if (main == CmdPlatform.MDM_GP_LOGON && sub == CmdPlatform.SUB_GP_LOGON_ACCOUNTS)
            {
                LogonByAccounts(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_SERVER_LIST && sub == SendUtilsPlatform.SUB_GP_LIST_REQUEST)
            {
                GameList(link);
            }
            else if (main == CmdPlatform.MDM_GP_BANK && sub == CmdPlatform.SUB_GP_USER_SCORE_REQ)
            {
                UserScore(link, data);
            }
            else if (main == CmdFrame.MDM_GP_PROP && sub == CmdFrame.SUB_GP_USER_PROP_BOX)
            {
                PropBox(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_BANK && sub == CmdPlatform.SUM_GP_BANK_OPERATE_REQ)
            {
                BankOperate(link, data);
            }
            else if (main == CmdFrame.MDM_GP_PROP && sub == CmdFrame.SUB_GP_BUY_PROP)
            {
                BuyProp(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_LOWPRO && sub == CmdPlatform.SUB_GP_LOWPRO_INFO_REQ)
            {
                LowProInfo(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_LOWPRO && sub == CmdPlatform.SUB_GP_LOWPRO_GET)
            {
                LowProGet(link, data);
            }
            else if (!OnHallPacket(link, main, sub, data))
            {
                Console.WriteLine("[login] " + main + "/" + sub + " (" + data.Length + " bytes) not handled");
            }
        }

        #region 登录

        // 101/101 -> 101/110 + fields, 101/125, 130/1, 130/3, 101/112; or 101/111
        private void LogonByAccounts(PacketConnection link, byte[] data)
        {
            CMD_GP_LogonByAccounts logon = new CMD_GP_LogonByAccounts();
            logon.Init(data);
            Account account = m_accounts.Find(logon.szAccounts);
            if (account == null || account.PasswordMD5 != logon.szPassWord)
            {
                CMD_GP_LogonError error = new CMD_GP_LogonError();
                error.lErrorCode = account == null ? CmdPlatform.ERC_GP_ACCOUNTS_NOT_EXIST : CmdPlatform.ERC_GP_PASSWORD_ERCOR;
                error.szErrorDescribe = RoomPackets.GBK(LogonErrorText);
                link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_LOGON_ERROR, error.ToArray());
                Console.WriteLine("[login] logon " + logon.szAccounts + ": refused (" + (account == null ? "no such account" : "wrong password") + ")");
                return;
            }

            byte[] success;
            byte[] signStatus;
            byte[] propBox;
            byte[] mails;
            lock (account)
            {
                account.Token = Guid.NewGuid().ToString("N");
                link.UserID = account.UserID;
                success = LogonSuccess(account);
                signStatus = SignStatus(account);
                propBox = PropBoxOf(account);
                mails = MailGroup(account);
            }
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_LOGON_SUCCESS, success);
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_NEWSIGN_STATUS, signStatus);
            link.Send(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_PROP_LIST, PropList());
            link.Send(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_USER_PROP_BOX, propBox);
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_MAIL_MESSAGE, mails);
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_LOGON_FINISH, null);
            Console.WriteLine("[login] logon " + account.Name + ": ok, user " + account.UserID + ", score " + account.Score + ", bank " + account.BankGold);
        }

        // CMD_GP_LogonSuccess, then the tagged fields CmdPlatform.OnMainLogon reads
        private static byte[] LogonSuccess(Account account)
        {
            CMD_GP_LogonSuccess success = new CMD_GP_LogonSuccess();
            success.wFaceID = account.FaceID;
            success.cbGender = account.Gender;
            success.cbMember = account.IsVip ? (byte)1 : (byte)0;
            success.dwUserID = account.UserID;
            success.dwGameID = account.GameID;
            success.dwExperience = account.Experience;
            success.lLoveliness = account.Loveliness;
            success.cUserClassLevel = account.ClassLevel;
            success.cbAccountType = account.AccountType;
            success.cbCertiStatus = account.CertiStatus;
            success.nTicketCount = account.Tickets;
            success.lGamePoint = (uint)account.GamePoint;
            success.lGameScore = account.Score;
            success.lWinCount = (uint)account.WinCount;
            success.lLostCount = (uint)account.LostCount;
            success.lDrawCount = (uint)account.DrawCount;
            success.lFleeCount = (uint)account.FleeCount;
            success.szToken = Encoding.ASCII.GetBytes(account.Token);

            StructBase packet = new StructBase();
            packet.WriteBytes(success.ToArray(), CMD_GP_LogonSuccess.Size);
            WriteField(packet, CmdPlatform.DTP_USER_REGACCOUNTS, RoomPackets.GBK(account.Name));
            WriteField(packet, CmdPlatform.DTP_USER_ACCOUNTS, RoomPackets.GBK(account.NickName));
            WriteField(packet, CmdPlatform.DTP_USER_TEL, RoomPackets.GBK(account.Phone));
            WriteField(packet, CmdPlatform.DTP_USER_PASS, RoomPackets.GBK(account.PasswordMD5));
            WriteField(packet, CmdPlatform.DTP_USER_RIGHT, BitConverter.GetBytes(account.UserRight));
            WriteField(packet, CmdPlatform.DTP_INSURE_SCORE, BitConverter.GetBytes(account.BankGold));
            if (account.VipDate.HasValue)
            {
                DateTime date = account.VipDate.Value;
                SYSTEMTIME time = new SYSTEMTIME();
                time.wYear = (ushort)date.Year;
                time.wMonth = (ushort)date.Month;
                time.wDayOfWeek = (ushort)date.DayOfWeek;
                time.wDay = (ushort)date.Day;
                WriteField(packet, CmdPlatform.DTP_MEMBER_OVERDATE, time.ToArray());
            }
            return packet.ToArray();
        }

        private static void WriteField(StructBase packet, int describe, byte[] data)
        {
            tagDataDescribe field = new tagDataDescribe();
            field.wDataSize = (ushort)data.Length;
            field.wDataDescribe = (ushort)describe;
            packet.WriteBytes(field.ToArray(), tagDataDescribe.Size);
            packet.WriteBytes(data, data.Length);
        }

        // 101/125: today's sign-in state; a run of 7 days restarts after a missed day or the 7th
        private static byte[] SignStatus(Account account)
        {
            DateTime today = DateTime.Today;
            bool signedToday = account.LastSignDate == today;
            int done = account.SignDays;
            if (!signedToday && (account.LastSignDate != today.AddDays(-1) || done >= SignProp.Length))
            {
                done = 0;
            }
            CMD_GP_NewSignStatus status = new CMD_GP_NewSignStatus();
            status.bSigned = signedToday;
            status.nIndex = done;
            status.prop = (int[])SignProp.Clone();
            status.muilt = (int[])SignMuilt.Clone();
            status.kind = (int[])SignKind.Clone();
            return status.ToArray();
        }

        // 130/1: the shop, 8 entries
        private static byte[] PropList()
        {
            CMD_PROP_LIST list = new CMD_PROP_LIST();
            list.cnCnt = ShopProps.Length;
            for (int i = 0; i < ShopProps.Length; i++)
            {
                list.prop[i].wPropID = (ushort)ShopProps[i][0];
                list.prop[i].cbKind = 0;
                list.prop[i].gold = ShopProps[i][1];
                list.prop[i].nIngot = ShopProps[i][2];
                list.prop[i].nCharm = ShopProps[i][3];
            }
            return list.ToArray();
        }

        // 130/3: the account's props, one cell each (count capped at a byte)
        private static byte[] PropBoxOf(Account account)
        {
            CMD_USER_PROP_BOX box = new CMD_USER_PROP_BOX();
            int i = 0;
            foreach (KeyValuePair<ushort, int> prop in account.Props.OrderBy(p => p.Key))
            {
                if (i == box.prop.Length)
                {
                    break;
                }
                if (prop.Value <= 0)
                {
                    continue;
                }
                box.prop[i].wPropID = prop.Key;
                box.prop[i].cbNum = (byte)Math.Min(prop.Value, 255);
                i++;
            }
            return box.ToArray();
        }

        #endregion

        #region 财富 道具

        // 110/140 -> 110/141
        private void UserScore(PacketConnection link, byte[] data)
        {
            CMD_GP_UserRequest request = new CMD_GP_UserRequest();
            request.Init(data);
            Account account = m_accounts.Check(request.dwUserID, request.szPassword);
            if (account == null)
            {
                Console.WriteLine("[login] user score of user " + request.dwUserID + ": refused (unknown user or wrong password)");
                return;
            }
            CMD_GP_UserScore score = new CMD_GP_UserScore();
            lock (account)
            {
                score.lGold = account.Score;
                score.lGamePoint = account.GamePoint;
                score.lUserMedal = account.Tickets;
                score.lExperience = account.Experience;
                score.lBankGold = account.BankGold;
            }
            link.Send(CmdPlatform.MDM_GP_BANK, CmdPlatform.SUB_GP_USER_SCORE_RETURN, score.ToArray());
            Console.WriteLine("[login] user score of " + account.Name + ": score " + score.lGold + ", bank " + score.lBankGold);
        }

        // the account a CMD_GP_UserID request names; null (and a line said) if none
        private Account UserOf(byte[] data, string what)
        {
            CMD_GP_UserID request = new CMD_GP_UserID();
            request.Init(data);
            Account account = m_accounts.FindById(request.dwUserID);
            if (account == null)
            {
                Console.WriteLine("[login] " + what + " of user " + request.dwUserID + ": no such user");
            }
            return account;
        }

        // 130/3 -> 130/3
        private void PropBox(PacketConnection link, byte[] data)
        {
            Account account = UserOf(data, "prop box");
            if (account == null)
            {
                return;
            }
            byte[] box;
            int count;
            lock (account)
            {
                box = PropBoxOf(account);
                count = account.Props.Count(p => p.Value > 0);
            }
            link.Send(CmdFrame.MDM_GP_PROP, CmdFrame.SUB_GP_USER_PROP_BOX, box);
            Console.WriteLine("[login] prop box of " + account.Name + ": " + count + " kinds of props");
        }

        #endregion

        #region 游戏列表

        // the games served: kind id and name
        public static readonly (int Kind, string Name)[] Kinds =
        {
            ((int)GameType.MELRATOR3A, "三精"),
            ((int)GameType.MELRATOR5A, "五精"),
            ((int)GameType.SDRSDZ, "耍刁子"),
            ((int)GameType.SDRSBG, "双别杆"),
            ((int)GameType.Chat, "聊天室"),
        };

        // 102/1 -> 102/120 types, 121 kinds, 122 stations, 123 servers, 125 config, 124 finish
        private void GameList(PacketConnection link)
        {
            const ushort typeID = 1;
            StructBase types = new StructBase();
            tagGameType type = new tagGameType();
            type.wSortID = 1;
            type.wTypeID = typeID;
            type.szTypeName = RoomPackets.GBK("棋牌游戏");
            types.WriteBytes(type.ToArray(), tagGameType.Size);

            StructBase kinds = new StructBase();
            StructBase stations = new StructBase();
            for (int i = 0; i < Kinds.Length; i++)
            {
                tagGameKind kind = new tagGameKind();
                kind.wSortID = (ushort)(i + 1);
                kind.wTypeID = typeID;
                kind.wKindID = (ushort)Kinds[i].Kind;
                kind.dwMaxVersion = CmdPlatform.VER_PLAZA_FRAME;
                kind.szKindName = RoomPackets.GBK(Kinds[i].Name);
                kinds.WriteBytes(kind.ToArray(), tagGameKind.Size);

                tagGameStation station = new tagGameStation();
                station.wSortID = (ushort)(i + 1);
                station.wKindID = kind.wKindID;
                station.wStationID = (ushort)(i + 1);
                station.szStationName = RoomPackets.GBK(Kinds[i].Name);
                stations.WriteBytes(station.ToArray(), tagGameStation.Size);
            }

            uint address = AddressOf(GameRoomHost);
            List<tagGameServer> servers = Rooms.Select(r => r.ToServer(address)).ToList();
            StructBase serverList = new StructBase();
            foreach (tagGameServer server in servers)
            {
                serverList.WriteBytes(server.ToArray(), tagGameServer.Size);
            }

            CMD_GP_ListConfig config = new CMD_GP_ListConfig();
            config.bShowOnLineCount = 1;

            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_TYPE, types.ToArray());
            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_KIND, kinds.ToArray());
            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_STATION, stations.ToArray());
            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_SERVER, serverList.ToArray());
            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_CONFIG, config.ToArray());
            link.Send(CmdPlatform.MDM_GP_SERVER_LIST, CmdPlatform.SUB_GP_LIST_FINISH, null);
            Console.WriteLine("[login] game list: " + Kinds.Length + " kinds, " + servers.Count + " rooms at " + GameRoomHost);
        }

        /// <summary>
        /// dwServerAddr of a host: the first octet in the low byte, as Utility.Int2IP reads it
        /// (127.0.0.1 = 7F 00 00 01 on the wire).
        /// </summary>
        public static uint AddressOf(string host)
        {
            IPAddress address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            byte[] b = address.GetAddressBytes();
            return (uint)(b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24));
        }

        #endregion

    }
}
