/*
 * Holds one player's profile, score record and table seat, and can be copied.
 */
using System;

//游戏玩家数据
public class GamePlayer:ICloneable
{
    public ushort wFaceID;
    public uint dwUserID;

    public uint dwUserRight;
    public int lLoveliness;
    public byte[] szName;
    public int cbGender;
    public int cbMemberOrder;
    public long lScore;
    public int lWinCount;
    public int lLostCount;
    public int lDrawCount;
    public int lFleeCount;

    public ushort wTableID;
    public ushort wChairID;
    public byte cbUserStatus;
    public int cUserClassLevel;

    //道具时限
    public uint[] dwPropResidualTime = new uint[100];

    public GamePlayer()
    {
    }
    /// <summary>
    /// Fills only the user id, status, chair and table from a status packet. Every other field
    /// keeps its default, and dwPropResidualTime is a fresh array of 100 zeros.
    /// </summary>
    public GamePlayer(CMD_GR_UserStatus cmd_GR_UserStatus)
    {
        dwUserID = cmd_GR_UserStatus.dwUserID;
        cbUserStatus = cmd_GR_UserStatus.cbUserStatus;
        wChairID = cmd_GR_UserStatus.wChairID;
        wTableID = cmd_GR_UserStatus.wTableID;

    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }
    /// <summary>
    /// MemberwiseClone is shallow: the copy shares the szName and dwPropResidualTime arrays with
    /// the original.
    /// </summary>
    public GamePlayer Clone()
    {
        return (GamePlayer)this.MemberwiseClone();
    }
}
