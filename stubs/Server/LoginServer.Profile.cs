// Stand-in for the game's servers: the login server's profile requests (face, nickname, gender, password).
using System;
using System.Collections.Generic;
using System.IO;

namespace Server
{
    public sealed partial class LoginServer
    {
        /// <summary>Custom faces being uploaded, by user id (each 104/140 part may come on a new link).</summary>
        private readonly Dictionary<uint, MemoryStream> m_faceUploads = new Dictionary<uint, MemoryStream>();

        // the profile's packets; false for any other
        private bool ProfilePacket(PacketConnection link, int main, int sub, byte[] data)
        {
            if (main == CmdPlatform.MDM_GP_USER && sub == CmdPlatform.SUB_GP_MODIFY_INDIVIDUAL)
            {
                ModifyIndividual(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_USER && sub == CmdPlatform.SUB_GP_USER_UPLOAD_FACE)
            {
                UploadFace(link, data);
            }
            else if (main == CmdPlatform.MDM_GP_LOGON && sub == CmdPlatform.SUB_GP_MODIFY_LOGON_PWD)
            {
                ModifyLogonPwd(link, data);
            }
            else
            {
                return false;
            }
            return true;
        }

        // 104/145 (user, password, one tagged field: face, nickname or gender) -> 104/146, 0 = done
        private void ModifyIndividual(PacketConnection link, byte[] data)
        {
            CMD_GP_UserRequest request = new CMD_GP_UserRequest();
            request.Init(data);
            Account account = m_accounts.Check(request.dwUserID, request.szPassword);
            string error = null;
            string change = null;
            if (account == null)
            {
                error = "用户不存在或密码错误";
            }
            else if (data.Length < CMD_GP_UserRequest.Size + tagDataDescribe.Size)
            {
                error = "没有要修改的资料";
            }
            else
            {
                byte[] rest = new byte[data.Length - CMD_GP_UserRequest.Size];
                Array.Copy(data, CMD_GP_UserRequest.Size, rest, 0, rest.Length);
                tagDataDescribe field = new tagDataDescribe();
                field.Init(rest);
                byte[] value = new byte[Math.Min((int)field.wDataSize, rest.Length - tagDataDescribe.Size)];
                Array.Copy(rest, tagDataDescribe.Size, value, 0, value.Length);
                lock (account)
                {
                    switch (field.wDataDescribe)
                    {
                        case CmdPlatform.DTP_USER_FACE:
                            account.FaceID = BitConverter.ToUInt16(value, 0);
                            change = "face " + account.FaceID;
                            break;
                        case CmdPlatform.DTP_USER_ACCOUNTS:
                            string name = System.Text.Encoding.GetEncoding(936).GetString(value).TrimEnd('\0');
                            if (name.Trim().Length == 0)
                            {
                                error = "昵称不能为空";
                                break;
                            }
                            account.NickName = name;
                            change = "nickname " + name;
                            break;
                        case CmdPlatform.DTP_USER_GENDER:
                            account.Gender = value[0] == 0 ? (byte)0 : (byte)1;
                            change = "gender " + account.Gender;
                            break;
                        default:
                            error = "不能修改的资料";
                            break;
                    }
                }
            }
            CMD_GP_ModifyIndividualResult result = new CMD_GP_ModifyIndividualResult();
            result.cbOperateSuccess = error == null ? (byte)0 : (byte)1;
            result.szErrorDescribe = RoomPackets.GBK(error ?? "修改成功");
            link.Send(CmdPlatform.MDM_GP_USER, CmdPlatform.SUB_GP_MODIFY_INDIVIDUAL_RESULT, result.ToArray());
            Console.WriteLine("[login] modify individual of user " + request.dwUserID + ": " + (error ?? change));
        }

        // 104/140, one part of the face each; on the last part the face is kept and 104/142 answers.
        // The face id moves through 7..20 as the client's EventUploadFace does, so others fetch it anew.
        private void UploadFace(PacketConnection link, byte[] data)
        {
            CMD_GP_UploadCustomFace part = new CMD_GP_UploadCustomFace();
            part.Init(data);
            Account account = m_accounts.FindById(part.dwUserID);
            if (account == null)
            {
                Console.WriteLine("[login] face part of user " + part.dwUserID + ": no such user");
                return;
            }
            byte[] face = null;
            lock (m_faceUploads)
            {
                MemoryStream upload;
                if (part.bFirstPacket || !m_faceUploads.TryGetValue(part.dwUserID, out upload))
                {
                    upload = new MemoryStream();
                    m_faceUploads[part.dwUserID] = upload;
                }
                upload.Write(part.bFaceData, 0, Math.Min((int)part.wCurrentSize, part.bFaceData.Length));
                if (part.bLastPacket)
                {
                    face = upload.ToArray();
                    m_faceUploads.Remove(part.dwUserID);
                }
            }
            if (face == null)
            {
                Console.WriteLine("[login] face part of " + account.Name + ": " + part.wCurrentSize + " bytes");
                return;
            }
            lock (account)
            {
                account.Face = face;
                account.FaceID = (ushort)(account.FaceID > 6 && account.FaceID < 20 ? account.FaceID + 1 : 10);
            }
            CMD_GP_UploadFaceResult result = new CMD_GP_UploadFaceResult();
            result.bOperateSuccess = true;
            result.szDescribeMsg = RoomPackets.GBK("头像上传成功");
            link.Send(CmdPlatform.MDM_GP_USER, CmdPlatform.SUB_GP_UPLOAD_FACE_RESULT, result.ToArray());
            Console.WriteLine("[login] face of " + account.Name + ": " + face.Length + " bytes kept, face " + account.FaceID);
        }

        // 101/106 (user, old MD5, new MD5) -> 101/113, non-zero = done. A guest with its own password is a guest no more.
        private void ModifyLogonPwd(PacketConnection link, byte[] data)
        {
            CMD_GP_ModifyLogonPwd request = new CMD_GP_ModifyLogonPwd();
            request.Init(data);
            Account account = m_accounts.Check(request.dwUserID, request.szScrPassword);
            CMD_GP_ModifyLogonPwdResult result = new CMD_GP_ModifyLogonPwdResult();
            if (account == null || string.IsNullOrEmpty(request.szDesPassword))
            {
                result.cbOperateSuccess = 0;
                result.szDescribeMsg = RoomPackets.GBK("原密码错误");
            }
            else
            {
                lock (account)
                {
                    account.PasswordMD5 = request.szDesPassword;
                    if (account.AccountType == 10)
                    {
                        account.AccountType = 1;
                    }
                }
                result.cbOperateSuccess = 1;
                result.szDescribeMsg = RoomPackets.GBK("密码修改成功");
            }
            link.Send(CmdPlatform.MDM_GP_LOGON, CmdPlatform.SUB_GP_MODIFY_RESULT, result.ToArray());
            Console.WriteLine("[login] password of user " + request.dwUserID + ": " + (result.cbOperateSuccess != 0 ? "changed" : "refused (wrong old password)"));
        }
    }
}
