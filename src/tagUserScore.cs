/// <summary>
/// Score block of a room user (tagUserInfoHead, CMD_GR_UserScore).
/// </summary>
public class tagUserScore : StructBase
{
    public long lScore;                         //用户分数
    public int lWinCount;                       //胜利盘数
    public int lLostCount;                      //失败盘数
    public int lDrawCount;                      //和局盘数
    public int lFleeCount;                      //断线数目

    public static int Size
    {
        // 8 + 4 + 4 + 4 + 4
        get { return 24; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The 8-byte score comes first, so the four 4-byte counts start at offsets 8, 12, 16 and
        // 20.
        lScore = ReadLongLong();
        lWinCount = ReadLong();
        lLostCount = ReadLong();
        lDrawCount = ReadLong();
        lFleeCount = ReadLong();
    }

    /// <summary>
    /// Writes must follow Init's order. tagUserInfoHead embeds these 24 bytes as they are.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteLongLong(lScore);
        WriteLong(lWinCount);
        WriteLong(lLostCount);
        WriteLong(lDrawCount);
        WriteLong(lFleeCount);
        return base.ToArray();
    }
}
