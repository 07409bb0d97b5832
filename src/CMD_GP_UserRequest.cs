/// <summary>
/// Client request carrying the user's identity, since each login-server request may come on a
/// new connection: 101/126 sign-in, 110/140 wealth query, and the head of 104/145 (profile
/// change, tagDataDescribe fields follow).
/// </summary>
public class CMD_GP_UserRequest : StructBase
{
    public uint dwUserID;                       //用户 I D
    public string szPassword;                   //登录密码 (MD5)

    public static int Size
    {
        // 4 + 33
        get { return 37; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
        szPassword = ReadString(33);
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteString(szPassword, 33);
        return base.ToArray();
    }
}
