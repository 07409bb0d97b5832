// Stand-in for the game's servers: the web service's hall pages (tasks, leaderboards, help texts, feedback).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Server
{
    public sealed partial class WebService
    {
        /// <summary>A task: counted over today's rounds (daily) or every round (system), paid once a day or once.</summary>
        private sealed class GameTask
        {
            public string Id;
            public string Title;
            public string Describe;
            public bool Wins;                   //counts rounds won, else rounds played
            public int Need;
            public long Money;
        }

        private static readonly GameTask[] DailyTasks =
        {
            new GameTask { Id = "1", Title = "今日对局", Describe = "今天完成3局游戏", Need = 3, Money = 500 },
            new GameTask { Id = "2", Title = "今日胜利", Describe = "今天赢得2局游戏", Wins = true, Need = 2, Money = 1000 },
            new GameTask { Id = "3", Title = "对局达人", Describe = "今天完成10局游戏", Need = 10, Money = 3000 },
        };

        private static readonly GameTask[] SystemTasks =
        {
            new GameTask { Id = "101", Title = "初出茅庐", Describe = "累计完成20局游戏", Need = 20, Money = 5000 },
            new GameTask { Id = "102", Title = "常胜将军", Describe = "累计赢得50局游戏", Wins = true, Need = 50, Money = 20000 },
        };

        /// <summary>help.aspx: the articles by id (493 FAQ, 494 rules, 495 privacy, 496 terms, 497 disclaimer); '#' parts paragraphs.</summary>
        public Dictionary<string, string> HelpTexts { get; } = new Dictionary<string, string>
        {
            { "493", "忘记密码怎么办？登录界面点击忘记密码，用绑定的手机找回。#金币不足怎么办？可以领取救济金或在商城兑换。" },
            { "494", "三精、五精、耍刁子、双别杆：四人一桌，先出完牌者胜。#每局结算按底分与倍数计算金币。" },
            { "495", "我们只为提供游戏服务收集必要的信息。#您的信息不会提供给第三方。" },
            { "496", "注册即表示您同意本服务协议。#请文明游戏，禁止作弊。" },
            { "497", "游戏金币仅限游戏内使用，不能兑换为现金。#本游戏禁止任何形式的赌博。" },
        };

        private int m_lastFeedbackId;

        private void AddHallRoutes()
        {
            // gameTask.aspx (the list) and GameTask.aspx (a claim) differ only in case: one page, told apart by UnId
            m_routes.Add("gameTask", OnGameTask);
            m_routes.Add("paihang", OnPaihang);
            m_routes.Add("help", OnHelp);
            m_routes.Add("Feedback", OnFeedback);
            m_routes.Add("Feedbacks", OnFeedbacks);
        }

        /// <summary>The operator answers a question sent through Feedback.aspx; false if there is none with that id.</summary>
        public bool AnswerFeedback(int requestId, string answer)
        {
            foreach (Account account in m_accounts.All())
            {
                lock (account)
                {
                    Feedback feedback = account.Feedbacks.Find(f => f.RequestId == requestId);
                    if (feedback != null)
                    {
                        feedback.Answer = answer;
                        feedback.AnswerTime = DateTime.Now;
                        return true;
                    }
                }
            }
            return false;
        }

        // the account the request names (by user name, or by user id when byID), if its token is the logon's; else null
        private Account Signed(Dictionary<string, string> fields, bool byID)
        {
            string name = Get(fields, "accounts");
            uint userID;
            Account account = !byID ? m_accounts.Find(name) : uint.TryParse(name, out userID) ? m_accounts.FindById(userID) : null;
            // the client's token is 33 bytes, the last a NUL
            string token = Get(fields, "token").TrimEnd('\0');
            if (account == null)
            {
                return null;
            }
            lock (account)
            {
                return account.Token != null && account.Token == token ? account : null;
            }
        }

        // the task's count over the account's rounds: today's for a daily task, all for a system task
        private static int Progress(Account account, GameTask task, bool daily)
        {
            return account.RoundsPlayed.Count(r => (!daily || r.Time.Date == DateTime.Today) && (!task.Wins || r.Won));
        }

        // paid today (daily) or ever (system)
        private static bool Claimed(Account account, GameTask task, bool daily)
        {
            DateTime when;
            return account.TaskClaims.TryGetValue(task.Id, out when) && (!daily || when.Date == DateTime.Today);
        }

        // gameTask.aspx (accounts, type 2 daily / 1 system, token): the tasks with the account's progress;
        // GameTask.aspx (accounts, UnId, token): pays a finished task's reward, once
        private JsonData OnGameTask(Dictionary<string, string> fields)
        {
            Account account = Signed(fields, false);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            string id = Get(fields, "UnId");
            if (id.Length > 0)
            {
                return ClaimTask(account, id);
            }
            bool daily = Get(fields, "type") == "2";
            List<JsonData> rows = new List<JsonData>();
            List<JsonData> texts = new List<JsonData>();
            lock (account)
            {
                foreach (GameTask task in daily ? DailyTasks : SystemTasks)
                {
                    string progress = Progress(account, task, daily).ToString();
                    if (daily)
                    {
                        rows.Add(Row("Money", task.Money.ToString(), "MustCompleted", task.Need.ToString(), "complete", progress, "UnId", task.Id,
                            "Title", task.Title, "Discripton", task.Describe, "Contents", task.Describe, "ReceiveD", Claimed(account, task, true) ? "1" : "0"));
                    }
                    else
                    {
                        rows.Add(Row("Money", task.Money.ToString(), "Game", task.Need.ToString(), "Win", progress, "UnId", task.Id,
                            "Title", task.Title, "Discripton", task.Describe));
                        texts.Add(Row("Contents", task.Describe));
                    }
                }
            }
            JsonData reply = Reply(0, string.Empty, rows.ToArray());
            if (!daily)
            {
                reply["Tarrays"] = Reply(0, string.Empty, texts.ToArray())["arrays"];
            }
            return reply;
        }

        private JsonData ClaimTask(Account account, string id)
        {
            GameTask task = DailyTasks.FirstOrDefault(t => t.Id == id);
            bool daily = task != null;
            task = task ?? SystemTasks.FirstOrDefault(t => t.Id == id);
            if (task == null)
            {
                return Reply(1, "任务不存在");
            }
            lock (account)
            {
                if (Claimed(account, task, daily))
                {
                    return Reply(1, "奖励已经领取过了");
                }
                if (Progress(account, task, daily) < task.Need)
                {
                    return Reply(1, "任务还没有完成");
                }
                account.TaskClaims[task.Id] = DateTime.Now;
                account.Score += task.Money;
            }
            return Reply(0, "领取成功，获得" + task.Money + "金币");
        }

        // paihang.aspx (type 1 coins, 3 charm): the accounts ranked, top 20
        private JsonData OnPaihang(Dictionary<string, string> fields)
        {
            string type = Get(fields, "type");
            if (type != "1" && type != "3")
            {
                return Reply(1, "参数错误");
            }
            List<(string Name, long Value)> ranked = new List<(string, long)>();
            foreach (Account account in m_accounts.All())
            {
                lock (account)
                {
                    ranked.Add((account.NickName, type == "1" ? account.Score : account.Loveliness));
                }
            }
            JsonData[] rows = ranked.OrderByDescending(a => a.Value).Take(20)
                .Select((a, i) => Row("Rank", (i + 1).ToString(), "Accounts", a.Name, type == "1" ? "Score" : "Loveliness", a.Value.ToString()))
                .ToArray();
            return Reply(0, string.Empty, rows);
        }

        // help.aspx (id): the article
        private JsonData OnHelp(Dictionary<string, string> fields)
        {
            string text;
            if (!HelpTexts.TryGetValue(Get(fields, "id"), out text))
            {
                return Reply(1, "没有这篇文章");
            }
            return Reply(0, string.Empty, Row("newsdetail", text));
        }

        // Feedback.aspx (accounts = user id, tel, type, feedback, token): keeps the question
        private JsonData OnFeedback(Dictionary<string, string> fields)
        {
            Account account = Signed(fields, true);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            string text = Get(fields, "feedback");
            if (text.Trim().Length == 0)
            {
                return Reply(1, "请输入反馈问题");
            }
            Feedback feedback = new Feedback();
            feedback.Time = DateTime.Now;
            feedback.Tel = Get(fields, "tel");
            feedback.Type = Get(fields, "type");
            feedback.Text = text;
            feedback.RequestId = System.Threading.Interlocked.Increment(ref m_lastFeedbackId);
            lock (account)
            {
                account.Feedbacks.Add(feedback);
            }
            return Reply(0, "提交成功，我们会尽快回复您");
        }

        // Feedbacks.aspx (accounts = user id, token): the account's questions (reply "0"), each followed by its answer (reply "1")
        private JsonData OnFeedbacks(Dictionary<string, string> fields)
        {
            Account account = Signed(fields, true);
            if (account == null)
            {
                return Reply(1, "登录已失效，请重新登录");
            }
            List<JsonData> rows = new List<JsonData>();
            lock (account)
            {
                foreach (Feedback feedback in account.Feedbacks)
                {
                    string id = feedback.RequestId.ToString();
                    rows.Add(Row("reply", "0", "time", feedback.Time.ToString("yyyy-MM-dd HH:mm"), "detail", feedback.Text, "RequestId", id));
                    if (feedback.Answer != null)
                    {
                        rows.Add(Row("reply", "1", "time", feedback.AnswerTime.ToString("yyyy-MM-dd HH:mm"), "detail", feedback.Answer, "RequestId", id));
                    }
                }
            }
            return Reply(0, string.Empty, rows.ToArray());
        }
    }
}
