/// <summary>
/// Login server 102/120 record: game type.
/// </summary>
public class tagGameType : StructBase
{
    public ushort wSortID;                      //排序号码
    public ushort wTypeID;                      //种类号码
    public byte[] szTypeName = new byte[32];    //种类名字

    public static int Size
    {
        // 2 + 2 + 32
        get { return 36; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wSortID = ReadWord();
        wTypeID = ReadWord();
        // The name fills a fixed 32-byte slot, so Size stays 36 whatever the text length.
        szTypeName = ReadBytes(32);
    }

    public override byte[] ToArray()
    {
        WriteWord(wSortID);
        WriteWord(wTypeID);
        WriteBytes(szTypeName, 32);
        return base.ToArray();
    }
}
