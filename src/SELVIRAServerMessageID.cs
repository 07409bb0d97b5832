/// <summary>
/// Bits of CMD_GR_Message.wMessageType that send the client back to the lobby.
/// </summary>
public enum SELVIRAServerMessageID
{
    SMT_CLOSE_GAME = CmdFrame.SMT_CLOSE_GAME,   //0x1000
    SMT_CLOSE_ROOM = CmdGame.SMT_CLOSE_ROOM,    //0x1000
}
