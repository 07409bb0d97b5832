/// <summary>
/// First 4 bytes of every packet: version (CMD.VER_SOCKET), check code, whole packet size (head included).
/// </summary>
public class CmdInfo : StructBase
{
    public byte cbMessageVer;                   //版本标识
    public byte cbCheckCode;                    //效验字段
    public ushort wDataSize;                    //数据大小

    public static int Size
    {
        get { return 4; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        cbMessageVer = ReadByte();
        cbCheckCode = ReadByte();
        wDataSize = ReadWord();
    }

    public override byte[] ToArray()
    {
        WriteByte(cbMessageVer);
        WriteByte(cbCheckCode);
        WriteWord(wDataSize);
        return base.ToArray();
    }
}
