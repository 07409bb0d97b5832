/// <summary>
/// Socket state and error raised by SocketClient; ErrorNone is the idle value.
/// </summary>
public enum SocketEvent
{
    ErrorNone = 0,
    ConnectSuccess,
    ConnectFailed,
    ReceiveFailed,
    SendFailed,
    ErrorParseAddress,
    ErrorConnectTimeout,
    ErrorReceiceTimeout,
    ErrorSendTimeout,
    ErrorConnectClose,
}
