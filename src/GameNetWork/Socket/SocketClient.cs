using System;
using System.IO;
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace GameNetWork.Socket
{
    /// <summary>
    /// TCP client used for both the login and the game link. Connect, send and receive all run
    /// asynchronously, and every outcome reaches the caller only through the static handlers below.
    /// Being static, they are shared by every instance, so each new connection overwrites what the
    /// last one set.
    /// </summary>
    public class SocketClient : TcpClient
    {
        /// <summary>
        /// 连接成功返回通知
        /// </summary>
        public delegate void SocketConnectEventHandler();
        /// <summary>
        /// Called on connect success, right after m_eSocketEventHandler gets
        /// SocketEvent.ConnectSuccess.
        /// </summary>
        public static SocketConnectEventHandler m_eSocketConnectEventHandler = null;
        /// <summary>
        /// 网络关闭
        /// </summary>
        public delegate void SocketCloseEventHandler();
        public static SocketCloseEventHandler m_eSocketCloseEventHandler = null;
        /// <summary>
        /// 数据发送成功通知
        /// </summary>
        public delegate void SocketSendEventHandler();
        public static SocketSendEventHandler m_eSocketSendEventHandler = null;
        /// <summary>
        /// 数据接收返回的通知
        /// </summary>
        public delegate void SocketReceiveEventHandler(byte[] data, int length);
        /// <summary>
        /// Called on a thread-pool thread with a fresh copy of exactly the bytes read. Length
        /// always equals data.Length.
        /// </summary>
        public static SocketReceiveEventHandler m_eSocketReceiveEventHandler = null;
        /// <summary>
        /// 网络状态日志通知
        /// </summary>
        public delegate void SocketLogEventHandler(string log);
        public static SocketLogEventHandler m_eSocketLogEventHandler = null;
        /// <summary>
        /// 网络状态通知
        /// </summary>
        public delegate void SocketEventHandler(SocketEvent e);
        /// <summary>
        /// Also fires on a thread-pool thread. A subscriber that touches Unity objects has to hand
        /// the event to the main thread first.
        /// </summary>
        public static SocketEventHandler m_eSocketEventHandler = null;

        /// <summary>
        /// 服务器域名
        /// </summary>
        string strIpDomain;
        /// <summary>
        /// 端口号
        /// </summary>
        int nPort;
        /// <summary>
        /// 读写流对象
        /// </summary>
        NetworkStream m_nsNetworkStream = null;
        /// <summary>
        /// 用于标视是否连接成功,如果超时,也需要重置
        /// </summary>
        private bool m_bIsConnectsuccessful = false;

        public SocketClient() : base () { }

        public SocketClient(AddressFamily addressFamily) : base(addressFamily) { }

        /// <summary>
        /// 保证网络现成安全的锁
        /// </summary>
        static ManualResetEvent m_mreConnectDone = new ManualResetEvent(false);
        /// <summary>
        /// 客户端连接服务器IP域名
        /// </summary>
        /// <param name="strIpDomain"></param>
        /// <param name="nPort"></param>
        public void ConnectServer(string strIpDomain, int nPort)
        {
            Log.Debug("ConnectServer");
            this.strIpDomain = strIpDomain;
            this.nPort = nPort;
            // The value is in milliseconds. It only limits synchronous writes, because SendData
            // writes asynchronously.
            this.SendTimeout = 10;
            this.SendBufferSize = 5120;
            this.ReceiveBufferSize = 2048;
            this.NoDelay = true;

            // Reset before BeginConnect. Otherwise a Set left over from an earlier attempt would
            // let WaitOne return immediately.
            m_mreConnectDone.Reset();
            try
            {
                //异步连接 连接上以后会执行检查程序
                this.BeginConnect(this.strIpDomain, this.nPort, new AsyncCallback(OnConnect), this);
                // Blocks the calling thread, usually the Unity main thread, for up to 3 seconds.
                // When the wait returns true, OnConnect has already run and set
                // m_bIsConnectsuccessful. A failed connect and a wait that runs out both raise the
                // timeout event.
                if (!m_mreConnectDone.WaitOne(3000) || !m_bIsConnectsuccessful)
                {
                    if (!m_bIsConnectsuccessful)
                    {
                        EventSocketLog("**********连接超时**********");
                        EventSocketEvent(SocketEvent.ErrorConnectTimeout);
                    }
                }
            }
            catch (Exception)
            {
                EventSocketLog("解析服务器地址出错");
                EventSocketEvent(SocketEvent.ErrorParseAddress);
                // Rethrown after the error event, so the caller of ConnectServer also sees the
                // exception.
                throw;
            }
        }

        /// <summary>
        /// 网络监测连接返回的核查程序
        /// </summary>
        /// <param name="ar"></param>
        private void OnConnect(IAsyncResult ar)
        {
            Log.Debug("OnConnect");
            // The instance is passed as async state and cast back here, so client and this are the
            // same object.
            SocketClient client = (SocketClient)ar.AsyncState;
            try
            {
                client.EndConnect(ar);
                if (client.Connected)
                {
                    // Set before the stream is opened and the read loop starts. The flag must be
                    // final before m_mreConnectDone.Set in finally releases ConnectServer.
                    m_bIsConnectsuccessful = true;
                    // The stream must be stored before the events and ReceiveData. OnReceive and
                    // SendData use m_nsNetworkStream, and a subscriber may send at once.
                    client.m_nsNetworkStream = client.GetStream();
                    EventSocketEvent(SocketEvent.ConnectSuccess);
                    EventSocketConnect();
                    client.ReceiveData(client);
                    EventSocketLog("连接成功");
                }
                else
                {
                    m_bIsConnectsuccessful = false;
                    EventSocketEvent(SocketEvent.ConnectFailed);
                    EventSocketLog("连接失败");
                }
            }
            catch (SocketException exception)
            {
                m_bIsConnectsuccessful = false;
                OnSocketError("连接服务器出现异常", exception, client, SocketEvent.ConnectFailed);
            }
            finally
            {
                // Signalled on every path, including failure. This keeps ConnectServer from always
                // waiting the full 3 seconds.
                m_mreConnectDone.Set();
            }
        }

        /// <summary>
        /// 网络断开
        /// </summary>
        public void DisConnet()
        {
            if (m_nsNetworkStream != null)
            {
                m_nsNetworkStream.Close();
                m_nsNetworkStream.Dispose();
                m_nsNetworkStream = null;
            }

            this.Close();
            this.Dispose(true);
        }

        /// <summary>
        /// Per-read state. One 2 KB buffer is reused by every BeginRead in the chain, which is why
        /// OnReceive copies each chunk out before starting the next read.
        /// </summary>
        internal class StateObject
        {
            public const int BUFFER_SIZE = 2 * 1024;
            public byte[] arrbBuffer = new byte[BUFFER_SIZE];
            public int m_nTotalBytesRead;
            public int m_nTotalBytesWrite;
            public SocketClient client;
        }

        /// <summary>
        /// 开启异步线程,接受数据
        /// </summary>
        public void ReceiveData(SocketClient client)
        {
            StateObject state = new StateObject();
            state.client = client;
            NetworkStream ns = client.GetStream();
            if (ns.CanRead)
            {
                try
                {
                    IAsyncResult ar = ns.BeginRead(state.arrbBuffer, 0, StateObject.BUFFER_SIZE, new AsyncCallback(OnReceive), state);
                }
                catch (SocketException exception)
                {
                    OnSocketError("接收数据出现异常", exception, client, SocketEvent.ReceiveFailed);
                }
            }
        }

        /// <summary>
        /// 接受服务器端返回的数据回调函数
        /// </summary>
        /// <param name="ar"></param>
        private void OnReceive(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            // The stream stored at connect. GetStream throws once the client is closed or has lost
            // its link; DisConnet sets the field to null.
            NetworkStream ns = m_nsNetworkStream;
            // The link is already down. EndRead is still called to finish the pending operation,
            // unless DisConnet has dropped the stream, and no further read is started. A reset by
            // the server fails that EndRead and raises ReceiveFailed.
            if (state.client == null || !state.client.Connected)
            {
                try
                {
                    if (ns != null)
                    {
                        ns.EndRead(ar);
                    }
                }
                catch (IOException exception) when (exception.InnerException is SocketException)
                {
                    OnSocketError("接收数据出现异常", (SocketException)exception.InnerException, state.client, SocketEvent.ReceiveFailed);
                }

                return;
            }
            try
            {
                int numberOfBytesRead = ns.EndRead(ar);
                // A 0-byte read means the peer closed the stream. The read chain stops here and the
                // close event is raised.
                if (numberOfBytesRead == 0)
                {
                    EventSocketEvent(SocketEvent.ErrorConnectClose);
                }
                if (numberOfBytesRead > 0)
                {
                    Debug.Log("接收到数据：size=" + numberOfBytesRead);
                    // Chunks follow TCP boundaries, not packet boundaries. A 5000-byte reply
                    // arrives as at least 3 callbacks of up to 2048 bytes each, and the receiver
                    // has to reassemble them.
                    byte[] data = new byte[numberOfBytesRead];
                    Array.Copy(state.arrbBuffer, 0, data, 0, numberOfBytesRead);
                    EventSocketReceive(data, numberOfBytesRead);


                    // Re-armed only after the handler returns, so the shared buffer is never
                    // overwritten while a chunk is being copied.
                    ns.BeginRead(state.arrbBuffer, 0, StateObject.BUFFER_SIZE, new AsyncCallback(OnReceive), state);
                }
            }
            // NetworkStream hands a socket error on inside an IOException.
            catch (IOException exception) when (exception.InnerException is SocketException)
            {
                OnSocketError("接收数据出现异常", (SocketException)exception.InnerException, state.client, SocketEvent.ReceiveFailed);
            }
            catch (ObjectDisposedException)
            {
                // DisConnet closed the stream under the pending read: the link was ended here.
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        public void SendData(byte[] data)
        {
            Debug.Log("send data length:" + data.Length);
            try
            {
                // Each call starts an independent BeginWrite with no wait for the previous one.
                // Callers send one packet at a time from the main thread.
                m_nsNetworkStream.BeginWrite(data, 0, data.Length, new AsyncCallback(OnSend), null);
            }
            catch (IOException exception) when (exception.InnerException is SocketException)
            {
                OnSocketError("发送数据出现异常", (SocketException)exception.InnerException, this, SocketEvent.SendFailed);
            }
        }

        /// <summary>
        /// 数据发送后的回调函数
        /// </summary>
        /// <param name="ar"></param>
        private void OnSend(IAsyncResult ar)
        {
            try
            {
                m_nsNetworkStream.EndWrite(ar);
                EventSocketSend();
            }
            catch (IOException exception) when (exception.InnerException is SocketException)
            {
                OnSocketError("发送数据出现异常", (SocketException)exception.InnerException, this, SocketEvent.SendFailed);
            }
        }

        /// <summary>
        /// socket连接错误处理 统一返回SocketError
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="exception"></param>
        /// <param name="client"></param>
        /// <param name="socketEvent"></param>
        private void OnSocketError(String msg, SocketException exception, SocketClient client, SocketEvent socketEvent)
        {
            EventSocketLog("[" + msg + "]" + exception.Message
                    + " SocketErrorCode=" + exception.SocketErrorCode
                    + " NativeErrorCode=" + exception.NativeErrorCode
                    + " ErrorCode=" + exception.ErrorCode);
            EventSocketEvent(socketEvent);
        }

        /// <summary>
        /// 网络信息通知(成功,失败,超时等等)
        /// </summary>
        /// <param name="e"></param>
        private void EventSocketEvent(SocketEvent e)
        {
            if (m_eSocketEventHandler != null)
            {
                m_eSocketEventHandler(e);
            }
        }

        /// <summary>
        /// 连接成功返回
        /// </summary>
        private void EventSocketConnect()
        {
            if (m_eSocketConnectEventHandler != null)
            {
                m_eSocketConnectEventHandler();
            }
        }

        /// <summary>
        /// 关闭网络通知
        /// </summary>
        private void EventSocketClose()
        {
            if (m_eSocketCloseEventHandler != null)
            {
                m_eSocketCloseEventHandler();
            }
        }

        /// <summary>
        /// 发送数据通知
        /// </summary>
        private void EventSocketSend()
        {
            if (m_eSocketSendEventHandler != null)
            {
                m_eSocketSendEventHandler();
            }
        }

        /// <summary>
        /// 接收数据包回调
        /// </summary>
        private void EventSocketReceive(byte[] data, int length)
        {
            if (m_eSocketReceiveEventHandler != null)
            {
                m_eSocketReceiveEventHandler(data, length);
            }
        }

        /// <summary>
        /// 网络状态调试日志回调
        /// </summary>
        /// <param name="log"></param>
        private void EventSocketLog(string log)
        {
            if (m_eSocketLogEventHandler != null)
            {
                m_eSocketLogEventHandler(log);
            }
        }

        /// <summary>
        /// 解析服务器IP
        /// </summary>
        /// <param name="strIpDomin"></param>
        private IPAddress ParseServerIP(string strIpDomin)
        {
            IPAddress address = null;
            try
            {
                if ((strIpDomin.IndexOf("www") != -1) || (strIpDomin.IndexOf(".com") != -1) || (strIpDomin.IndexOf(".cn") != -1))
                {
                    IPAddress[] hosts = Dns.GetHostAddresses(strIpDomin);
                    address = hosts[0];
                }
                else
                {
                    address = IPAddress.Parse(strIpDomin);
                }

                if (address == null)
                {
                    address = IPAddress.Parse(Define.LOGIN_SERVER_IP);
                }
            }
            catch (Exception)
            {
                UIManage.Instance.ShowAlert("提示", "您的网络无法解析服务器地址，请检查网络设置", true, "确定");
                address = IPAddress.Parse(Define.LOGIN_SERVER_IP);
            }
            return address;
        }
    }
}
