// Packets: the check code, StructBase's reader/writer, ReceiveHandler's framing and
// the dispatch of a received packet to the handler and event its main/sub names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// ReceiveHandler keeps its buffer in static state, so each framing test begins with Clear, and the
/// dispatch tests remove their handlers in finally.
/// </summary>
public class PacketTests
{
    static PacketTests()
    {
        // GBK, registered by the engine as it loads, even where a test touches no engine type
        RuntimeHelpers.RunModuleConstructor(typeof(Debug).Module.ModuleHandle);
    }

    /// <summary>
    /// EncryptBuffer is an instance method, so the component is added by its type name and cast.
    /// </summary>
    static SocketManage AddSocketManage()
    {
        // as Main does
        return (SocketManage)new GameObject("Manager").AddComponent("SocketManage");
    }

    [Theory]
    [InlineData(new byte[] { 0x80, 0x90, 0xFF, 0x01 })]
    [InlineData(new byte[] { 0x80, 0x90, 0xFF })]          // not a whole number of DWORDs
    public void EncryptBuffer_SetsVersionSizeAndACheckCodeThatZeroesTheByteSum(byte[] payload)
    {
        // Only the engine is needed to host the component; the servers are not started.
        using (new Harness(servers: false))
        {
            // An 8-byte head whose first four bytes are zero, so EncryptBuffer must fill them.
            // Byte 0 gets the version 0x41, byte 1 the check code, and bytes 2–3 the total length,
            // low byte first (12 or 11 here). The rest is left as it was.
            byte[] plain = new byte[] { 0, 0, 0, 0, 0x65, 0, 0x65, 0 }.Concat(payload).ToArray();
            byte[] sent = AddSocketManage().EncryptBuffer(plain, plain.Length);

            Assert.Equal(plain.Length, sent.Length);
            Assert.Equal(0x41, sent[0]);
            Assert.Equal(plain.Length, sent[2] | (sent[3] << 8));
            Assert.Equal(plain.Skip(4), sent.Skip(4));
            // The check code makes every byte from 4 on, plus byte 1, sum to 0 mod 256. For the
            // four-byte payload, 0x65 + 0x65 + 0x80 + 0x90 + 0xFF + 0x01 = 730, and 730 mod 256 =
            // 218, so byte 1 is 38. For the three-byte payload, 729 gives 39.
            Assert.Equal(0, (sent.Skip(4).Sum(b => b) + sent[1]) % 256);
        }
    }

    [Fact]
    public void StructBase_RoundTripsEveryFieldKind_PackedLittleEndian()
    {
        // Values are read back in the order they were written. WriteLong takes 4 bytes and
        // WriteLongLong 8, while strings and byte runs take their given width: 41 bytes in all.
        StructBase w = new StructBase();
        w.WriteByte(0xFE);
        w.WriteBoolean(true);
        w.WriteWord(0xBEEF);
        w.WriteDWord(0xDEADBEEF);
        w.WriteINT(-2);
        w.WriteLong(-3);
        w.WriteLongLong(long.MinValue + 5);
        w.WriteCOLORREF(0x00FF8040);
        w.WriteBytes(new byte[] { 1, 2, 3 }, 3);
        // 中文ab is six bytes in GBK, two per Chinese character, padded with zeros to 10.
        w.WriteString("中文ab", 10);
        byte[] data = w.ToArray();
        Assert.Equal(1 + 1 + 2 + 4 + 4 + 4 + 8 + 4 + 3 + 10, data.Length);
        // The word written after the byte and the boolean lies at offsets 2–3, low byte first.
        Assert.Equal(new byte[] { 0xEF, 0xBE }, data.Skip(2).Take(2));

        StructBase r = new StructBase();
        r.Init(data);
        Assert.Equal(0xFE, r.ReadByte());
        Assert.True(r.ReadBoolean());
        Assert.Equal(0xBEEF, r.ReadWord());
        Assert.Equal(0xDEADBEEF, r.ReadDWord());
        Assert.Equal(-2, r.ReadINT());
        Assert.Equal(-3, r.ReadLong());
        Assert.Equal(long.MinValue + 5, r.ReadLongLong());
        Assert.Equal(0x00FF8040u, r.ReadCOLORREF());
        Assert.Equal(new byte[] { 1, 2, 3 }, r.ReadBytes(3));
        Assert.Equal("中文ab", r.ReadString(10));
    }

    [Fact]
    public void StructBase_ReadsZerosPastTheEndOfAShortBuffer()
    {
        StructBase r = new StructBase();
        r.Init(new byte[] { 0x34, 0x12, 0x78 });
        // From 34 12 78, the word takes two bytes. The dword finds one byte left and reads the
        // missing three as zero, giving 0x78. Past the end a boolean reads false and a string
        // empty, and a null buffer reads as an empty one.
        Assert.Equal(0x1234, r.ReadWord());
        Assert.Equal(0x78u, r.ReadDWord());
        Assert.False(r.ReadBoolean());
        Assert.Equal("", r.ReadString(4));
        r.Init(null);
        Assert.Equal(0L, r.ReadLongLong());
    }

    [Fact]
    public void StructBase_CutsAndPadsStringsAndBytesToTheirWidth()
    {
        StructBase w = new StructBase();
        // Each write takes exactly its width: abcdef is cut to four bytes, a null string gives two
        // zeros, three bytes are cut to two, one byte is padded to three, and null bytes give one
        // zero. 4 + 2 + 2 + 3 + 1 = 12.
        w.WriteString("abcdef", 4);
        w.WriteString(null, 2);
        w.WriteBytes(new byte[] { 1, 2, 3 }, 2);
        w.WriteBytes(new byte[] { 9 }, 3);
        w.WriteBytes(null, 1);
        Assert.Equal(new byte[] { 0x61, 0x62, 0x63, 0x64, 0, 0, 1, 2, 9, 0, 0, 0 }, w.ToArray());

        StructBase r = new StructBase();
        r.Init(new byte[] { 0x61, 0x62, 0x63 });
        Assert.Equal("abc", r.ReadString(3));   // no NUL: the whole width
    }

    [Fact]
    public void ReceiveHandler_SplitsTwoPacketsThatArriveInOneChunk()
    {
        // Clears whatever earlier tests left in the static buffer.
        ReceiveHandler.Clear();
        byte[] first = Packet.Build(1, 2, new byte[] { 5, 6, 7 });
        byte[] second = Packet.Build(3, 4, null);
        byte[] chunk = first.Concat(second).ToArray();
        // Both packets passed in one Handle call come out as two separate GetCmd results, each
        // byte-for-byte, and then null.
        ReceiveHandler.Handle(chunk, chunk.Length);

        Assert.Equal(first, ReceiveHandler.GetCmd());
        Assert.Equal(second, ReceiveHandler.GetCmd());
        Assert.Null(ReceiveHandler.GetCmd());
    }

    [Fact]
    public void ReceiveHandler_JoinsAPacketThatArrivesInThreeChunks_ReadingOnlyTheLengthGiven()
    {
        ReceiveHandler.Clear();
        byte[] packet = Packet.Build(1, 2, new byte[] { 5, 6, 7, 8, 9 });
        // The offset and count pairs cover bytes 0–3, 3–9 and 9–13: the 13 bytes of an 8-byte head
        // and 5 payload bytes. The 0xEE bytes past the count must be ignored, and nothing comes
        // out before the last piece.
        foreach (int[] part in new[] { new[] { 0, 3 }, new[] { 3, 6 }, new[] { 9, 4 } })
        {
            // the socket hands over its whole receive buffer and the count read
            byte[] buffer = Enumerable.Repeat((byte)0xEE, 64).ToArray();
            Array.Copy(packet, part[0], buffer, 0, part[1]);
            Assert.Null(ReceiveHandler.GetCmd());
            ReceiveHandler.Handle(buffer, part[1]);
        }
        Assert.Equal(packet, ReceiveHandler.GetCmd());
        Assert.Null(ReceiveHandler.GetCmd());
    }

    [Fact]
    public void ReceiveHandler_DropsAStreamWhoseSizeIsShorterThanAHead_AndTakesTheNextPacket()
    {
        ReceiveHandler.Clear();
        // Version 0x41 but a size of 7, less than the 8-byte head. Nothing comes out of it, and
        // the whole packet handed in next is still returned.
        byte[] bad = { 0x41, 0, 7, 0, 1, 0, 2 };
        ReceiveHandler.Handle(bad, bad.Length);
        Assert.Null(ReceiveHandler.GetCmd());

        byte[] packet = Packet.Build(1, 2, null);
        ReceiveHandler.Handle(packet, packet.Length);
        Assert.Equal(packet, ReceiveHandler.GetCmd());
    }

    [Fact]
    public void ReceiveHandler_Clear_DropsTheHalfPacketOfTheOldLink()
    {
        ReceiveHandler.Clear();
        byte[] packet = Packet.Build(1, 2, new byte[] { 5, 6 });
        // Only five bytes of a ten-byte packet are handed in. Clear drops them, so the whole
        // packet handed in next is returned on its own and unchanged.
        ReceiveHandler.Handle(packet, 5);
        ReceiveHandler.Clear();
        ReceiveHandler.Handle(packet, packet.Length);
        Assert.Equal(packet, ReceiveHandler.GetCmd());
        Assert.Null(ReceiveHandler.GetCmd());
    }

    [Fact]
    public void OutCard_400_101_ReachesTheGameOutCardEvent()
    {
        List<byte[]> received = new List<byte[]>();
        // ParseCmd dispatches main 400 and sub 101 to this event. Its handler receives bytes that
        // the out-card struct reads back.
        EventGameDispatcher.GameOutCardEventHandler onOutCard = data => received.Add(data);
        EventGameDispatcher.addGameOutCardEventHandler(onOutCard);
        try
        {
            CmdHuapai.CMD_S_OutCard outCard = new CmdHuapai.CMD_S_OutCard();
            outCard.wOutCardUser = 2;
            outCard.cbOutCardData = 0x13;
            ReceiveHandler.ParseCmd(Packet.Build(400, 101, outCard.ToArray()));

            Assert.Single(received);
            CmdHuapai.CMD_S_OutCard got = new CmdHuapai.CMD_S_OutCard();
            got.Init(received[0]);
            Assert.Equal(2, got.wOutCardUser);
            Assert.Equal(0x13, got.cbOutCardData);
        }
        finally
        {
            // The handler is registered through a static method, so it is removed even when an
            // assert fails.
            EventGameDispatcher.removeGameOutCardEventHandler(onOutCard);
        }
    }

    [Fact]
    public void UserStatus_202_111_UpdatesRoomManagersPlayer_AndIsReRaisedOnceAGameSceneIsUp()
    {
        using (Harness h = new Harness(servers: false))
        {
            // DataManager and RoomManager go on a Manager object, with a frame for them to start
            // before RoomData is used.
            GameObject manager = new GameObject("Manager");
            manager.AddComponent("DataManager");
            manager.AddComponent("RoomManager");
            h.Frames(1);
            GamePlayer player = new GamePlayer();
            player.dwUserID = 42;
            DataManager.Instance.RoomData.AddPlayer(player);
            List<CMD_GR_UserStatus> raised = new List<CMD_GR_UserStatus>();
            EventDispatcher.RoomUserStatusEventHandler onStatus = s => raised.Add(s);
            EventDispatcher.addRoomUserStatusEventHandler(onStatus);
            try
            {
                // The status body: the user id as a DWORD, the table and chair as WORDs, then the
                // status byte.
                StructBase status = new StructBase();
                status.WriteDWord(42);
                status.WriteWord(7);
                status.WriteWord(2);
                status.WriteByte((byte)GameUserStatus.USER_READY);
                ReceiveHandler.ParseCmd(Packet.Build(202, 111, status.ToArray()));

                // ParseCmd updates the matching player at once.
                Assert.Equal(7, player.wTableID);
                Assert.Equal(2, player.wChairID);
                Assert.Equal((byte)GameUserStatus.USER_READY, player.cbUserStatus);
                h.Frames(2);
                Assert.Empty(raised);   // kept until a game manager exists

                GameObject game = new GameObject("GameMatch");
                // The object is inactive before the component is added, so Unity calls none of its
                // Awake or Start; the test sets the static instance itself.
                game.SetActive(false);
                GameMatchManager._instance = game.AddComponent<GameMatchManager>();
                h.Frames(2);
                // Within two frames, the kept status is raised exactly once, with all its fields.
                CMD_GR_UserStatus got = Assert.Single(raised);
                Assert.Equal(42u, got.dwUserID);
                Assert.Equal(7, got.wTableID);
                Assert.Equal(2, got.wChairID);
                Assert.Equal((byte)GameUserStatus.USER_READY, got.cbUserStatus);
            }
            finally
            {
                EventDispatcher.removeRoomUserStatusEventHandler(onStatus);
                // Clears the static instance so that later tests see no game manager.
                GameMatchManager._instance = null;
            }
        }
    }
}
