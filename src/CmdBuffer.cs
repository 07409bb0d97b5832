/// <summary>
/// A whole packet: head, then the payload.
/// </summary>
public class CmdBuffer : StructBase
{
    public CmdHead head = new CmdHead();
    public byte[] cbBuffer = new byte[0];

    /// <summary>
    /// Reads the head, then the payload up to head.cmdInfo.wDataSize (never null).
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        head.Init(ReadBytes(CmdHead.Size));
        int payloadSize = head.cmdInfo.wDataSize - CmdHead.Size;
        cbBuffer = ReadBytes(payloadSize > 0 ? payloadSize : 0);
    }

    public override byte[] ToArray()
    {
        WriteBytes(head.ToArray(), CmdHead.Size);
        if (cbBuffer != null)
        {
            WriteBytes(cbBuffer, cbBuffer.Length);
        }
        return base.ToArray();
    }
}
