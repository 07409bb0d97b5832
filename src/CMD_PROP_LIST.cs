/// <summary>
/// Login server 130/1: the shop list, always 8 entries (5 props, 3 VIP cards).
/// </summary>
public class CMD_PROP_LIST : StructBase
{
    public int cnCnt;                           //道具数目
    public CMD_GP_PROP[] prop = new CMD_GP_PROP[8]; //道具列表

    public static int Size
    {
        // 4 + 15 * 8 = 124 bytes: the count, then eight fixed entries.
        get { return 4 + CMD_GP_PROP.Size * 8; }
    }

    /// <summary>
    /// All eight slots are filled up front so ToArray works on a fresh object without hitting null
    /// entries.
    /// </summary>
    public CMD_PROP_LIST()
    {
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = new CMD_GP_PROP();
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Init still parses all eight entries whatever cnCnt says; entries past cnCnt are decoded
        // from whatever bytes fill those slots.
        cnCnt = (int)ReadDWord();
        prop = new CMD_GP_PROP[8];
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = new CMD_GP_PROP();
            prop[i].Init(ReadBytes(CMD_GP_PROP.Size));
        }
    }

    public override byte[] ToArray()
    {
        WriteDWord((uint)cnCnt);
        for (int i = 0; i < prop.Length; i++)
        {
            WriteBytes(prop[i].ToArray(), CMD_GP_PROP.Size);
        }
        return base.ToArray();
    }
}
