/// <summary>
/// Login server 130/3: the user's prop box (CMD.PROPERTY_COUNT cells).
/// </summary>
public class CMD_USER_PROP_BOX : StructBase
{
    public tagPropBoxCell[] prop = new tagPropBoxCell[15]; //道具格子

    public static int Size
    {
        // 15 cells back to back, with no count field in front of them.
        get { return tagPropBoxCell.Size * 15; }
    }

    /// <summary>
    /// Every cell is filled up front so ToArray can run on a new object; Init replaces the array
    /// anyway.
    /// </summary>
    public CMD_USER_PROP_BOX()
    {
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = new tagPropBoxCell();
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        prop = new tagPropBoxCell[15];
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = new tagPropBoxCell();
            // Each cell gets exactly tagPropBoxCell.Size bytes, so the read position lands on the
            // start of the next cell.
            prop[i].Init(ReadBytes(tagPropBoxCell.Size));
        }
    }

    public override byte[] ToArray()
    {
        for (int i = 0; i < prop.Length; i++)
        {
            WriteBytes(prop[i].ToArray(), tagPropBoxCell.Size);
        }
        return base.ToArray();
    }
}
