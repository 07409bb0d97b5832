/// <summary>
/// One mail: "title|description|content" in strMsg.
/// </summary>
public class CMD_Mail_Message : StructBase
{
    public int idx;                             //邮件索引
    public int kind;                            //邮件类型
    public MailStatus status;                   //邮件状态
    public byte[] strMsg = new byte[256];       //邮件内容

    /// <summary>
    /// 4 + 1 + 1 + 256 = 262. CMD_Mail_MessageGroup multiplies this by 30 to size its buffer, so
    /// changing a field here changes that packet too.
    /// </summary>
    public static int Size
    {
        // 4 + 1 + 1 + 256
        get { return 262; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        idx = (int)ReadDWord();
        kind = ReadByte();
        status = (MailStatus)ReadByte();
        // The title, description and content stay joined in these 256 raw bytes; splitting them on
        // the '|' separators is not done here.
        strMsg = ReadBytes(256);
    }

    public override byte[] ToArray()
    {
        WriteDWord((uint)idx);
        WriteByte((byte)kind);
        WriteByte((byte)status);
        WriteBytes(strMsg, 256);
        return base.ToArray();
    }
}
