// Plaza (login server) logon messages; only CmdPlatform.cs (which imports TPlaza) reads them.
namespace TPlaza
{
    /// <summary>
    /// Login server 101/111: logon refused.
    /// </summary>
    public class CMD_GP_LogonError : StructBase
    {
        public int lErrorCode;                      //错误代码
        public byte[] szErrorDescribe = new byte[128]; //错误描述

        public static int Size
        {
            // 4 + 128
            get { return 132; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            lErrorCode = ReadLong();
            szErrorDescribe = ReadBytes(128);
        }

        public override byte[] ToArray()
        {
            WriteLong(lErrorCode);
            WriteBytes(szErrorDescribe, 128);
            return base.ToArray();
        }
    }
}
