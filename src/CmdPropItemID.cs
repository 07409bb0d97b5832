/// <summary>
/// Gift ids compared with CMD_GF_GiftNotify.wGiftID (the prop ids 1001-1004 of the prop box).
/// </summary>
public static class CmdPropItemID
{
    public const int ITEM_ID_ROSE = 1001;       //玫瑰
    public const int ITEM_ID_CAI = 1002;        //点赞 (counted as Global.ThumbCount)
    public const int ITEM_ID_SHOOSE = 1003;     //拖鞋
    public const int ITEM_ID_BOMB = 1004;       //炸弹
}
