/// <summary>
/// Client 110/450: bank deposit (cbOperate 1) or withdrawal (0) of lAmount.
/// </summary>
public class CMD_GP_BankOperate : StructBase
{
    public uint dwUserID;                       //用户 I D
    public byte cbOperate;                      //1 存, 0 取
    public long lAmount;                        //金额
    public string szPassword;                   //登录密码 (MD5)

    public static int Size
    {
        // 4 + 1 + 8 + 33
        get { return 46; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        cbOperate = ReadByte();
        // lAmount is a signed 8-byte value at offset 5, unaligned, which the packed layout allows.
        lAmount = ReadLongLong();
        // 33 bytes fit the 32 hex MD5 characters plus one more byte.
        szPassword = ReadString(33);
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteByte(cbOperate);
        WriteLongLong(lAmount);
        WriteString(szPassword, 33);
        return base.ToArray();
    }
}
