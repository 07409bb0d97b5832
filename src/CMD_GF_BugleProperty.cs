/// <summary>
/// 402/2 loudspeaker: the client sends it, the server broadcasts it.
/// </summary>
public class CMD_GF_BugleProperty : StructBase
{
    public byte[] szUserName = new byte[32];    //玩家帐号
    public byte[] szContext = new byte[CmdFrame.BUGLE_MAX_CHAR]; //喇叭内容

    public static int Size
    {
        // Size follows CmdFrame.BUGLE_MAX_CHAR, so that constant must match on both ends of the
        // wire.
        get { return 32 + CmdFrame.BUGLE_MAX_CHAR; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Both fields stay raw bytes; decoding the text is left to the caller.
        szUserName = ReadBytes(32);
        szContext = ReadBytes(CmdFrame.BUGLE_MAX_CHAR);
    }

    public override byte[] ToArray()
    {
        WriteBytes(szUserName, 32);
        WriteBytes(szContext, CmdFrame.BUGLE_MAX_CHAR);
        return base.ToArray();
    }
}
