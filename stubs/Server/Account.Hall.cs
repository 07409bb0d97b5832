// Stand-in for the game's servers: the account's rows behind the hall's mail, tasks and feedback.
using System;
using System.Collections.Generic;

namespace Server
{
    public sealed partial class Account
    {
        public List<Mail> Mails = new List<Mail>();                     //system mail, lock (account)
        public Dictionary<string, DateTime> TaskClaims = new Dictionary<string, DateTime>(); //task id -> when its reward was paid
        public List<Feedback> Feedbacks = new List<Feedback>();         //questions sent through Feedback.aspx
    }
}
