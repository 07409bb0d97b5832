/// <summary>
/// Login server 102/123 record: a game room. dwServerAddr holds the IPv4 address with the first
/// octet in the low byte (127.0.0.1 = 7F 00 00 01 on the wire), as Utility.Int2IP reads it.
/// </summary>
public class tagGameServer : StructBase
{
    public ushort wSortID;                      //排序号码
    public ushort wKindID;                      //名称号码
    public ushort wServerID;                    //房间号码
    public ushort wStationID;                   //站点号码
    /// <summary>
    /// With no padding, dwServerAddr starts at offset 10, straight after the port.
    /// </summary>
    public ushort wServerPort;                  //房间端口
    public uint dwServerAddr;                   //房间地址
    public uint dwOnLineCount;                  //在线人数
    public byte[] szServerName = new byte[32];  //房间名称
    public ushort wServerType;                  //2 普通, 4 定时赛, 16 即时赛
    public byte cbRoomLev;                      //0 金币, 1 私人, 2 免费, 3 聊天
    public long IEnterLimitScore;               //进入限制

    public static int Size
    {
        // 2 + 2 + 2 + 2 + 2 + 4 + 4 + 32 + 2 + 1 + 8
        get { return 61; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wSortID = ReadWord();
        wKindID = ReadWord();
        wServerID = ReadWord();
        wStationID = ReadWord();
        wServerPort = ReadWord();
        dwServerAddr = ReadDWord();
        dwOnLineCount = ReadDWord();
        szServerName = ReadBytes(32);
        wServerType = ReadWord();
        // A single byte, so the 8-byte limit that follows starts at offset 53, unaligned. Padding
        // it to 56 would misread the limit and break Size 61.
        cbRoomLev = ReadByte();
        IEnterLimitScore = ReadLongLong();
    }

    /// <summary>
    /// Writes must keep Init's exact order and widths so one room record stays 61 bytes and reads
    /// back unchanged.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteWord(wSortID);
        WriteWord(wKindID);
        WriteWord(wServerID);
        WriteWord(wStationID);
        WriteWord(wServerPort);
        WriteDWord(dwServerAddr);
        WriteDWord(dwOnLineCount);
        WriteBytes(szServerName, 32);
        WriteWord(wServerType);
        WriteByte(cbRoomLev);
        WriteLongLong(IEnterLimitScore);
        return base.ToArray();
    }
}
