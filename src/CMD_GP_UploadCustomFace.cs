/// <summary>
/// Client 104/140: one chunk of a custom face; wCurrentSize of the 2048 bytes are real.
/// </summary>
public class CMD_GP_UploadCustomFace : StructBase
{
    public uint dwUserID;                       //用户 I D
    public ushort wCurrentSize;                 //当前大小
    public bool bLastPacket;                    //最后标识
    public bool bFirstPacket;                   //第一个标识
    public byte[] bFaceData = new byte[2048];   //头像数据

    public static int Size
    {
        // 4 + 2 + 1 + 1 + 2048
        get { return 2056; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        wCurrentSize = ReadWord();
        // Each bool takes one byte: the last flag at offset 6, the first flag at 7, and the data
        // from 8.
        bLastPacket = ReadBoolean();
        bFirstPacket = ReadBoolean();
        bFaceData = ReadBytes(2048);
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteWord(wCurrentSize);
        WriteBoolean(bLastPacket);
        WriteBoolean(bFirstPacket);
        // The full 2048-byte block is always written; wCurrentSize, which can reach 65535, does
        // not trim it.
        WriteBytes(bFaceData, 2048);
        return base.ToArray();
    }
}
