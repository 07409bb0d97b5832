/// <summary>
/// Holder of the gift ids used by GameMELRATORManager.
/// </summary>
public class CmdUtility
{
    /// <summary>Gift ids compared with CMD_GF_GiftNotify.wGiftID.</summary>
    public enum CMD_TYPE
    {
        MID_GENOUS_ROSE = CmdPropItemID.ITEM_ID_ROSE,       //玫瑰 1001
        MID_GENOUS_THUMB = CmdPropItemID.ITEM_ID_CAI,       //点赞 1002
        MID_GENOUS_SHOOSE = CmdPropItemID.ITEM_ID_SHOOSE,   //拖鞋 1003
        MID_GENOUS_BOMB = CmdPropItemID.ITEM_ID_BOMB,       //炸弹 1004
    }
}
