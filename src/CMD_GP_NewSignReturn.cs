/// <summary>
/// Login server 101/127: sign-in result.
/// </summary>
public class CMD_GP_NewSignReturn : StructBase
{
    public bool bSuccess;                       //签到成功
    public int prop;                            //奖励
    public int kind;                            //PROP_Kinds

    /// <summary>
    /// ReadBoolean and WriteBoolean use one byte, which gives 1 + 4 + 4 = 9.
    /// </summary>
    public static int Size
    {
        // 1 + 4 + 4
        get { return 9; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        bSuccess = ReadBoolean();
        // prop and kind are 4-byte ints here, unlike the one-byte kind entries in
        // CMD_GP_NewSignStatus, so the two structs cannot share a reader.
        prop = ReadINT();
        kind = ReadINT();
    }

    public override byte[] ToArray()
    {
        WriteBoolean(bSuccess);
        WriteINT(prop);
        WriteINT(kind);
        return base.ToArray();
    }
}
