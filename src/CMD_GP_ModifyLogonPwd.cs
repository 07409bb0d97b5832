/// <summary>
/// Client 101/106: password change.
/// </summary>
public class CMD_GP_ModifyLogonPwd : StructBase
{
    public uint dwUserID;                       //用户 I D
    public string szScrPassword;                //原密码 (MD5)
    public string szDesPassword;                //新密码 (MD5)

    /// <summary>
    /// Both password fields are 33 bytes, enough for the 32 MD5 hex characters plus one byte,
    /// giving 4 + 33 + 33.
    /// </summary>
    public static int Size
    {
        // 4 + 33 + 33
        get { return 70; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        szScrPassword = ReadString(33);
        szDesPassword = ReadString(33);
    }

    public override byte[] ToArray()
    {
        // The old password goes before the new one; swapping the two writes would send the roles
        // reversed.
        WriteDWord(dwUserID);
        WriteString(szScrPassword, 33);
        WriteString(szDesPassword, 33);
        return base.ToArray();
    }
}
