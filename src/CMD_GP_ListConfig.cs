/// <summary>
/// Login server 102/125: list options.
/// </summary>
public class CMD_GP_ListConfig : StructBase
{
    public byte bShowOnLineCount;               //显示人数

    /// <summary>
    /// The payload is a single byte, so Init and ToArray each handle one field; any extra bytes
    /// after it are not read here.
    /// </summary>
    public static int Size
    {
        // 1
        get { return 1; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        bShowOnLineCount = ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteByte(bShowOnLineCount);
        return base.ToArray();
    }
}
