/// <summary>
/// One shop entry of CMD_PROP_LIST.
/// </summary>
public class CMD_GP_PROP : StructBase
{
    public ushort wPropID;                      //道具 I D
    public byte cbKind;                         //道具种类
    public int gold;                            //金币价格
    public int nIngot;                          //元宝价格
    public int nCharm;                          //魅力

    /// <summary>
    /// 2 + 1 + 4 + 4 + 4 = 15. CMD_PROP_LIST cuts its payload into pieces of this Size, so adding a
    /// field here moves every later entry in that list.
    /// </summary>
    public static int Size
    {
        // 2 + 1 + 4 + 4 + 4
        get { return 15; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wPropID = ReadWord();
        cbKind = ReadByte();
        // The three prices are signed 4-byte ints read in this order; cbKind before them is a
        // single byte, so gold starts at offset 3.
        gold = ReadINT();
        nIngot = ReadINT();
        nCharm = ReadINT();
    }

    public override byte[] ToArray()
    {
        WriteWord(wPropID);
        WriteByte(cbKind);
        WriteINT(gold);
        WriteINT(nIngot);
        WriteINT(nCharm);
        return base.ToArray();
    }
}
