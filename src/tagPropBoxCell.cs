/// <summary>
/// One cell of the user's prop box.
/// </summary>
public class tagPropBoxCell : StructBase
{
    public ushort wPropID;                      //道具 I D
    /// <summary>
    /// A one-byte count, 0 to 255. Cells are packed at 3 bytes each.
    /// </summary>
    public byte cbNum;                          //道具数目

    public static int Size
    {
        // 2 + 1
        get { return 3; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wPropID = ReadWord();
        cbNum = ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteWord(wPropID);
        WriteByte(cbNum);
        return base.ToArray();
    }
}
