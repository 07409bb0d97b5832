/// <summary>
/// Client 101/115: set a mail's status.
/// </summary>
public class CMD_GP_MailOperate : StructBase
{
    public uint dwUserID;                       //用户 I D
    public int idx;                             //邮件索引
    public int kind;                            //邮件类型
    public MailStatus status;                   //新状态

    public static int Size
    {
        // 4 + 4 + 1 + 1
        get { return 10; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        // The unsigned DWORD is cast to int, so a value above int.MaxValue becomes negative.
        idx = (int)ReadDWord();
        // kind and status take one byte each on the wire though held as int and MailStatus;
        // ToArray's (byte) casts keep only the low 8 bits, so 256 would go out as 0.
        kind = ReadByte();
        status = (MailStatus)ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteDWord((uint)idx);
        WriteByte((byte)kind);
        WriteByte((byte)status);
        return base.ToArray();
    }
}
