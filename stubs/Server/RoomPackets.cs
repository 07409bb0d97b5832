// Stand-in for the game's servers: payloads of the game-room stand-in, written in the field order the
// client's own struct classes read them (for those of the game's structs that have no ToArray).
using System.Text;

namespace Server
{
    public static class RoomPackets
    {
        public static byte[] GBK(string s)
        {
            return Encoding.GetEncoding(936).GetBytes(s ?? string.Empty);
        }

        /// <summary>The first n bytes of b as GBK, up to a 0.</summary>
        public static string GBKString(byte[] b, int n)
        {
            n = System.Math.Min(n, b.Length);
            int end = System.Array.IndexOf(b, (byte)0, 0, n);
            return Encoding.GetEncoding(936).GetString(b, 0, end < 0 ? n : end);
        }

        /// <summary>CMD_GR_LogonError (136 B): code, description[128], kind, server. Also 202/113's payload.</summary>
        public static byte[] LogonError(int code, string text, ushort kindID = 0, ushort serverID = 0)
        {
            StructBase s = new StructBase();
            s.WriteLong(code);
            s.WriteBytes(GBK(text), 128);
            s.WriteWord(kindID);
            s.WriteWord(serverID);
            return s.ToArray();
        }

        /// <summary>CMD_GR_UserStatus (9 B).</summary>
        public static byte[] UserStatus(RoomUser user)
        {
            StructBase s = new StructBase();
            s.WriteDWord(user.UserID);
            s.WriteWord(user.TableID);
            s.WriteWord(user.Chair);
            s.WriteByte(user.Status);
            return s.ToArray();
        }

        /// <summary>CMD_GR_UserScore, all 8 + tagUserScore.Size bytes (its Size property is 2 short).</summary>
        public static byte[] UserScore(RoomUser user)
        {
            StructBase s = new StructBase();
            s.WriteLong(user.Account.Loveliness);
            s.WriteDWord(user.UserID);
            s.WriteBytes(ScoreOf(user.Account).ToArray(), tagUserScore.Size);
            return s.ToArray();
        }

        /// <summary>202/110: tagUserInfoHead, then the nickname as tagged field 3.</summary>
        public static byte[] UserCome(RoomUser user)
        {
            Account account = user.Account;
            tagUserInfoHead head = new tagUserInfoHead();
            head.wFaceID = account.FaceID;
            head.dwUserID = account.UserID;
            head.dwUserRight = (uint)account.UserRight;
            head.lLoveliness = account.Loveliness;
            head.cbGender = account.Gender;
            head.cbMemberOrder = account.IsVip ? (byte)1 : (byte)0;
            head.wTableID = user.TableID;
            head.wChairID = user.Chair;
            head.cbUserStatus = user.Status;
            head.UserScoreInfo = ScoreOf(account);
            head.cUserClassLevel = account.ClassLevel;

            byte[] name = GBK(account.NickName);
            tagDataDescribe field = new tagDataDescribe();
            field.wDataSize = (ushort)name.Length;
            field.wDataDescribe = 3;
            StructBase s = new StructBase();
            s.WriteBytes(head.ToArray(), tagUserInfoHead.Size);
            s.WriteBytes(field.ToArray(), tagDataDescribe.Size);
            s.WriteBytes(name, name.Length);
            return s.ToArray();
        }

        public static tagUserScore ScoreOf(Account account)
        {
            tagUserScore score = new tagUserScore();
            score.lScore = account.Score;
            score.lWinCount = account.WinCount;
            score.lLostCount = account.LostCount;
            score.lDrawCount = account.DrawCount;
            score.lFleeCount = account.FleeCount;
            return score;
        }

        /// <summary>CMD_GR_TableStatus (4 B).</summary>
        public static byte[] TableStatus(GameTable table)
        {
            tagTableStatus status = table.Status();
            StructBase s = new StructBase();
            s.WriteWord(table.TableID);
            s.WriteByte(status.bTableLock);
            s.WriteByte(status.bPlayStatus);
            return s.ToArray();
        }

        /// <summary>CMD_GR_TableInfo, only the room's tables (2 + 18 * count bytes).</summary>
        public static byte[] TableInfo(GameRoom room)
        {
            StructBase s = new StructBase();
            s.WriteWord((ushort)room.Tables.Length);
            foreach (GameTable table in room.Tables)
            {
                s.WriteBytes(table.Status().ToArray(), tagTableStatus.Size);
            }
            return s.ToArray();
        }

        /// <summary>CMD_GR_Message (206/160) and CMD_GF_Message (401/300): type, length, content[1024].</summary>
        public static byte[] Message(ushort type, string text)
        {
            byte[] content = GBK(text);
            StructBase s = new StructBase();
            s.WriteWord(type);
            s.WriteWord((ushort)content.Length);
            s.WriteBytes(content, 1024);
            return s.ToArray();
        }
    }
}
