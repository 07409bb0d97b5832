/// <summary>
/// Login server 110/141: the user's wealth.
/// </summary>
public class CMD_GP_UserScore : StructBase
{
    public long lGold;                          //金币
    public long lGamePoint;                     //游戏点数
    public int lUserMedal;                      //奖牌 (奖券)
    public uint lExperience;                    //经验
    public long lBankGold;                      //银行金币

    /// <summary>
    /// 8 + 8 + 4 + 4 + 8 = 32: gold, game points and bank gold are 8-byte values, the medal count a
    /// signed 4-byte value and experience an unsigned one.
    /// </summary>
    public static int Size
    {
        // 8 + 8 + 4 + 4 + 8
        get { return 32; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        lGold = ReadLongLong();
        lGamePoint = ReadLongLong();
        lUserMedal = ReadLong();
        lExperience = ReadDWord();
        // The bank balance comes last, after the two 4-byte fields, so it starts at offset 8 + 8 +
        // 4 + 4 = 24.
        lBankGold = ReadLongLong();
    }

    public override byte[] ToArray()
    {
        WriteLongLong(lGold);
        WriteLongLong(lGamePoint);
        WriteLong(lUserMedal);
        WriteDWord(lExperience);
        WriteLongLong(lBankGold);
        return base.ToArray();
    }
}
