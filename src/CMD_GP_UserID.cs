/// <summary>
/// Client request naming only the user: 120/1 relief money, 120/3 relief info, 130/3 prop box.
/// </summary>
public class CMD_GP_UserID : StructBase
{
    public uint dwUserID;                       //用户 I D

    public static int Size
    {
        // 4
        get { return 4; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        dwUserID = ReadDWord();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        return base.ToArray();
    }
}
