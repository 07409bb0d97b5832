/// <summary>
/// Client 402/1: give a gift to a player at the table.
/// </summary>
public class CMD_GF_Gift : StructBase
{
    public uint dwSendUserID;                   //赠送者
    public uint dwRcvUserID;                    //接受者
    public ushort wGiftID;                      //礼物 I D (1001-1004)
    public ushort wCount;                       //数目

    public static int Size
    {
        // 4 + 4 + 2 + 2
        get { return 12; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // Read order must mirror ToArray: sender, receiver, gift, count. That is 12 bytes with no
        // padding.
        dwSendUserID = ReadDWord();
        dwRcvUserID = ReadDWord();
        wGiftID = ReadWord();
        // wCount is unsigned 16-bit, so it ranges from 0 to 65535.
        wCount = ReadWord();
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwSendUserID);
        WriteDWord(dwRcvUserID);
        WriteWord(wGiftID);
        WriteWord(wCount);
        return base.ToArray();
    }
}
