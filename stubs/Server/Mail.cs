// Stand-in for the game's servers: one system mail the login server holds for an account.
namespace Server
{
    /// <summary>
    /// A mail: pushed at logon (101/114) as "title|describe|content"; 101/115 sets its status.
    /// </summary>
    public sealed class Mail
    {
        public int Idx;
        public int Kind;
        public byte Status;                     //0 unread, 1 read (MailStatus.Mail_Read)
        public string Title;
        public string Describe;
        public string Content;

        /// <summary>The mail every account the operator creates starts with.</summary>
        public static Mail Welcome()
        {
            Mail mail = new Mail();
            mail.Idx = 1;
            mail.Title = "欢迎";
            mail.Describe = "欢迎来到游戏大厅";
            mail.Content = "祝您游戏愉快！每日登录可领取奖励，完成每日任务可获得金币。";
            return mail;
        }
    }
}
