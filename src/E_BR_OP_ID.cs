/// <summary>
/// Gift prop ids (the wPropID of the prop box).
/// </summary>
public enum E_BR_OP_ID
{
    E_BR_UITEM_ROSE = 1001,     //玫瑰
    E_BR_UITEM_THUMB = 1002,    //点赞
    E_BR_UITEM_SHOOSE = 1003,   //拖鞋
    E_BR_UITEM_BOMB = 1004,     //炸弹
    E_BR_UITEM_LABA = 1005,     //喇叭
}
