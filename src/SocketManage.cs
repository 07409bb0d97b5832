/*
 * A singleton MonoBehaviour that owns the SocketClient connection and moves its results onto
 * Unity's main thread. Connect installs the static SocketClient delegates: received bytes go to
 * ReceiveHandler.Handle and then EventDispatcher, and errors are stored in a static field. Update
 * reports the stored error, runs the commands ReceiveHandler has parsed and sends the commands
 * SendHandler has queued. Outgoing messages are built by SendData as header plus payload and
 * passed through EncryptBuffer, then queued or sent at once. CheckLife runs every 30 s as a
 * heartbeat check. CloseSoket resets the counters and key state before the next connection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;

using GameNetWork.Socket;
using sysUtility;

public class SocketManage : MonoBehaviour
{
    /// <summary>Ids of the game packets the operate panels send (same as CmdFrame/CmdSUB).</summary>
    public static class Constants
    {
        public enum MainSocketEventType { EVENT_GAME = CmdFrame.MDM_GF_GAME }
        public enum MainSocketMessageType { SUBMAIN_SOCKET_MESSAGE_CANG_CARD = CmdSUB.SUB_C_ANGLE_CAERD, SUBMAIN_SOCKET_MESSAGE_OUT_CARD = CmdSUB.SUB_C_OPERATE_CARD }
    }

    #region VAR

    public const int NET_ERROR_TIME_OUT = 4097;
    public const int NET_ERROR_RESEND_OVER = 4098;
    public const int NET_ERROR_RECONNECT_OVER = 4099;
    public const int NET_ERROR_CLOSE = 4100;

    /// <summary>
    /// Written by OnSocketError on socket threads and read and cleared in Update. Only the last
    /// error stored before the next frame is reported.
    /// </summary>
    public static SocketEvent mSocketError = SocketEvent.ErrorNone;

    /// <summary>
    /// 网络 
    /// </summary>
    private SocketClient socket;

    /// <summary>
    /// Time of the last sign of life from the server, used by CheckLife. Connect and
    /// SetLifeLastTime refresh it.
    /// </summary>
    public long LifeLastTime
    {
        get { return m_n64LifeLastTime; }
        set { m_n64LifeLastTime = value; }
    }

    private long m_n64LifeLastTime;

    protected string m_strServerIP;
    /// <summary>
    /// 当前端口
    /// </summary>
    protected int m_nPort;
    /// <summary>
    /// Packet and byte counters. SendData increments the send ones and CloseSoket zeroes all of
    /// them.
    /// </summary>
    protected int m_nRecvPacketCount = 0;
    protected int m_nSendPacketCount = 0;
    protected int m_nRecvSize = 0;
    protected int m_nSendSize = 0;
    protected long m_nLastRecvTick = 0;
    protected long m_nLastSendTick = 0;
    protected short wRecvRound = 0;
    protected short wSendRound = 0;
    protected long m_nSendXorKey = 0;
    protected long m_nRecvXorKey = 0;

    /// <summary>
    /// 是否为服务器关闭
    /// </summary>
    protected bool m_bCloseByServer = true;

    //消息队列
    List<byte[]> cmdList = new List<byte[]>();


    //上下级字节映射
    byte[] m_nSendByteMap = new byte[] { 0x1A, 0x3E, 0xEC, 0x3A, 0x18, 0x65, 0xC6, 0x7C, 
        0xA6, 0xA0, 0xD2, 0x63, 0x96, 0xBD, 0xB2, 0xEB, 
        0x5D, 0x4D, 0xE0, 0x9B, 0x29, 0xB6, 0x3D, 0xFD, 
        0x8C, 0x1F, 0x37, 0x4E, 0x23, 0x66, 0x21, 0x49, 
        0xE1, 0x22, 0xDA, 0xFA, 0xED, 0xFB, 0xCC, 0xBB, 
        0x11, 0x2F, 0x88, 0xC7, 0x58, 0x61, 0x17, 0x50, 
        0x13, 0xF8, 0x71, 0x73, 0xF4, 0x89, 0x78, 0x97, 
        0x5A, 0x74, 0x81, 0x2A, 0x4F, 0x85, 0x93, 0x1D, 
        0x5F, 0x46, 0x3B, 0xB7, 0x5E, 0xF3, 0xFF, 0x52, 
        0xEE, 0xB1, 0x48, 0x38, 0xC0, 0xC4, 0x6D, 0xA2, 
        0x34, 0x24, 0xE2, 0xCF, 0xB0, 0xDE, 0xB9, 0xC1, 
        0x56, 0xE3, 0xDC, 0x7E, 0xFC, 0xC5, 0x6B, 0x2B, 
        0x9C, 0x62, 0x7B, 0x84, 0x77, 0x4C, 0x41, 0x45, 
        0x0A, 0xC2, 0x75, 0xB3, 0x1B, 0x07, 0x92, 0xF6, 
        0x27, 0x8E, 0x30, 0x4B, 0x08, 0xFE, 0xD5, 0x42, 
        0x0F, 0xA1, 0x1E, 0x2D, 0xA8, 0x95, 0x82, 0xBF, 
        0xDF, 0xA5, 0x99, 0x10, 0xA4, 0x4A, 0x7D, 0x43, 
        0x8B, 0x25, 0x06, 0xE8, 0x2C, 0x64, 0xF9, 0x19, 
        0xBE, 0xCD, 0x9D, 0x6F, 0xAD, 0x9F, 0x31, 0xF0, 
        0x72, 0x39, 0x33, 0xCE, 0x68, 0x69, 0x8A, 0x6E, 
        0x14, 0x80, 0x60, 0xD0, 0x26, 0x83, 0x90, 0xE6, 
        0x28, 0xAC, 0x15, 0x3F, 0x0B, 0xC9, 0xE9, 0x20, 
        0xB5, 0xC8, 0xEF, 0x55, 0x79, 0xD1, 0x57, 0x01, 
        0x91, 0x94, 0xF7, 0x0C, 0x02, 0x7F, 0xAB, 0xC3, 
        0xBA, 0xA3, 0x6C, 0x16, 0xBC, 0x98, 0xF5, 0x2E, 
        0x00, 0x9E, 0xCB, 0xEA, 0x04, 0x76, 0x86, 0xE5, 
        0x32, 0x0E, 0x09, 0x12, 0xA7, 0x44, 0x67, 0x5B, 
        0x8F, 0xDB, 0xD4, 0x9A, 0x51, 0x36, 0x3C, 0x6A, 
        0xF2, 0xD6, 0xAA, 0x35, 0x0D, 0xCA, 0x54, 0x1C, 
        0xD7, 0x8D, 0xAF, 0xAE, 0xD9, 0x5C, 0xD3, 0xF1, 
        0xD8, 0xE7, 0x05, 0x03, 0xB4, 0x53, 0xA9, 0x59, 
        0x87, 0xDD, 0x47, 0xE4, 0xB8, 0x70, 0x40, 0x7A 
    };

    //下行字节映射
    byte[] m_nRecvByteMap = new byte[] { 0xC8, 0xB7, 0xBC, 0xF3, 0xCC, 0xF2, 0x8A, 0x6D, 
        0x74, 0xD2, 0x68, 0xAC, 0xBB, 0xE4, 0xD1, 0x78, 
        0x83, 0x28, 0xD3, 0x30, 0xA0, 0xAA, 0xC3, 0x2E, 
        0x04, 0x8F, 0x00, 0x6C, 0xE7, 0x3F, 0x7A, 0x19, 
        0xAF, 0x1E, 0x21, 0x1C, 0x51, 0x89, 0xA4, 0x70, 
        0xA8, 0x14, 0x3B, 0x5F, 0x8C, 0x7B, 0xC7, 0x29, 
        0x72, 0x96, 0xD0, 0x9A, 0x50, 0xE3, 0xDD, 0x1A, 
        0x4B, 0x99, 0x03, 0x42, 0xDE, 0x16, 0x01, 0xAB, 
        0xFE, 0x66, 0x77, 0x87, 0xD5, 0x67, 0x41, 0xFA, 
        0x4A, 0x1F, 0x85, 0x73, 0x65, 0x11, 0x1B, 0x3C, 
        0x2F, 0xDC, 0x47, 0xF5, 0xE6, 0xB3, 0x58, 0xB6, 
        0x2C, 0xF7, 0x38, 0xD7, 0xED, 0x10, 0x44, 0x40, 
        0xA2, 0x2D, 0x61, 0x0B, 0x8D, 0x05, 0x1D, 0xD6, 
        0x9C, 0x9D, 0xDF, 0x5E, 0xC2, 0x4E, 0x9F, 0x93, 
        0xFD, 0x32, 0x98, 0x33, 0x39, 0x6A, 0xCD, 0x64, 
        0x36, 0xB4, 0xFF, 0x62, 0x07, 0x86, 0x5B, 0xBD, 
        0xA1, 0x3A, 0x7E, 0xA5, 0x63, 0x3D, 0xCE, 0xF8, 
        0x2A, 0x35, 0x9E, 0x88, 0x18, 0xE9, 0x71, 0xD8, 
        0xA6, 0xB8, 0x6E, 0x3E, 0xB9, 0x7D, 0x0C, 0x37, 
        0xC5, 0x82, 0xDB, 0x13, 0x60, 0x92, 0xC9, 0x95, 
        0x09, 0x79, 0x4F, 0xC1, 0x84, 0x81, 0x08, 0xD4, 
        0x7C, 0xF6, 0xE2, 0xBE, 0xA9, 0x94, 0xEB, 0xEA, 
        0x54, 0x49, 0x0E, 0x6B, 0xF4, 0xB0, 0x15, 0x43, 
        0xFC, 0x56, 0xC0, 0x27, 0xC4, 0x0D, 0x90, 0x7F, 
        0x4C, 0x57, 0x69, 0xBF, 0x4D, 0x5D, 0x06, 0x2B, 
        0xB1, 0xAD, 0xE5, 0xCA, 0x26, 0x91, 0x9B, 0x53, 
        0xA3, 0xB5, 0x0A, 0xEE, 0xDA, 0x76, 0xE1, 0xE8, 
        0xF0, 0xEC, 0x22, 0xD9, 0x5A, 0xF9, 0x55, 0x80, 
        0x12, 0x20, 0x52, 0x59, 0xFB, 0xCF, 0xA7, 0xF1, 
        0x8B, 0xAE, 0xCB, 0x0F, 0x02, 0x24, 0x48, 0xB2, 
        0x97, 0xEF, 0xE0, 0x45, 0x34, 0xC6, 0x6F, 0xBA, 
        0x31, 0x8E, 0x23, 0x25, 0x5C, 0x17, 0x75, 0x46 
    };
    #endregion

    public SocketManage() { }

    private static SocketManage _instance = null;
    private static readonly object _locker_netError = new object();
    public static SocketManage Instance { get { return _instance; } }

    /// <summary>
    /// Static, so it is shared by every instance. CloseSoket and ResetKey restore it to this
    /// starting value.
    /// </summary>
    protected static long m_lPacketKey = 2578170657;

    #region MONO FUNCTION
    void Awake()
    {
        // Only the first instance registers itself and survives scene loads. Later instances stay
        // alive but do not replace _instance.
        if (_instance == null)
        {
            DontDestroyOnLoad(this);
            _instance = this;
        }
    }

    void Start()
    {
        Log.Debug("Socket Manager Start");

        // Hooks EventDispatcher callbacks. The last one refreshes LifeLastTime whenever that
        // dispatcher event fires, which keeps CheckLife from probing.
        EventDispatcher.addEventConnectCallback(ConnectCallbackFunc);
        EventDispatcher.addEventSendCallback(SendCallbackFunc);
        EventDispatcher.addEventReceiveCallback(ReceiveCallbackFunc);
        EventDispatcher.addNetKNDetectSocketEventHandler(SetLifeLastTime);

        // Runs CheckLife right away and then every 30 seconds.
        InvokeRepeating("CheckLife", 0.0f, 30f);
    }

    void Update()
    {
        if (mSocketError != SocketEvent.ErrorNone)
        {
            // Reading and clearing happen under the lock, so the stored error is reported on the
            // main thread and then reset to ErrorNone.
            lock (_locker_netError)
            {
                EventDispatcher.EventNetError(mSocketError);
                mSocketError = SocketEvent.ErrorNone;
            }
        }

        // Both queues are drained only while connected. Commands queued during a disconnect stay
        // in SendHandler until a later connection. Received commands are handled before queued
        // ones are sent.
        if (socket != null && socket.Connected)
        {
            byte[] cmd;
            while ((cmd = ReceiveHandler.GetCmd()) != null)
            {
                ReceiveHandler.ParseCmd(cmd);
            }
            //从发送缓冲中拿数据发送 
            while ((cmd = SendHandler.GetCmd()) != null)
            {
                DoSendData(cmd, cmd.Length);
            }
        }
    }
    #endregion

    #region CONNECT FUNCTION
    //连接登录服务器
    public void ConnectLoginServer()
    {
        Connect(Define.LOGIN_SERVER_HOST, Define.LOGIN_SERVER_PORT);
    }

    //连接游戏服务器
    public void ConnectGameServer()
    {
        Connect(Global.GameRoomIP, Global.GameRoomPort);
        Debug.Log("connect:" + Global.GameRoomIP);
        Debug.Log("connect:" + Global.GameRoomPort);
    }

    private void CheckConnect()
    {
        if (GetConnected() == false)
        {
            UIManage.Instance.ShowAlert(string.Empty, "网络连接已断开，请重新登录");
            Application.LoadLevel("Main");
        }
    }

    public void Connect(string host, int port)
    {
        // An existing live connection is closed first, which also resets the counters and keys
        // through CloseSoket.
        if (this.GetConnected())
        {
            this.CloseSoket();
        }
        ReceiveHandler.Clear(); // a half packet of the old link must not prefix the new one
        // A new connection starts with a full heartbeat window.
        LifeLastTime = Utility.GetNowUnixTimeStamp();
        Global.closeScoket = 0;
        // Assigning with = replaces delegates from earlier connects instead of stacking them.
        // Received data goes to ReceiveHandler.Handle first and then to
        // EventDispatcher.EventReceiveCallback.
        SocketClient.m_eSocketLogEventHandler = this.OnSocketClientLog;
        SocketClient.m_eSocketReceiveEventHandler = ReceiveHandler.Handle;
        SocketClient.m_eSocketReceiveEventHandler += EventDispatcher.EventReceiveCallback;
        SocketClient.m_eSocketEventHandler = this.OnSocketError;

        // Without internet access only an alert is shown and no SocketClient is created.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            socket = new SocketClient(System.Net.Sockets.AddressFamily.InterNetwork);
            // ConnectServer blocks for up to 3000 ms while it waits for the connect callback.
            socket.ConnectServer(host, port);
        }
        else
        {
            UIManage.Instance.ShowAlert("提示", "连接网络失败，请检查网络连接");
        }
    }

    void OnSocketClientLog(string log)
    {
        Log.Debug(log);
    }


    public bool GetConnected()
    {
        if (socket != null)
            return socket.Connected;
        return false;
    }

    /// <summary>
    /// 连接成功 send 检测函数
    /// </summary>
    void ConnectCallbackFunc()
    {
        Log.Debug("连接成功");
    }

    void SendCallbackFunc()
    {
        Log.Debug("SocketManasge: send success");
    }

    #endregion

    #region SEND DATA
    /// <summary>
    /// Sends a command with an empty payload, so only the header goes out.
    /// </summary>
    public void SendCmd(ushort wMainCmdID, ushort wSubCmdID, bool queue = true)
    {
        SendData(wMainCmdID, wSubCmdID, new byte[0], queue);
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name=wMainCmdID>主消息 GameServerCmd</param>
    /// <param name=wSubCmdID>子消息 GameServerCmd</param>
    /// <param name=cbData>cbData</param>
    public void SendData(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, bool queue = true)
    {
        SendData(wMainCmdID, wSubCmdID, cbData, cbData.Length, queue);
    }

    /// <summary>
    /// nDataSize sets how much payload is kept. The buffer is cut to CmdHead.Size + nDataSize
    /// bytes, so a smaller value sends only a prefix of cbData.
    /// </summary>
    public void SendData(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, int nDataSize, bool queue = true)
    {
        Debug.Log("发送数据:wMainCmdID=" + wMainCmdID + ",wSubCmdID:" + wSubCmdID);
        CmdBuffer cmd = new CmdBuffer();
        cmd.head.cmdCommand.wMainCmdID = wMainCmdID;
        cmd.head.cmdCommand.wSubCmdID = wSubCmdID;
        cmd.cbBuffer = cbData;

        //转换数据
        Byte[] Buffer = cmd.ToArray();
        // For a 10-byte payload with nDataSize 10, newBuffer holds CmdHead.Size + 10 bytes copied
        // from the serialized command.
        Byte[] newBuffer = new byte[CmdHead.Size + nDataSize];
        Memory.CopyMemory(Buffer, 0, newBuffer, 0, CmdHead.Size + nDataSize);

        //加密数据
        Byte[] enBuffer = this.EncryptBuffer(newBuffer, newBuffer.Length);

        m_nSendPacketCount++;
        // Counts payload bytes only, not header bytes.
        m_nSendSize += nDataSize;

        // Queued commands go out from Update on the main thread. With queue false the write starts
        // at once on the calling thread.
        if (queue)
        {
            SendHandler.SetCmd(enBuffer);
        }
        else
        {
            DoSendData(enBuffer, enBuffer.Length);
        }

        if (Define.DEBUG)
        {
        }
    }

    /// <summary>
    /// Does nothing when the socket is not connected, so data sent directly in that state is
    /// dropped.
    /// </summary>
    private void DoSendData(byte[] cbData, int nDataSize)
    {
        if (socket.Connected)
            socket.SendData(cbData);
    }
    #endregion

    private void ReceiveCallbackFunc()
    {
        
    }

    public void CloseSoket()
    {
        Log.Debug("关闭连接");
        // Global.closeScoket is 1 after a close and is set back to 0 by Connect.
        Global.closeScoket = 1;
        m_bCloseByServer = true;
        m_nRecvPacketCount = 0;
        m_nSendPacketCount = 0;
        m_nRecvSize = 0;
        m_nSendSize = 0;
        m_nLastRecvTick = 0;
        m_nLastSendTick = 0;
        wRecvRound = 0;
        wSendRound = 0;
        m_nSendXorKey = 0;
        m_nRecvXorKey = 0;
        // The send and receive rounds and XOR keys go back to zero here, so the next connection
        // starts from the same state as the first.
        m_lPacketKey = 2578170657;

        if (this.socket != null)
            this.socket.DisConnet();
        this.socket = null;
    }

    /// <summary>
    /// Resets only the XOR keys and packet key. The rounds and counters are left unchanged.
    /// </summary>
    public void ResetKey()
    {
        m_nSendXorKey = 0;
        m_nRecvXorKey = 0;
        m_lPacketKey = 2578170657;
    }

    #region Life
    private void SetLifeLastTime()
    {
        LifeLastTime = Utility.GetNowUnixTimeStamp();
    }

    /// <summary>
    /// 心跳
    /// </summary>
    public void CheckLife()
    {
        // In these four scenes the heartbeat runs only while an SRRoomManager or MatchWaitManager
        // instance exists.
        if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Login" || Application.loadedLevelName == "Loading" || Application.loadedLevelName == "Test")
        {
            if (SRRoomManager.Instance == null && MatchWaitManager.Instance == null)
            {
                return;
            }
        }
        Log.Debug("LifeLastTime = "+LifeLastTime);
        Log.Debug("Utility.GetNowUnixTimeStamp() - LifeLastTime = " + (Utility.GetNowUnixTimeStamp() - LifeLastTime));
        // Fires when more than 1000*60 has passed since LifeLastTime, in the units
        // Utility.GetNowUnixTimeStamp returns. With 30-second checks, a probe goes out at the
        // first check after that limit.
        if ((Utility.GetNowUnixTimeStamp() - LifeLastTime) > (1000 * 60))//大于1分钟 发送心跳
        {
            // EventDetectSocket is registered before the probe is sent, so a reply cannot arrive
            // before there is a listener.
            EventDispatcher.addUserDetectSocketEventHandler(EventDetectSocket);
            SocketManage.Instance.SendCmd(201, 200);
            // The disconnect alert appears after 5 seconds unless EventDetectSocket cancels it
            // first.
            Invoke("TipsDisExitGame", 5f);
        }
    }

    /// <summary>
    /// A reply to the probe cancels the pending alert and unregisters this handler.
    /// </summary>
    private void EventDetectSocket()
    {
        Debug.Log("收到主动心跳，取消断线退出");
        CancelInvoke("TipsDisExitGame");
        EventDispatcher.removeUserDetectSocketEventHandler(EventDetectSocket);
    }

    void TipsDisExitGame()
    {
        // The alert's button calls OnDeath, which closes the socket and loads the Main scene.
        UIManage.Instance.ShowAlert("提示", "您已断线，请检查网络是否正常，然后重新进入游戏。", true, "确定", OnDeath);//断线退出
    }

    public void OnDeath(GameObject go)
    {
        Debug.Log("----------------Socket Manager OnDeath");
        CloseSoket();
        Application.LoadLevel("Main");
    }
    #endregion

    #region Socket Error
    /// <summary>
    /// Only failure kinds are stored. ConnectSuccess and any other value are ignored.
    /// </summary>
    void OnSocketError(SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.ConnectFailed:
            case SocketEvent.ReceiveFailed:
            case SocketEvent.SendFailed:
            case SocketEvent.ErrorParseAddress:
            case SocketEvent.ErrorConnectTimeout:
            case SocketEvent.ErrorReceiceTimeout:
            case SocketEvent.ErrorSendTimeout:
            case SocketEvent.ErrorConnectClose:
                mSocketError = e;
                break;
            default:
                break;
        }
    }
    #endregion

    #region PROTECTED
    /// <summary>
    /// Linear step, then bits 16 to 31 are kept. Seed 1 gives 1 × 241103 + 2533101 = 2774204, and
    /// 2774204 &gt;&gt; 16 = 42.
    /// </summary>
    protected int SeedRandMap(int wSeed)
    {
        long nRandMap = wSeed;
        nRandMap = nRandMap * 241103 + 2533101;
        nRandMap = (nRandMap >> 16) & 65535;

        return (int)nRandMap;
    }

    /// <summary>
    /// Little-endian split: 0x12345678 gives {0x78, 0x56, 0x34, 0x12}.
    /// </summary>
    private byte[] get4BytesFromInt(int length)
    {
        byte[] abyte = new byte[4];
        abyte[3] = (byte)((length >> 24) & 0xFF);
        abyte[2] = (byte)((length >> 16) & 0xFF);
        abyte[1] = (byte)((length >> 8) & 0xFF);
        abyte[0] = (byte)((length >> 0) & 0xFF);
        return abyte;
    }

    /// <summary>
    /// Only the low 32 bits of the long are kept.
    /// </summary>
    private byte[] get4BytesFromLong(long length)
    {
        byte[] abyte = new byte[4];
        abyte[3] = (byte)((length >> 24) & 0xFF);
        abyte[2] = (byte)((length >> 16) & 0xFF);
        abyte[1] = (byte)((length >> 8) & 0xFF);
        abyte[0] = (byte)((length >> 0) & 0xFF);
        return abyte;
    }

    public long getINTFromByte(byte[] buffer, int pos)
    {
        long ret = 0;
        // Reads four bytes little-endian as an unsigned value in a long. The bytes 01 02 03 04
        // give 0x04030201. Because & binds looser than <<, the first term masks the shifted byte.
        // pos + 3 must be inside the buffer.
        ret = (0xFF000000 & (buffer[pos + 3]) << 24) |
                (0xFF0000 & (buffer[pos + 2] << 16)) |
                (0xFF00 & (buffer[pos + 1] << 8)) |
                (0xFF & buffer[pos]);
        return ret;
    }

    public int getSHORTFromByte(byte[] buffer, int pos)
    {
        int ret = 0;
        // Two bytes little-endian: 0x34, 0x12 give 0x1234.
        ret = (0xFF00 & (buffer[pos + 1]) << 8) |
                (0xFF & buffer[pos]);
        return ret;
    }

    /// <summary>
    /// 加密数据
    /// </summary>
    /// <param name="buffer"></param>
    public byte[] EncryptBuffer(byte[] buffer, int nDataSize)
    {
        int sendsize = 0;

        // The first CmdInfo.Size bytes are the header. The check code covers only the bytes after
        // it.
        int indexDataSize = CmdInfo.Size;
        int nSourceSize = nDataSize - indexDataSize;

        // Rounds the body up to a multiple of 4 bytes. A 6-byte body gives a padding size of 2.
        if ((nSourceSize % Marshal.SizeOf(typeof(uint))) != 0)
        {
            sendsize = Marshal.SizeOf(typeof(uint)) - nSourceSize % Marshal.SizeOf(typeof(uint));
        }

        byte[] agentBuffer;
        int sendsizenew = nDataSize + sendsize;
        agentBuffer = new byte[sendsizenew];
        Memory.CopyMemory(buffer, 0, agentBuffer, 0, buffer.Length);

        int cbCheckCode = 0;
        // An 8-bit running sum of the body bytes.
        for (int i = indexDataSize; i < nDataSize; i++)
        {
            if ((cbCheckCode + buffer[i]) > 0xFF)
                cbCheckCode = (cbCheckCode + buffer[i]) & 0xFF;
            else
                cbCheckCode = cbCheckCode + buffer[i];
        }

        CmdInfo info = new CmdInfo();
        // Stores the two's complement of the sum, so body plus check code adds up to 0 mod 256.
        // For bytes 0x10 and 0xF5 the sum is 0x05 and the check code is 0xFB.
        info.cbCheckCode = (byte)((~cbCheckCode + 1) & 0xFF);
        // The header records the full length given by nDataSize, header included.
        info.wDataSize = (ushort)nDataSize;
        info.cbMessageVer = 65;
        //赋值包头
        byte[] buff = info.ToArray();
        // The new header overwrites the first CmdInfo.Size bytes of the copy.
        Memory.CopyMemory(buff, 0, agentBuffer, 0, indexDataSize);

        // The padded copy is cut back to nDataSize bytes, so the result has the same length as the
        // input.
        var finalBuffer = new byte[nDataSize];
        Memory.CopyMemory(agentBuffer, 0, finalBuffer, 0, nDataSize);

        return finalBuffer;
    }

    /// <summary>
    /// 解密数据
    /// </summary>
    /// <param name="Buffer"></param>
    /// <param name="wDataSize"></param>
    public byte[] CrevasseBuffer(byte[] Buffer, ushort wDataSize)
    {
        int sendsize = 0;
        int indexDataSize = CmdInfo.Size;
        int nSourceSize = wDataSize - indexDataSize;

        if ((nSourceSize % Marshal.SizeOf(typeof(uint))) != 0)
        {
            sendsize = Marshal.SizeOf(typeof(uint)) - nSourceSize % Marshal.SizeOf(typeof(uint));
        }

        byte[] agentBuffer;
        int sendsizenew = wDataSize + sendsize;
        // The buffer size is wDataSize plus padding up to a multiple of 4 bytes past the header.
        agentBuffer = new byte[sendsizenew];

        CmdInfo info = new CmdInfo();
        info.Init(Buffer);
        // Copies as many bytes as the header's wDataSize states. Buffer must hold that many bytes,
        // and the padding bytes stay zero.
        Memory.CopyMemory(Buffer, 0, agentBuffer, 0, info.wDataSize);

        return agentBuffer;
    }

    private int GetSendMapValue(int nIndex)
    {
        // The index wraps within the 256-entry table. nIndex 5 with wSendRound 254 reads entry 3.
        int index = (nIndex + wSendRound) & 0xFF;
        int nValue = m_nSendByteMap[index];

        // Each lookup moves the round on by 3 mod 256, so the same nIndex maps to a different
        // entry next time. 254 becomes 1.
        wSendRound += 3;
        wSendRound &= 0xFF;

        return nValue;
    }

    private int GetRecvMapValue(int nIndex)
    {
        // The round is subtracted after the lookup and wrapped to a byte. nIndex must lie in
        // 0..255.
        int nValue = (m_nRecvByteMap[nIndex] - wRecvRound) & 0xFF;

        wRecvRound += 3;
        wRecvRound &= 0xFF;

        return nValue;
    }

    public int getSendPacketCount()
    {
        return m_nSendPacketCount;
    }
    #endregion
}
