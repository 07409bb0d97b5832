// Stand-in for the game's servers: the game-room stand-in's link to the login server's rules (the relief info
// the bankruptcy notice carries).
namespace Server
{
    public sealed partial class GameRoomServer
    {
        /// <summary>The login server whose relief rules the bankruptcy notice follows.</summary>
        public LoginServer Login { get; set; }
    }
}
