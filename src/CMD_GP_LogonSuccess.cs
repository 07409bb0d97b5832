// Plaza (login server) logon messages; only CmdPlatform.cs (which imports TPlaza) reads them.
namespace TPlaza
{
    /// <summary>
    /// Login server 101/110: the fixed part of a successful logon. Exactly Size bytes, then
    /// tagDataDescribe fields (descriptor + wDataSize bytes each) until the end of the payload.
    /// </summary>
    public class CMD_GP_LogonSuccess : StructBase
    {
        public ushort wFaceID;                      //头像索引
        public byte cbGender;                       //用户性别 (0 boy)
        public byte cbMember;                       //会员等级
        public uint dwUserID;                       //用户 I D
        public uint dwGameID;                       //游戏 I D
        public uint dwExperience;                   //用户经验
        public int lLoveliness;                     //用户魅力
        public byte cUserClassLevel;                //用户等级
        public byte cbAccountType;                  //帐号类型 (10 guest)
        public byte cbCertiStatus;                  //实名状态
        public int nTicketCount;                    //奖券数量
        public uint lGamePoint;                     //游戏点数
        public long lGameScore;                     //游戏金币
        public uint lWinCount;                      //胜局
        public uint lLostCount;                     //输局
        public uint lDrawCount;                     //和局
        public uint lFleeCount;                     //逃局
        public byte[] szToken = new byte[33];       //登录令牌

        public static int Size
        {
            // 2 + 1 + 1 + 4 + 4 + 4 + 4 + 1 + 1 + 1 + 4 + 4 + 8 + 4 + 4 + 4 + 4 + 33
            get { return 88; }
        }

        public override void Init(byte[] data)
        {
            // Init reads only the fixed 88 bytes; any tagDataDescribe fields after them are left
            // for the caller.
            base.Init(data);
            wFaceID = ReadWord();
            cbGender = ReadByte();
            cbMember = ReadByte();
            dwUserID = ReadDWord();
            dwGameID = ReadDWord();
            dwExperience = ReadDWord();
            lLoveliness = ReadLong();
            cUserClassLevel = ReadByte();
            cbAccountType = ReadByte();
            cbCertiStatus = ReadByte();
            nTicketCount = ReadINT();
            // lGamePoint is unsigned 4 bytes despite its prefix; lGameScore is the signed 8-byte
            // one.
            lGamePoint = ReadDWord();
            // The packed offsets are lLoveliness at 16, nTicketCount at 23, lGamePoint at 27,
            // lGameScore at 31, the four counts from 39 and szToken at 55.
            lGameScore = ReadLongLong();
            lWinCount = ReadDWord();
            lLostCount = ReadDWord();
            lDrawCount = ReadDWord();
            lFleeCount = ReadDWord();
            // The token stays as 33 raw bytes, and ToArray writes it back unchanged.
            szToken = ReadBytes(33);
        }

        public override byte[] ToArray()
        {
            // Write order must mirror Init field for field, or every later offset shifts.
            WriteWord(wFaceID);
            WriteByte(cbGender);
            WriteByte(cbMember);
            WriteDWord(dwUserID);
            WriteDWord(dwGameID);
            WriteDWord(dwExperience);
            WriteLong(lLoveliness);
            WriteByte(cUserClassLevel);
            WriteByte(cbAccountType);
            WriteByte(cbCertiStatus);
            WriteINT(nTicketCount);
            WriteDWord(lGamePoint);
            WriteLongLong(lGameScore);
            WriteDWord(lWinCount);
            WriteDWord(lLostCount);
            WriteDWord(lDrawCount);
            WriteDWord(lFleeCount);
            WriteBytes(szToken, 33);
            return base.ToArray();
        }
    }
}
