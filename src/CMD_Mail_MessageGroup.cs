/// <summary>
/// Login server 101/114: num mails back to back in msg (room for CmdPlatform.MAX_MAIL_MSG).
/// </summary>
public class CMD_Mail_MessageGroup : StructBase
{
    public int num;                             //邮件数目
    public byte[] msg = new byte[30 * CMD_Mail_Message.Size]; //邮件数据

    public static int Size
    {
        get { return 2 + 30 * CMD_Mail_Message.Size; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        num = ReadWord();
        msg = ReadBytes(30 * CMD_Mail_Message.Size);
    }

    public override byte[] ToArray()
    {
        WriteWord((ushort)num);
        WriteBytes(msg, 30 * CMD_Mail_Message.Size);
        return base.ToArray();
    }
}
