/// <summary>
/// Prop ids (CMD_GP_PROP.wPropID) shown in the shop.
/// </summary>
public enum CoolCardPropType
{
    propMessageRose = 1001,     //玫瑰
    propMessageThumb = 1002,    //点赞
    propMessageShoose = 1003,   //拖鞋
    propMessageBomb = 1004,     //炸弹
    propMessageLaBa = 1005,     //喇叭
}
