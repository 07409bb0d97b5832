// Stand-in for the game's servers: one client link of a TCP server (login or game room).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Reads the link on its own thread, cuts whole packets and hands each to the server; sends
    /// packets under a lock; sends the kernel heartbeat 0/1 every interval. The client's own 0/1
    /// is dropped here, never answered. The link ends when either side closes it.
    /// </summary>
    public sealed class PacketConnection
    {
        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly string m_tag;
        private readonly Action<PacketConnection, CmdBuffer> m_onPacket;
        private readonly Action<PacketConnection> m_onClosed;
        private readonly object m_sendLock = new object();
        private readonly TimeSpan m_heartbeat;
        private System.Threading.Timer m_heartbeatTimer;
        private int m_closed;

        /// <summary>The user logged on over this link (0 before a logon).</summary>
        public uint UserID;

        public string Remote { get; private set; }

        public PacketConnection(TcpClient client, string tag, TimeSpan heartbeat,
            Action<PacketConnection, CmdBuffer> onPacket, Action<PacketConnection> onClosed)
        {
            m_client = client;
            m_stream = client.GetStream();
            m_tag = tag;
            m_heartbeat = heartbeat;
            m_onPacket = onPacket;
            m_onClosed = onClosed;
            Remote = client.Client.RemoteEndPoint.ToString();
        }

        public void Start()
        {
            Thread reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = m_tag + " " + Remote;
            reader.Start();
            if (m_heartbeat > TimeSpan.Zero)
            {
                m_heartbeatTimer = new System.Threading.Timer(SendHeartbeat, null, m_heartbeat, m_heartbeat);
            }
        }

        public void Send(int main, int sub, byte[] payload)
        {
            byte[] packet = Packet.Build(main, sub, payload);
            try
            {
                lock (m_sendLock)
                {
                    m_stream.Write(packet, 0, packet.Length);
                }
            }
            catch (Exception e)
            {
                if (m_closed == 0)
                {
                    Console.WriteLine(m_tag + " send " + main + "/" + sub + " to " + Remote + " failed: " + e.Message);
                }
                Close();
            }
        }

        /// <summary>Closes the link from the server side.</summary>
        public void Close()
        {
            if (Interlocked.Exchange(ref m_closed, 1) != 0)
            {
                return;
            }
            if (m_heartbeatTimer != null)
            {
                m_heartbeatTimer.Dispose();
            }
            m_client.Close();
            m_onClosed(this);
        }

        private void SendHeartbeat(object state)
        {
            Send(CmdFrame.MDM_KN_COMMAND, CmdFrame.SUB_KN_DETECT_SOCKET, null);
        }

        private void ReadLoop()
        {
            List<byte> buffer = new List<byte>();
            byte[] chunk = new byte[4096];
            try
            {
                while (true)
                {
                    int n = m_stream.Read(chunk, 0, chunk.Length);
                    if (n <= 0)
                    {
                        break;
                    }
                    for (int i = 0; i < n; i++)
                    {
                        buffer.Add(chunk[i]);
                    }
                    byte[] packet;
                    while ((packet = Packet.Cut(buffer)) != null)
                    {
                        CmdBuffer cmd = Packet.Parse(packet);
                        if (cmd.head.cmdCommand.wMainCmdID == CmdFrame.MDM_KN_COMMAND
                            && cmd.head.cmdCommand.wSubCmdID == CmdFrame.SUB_KN_DETECT_SOCKET)
                        {
                            continue;
                        }
                        try
                        {
                            m_onPacket(this, cmd);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(m_tag + " " + cmd.head.cmdCommand.wMainCmdID + "/" + cmd.head.cmdCommand.wSubCmdID + " failed: " + e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (m_closed == 0)
                {
                    Console.WriteLine(m_tag + " link " + Remote + ": " + e.Message);
                }
            }
            Close();
        }
    }
}
