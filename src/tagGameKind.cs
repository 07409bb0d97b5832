/// <summary>
/// Login server 102/121 record: game kind.
/// </summary>
public class tagGameKind : StructBase
{
    public ushort wSortID;                      //排序号码
    public ushort wTypeID;                      //类型号码
    public ushort wKindID;                      //名称号码
    public uint dwMaxVersion;                   //最新版本
    public uint dwOnLineCount;                  //在线数目
    public byte[] szKindName = new byte[32];    //游戏名字

    /// <summary>
    /// The layout is packed: dwMaxVersion starts at offset 6 with no padding before it, so the
    /// record is 46 bytes, not the 48 natural alignment would give.
    /// </summary>
    public static int Size
    {
        // 2 + 2 + 2 + 4 + 4 + 32
        get { return 46; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wSortID = ReadWord();
        wTypeID = ReadWord();
        wKindID = ReadWord();
        dwMaxVersion = ReadDWord();
        dwOnLineCount = ReadDWord();
        // The name always takes a fixed 32-byte slot, whatever the text length.
        szKindName = ReadBytes(32);
    }

    public override byte[] ToArray()
    {
        WriteWord(wSortID);
        WriteWord(wTypeID);
        WriteWord(wKindID);
        WriteDWord(dwMaxVersion);
        WriteDWord(dwOnLineCount);
        WriteBytes(szKindName, 32);
        return base.ToArray();
    }
}
