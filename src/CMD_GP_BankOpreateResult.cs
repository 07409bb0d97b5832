/// <summary>
/// Login server 110/460: bank operation result (0 = ok) and the balances after it.
/// </summary>
public class CMD_GP_BankOpreateResult : StructBase
{
    public int IReturnValue;                    //返回值
    public long IGold;                          //身上金币
    public long IBankGold;                      //银行金币
    public byte[] szDescribeString = new byte[128]; //描述信息

    public static int Size
    {
        // 4 + 8 + 8 + 128
        get { return 148; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // A four-byte signed code comes first, then both balances as signed 8-byte values at
        // offsets 4 and 12.
        IReturnValue = ReadLong();
        IGold = ReadLongLong();
        IBankGold = ReadLongLong();
        // The 128-byte text is kept raw; decoding is left to the caller.
        szDescribeString = ReadBytes(128);
    }

    public override byte[] ToArray()
    {
        WriteLong(IReturnValue);
        WriteLongLong(IGold);
        WriteLongLong(IBankGold);
        WriteBytes(szDescribeString, 128);
        return base.ToArray();
    }
}
