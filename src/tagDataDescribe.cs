/// <summary>
/// Descriptor of one tagged field: wDataSize bytes of data of kind wDataDescribe (DTP_*) follow it.
/// </summary>
public class tagDataDescribe : StructBase
{
    public ushort wDataSize;                    //数据大小
    public ushort wDataDescribe;                //数据描述

    public static int Size
    {
        // 2 + 2
        get { return 4; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wDataSize = ReadWord();
        wDataDescribe = ReadWord();
    }

    public override byte[] ToArray()
    {
        WriteWord(wDataSize);
        WriteWord(wDataDescribe);
        return base.ToArray();
    }
}
