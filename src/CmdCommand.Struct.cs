// The class CmdCommand lives here because src/CmdCommand.cs (first commit) already holds CMD and
// CmdDispatch; a separate file leaves that file untouched.

/// <summary>
/// Command part of the packet head: main and sub command id.
/// </summary>
public class CmdCommand : StructBase
{
    public ushort wMainCmdID;                   //主命令码
    public ushort wSubCmdID;                    //子命令码

    public static int Size
    {
        get { return 4; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wMainCmdID = ReadWord();
        wSubCmdID = ReadWord();
    }

    public override byte[] ToArray()
    {
        WriteWord(wMainCmdID);
        WriteWord(wSubCmdID);
        return base.ToArray();
    }
}
