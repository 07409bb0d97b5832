/// <summary>
/// Login server 104/142: custom face upload result.
/// </summary>
public class CMD_GP_UploadFaceResult : StructBase
{
    public byte[] szDescribeMsg = new byte[128]; //描述信息
    public bool bOperateSuccess;                //成功标识

    public static int Size
    {
        // 128 + 1
        get { return 129; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Unlike the other result structs, the 128-byte message comes first and the success flag
        // last, so the flag sits at offset 128.
        szDescribeMsg = ReadBytes(128);
        // ReadBoolean consumes the one remaining byte.
        bOperateSuccess = ReadBoolean();
    }

    public override byte[] ToArray()
    {
        WriteBytes(szDescribeMsg, 128);
        WriteBoolean(bOperateSuccess);
        return base.ToArray();
    }
}
