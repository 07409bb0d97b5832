/// <summary>
/// Where the client connects. These are settings, not constants: they default to this machine
/// (loopback), and the Player and the tests set them to the ports their stand-in servers got.
/// </summary>
public static class Define
{
    /// <summary>
    /// Login server, passed to Socket.BeginConnect (a DNS name or an IP literal).
    /// </summary>
    public static string LOGIN_SERVER_HOST = "127.0.0.1";
    public static int LOGIN_SERVER_PORT = 9000;

    /// <summary>
    /// Dotted IPv4 that SocketClient.ParseServerIP falls back to when a host can't be parsed.
    /// </summary>
    public static string LOGIN_SERVER_IP = "127.0.0.1";

    /// <summary>
    /// Web service: scheme, host and port, no trailing slash; callers append "/webservice/x.aspx".
    /// </summary>
    public static string Web_server = "http://127.0.0.1:8080";

    /// <summary>
    /// Avatar host, with the trailing slash; DownLoadManager appends "{userID}.jpg".
    /// </summary>
    public static string AVATAR_SERVER = "http://127.0.0.1:8080/";

    public static bool DEBUG = false;
}
