/// <summary>
/// Client prop purchase: 130/2 (login server) and 402/3 (in a game).
/// </summary>
public class CMD_GP_BuyProp : StructBase
{
    public uint dwUserID;                       //用户 I D
    public ushort wPropID;                      //道具 I D
    public uint dwCount;                        //购买数目

    public static int Size
    {
        // 4 + 2 + 4
        get { return 10; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The same 10-byte layout serves both commands.
        dwUserID = ReadDWord();
        wPropID = ReadWord();
        // dwCount starts at offset 6, right after the 2-byte prop ID, with no padding.
        dwCount = ReadDWord();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteWord(wPropID);
        WriteDWord(dwCount);
        return base.ToArray();
    }
}
