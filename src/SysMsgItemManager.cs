/*
 * One row of the system mail list. SetInfo splits the decoded mail text on '|' into title,
 * description and content, and shows the first two. The show button sends a read operation for the
 * mail and opens its content through SysMsgManager. Each row also subscribes in Awake to mail
 * operate results and, on a read result, marks the matching mail in DataManager's list as read.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysMsgItemManager : MonoBehaviour
{
    public GameObject btnShow;
    public UILabel Title;
    public UILabel Describe;

    private string title;
    private string dectrib;
    private string content;

    public CMD_Mail_Message Mail = new CMD_Mail_Message();

    private void Awake()
    {
        EventDispatcher.addEventMailOperateResult(OnMailOperateResult);
    }

    private void Start()
    {
        if (btnShow != null)
        {
            UIEventListener.Get(btnShow).onClick = OnBtnShowClick;
        }
    }

    public void SetInfo(CMD_Mail_Message mail)
    {
        Mail = mail;
        string tmp = Utility.GetPlatfromEncodingString(mail.strMsg);
        // The text needs at least two '|' separators, or t[1] or t[2] throws. For example, "A|B|C"
        // gives title A, description B and content C.
        string[] t = tmp.Split('|');
        title = t[0];
        dectrib = t[1];
        content = t[2];
        Title.text = t[0];
        Describe.text = t[1];
    }

    private void OnBtnShowClick(GameObject go)
    {
        SendUtilsPlatform.SendMailOperate(Mail.idx, Mail.kind, MailStatus.Mail_Read);
        SysMsgManager.Instance.ShowContent(title, content);
    }



   

    /// <summary>
    /// 邮件操作返回函数
    /// </summary>
    /// <param name="result"></param>
    private void OnMailOperateResult(CMD_Mail_Operate_result result)
    {
        List<CMD_Mail_Message> listMails = DataManager.Instance.MailData.GetMails();
        if (listMails != null && listMails.Count > 0)
        {
            foreach (var mail in listMails)
            {
                if (result.idx == mail.idx)
                {
                    if (result.now_status == MailStatus.Mail_Read)
                    {
                        mail.status = MailStatus.Mail_Read;
                    }
                }
            }
        }
    }
}
