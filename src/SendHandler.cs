using System.Collections.Generic;

/// <summary>
/// Send queue: SocketManage.SendData queues whole packets, SocketManage.Update sends them while connected.
/// </summary>
public static class SendHandler
{
    private static readonly object _locker = new object();
    private static Queue<byte[]> m_cmdQueue = new Queue<byte[]>();

    public static void SetCmd(byte[] cmd)
    {
        lock (_locker)
        {
            m_cmdQueue.Enqueue(cmd);
        }
    }

    /// <summary>
    /// The next packet to send, or null.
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

    public static void Clear()
    {
        lock (_locker)
        {
            m_cmdQueue.Clear();
        }
    }
}
