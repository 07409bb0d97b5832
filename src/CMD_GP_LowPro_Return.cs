/// <summary>
/// Login server 120/2: relief money result (0 = ok).
/// </summary>
public class CMD_GP_LowPro_Return : StructBase
{
    public byte cbReturnValue;                  //返回值
    public byte[] szDescribeString = new byte[128]; //描述信息

    public static int Size
    {
        // 1 + 128
        get { return 129; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Zero means the relief was granted. The description is kept as 128 raw bytes, so decoding
        // the text is left to whoever reads the struct.
        cbReturnValue = ReadByte();
        szDescribeString = ReadBytes(128);
    }

    public override byte[] ToArray()
    {
        WriteByte(cbReturnValue);
        WriteBytes(szDescribeString, 128);
        return base.ToArray();
    }
}
