/// <summary>
/// Main command ids used by the match game (GameMatchManager); the same ids as CmdFrame/CmdGame.
/// </summary>
public static class CmdMDM
{
    public const int MDM_GF_GAME = CmdFrame.MDM_GF_GAME;        //游戏消息 400
    public const int MDM_GF_FRAME = CmdFrame.MDM_GF_FRAME;      //框架消息 401
    public const int MDM_GR_USER = CmdGame.MDM_GR_USER;         //用户信息 202
}
