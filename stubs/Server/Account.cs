// Stand-in for the game's servers: one user's row of the operator's account database.
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// One account: what the logon reply, the user score and the prop box carry. The servers read
    /// and change it under lock (account).
    /// </summary>
    public sealed partial class Account
    {
        public string Name;                     //登录帐号
        public string PasswordMD5;              //MD5Tool.Encrypt of the password (lowercase hex)
        public uint UserID;
        public uint GameID;
        public ushort FaceID = 1;               //1..6 bundled faces
        public byte Gender;                     //0 boy, 1 girl
        public string NickName;
        public long Score;                      //coins (lGameScore / lGold)
        public long BankGold;                   //safe box
        public long GamePoint;                  //game gold (lGamePoint)
        public int Tickets;                     //nTicketCount / lUserMedal
        public uint Experience;
        public int Loveliness;
        public byte ClassLevel;
        public byte AccountType = 1;            //1 own password, 10 guest
        public byte CertiStatus;                //real name given
        public int WinCount;
        public int LostCount;
        public int DrawCount;
        public int FleeCount;
        public string Phone = string.Empty;
        public string IDCard;                   //身份证 (Regwebservice)
        public string RealName;                 //真实姓名 (Regwebservice)
        public string MachineSerial;            //the device registered from
        public string GuestPwd;                 //plain password RegGuest gives back to the device
        public DateTime? VipDate;               //member until
        public int UserRight;                   //32 owns the safe box (bought with 元宝); a new account has none
        public string Token;                    //set at each logon
        public Dictionary<ushort, int> Props = new Dictionary<ushort, int>(); //prop box: id -> count
        public int SignDays;                    //days signed in the current 7-day run
        public DateTime? LastSignDate;
        public byte[] Face;                     //custom face (FaceID above 6), served on the avatar host
        public DateTime? ReliefDate;            //day of the last relief (低保)
        public int ReliefsTaken;                //reliefs taken that day
        public List<PlayedRound> RoundsPlayed = new List<PlayedRound>(); //game record, lock (account)

        public bool IsVip
        {
            get { return VipDate.HasValue && VipDate.Value >= DateTime.Today; }
        }

        /// <summary>Adds count of the prop to the prop box (under lock (account)).</summary>
        public void AddProp(ushort propID, int count)
        {
            int had;
            Props.TryGetValue(propID, out had);
            Props[propID] = had + count;
        }
    }
}
