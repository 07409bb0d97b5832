// Stand-in for the game's servers: starts them all in this process on free loopback ports.
using System;
using System.Text;

namespace Server
{
    /// <summary>
    /// The login server, the game-room server and the web service over one account store. The Player and the tests
    /// start them and point Define at Login.Port and Web.Url.
    /// </summary>
    public sealed class StandInServers : IDisposable
    {
        public AccountStore Accounts { get; private set; }
        public LoginServer Login { get; private set; }
        public GameRoomServer GameRoom { get; private set; }
        public WebService Web { get; private set; }

        public static StandInServers Start()
        {
            // GBK (code page 936) for the payload strings
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            StandInServers servers = new StandInServers();
            servers.Accounts = new AccountStore();
            servers.Login = new LoginServer(servers.Accounts);
            servers.Login.Start();
            Console.WriteLine("[servers] login server at 127.0.0.1:" + servers.Login.Port);
            servers.GameRoom = new GameRoomServer(servers.Accounts);
            servers.GameRoom.Start();
            servers.Login.Rooms = servers.GameRoom.Rooms;
            servers.GameRoom.Login = servers.Login;
            Console.WriteLine("[servers] game-room server: " + servers.GameRoom.Rooms.Count + " rooms, ports " + servers.GameRoom.Rooms[0].Port + "..");
            servers.Web = new WebService(servers.Accounts);
            servers.Web.Start();
            Console.WriteLine("[servers] web service at " + servers.Web.Url);
            return servers;
        }

        public void Dispose()
        {
            Login.Dispose();
            GameRoom.Dispose();
            Web.Dispose();
        }
    }
}
