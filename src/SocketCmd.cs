/// <summary>
/// Command ids used by the SBG game (GameSBGManager); the same ids as CmdFrame/CmdGame/CmdSUB.
/// </summary>
public static class SocketCmd
{
    /// <summary>
    /// Most ids here are copied from CmdFrame, CmdGame or CmdSUB, so a change in those classes
    /// carries over to the SBG game. The trailing numbers only note the current values.
    /// </summary>
    public const int MDM_GF_GAME = CmdFrame.MDM_GF_GAME;                        //400
    public const int MDM_GF_FRAME = CmdFrame.MDM_GF_FRAME;                      //401
    public const int MDM_GR_USER = CmdGame.MDM_GR_USER;                         //202
    public const int SUB_GF_INFO = CmdFrame.SUB_GF_INFO;                        //1
    public const int SUB_GF_USER_READY = CmdFrame.SUB_GF_USER_READY;            //2
    /// <summary>
    /// This takes its value from SUB_GR_USER_STANDUP_REQ (103), although its own name has no _REQ.
    /// </summary>
    public const int SUB_GR_USER_STANDUP = CmdGame.SUB_GR_USER_STANDUP_REQ;     //103
    public const int SUB_GR_USER_LEFT_GAME_REQ = CmdGame.SUB_GR_USER_LEFT_GAME_REQ; //104
    public const int MeSubOutCard = CmdSUB.SUB_C_OUT_CARD;                      //1
    public const int MeSubCangCard = CmdSUB.SUB_C_ANGLE_CAERD;                  //2
    public const int MeSubOperateCard = CmdSUB.SUB_C_OPERATE_CARD;              //3
    /// <summary>
    /// A plain literal with no shared constant behind it, so unlike its neighbours it will not
    /// follow any change in CmdSUB.
    /// </summary>
    public const int MeSubTuoGuan = 4;                                          //托管 (CMD_C_TUO_GUAN)
    public const int MeSubCangInfo = CmdSUB.SUB_GET_CANGINFO;                   //10
}
