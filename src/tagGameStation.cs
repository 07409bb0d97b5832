/// <summary>
/// Login server 102/122 record: station.
/// </summary>
public class tagGameStation : StructBase
{
    public ushort wSortID;                      //排序号码
    public ushort wKindID;                      //名称号码
    public ushort wJoinID;                      //挂接号码
    public ushort wStationID;                   //站点号码
    public byte[] szStationName = new byte[32]; //站点名称

    public static int Size
    {
        // 2 + 2 + 2 + 2 + 32
        get { return 40; }
    }

    /// <summary>
    /// Four ushorts and then the 32-byte name, 40 bytes in all. ToArray walks the same order, so a
    /// round trip keeps every field.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        wSortID = ReadWord();
        wKindID = ReadWord();
        wJoinID = ReadWord();
        wStationID = ReadWord();
        szStationName = ReadBytes(32);
    }

    public override byte[] ToArray()
    {
        WriteWord(wSortID);
        WriteWord(wKindID);
        WriteWord(wJoinID);
        WriteWord(wStationID);
        WriteBytes(szStationName, 32);
        return base.ToArray();
    }
}
