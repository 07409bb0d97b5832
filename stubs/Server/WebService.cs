// Stand-in for the game's servers: the web service (/webservice/<name>.aspx).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace Server
{
    /// <summary>
    /// HTTP on 127.0.0.1 (a free port). Routes /webservice/NAME.aspx, GET or POST, to one method per
    /// endpoint, which gets the query and form fields (UTF-8, percent-decoded) and answers the JSON
    /// envelope the client's handlers read: code (int), msg (string), count (int), arrays (rows of
    /// string fields). Unknown endpoints get 404.
    /// </summary>
    public sealed class WebService : IDisposable
    {
        private readonly AccountStore m_accounts;
        private readonly Dictionary<string, Func<Dictionary<string, string>, JsonData>> m_routes;
        private HttpListener m_listener;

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
        }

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

        #endregion
    }
}
