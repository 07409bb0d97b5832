/// <summary>
/// Login server 104/146: profile change result (0 = success).
/// </summary>
public class CMD_GP_ModifyIndividualResult : StructBase
{
    public byte cbOperateSuccess;               //成功标识
    public byte[] szErrorDescribe = new byte[128]; //错误描述

    public static int Size
    {
        // 1 + 128
        get { return 129; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Zero means success here, the opposite of CMD_GP_ModifyLogonPwdResult where non-zero is
        // success; check which struct you hold before testing the flag.
        cbOperateSuccess = ReadByte();
        szErrorDescribe = ReadBytes(128);
    }

    public override byte[] ToArray()
    {
        WriteByte(cbOperateSuccess);
        WriteBytes(szErrorDescribe, 128);
        return base.ToArray();
    }
}
