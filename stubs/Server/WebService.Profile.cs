// Stand-in for the game's servers: the web service's profile endpoints (bind a phone, real name, game record)
// and the avatar host (/{userid}.jpg), which serves the faces uploaded to the login server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using LitJson;

namespace Server
{
    public sealed partial class WebService
    {
        private void AddProfileRoutes()
        {
            m_routes.Add("bindtel", OnBindtel);
            m_routes.Add("changeinfo", OnChangeinfo);
            m_routes.Add("dzjl", OnDzjl);
        }

        // GET /{userid}.jpg: the user's uploaded face; 404 if none
        private bool ServeFace(string path, HttpListenerResponse response)
        {
            uint userID;
            if (!path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || !uint.TryParse(path.Substring(1, path.Length - 5), out userID))
            {
                return false;
            }
            Account account = m_accounts.FindById(userID);
            byte[] face = null;
            if (account != null)
            {
                lock (account)
                {
                    face = account.Face;
                }
            }
            if (face == null)
            {
                Console.WriteLine("[web] GET " + path + ": 404, no face");
                response.StatusCode = 404;
                response.Close();
                return true;
            }
            Console.WriteLine("[web] GET " + path + ": face of " + account.Name + ", " + face.Length + " bytes");
            response.ContentType = "image/jpeg";
            response.ContentLength64 = face.Length;
            response.OutputStream.Write(face, 0, face.Length);
            response.Close();
            return true;
        }

        // bindtel.aspx: (accounts, tel, token) sends a code to tel; (accounts, smsid, confirms, token) checks it
        // and binds the phone it was sent to
        private JsonData OnBindtel(Dictionary<string, string> fields)
        {
            Account account = Authorized(fields);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            string tel = Get(fields, "tel");
            if (tel.Length > 0)
            {
                if (m_accounts.Find(a => a != account && (a.Phone == tel || a.Name == tel)) != null)
                {
                    return Reply(1, "该手机号已绑定其他账号");
                }
                return ReplySms(0, "验证码已发送", SendSms(tel));
            }
            lock (m_sms)
            {
                tel = m_sms.Where(s => s.Value.Id.ToString() == Get(fields, "smsid")).Select(s => s.Key).FirstOrDefault();
            }
            if (tel == null || !CheckSms(tel, fields, true))
            {
                return Reply(1, "验证码错误");
            }
            lock (account)
            {
                account.Phone = tel;
            }
            return ReplySms(0, "绑定成功", int.Parse(Get(fields, "smsid")));
        }

        // changeinfo.aspx (name, id, accounts, pwd = the MD5 the logon gave): keeps the real name and ID card
        private JsonData OnChangeinfo(Dictionary<string, string> fields)
        {
            Account account = m_accounts.Find(Get(fields, "accounts"));
            if (account == null)
            {
                return Reply(1, "账号不存在");
            }
            string name = Get(fields, "name");
            string id = Get(fields, "id");
            lock (account)
            {
                if (account.PasswordMD5 != Get(fields, "pwd"))
                {
                    return Reply(1, "密码错误，认证失败");
                }
                if (name.Length == 0 || id.Length == 0)
                {
                    return Reply(1, "请输入姓名和身份证号");
                }
                // the query parsing has decoded the name once, as the client encoded it once
                account.RealName = name;
                account.IDCard = id;
                account.CertiStatus = 1;
            }
            return Reply(0, "实名认证成功");
        }

        // dzjl.aspx (userid): today's rounds, newest first (time, score), with today's games, wins and winnings
        private JsonData OnDzjl(Dictionary<string, string> fields)
        {
            uint userID;
            Account account = uint.TryParse(Get(fields, "userid"), out userID) ? m_accounts.FindById(userID) : null;
            if (account == null)
            {
                return Reply(1, "用户不存在");
            }
            List<PlayedRound> today;
            lock (account)
            {
                today = account.RoundsPlayed.Where(r => r.Time.Date == DateTime.Today).OrderByDescending(r => r.Time).ToList();
            }
            JsonData reply = Reply(0, string.Empty, today.Select(r => Row(
                "time", r.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "score", r.Score.ToString())).ToArray());
            reply["today"] = today.Count;
            reply["todaywin"] = today.Count(r => r.Won);
            reply["wingold"] = (int)today.Sum(r => r.Score);
            return reply;
        }
    }
}
