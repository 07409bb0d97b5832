// Stand-in for the game's servers: the login server's hall requests (daily sign-in and system mail).
using System;
using System.Text;

namespace Server
{
    public sealed partial class LoginServer
    {
        // The hall's requests on the logon main id; false if the packet is none of them.
        private bool OnHallPacket(PacketConnection link, int main, int sub, byte[] data)
        {
            if (main == CmdPlatform.MDM_GP_LOGON && sub == CmdPlatform.SUB_GP_NEWSIGN_REQUEST)
            {
                Sign(link, data);
                return true;
            }
            if (main == CmdPlatform.MDM_GP_LOGON && sub == CmdPlatform.SUB_GP_MAIL_OPERATE)
            {
                MailOperate(link, data);
                return true;
            }
            return false;
        }

        // 101/126 -> 101/127: today's reward of the 7-day run, paid into the account; refused once signed today
        private void Sign(PacketConnection link, byte[] data)
        {
            CMD_GP_UserRequest request = new CMD_GP_UserRequest();
            request.Init(data);
            Account account = m_accounts.Check(request.dwUserID, request.szPassword);
            CMD_GP_NewSignReturn result = new CMD_GP_NewSignReturn();
            if (account == null)
            {
                link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_NEWSIGN_RETURN, result.ToArray());
                Console.WriteLine("[login] sign-in of user " + request.dwUserID + ": refused (unknown user or wrong password)");
                return;
            }
            string paid;
            lock (account)
            {
                CMD_GP_NewSignStatus status = new CMD_GP_NewSignStatus();
                status.Init(SignStatus(account));
                if (!status.bSigned)
                {
                    int day = status.nIndex;
                    int prop = SignProp[day];
                    int count = SignMuilt[day];
                    if (SignKind[day] == (int)PROP_Kinds.PROP_KIND_DIRECT)
                    {
                        account.Score += (long)prop * count;
                    }
                    else
                    {
                        account.AddProp((ushort)prop, count);
                    }
                    account.SignDays = day + 1;
                    account.LastSignDate = DateTime.Today;
                    result.bSuccess = true;
                    result.prop = prop;
                    result.kind = SignKind[day];
                }
                paid = result.bSuccess ? "day " + (status.nIndex + 1) + ", " + result.prop + " x" + SignMuilt[status.nIndex] + (result.kind == 0 ? " coins" : " prop") : "refused (already signed today)";
            }
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_NEWSIGN_RETURN, result.ToArray());
            Console.WriteLine("[login] sign-in of " + account.Name + ": " + paid);
        }

        // 101/114: the account's mails (up to MAX_MAIL_MSG), "title|describe|content" in GBK
        private static byte[] MailGroup(Account account)
        {
            CMD_Mail_MessageGroup group = new CMD_Mail_MessageGroup();
            StructBase mails = new StructBase();
            foreach (Mail mail in account.Mails)
            {
                if (group.num == CmdPlatform.MAX_MAIL_MSG)
                {
                    break;
                }
                CMD_Mail_Message message = new CMD_Mail_Message();
                message.idx = mail.Idx;
                message.kind = mail.Kind;
                message.status = (MailStatus)mail.Status;
                byte[] text = RoomPackets.GBK(mail.Title + "|" + mail.Describe + "|" + mail.Content);
                Array.Copy(text, message.strMsg, Math.Min(text.Length, message.strMsg.Length - 1));
                mails.WriteBytes(message.ToArray(), CMD_Mail_Message.Size);
                group.num++;
            }
            group.msg = new byte[CmdPlatform.MAX_MAIL_MSG * CMD_Mail_Message.Size];
            byte[] packed = mails.ToArray();
            Array.Copy(packed, group.msg, packed.Length);
            return group.ToArray();
        }

        // 101/115 -> 101/115: sets the mail's status in the store and answers the new status
        private void MailOperate(PacketConnection link, byte[] data)
        {
            CMD_GP_MailOperate operate = new CMD_GP_MailOperate();
            operate.Init(data);
            Account account = m_accounts.FindById(operate.dwUserID);
            Mail mail = null;
            if (account != null)
            {
                lock (account)
                {
                    mail = account.Mails.Find(m => m.Idx == operate.idx);
                    if (mail != null)
                    {
                        mail.Status = (byte)operate.status;
                    }
                }
            }
            if (mail == null)
            {
                Console.WriteLine("[login] mail " + operate.idx + " of user " + operate.dwUserID + ": no such mail");
                return;
            }
            CMD_Mail_Operate_result result = new CMD_Mail_Operate_result();
            result.idx = operate.idx;
            result.now_status = operate.status;
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_MAIL_OPERATE, result.ToArray());
            Console.WriteLine("[login] mail " + mail.Idx + " of " + account.Name + ": status " + mail.Status);
        }
    }
}
