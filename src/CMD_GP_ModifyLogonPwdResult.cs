/// <summary>
/// Login server 101/113: password change result (non-zero = success).
/// </summary>
public class CMD_GP_ModifyLogonPwdResult : StructBase
{
    public byte cbOperateSuccess;               //成功标识
    public byte[] szDescribeMsg = new byte[128]; //描述消息

    public static int Size
    {
        // 1 + 128
        get { return 129; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Any non-zero byte counts as success, unlike CMD_GP_ModifyIndividualResult where 0 is
        // success. szDescribeMsg stays as raw bytes for the reader to decode.
        cbOperateSuccess = ReadByte();
        szDescribeMsg = ReadBytes(128);
    }

    public override byte[] ToArray()
    {
        WriteByte(cbOperateSuccess);
        WriteBytes(szDescribeMsg, 128);
        return base.ToArray();
    }
}
