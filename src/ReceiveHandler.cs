using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Receive side of the socket. Handle runs on the socket thread: it joins the TCP chunks and cuts
/// them into whole packets by the head's wDataSize. SocketManage.Update takes them on the main
/// thread with GetCmd and hands each to ParseCmd.
/// </summary>
public static class ReceiveHandler
{
    private static readonly object _locker = new object();
    // bytes received but not yet a whole packet
    private static List<byte> m_recvBuffer = new List<byte>();
    private static Queue<byte[]> m_cmdQueue = new Queue<byte[]>();

    /// <summary>
    /// Socket thread: appends length bytes of data and queues every whole packet.
    /// </summary>
    public static void Handle(byte[] data, int length)
    {
        lock (_locker)
        {
            for (int i = 0; i < length; i++)
            {
                m_recvBuffer.Add(data[i]);
            }

            while (m_recvBuffer.Count >= CmdInfo.Size)
            {
                int wDataSize = m_recvBuffer[2] | (m_recvBuffer[3] << 8);
                if (wDataSize < CmdHead.Size)
                {
                    // a packet is never shorter than its head: the stream is corrupt
                    Debug.Log("ReceiveHandler: bad packet size " + wDataSize + ", " + m_recvBuffer.Count + " bytes dropped");
                    m_recvBuffer.Clear();
                    break;
                }
                if (m_recvBuffer.Count < wDataSize)
                {
                    break;
                }
                m_cmdQueue.Enqueue(m_recvBuffer.GetRange(0, wDataSize).ToArray());
                m_recvBuffer.RemoveRange(0, wDataSize);
            }
        }
    }

    /// <summary>
    /// Main thread: the next whole packet (head and payload), or null.
    /// </summary>
    public static byte[] GetCmd()
    {
        lock (_locker)
        {
            if (m_cmdQueue.Count == 0)
            {
                return null;
            }
            return m_cmdQueue.Dequeue();
        }
    }

    /// <summary>
    /// Main thread: reads the head and dispatches the payload. A handler's exception is logged so
    /// the packets after it are still handled.
    /// </summary>
    public static void ParseCmd(byte[] cmd)
    {
        CmdBuffer buffer = new CmdBuffer();
        buffer.Init(cmd);
        try
        {
            CmdDispatch.Dispatch(buffer.head.cmdCommand, buffer.cbBuffer);
        }
        catch (Exception e)
        {
            Debug.Log("ReceiveHandler: " + buffer.head.cmdCommand.wMainCmdID + "/" + buffer.head.cmdCommand.wSubCmdID + " handler failed: " + e);
        }
    }

    /// <summary>
    /// Drops the partial packet and the queued packets, so a new connection starts clean.
    /// </summary>
    public static void Clear()
    {
        lock (_locker)
        {
            m_recvBuffer.Clear();
            m_cmdQueue.Clear();
        }
    }
}
