// Stand-in for the game's servers: the packet framing of the client's SocketManage, server side.
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Plain packets as the client builds them (SocketManage.SendData / EncryptBuffer): an 8-byte
    /// head (cbMessageVer 0x41, cbCheckCode, wDataSize of the whole packet, main, sub) and the
    /// payload; the check code makes the byte sum from offset 4 to the end 0 mod 256.
    /// </summary>
    public static class Packet
    {
        public const byte VER_SOCKET = 0x41;

        /// <summary>One whole packet: head and payload (null payload = none).</summary>
        public static byte[] Build(int main, int sub, byte[] payload)
        {
            CmdBuffer cmd = new CmdBuffer();
            cmd.head.cmdCommand.wMainCmdID = (ushort)main;
            cmd.head.cmdCommand.wSubCmdID = (ushort)sub;
            cmd.cbBuffer = payload ?? new byte[0];
            cmd.head.cmdInfo.cbMessageVer = VER_SOCKET;
            cmd.head.cmdInfo.wDataSize = (ushort)(CmdHead.Size + cmd.cbBuffer.Length);
            byte[] packet = cmd.ToArray();
            packet[1] = CheckCode(packet);
            return packet;
        }

        /// <summary>
        /// The client's check code: two's complement of the 8-bit sum of bytes [CmdInfo.Size, end).
        /// </summary>
        public static byte CheckCode(byte[] packet)
        {
            int sum = 0;
            for (int i = CmdInfo.Size; i < packet.Length; i++)
            {
                sum = (sum + packet[i]) & 0xFF;
            }
            return (byte)((~sum + 1) & 0xFF);
        }

        /// <summary>
        /// Takes one whole packet off the front of buffer; null while it is incomplete. Throws on a
        /// size shorter than the head (a corrupt stream).
        /// </summary>
        public static byte[] Cut(List<byte> buffer)
        {
            if (buffer.Count < CmdInfo.Size)
            {
                return null;
            }
            int size = buffer[2] | (buffer[3] << 8);
            if (size < CmdHead.Size)
            {
                throw new InvalidOperationException("bad packet size " + size);
            }
            if (buffer.Count < size)
            {
                return null;
            }
            byte[] packet = buffer.GetRange(0, size).ToArray();
            buffer.RemoveRange(0, size);
            return packet;
        }

        /// <summary>
        /// Reads a whole packet; throws when its version or check code is not the client's.
        /// </summary>
        public static CmdBuffer Parse(byte[] packet)
        {
            CmdBuffer cmd = new CmdBuffer();
            cmd.Init(packet);
            if (cmd.head.cmdInfo.cbMessageVer != VER_SOCKET)
            {
                throw new InvalidOperationException("bad message version " + cmd.head.cmdInfo.cbMessageVer);
            }
            if (CheckCode(packet) != cmd.head.cmdInfo.cbCheckCode)
            {
                throw new InvalidOperationException("bad check code " + cmd.head.cmdInfo.cbCheckCode);
            }
            return cmd;
        }
    }
}
