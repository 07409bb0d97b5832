/// <summary>
/// Login server 104/141: custom face chunk.
/// </summary>
public class CMD_GP_DownloadFaceSuccess : StructBase
{
    public uint dwUserID;                       //用户 I D
    public ushort wCurrentSize;                 //当前大小
    public byte bLastPacket;                    //最后标识
    public byte[] bFaceData = new byte[2048];   //头像数据

    /// <summary>
    /// Size counts all 2048 bytes of bFaceData, so every chunk takes 2055 bytes on the wire
    /// whatever wCurrentSize holds.
    /// </summary>
    public static int Size
    {
        // 4 + 2 + 1 + 2048
        get { return 2055; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        wCurrentSize = ReadWord();
        bLastPacket = ReadByte();
        // ReadBytes gets the fixed 2048 rather than wCurrentSize, so the read position always ends
        // exactly at Size.
        bFaceData = ReadBytes(2048);
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteWord(wCurrentSize);
        WriteByte(bLastPacket);
        WriteBytes(bFaceData, 2048);
        return base.ToArray();
    }
}
