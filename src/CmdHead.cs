/// <summary>
/// Packet head: CmdInfo then CmdCommand, 8 bytes.
/// </summary>
public class CmdHead : StructBase
{
    public CmdInfo cmdInfo = new CmdInfo();
    public CmdCommand cmdCommand = new CmdCommand();

    public static int Size
    {
        // The summary gives 8 bytes in all; CmdCommand.Size is 4, which leaves 4 for CmdInfo.
        get { return CmdInfo.Size + CmdCommand.Size; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // cmdInfo is read first because CmdBuffer.Init sizes the payload from its wDataSize; the
        // info must stay ahead of the command.
        cmdInfo.Init(ReadBytes(CmdInfo.Size));
        cmdCommand.Init(ReadBytes(CmdCommand.Size));
    }

    public override byte[] ToArray()
    {
        WriteBytes(cmdInfo.ToArray(), CmdInfo.Size);
        WriteBytes(cmdCommand.ToArray(), CmdCommand.Size);
        return base.ToArray();
    }
}
