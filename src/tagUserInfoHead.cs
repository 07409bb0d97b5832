/// <summary>
/// Game server 202/110: fixed part of a user, then tagDataDescribe fields (3 = nickname).
/// </summary>
public class tagUserInfoHead : StructBase
{
    public ushort wFaceID;                      //头像索引
    public uint dwUserID;                       //用户 I D
    public uint dwUserRight;                    //用户等级
    public int lLoveliness;                     //用户魅力
    public byte cbGender;                       //用户性别
    public byte cbMemberOrder;                  //会员等级
    public ushort wTableID;                     //桌子号码
    public ushort wChairID;                     //椅子位置
    public byte cbUserStatus;                   //用户状态
    public tagUserScore UserScoreInfo = new tagUserScore(); //积分信息
    public uint[] dwPropResidualTime = new uint[15]; //道具时间
    public byte cUserClassLevel;                //用户等级

    /// <summary>
    /// Worked total: the nine fixed fields make 21 bytes, the score block brings it to 45, the
    /// fifteen prop times to 105, and the class level to 106.
    /// </summary>
    public static int Size
    {
        // 2 + 4 + 4 + 4 + 1 + 1 + 2 + 2 + 1 + tagUserScore.Size + 4 * 15 + 1
        get { return 106; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wFaceID = ReadWord();
        dwUserID = ReadDWord();
        dwUserRight = ReadDWord();
        lLoveliness = ReadLong();
        cbGender = ReadByte();
        cbMemberOrder = ReadByte();
        wTableID = ReadWord();
        wChairID = ReadWord();
        cbUserStatus = ReadByte();
        // The score block starts at offset 21 and is parsed from its own 24-byte slice. A new
        // instance on each Init leaves objects taken from an earlier record untouched.
        UserScoreInfo = new tagUserScore();
        UserScoreInfo.Init(ReadBytes(tagUserScore.Size));
        // The array is recreated at 15 entries, so an array resized elsewhere cannot change how
        // many times are read.
        dwPropResidualTime = new uint[15];
        for (int i = 0; i < dwPropResidualTime.Length; i++)
        {
            dwPropResidualTime[i] = ReadDWord();
        }
        cUserClassLevel = ReadByte();
    }

    public override byte[] ToArray()
    {
        WriteWord(wFaceID);
        WriteDWord(dwUserID);
        WriteDWord(dwUserRight);
        WriteLong(lLoveliness);
        WriteByte(cbGender);
        WriteByte(cbMemberOrder);
        WriteWord(wTableID);
        WriteWord(wChairID);
        WriteByte(cbUserStatus);
        WriteBytes(UserScoreInfo.ToArray(), tagUserScore.Size);
        // This loops over the array's current length, so it must stay 15 or the written record no
        // longer matches Size.
        for (int i = 0; i < dwPropResidualTime.Length; i++)
        {
            WriteDWord(dwPropResidualTime[i]);
        }
        WriteByte(cUserClassLevel);
        return base.ToArray();
    }
}
