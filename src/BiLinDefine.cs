/// <summary>
/// Action flags of the match game (cbOperateCode / cbActionMask bits) and the effect icon ids that
/// OperateEffect.SetIcon shows.
/// </summary>
public enum BiLinDefine
{
    ACTION_DUI = 1,                 //对
    ACTION_ZHAO = 2,                //招
    ACTION_KAI_FAN = 4,             //开翻
    ACTION_XIA_CANG = 16,           //四藏
    ACTION_TONG = 32,               //五藏 / 同
    ACTION_HU_PAI = 128,            //胡牌

    ACion_ID_Effect_DUI = 1,
    ACion_ID_Effect_ZHAO = 2,
    ACion_ID_Effect_FAN = 4,
    ACion_ID_Effect_XIA_CANG = 16,
    ACion_ID_Effect_TONG = 32,
    ACion_ID_Effect_GAN_DA = 0x120, //杆搭
}
