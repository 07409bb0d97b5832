/// <summary>
/// Sub command ids used by the match game (GameMatchManager). The game subs are the ones every other
/// sender uses: 400/1 out card, 400/2 cang card, 400/3 operate card, 400/10 cang info.
/// </summary>
public static class CmdSUB
{
    public const int SUB_C_OUT_CARD = 1;                                    //出牌 (CMD_C_OutCard)
    public const int SUB_C_ANGLE_CAERD = 2;                                 //藏牌 (CMD_C_CangCard)
    public const int SUB_C_OPERATE_CARD = 3;                                //操作 (CMD_C_OperateCard)
    public const int SUB_GET_CANGINFO = 10;                                 //藏牌信息
    public const int SUB_GF_USER_READY = CmdFrame.SUB_GF_USER_READY;        //用户同意 2
    public const int SUB_GR_USER_STANDUP = CmdGame.SUB_GR_USER_STANDUP_REQ; //用户起立 103
    public const int SUB_GR_USER_LEFT_GAME = CmdGame.SUB_GR_USER_LEFT_GAME_REQ; //用户离开 104
}
