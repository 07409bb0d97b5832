/// <summary>
/// Client 101/101: account logon (SendUtilsPlatform.SendLoginCmd). Passwords travel as 32 hex
/// MD5 characters.
/// </summary>
public class CMD_GP_LogonByAccounts : StructBase
{
    public uint dwPlazaVersion;                 //广场版本
    public string szAccounts;                   //登录帐号
    public string szPassWord;                   //登录密码 (MD5)
    public uint dwDeviceType;                   //设备类型
    public string szComputerID;                 //机器标识

    /// <summary>
    /// Each text field has a fixed width for ReadString and WriteString, so field offsets never
    /// depend on how long the account or machine id is.
    /// </summary>
    public static int Size
    {
        // 4 + 32 + 33 + 4 + 33
        get { return 106; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwPlazaVersion = ReadDWord();
        szAccounts = ReadString(32);
        szPassWord = ReadString(33);
        dwDeviceType = ReadDWord();
        szComputerID = ReadString(33);
    }

    /// <summary>
    /// The writes must follow Init's order exactly; swapping two of them shifts every later offset,
    /// for example dwDeviceType would no longer start at 4 + 32 + 33 = 69.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwPlazaVersion);
        WriteString(szAccounts, 32);
        // Width 33 holds the 32 MD5 hex characters plus one more byte.
        WriteString(szPassWord, 33);
        WriteDWord(dwDeviceType);
        WriteString(szComputerID, 33);
        return base.ToArray();
    }
}
