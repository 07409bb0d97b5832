/// <summary>
/// Login server 101/132: rolling message.
/// </summary>
public class CMD_Global_MessageGroup : StructBase
{
    public byte[] strMsg = new byte[512];       //滚动消息

    public static int Size
    {
        // 512
        get { return 512; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The whole 512-byte block is kept as raw bytes; finding where the text ends and decoding
        // it is left to the reader.
        strMsg = ReadBytes(512);
    }

    public override byte[] ToArray()
    {
        WriteBytes(strMsg, 512);
        return base.ToArray();
    }
}
