/// <summary>
/// Login server 101/125: daily sign-in state, one entry per day.
/// </summary>
public class CMD_GP_NewSignStatus : StructBase
{
    public bool bSigned;                        //今天已签到
    public int nIndex;                          //今天的序号
    public int[] prop = new int[7];             //奖励 (金币数或道具 ID)
    public int[] muilt = new int[7];            //倍数
    public int[] kind = new int[7];             //0 金币, 1 道具

    /// <summary>
    /// 1 + 4 + 28 + 28 + 7 = 68: the flag, the index, then seven prop ints, seven muilt ints and
    /// seven one-byte kind entries, one per day.
    /// </summary>
    public static int Size
    {
        // 1 + 4 + 4 * 7 + 4 * 7 + 7
        get { return 68; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        bSigned = ReadBoolean();
        nIndex = ReadINT();
        // The arrays are reallocated at seven entries before reading, so whatever lengths a caller
        // gave them, Init always consumes exactly 68 bytes.
        prop = new int[7];
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = ReadINT();
        }
        muilt = new int[7];
        for (int i = 0; i < muilt.Length; i++)
        {
            muilt[i] = ReadINT();
        }
        kind = new int[7];
        for (int i = 0; i < kind.Length; i++)
        {
            // kind entries are single bytes on the wire though stored as int; ToArray casts them
            // back with (byte).
            kind[i] = ReadByte();
        }
    }

    public override byte[] ToArray()
    {
        WriteBoolean(bSigned);
        WriteINT(nIndex);
        // Keep each array at seven entries: these loops use the arrays' own lengths, so any other
        // length changes the byte count away from Size.
        for (int i = 0; i < prop.Length; i++)
        {
            WriteINT(prop[i]);
        }
        for (int i = 0; i < muilt.Length; i++)
        {
            WriteINT(muilt[i]);
        }
        for (int i = 0; i < kind.Length; i++)
        {
            WriteByte((byte)kind[i]);
        }
        return base.ToArray();
    }
}
