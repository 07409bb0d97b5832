/// <summary>
/// Login server 101/115: a mail's new status.
/// </summary>
public class CMD_Mail_Operate_result : StructBase
{
    public int idx;                             //邮件索引
    public MailStatus now_status;               //当前状态

    public static int Size
    {
        // 4 + 1
        get { return 5; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The DWORD index is cast to int. The status byte is cast straight to MailStatus, so a
        // byte with no matching enum member still becomes that numeric value.
        idx = (int)ReadDWord();
        now_status = (MailStatus)ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteDWord((uint)idx);
        WriteByte((byte)now_status);
        return base.ToArray();
    }
}
