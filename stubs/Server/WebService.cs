// Stand-in for the game's servers: the web service (/webservice/<name>.aspx).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using sysUtility;

namespace Server
{
    /// <summary>
    /// HTTP on 127.0.0.1 (a free port). Routes /webservice/NAME.aspx, GET or POST, to one method per
    /// endpoint, which gets the query and form fields (UTF-8, percent-decoded) and answers the JSON
    /// envelope the client's handlers read: code (int), msg (string), count (int), arrays (rows of
    /// string fields). Unknown endpoints get 404.
    /// </summary>
    public sealed partial class WebService : IDisposable
    {
        private readonly AccountStore m_accounts;
        private readonly Dictionary<string, Func<Dictionary<string, string>, JsonData>> m_routes;
        private HttpListener m_listener;

        /// <summary>An SMS code sent to a phone: its id (smsid), the code, and whether type 2 checked it.</summary>
        private sealed class Sms
        {
            public int Id;
            public string Code;
            public bool Checked;
        }

        private readonly Dictionary<string, Sms> m_sms = new Dictionary<string, Sms>();
        private readonly Random m_random = new Random();
        private int m_nextSmsId = 1000;

        /// <summary>version.aspx: the newest version (a whole number), and "1" when updating is forced.</summary>
        public string Version { get; set; } = Global.Version;
        public string Force { get; set; } = "0";
        /// <summary>version.aspx: the maintenance threshold ("control") and the update address ("UdateAdd").</summary>
        public string Control { get; set; } = Global.ServerContral.ToString();
        public string UpdateUrl { get; set; }

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public WebService(AccountStore accounts)
        {
            m_accounts = accounts;
            m_routes = new Dictionary<string, Func<Dictionary<string, string>, JsonData>>(StringComparer.OrdinalIgnoreCase);
            m_routes.Add("version", OnVersion);
            m_routes.Add("TelToeReg", OnTelToeReg);
            m_routes.Add("PhoneRegwebservice", OnPhoneRegwebservice);
            m_routes.Add("Regwebservice", OnRegwebservice);
            m_routes.Add("RegGuest", OnRegGuest);
            m_routes.Add("forgetPassword", OnForgetPassword);
            m_routes.Add("userinfo", OnUserinfo);
            AddHallRoutes();
            AddProfileRoutes();
            m_routes.Add("UserBox", OnUserBox);
            m_routes.Add("GamepointToGold", OnGamepointToGold);
            m_routes.Add("PayToGold", OnPayToGold);
            m_routes.Add("cardpay", OnCardpay);
            m_routes.Add("applepay", OnApplepay);
            m_routes.Add("GoldTophysical", OnGoldTophysical);
        }

        /// <summary>The last SMS code sent to the phone (standing for the phone's screen); null if none.</summary>
        public string LastSms(string tel)
        {
            lock (m_sms)
            {
                Sms sms;
                return tel != null && m_sms.TryGetValue(tel, out sms) ? sms.Code : null;
            }
        }

        /// <summary>The last SMS code sent to any phone (the Player's {sms}); null if none.</summary>
        public string LastSmsCode { get; private set; }

        public void Start()
        {
            // HttpListener takes no port 0: take a free port from the system first
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            if (UpdateUrl == null)
            {
                UpdateUrl = Url + "/download/";
            }
            Thread loop = new Thread(ServeLoop);
            loop.IsBackground = true;
            loop.Name = "[web]";
            loop.Start();
        }

        public void Dispose()
        {
            if (m_listener != null)
            {
                m_listener.Close();
            }
        }

        private void ServeLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[web] " + context.Request.RawUrl + " failed: " + e);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string rawUrl = request.RawUrl;
            int q = rawUrl.IndexOf('?');
            string path = q < 0 ? rawUrl : rawUrl.Substring(0, q);
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (q >= 0)
            {
                ParseFields(rawUrl.Substring(q + 1), false, fields);
            }
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    ParseFields(reader.ReadToEnd(), true, fields);
                }
            }

            const string prefix = "/webservice/";
            const string suffix = ".aspx";
            Func<Dictionary<string, string>, JsonData> route = null;
            if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
            {
                m_routes.TryGetValue(path.Substring(prefix.Length, path.Length - prefix.Length - suffix.Length), out route);
            }
            HttpListenerResponse response = context.Response;
            if (route == null && ServeFace(path, response))
            {
                return;
            }
            if (route == null)
            {
                Console.WriteLine("[web] " + request.HttpMethod + " " + rawUrl + ": 404, no such endpoint");
                response.StatusCode = 404;
                response.Close();
                return;
            }
            string json = route(fields).ToJson();
            Console.WriteLine("[web] " + request.HttpMethod + " " + path + " " + Describe(fields) + " -> " + json);
            byte[] body = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // k=v&k=v, each part percent-decoded as UTF-8. In a query '+' stays '+' (the client sends values
        // as they are or through Uri.EscapeDataString); in a form body it is a space (WWWForm's encoding).
        private static void ParseFields(string text, bool plusIsSpace, Dictionary<string, string> fields)
        {
            if (plusIsSpace)
            {
                text = text.Replace('+', ' ');
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
                fields[key] = value;
            }
        }

        private static string Describe(Dictionary<string, string> fields)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> field in fields)
            {
                parts.Add(field.Key + "=" + field.Value);
            }
            return "{" + string.Join(" ", parts) + "}";
        }

        /// <summary>The envelope: code, msg, count = rows, arrays = rows.</summary>
        private static JsonData Reply(int code, string msg, params JsonData[] rows)
        {
            JsonData arrays = new JsonData();
            arrays.SetJsonType(JsonType.Array);
            foreach (JsonData row in rows)
            {
                arrays.Add(row);
            }
            JsonData reply = new JsonData();
            reply["code"] = code;
            reply["msg"] = msg ?? string.Empty;
            reply["count"] = rows.Length;
            reply["arrays"] = arrays;
            return reply;
        }

        /// <summary>A row of string fields: name, value, name, value...</summary>
        private static JsonData Row(params string[] nameValues)
        {
            JsonData row = new JsonData();
            row.SetJsonType(JsonType.Object);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                row[nameValues[i]] = nameValues[i + 1] ?? string.Empty;
            }
            return row;
        }

        #region 接口

        // version.aspx (ChannelId, version): the configured newest version; the client compares
        private JsonData OnVersion(Dictionary<string, string> fields)
        {
            return Reply(0, string.Empty, Row("control", Control, "Version", Version, "Force", Force, "UdateAdd", UpdateUrl));
        }

        // TelToeReg.aspx: type 1 (tel) sends a code; type 2 (tel, smsid, confirms) checks it; type 3 (tel, point,
        // MachineSerial, IP, password = MD5) creates the account named by the phone number, once the code is checked
        private JsonData OnTelToeReg(Dictionary<string, string> fields)
        {
            string tel = Get(fields, "tel");
            switch (Get(fields, "type"))
            {
                case "1":
                    if (tel.Length == 0 || PhoneTaken(tel))
                    {
                        return Reply(1, tel.Length == 0 ? "请输入手机号" : "该手机号已注册");
                    }
                    return ReplySms(0, "验证码已发送", SendSms(tel));
                case "2":
                    if (!CheckSms(tel, fields, false))
                    {
                        return Reply(1, "验证码错误");
                    }
                    return Reply(0, "验证成功");
                case "3":
                    lock (m_sms)
                    {
                        Sms sms;
                        if (!m_sms.TryGetValue(tel, out sms) || !sms.Checked)
                        {
                            return Reply(1, "请先验证手机号");
                        }
                    }
                    Account account = PhoneTaken(tel) ? null : m_accounts.Create(tel, Get(fields, "password"), true);
                    if (account == null)
                    {
                        return Reply(1, "该手机号已注册");
                    }
                    lock (account)
                    {
                        account.Phone = tel;
                        account.MachineSerial = Get(fields, "MachineSerial");
                    }
                    lock (m_sms)
                    {
                        m_sms.Remove(tel);
                    }
                    return Reply(0, "注册成功", Row("accounts", account.Name));
                default:
                    return Reply(1, "参数错误");
            }
        }

        // PhoneRegwebservice.aspx (accounts, pwd = MD5, point, MachineSerial, IP)
        private JsonData OnPhoneRegwebservice(Dictionary<string, string> fields)
        {
            return Register(fields, false);
        }

        // Regwebservice.aspx: as PhoneRegwebservice, plus Id (ID card) and name (real name, url-encoded by the client)
        private JsonData OnRegwebservice(Dictionary<string, string> fields)
        {
            return Register(fields, true);
        }

        private JsonData Register(Dictionary<string, string> fields, bool realName)
        {
            Account account = m_accounts.Create(Get(fields, "accounts"), Get(fields, "pwd"), true);
            if (account == null)
            {
                return Reply(1, "该账号已被注册");
            }
            lock (account)
            {
                account.MachineSerial = Get(fields, "MachineSerial");
                if (realName)
                {
                    account.IDCard = Get(fields, "Id");
                    // the query parsing has decoded it once, as the client encoded it once
                    account.RealName = Get(fields, "name");
                    account.CertiStatus = 1;
                }
            }
            return Reply(0, "注册成功");
        }

        // RegGuest.aspx (IP, point, MachineSerial): the device's guest account, made on its first ask
        private JsonData OnRegGuest(Dictionary<string, string> fields)
        {
            string serial = Get(fields, "MachineSerial");
            if (serial.Length == 0)
            {
                return Reply(1, "无法识别设备");
            }
            Account account = m_accounts.Find(a => a.AccountType == 10 && a.MachineSerial == serial);
            if (account == null)
            {
                string pwd = m_random.Next(100000, 1000000).ToString();
                while (account == null)
                {
                    account = m_accounts.Create("guest" + m_random.Next(100000, 1000000), pwd);
                }
                lock (account)
                {
                    account.AccountType = 10;
                    account.MachineSerial = serial;
                    account.GuestPwd = pwd;
                }
            }
            return Reply(0, string.Empty, Row("accounts", account.Name, "pwd", account.GuestPwd));
        }

        // forgetPassword.aspx: type 1 (accounts: a name or a bound phone) sends a code to the bound phone;
        // type 2 (accounts, smsid, newpass in plain text, confirms) checks it and sets the password
        private JsonData OnForgetPassword(Dictionary<string, string> fields)
        {
            string name = Get(fields, "accounts");
            Account account = m_accounts.Find(name) ?? m_accounts.Find(a => a.Phone.Length > 0 && a.Phone == name);
            if (account == null)
            {
                return Reply(1, "账号不存在");
            }
            string tel;
            lock (account)
            {
                tel = account.Phone;
            }
            if (tel.Length == 0)
            {
                return Reply(1, "该账号未绑定手机");
            }
            switch (Get(fields, "type"))
            {
                case "1":
                    return ReplySms(0, "验证码已发送到绑定的手机", SendSms(tel));
                case "2":
                    if (!CheckSms(tel, fields, true))
                    {
                        return Reply(1, "验证码错误");
                    }
                    lock (account)
                    {
                        account.PasswordMD5 = MD5Tool.Encrypt(Get(fields, "newpass"));
                    }
                    return ReplySms(0, "密码修改成功", int.Parse(Get(fields, "smsid")));
                default:
                    return Reply(1, "参数错误");
            }
        }

        // userinfo.aspx (userid, token): the account's wealth, as strings
        private JsonData OnUserinfo(Dictionary<string, string> fields)
        {
            uint userID;
            Account account = uint.TryParse(Get(fields, "userid"), out userID) ? m_accounts.FindById(userID) : null;
            // the client's token is 33 bytes, the last a NUL
            string token = Get(fields, "token").TrimEnd('\0');
            if (account == null)
            {
                return Reply(1, "用户不存在");
            }
            lock (account)
            {
                if (account.Token == null || account.Token != token)
                {
                    return Reply(1, "登录已失效，请重新登录");
                }
                return Reply(0, string.Empty, Row("Score", account.Score.ToString(), "GamePoint", account.GamePoint.ToString(),
                    "TicketCount", account.Tickets.ToString(), "Experience", account.Experience.ToString()));
            }
        }

        #endregion

        #region 短信

        private bool PhoneTaken(string tel)
        {
            return m_accounts.Find(tel) != null || m_accounts.Find(a => a.Phone == tel) != null;
        }

        // a new 6-digit code for the phone, which replaces the one before; returns its smsid
        private int SendSms(string tel)
        {
            lock (m_sms)
            {
                Sms sms = new Sms();
                sms.Id = m_nextSmsId++;
                sms.Code = m_random.Next(0, 1000000).ToString("D6");
                m_sms[tel] = sms;
                LastSmsCode = sms.Code;
                Console.WriteLine("[web] SMS to " + tel + ": " + sms.Code);
                return sms.Id;
            }
        }

        // smsid and confirms match the code last sent to the phone; marks it checked, or uses it up (once)
        private bool CheckSms(string tel, Dictionary<string, string> fields, bool useUp)
        {
            lock (m_sms)
            {
                Sms sms;
                if (!m_sms.TryGetValue(tel, out sms) || sms.Id.ToString() != Get(fields, "smsid") || sms.Code != Get(fields, "confirms"))
                {
                    return false;
                }
                sms.Checked = true;
                if (useUp)
                {
                    m_sms.Remove(tel);
                }
                return true;
            }
        }

        /// <summary>The envelope whose arrays is the int smsid.</summary>
        private static JsonData ReplySms(int code, string msg, int smsid)
        {
            JsonData reply = Reply(code, msg);
            reply["arrays"] = smsid;
            return reply;
        }

        private static string Get(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        #endregion
    }
}
