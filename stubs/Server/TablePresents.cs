// Stand-in for the game's servers: the game-room stand-in's table chat, gifts and horn (a RoomPart).
// - 401/200 table chat: the line goes to everyone at the sender's table as 401/200, signed with the sender.
// - 402/1 gift: taken from the sender's prop box (the account store); refused (bSuccess 0, to the sender)
//   when the box holds none or the receiver is not at the sender's table. Given: 402/1 to the table, the
//   receiver's charm changes by the prop's charm in the shop list (LoginServer.ShopProps) and 202/112 with
//   it goes to the room.
// - 402/2 horn: one horn taken from the sender's prop box, the text to everyone in the room as 402/2,
//   signed with the sender's account; with no horn left nothing goes out.
using System;

namespace Server
{
    public sealed class TablePresents : RoomPart
    {
        /// <summary>The receiver's change of charm for a gift (1001-1004), from the shop list; null for no gift.</summary>
        public static int? CharmOf(int giftID)
        {
            if (giftID < (int)E_BR_OP_ID.E_BR_UITEM_ROSE || giftID > (int)E_BR_OP_ID.E_BR_UITEM_BOMB)
            {
                return null;
            }
            foreach (int[] prop in LoginServer.ShopProps)
            {
                if (prop[0] == giftID)
                {
                    return prop[3];
                }
            }
            return null;
        }

        public override bool OnMessage(RoomUser user, int main, int sub, byte[] data)
        {
            if (main == CmdFrame.MDM_GF_FRAME && sub == CmdFrame.SUB_GF_USER_CHAT)
            {
                TableChat(user, data);
            }
            else if (main == CmdFrame.MDM_GF_PRESENT && sub == CmdFrame.SUB_GF_FLOWER)
            {
                Gift(user, data);
            }
            else if (main == CmdFrame.MDM_GF_PRESENT && sub == CmdFrame.SUB_GF_PROP_BUGLE)
            {
                Horn(user, data);
            }
            else
            {
                return false;
            }
            return true;
        }

        private void TableChat(RoomUser user, byte[] data)
        {
            if (user.Table == null)
            {
                return;
            }
            CMD_GR_UserChat chat = new CMD_GR_UserChat();
            chat.Init(GameRoomServer.Pad(data, CMD_GR_UserChat.Size));
            chat.dwSendUserID = user.UserID;
            Server.SendTable(user.Table, CmdFrame.MDM_GF_FRAME, CmdFrame.SUB_GF_USER_CHAT, chat.ToArray());
            Console.WriteLine("[room] table chat from " + user + ": " + RoomPackets.GBKString(chat.szChatMessage, chat.wChatLength));
        }

        private void Gift(RoomUser user, byte[] data)
        {
            CMD_GF_Gift gift = new CMD_GF_Gift();
            gift.Init(GameRoomServer.Pad(data, CMD_GF_Gift.Size));
            RoomUser receiver = null;
            if (user.Table != null)
            {
                foreach (RoomUser seated in user.Table.Seated)
                {
                    if (seated.UserID == gift.dwRcvUserID && seated != user)
                    {
                        receiver = seated;
                    }
                }
            }
            CMD_GF_GiftNotify notify = new CMD_GF_GiftNotify();
            notify.dwSendUserID = user.UserID;
            notify.dwRcvUserID = gift.dwRcvUserID;
            notify.wGiftID = gift.wGiftID;
            int? charm = CharmOf(gift.wGiftID);
            if (receiver == null || charm == null || !TakeProp(user.Account, gift.wGiftID))
            {
                user.Send(CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_FLOWER, notify.ToArray());
                Console.WriteLine("[room] gift " + gift.wGiftID + " from " + user + " to " + gift.dwRcvUserID + ": refused");
                return;
            }
            lock (receiver.Account)
            {
                receiver.Account.Loveliness += charm.Value;
            }
            notify.bSuccess = 1;
            Server.SendTable(user.Table, CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_FLOWER, notify.ToArray());
            Server.SendRoom(user.Table.Room, CmdGame.MDM_GR_USER, CmdGame.SUB_GR_USER_SCORE, RoomPackets.UserScore(receiver));
            Console.WriteLine("[room] gift " + gift.wGiftID + " from " + user + " to " + receiver + ", charm " + receiver.Account.Loveliness);
        }

        private void Horn(RoomUser user, byte[] data)
        {
            CMD_GF_BugleProperty bugle = new CMD_GF_BugleProperty();
            bugle.Init(GameRoomServer.Pad(data, CMD_GF_BugleProperty.Size));
            string text = RoomPackets.GBKString(bugle.szContext, bugle.szContext.Length);
            if (!TakeProp(user.Account, (int)E_BR_OP_ID.E_BR_UITEM_LABA))
            {
                Console.WriteLine("[room] horn from " + user + ": no horn left");
                return;
            }
            bugle.szUserName = RoomPackets.GBK(user.Account.Name);
            GameRoom room = Server.Rooms.Find(r => r.Users.Contains(user));
            Server.SendRoom(room, CmdFrame.MDM_GF_PRESENT, CmdFrame.SUB_GF_PROP_BUGLE, bugle.ToArray());
            Console.WriteLine("[room] horn from " + user + " to " + room.Users.Count + " users: " + text);
        }

        /// <summary>One of the prop from the account's prop box; false when it holds none.</summary>
        private static bool TakeProp(Account account, int propID)
        {
            lock (account)
            {
                int count;
                if (!account.Props.TryGetValue((ushort)propID, out count) || count <= 0)
                {
                    return false;
                }
                account.Props[(ushort)propID] = count - 1;
                return true;
            }
        }
    }
}
