/// <summary>
/// Game server 402/1: a gift sent at the table.
/// </summary>
public class CMD_GF_GiftNotify : StructBase
{
    public byte bSuccess;                       //1 成功
    public uint dwSendUserID;                   //赠送者
    public uint dwRcvUserID;                    //接受者
    public ushort wGiftID;                      //礼物 I D

    public static int Size
    {
        // 1 + 4 + 4 + 2
        get { return 11; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The flag comes first, so the IDs sit at offsets 1 and 5 and the gift at 9. Unlike the
        // request, the notify carries no count.
        bSuccess = ReadByte();
        dwSendUserID = ReadDWord();
        dwRcvUserID = ReadDWord();
        wGiftID = ReadWord();
    }

    public override byte[] ToArray()
    {
        WriteByte(bSuccess);
        WriteDWord(dwSendUserID);
        WriteDWord(dwRcvUserID);
        WriteWord(wGiftID);
        return base.ToArray();
    }
}
