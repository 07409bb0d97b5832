/// <summary>
/// Login server 120/4: relief info; ITime > 0 offers the free room.
/// </summary>
public class CMD_GP_LowPro_Info : StructBase
{
    public long lGold;                          //低保金额
    public int ITime;                           //剩余时间 (秒)

    public static int Size
    {
        // 8 + 4
        get { return 12; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        lGold = ReadLongLong();
        ITime = ReadLong();
    }

    public override byte[] ToArray()
    {
        WriteLongLong(lGold);
        WriteLong(ITime);
        return base.ToArray();
    }
}
