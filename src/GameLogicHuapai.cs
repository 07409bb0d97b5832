/*
 * Holds the shared huapai constants and static card helpers. Helpers that need game-specific
 * tables ask GetCurrentGameLogic for the IGameLogic matching Global.currentGameType. Card values
 * keep colour in the high nibble, with 0x10 marking a hua card, and value in the low nibble. The
 * helpers convert between these values, card indices, and sprite or display names.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine; 
class GameLogicHuapai
{
    public const int MAX_WEAVE = 4;
    public const int MAX_INDEX = 22;
    public const int MAX_COUNT = 42;
    public const int MAX_REPERTORY = 110;
    public const int MASK_COLOR   = 0xF0;                 //花色掩码
    public const int MASK_VALUE    = 0x0F;                //数值掩码

    public const int WIK_NULL = 0x00;                              //没有类型
    public const int WIK_DUI = 0x01;                              //对类型
    public const int WIK_SAN_ZHAO = 0x02;                              //三招类型
    public const int WIK_SI_ZHAO = 0x04;                              //四招类型
    public const int WIK_SI_CANG = 0x10;						//四	杠类型
    public const int WIK_WU_CANG = 0X20;						//五	杠类型
    public const int WIK_QI_TA = 0x40;                              //其它操作
    public const int WIK_CHI_HU = 0x80;                              //吃胡操作
    public const int WIK_GAN_TA = 0x120;                              //干塌操作

    public const int CangType_Operate = 0x01;                              //操作的杠牌
    public const int CangType_Start = 0x02;                               //初始的3个杠牌

    /// <summary>
    /// A game type not listed here returns null. SwitchToCardIndex and GetChineseName then throw
    /// NullReferenceException when they call through it.
    /// </summary>
    public static IGameLogic GetCurrentGameLogic() {
        switch (Global.currentGameType) {
            case GameType.MELRATOR3A:
                return GameLogic3A.Instance;
            case GameType.MELRATOR5A:
                return GameLogic5A.Instance;
            case GameType.SDRSDZ:
                return GameLogicSDZ.Instance;
            case GameType.SDRSBG:
                return GameLogicSBG.Instance;
            default:
                return null;
        }
    }
    //牌索引转换数值
    public static int SwitchToCardData(int index)
    {
        // Indices 0 to 9 become plain cards 0x01 to 0x0A. Every other index gets colour 0x20 and
        // value index - 9, so 10 gives 0x21 and 21 gives 0x2C.
        if (index >= 0 && index < 10)
        {
            return 0x0 | (index + 1);
        }
        else
        {
            return WIK_WU_CANG | (index - 9);
        }
    }
    //数值转换牌索引
    public static int SwitchToCardIndex(int cardData) {
        return GetCurrentGameLogic().SwitchToCardIndex(cardData);
    }
    //获取牌花色
    public static int GetCardColor(int cardData)
    {
        int color = (cardData & MASK_COLOR) >> 4;
        return color;
    }

    //获取每个牌的Sprite名字
    public static string GetCardSpriteName(int value)
    {
        // Any exception, such as an index outside the sprite table, is logged and turns into an
        // empty string. A colour-1 card gets the prefix "Hua": 0x13 maps to index 2 and, with the
        // 3A tables, to "HuaSan".
        try
        {
            int index = SwitchToCardIndex(value);
            int cardColor = GetCardColor(value);
            if (cardColor == 1)
                return "Hua" + GetCurrentGameLogic().GetCardSpriteName()[index];
            else
                return GetCurrentGameLogic().GetCardSpriteName()[index];

        }
        catch (Exception ex)
        {
            Log.Debug("value:" + value + ",error:" + ex.Message);
        }
        return string.Empty;
    }

    //获取牌中文名字
    public static string GetChineseName(int value)
    {
        return GetCurrentGameLogic().GetCardIndex()[SwitchToCardIndex(value)];
    }

    //手动排玩序
    public static void SortCards(ArrayList cards)
    {
        cards.Sort(new CardsComparer());
    }

    /// <summary>
    /// Orders card GameObjects by ColliderCard.Index in ascending order. Every element must be a
    /// GameObject carrying that component.
    /// </summary>
    private class CardsComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            int vaule1 = (x as GameObject).GetComponent<ColliderCard>().Index;
            int value2 = (y as GameObject).GetComponent<ColliderCard>().Index;

            int result = vaule1.CompareTo(value2);
            return result;
        }
    }

    //是否为花牌
    public static bool IsHuaCard(int value)
    {
        if (value == 0)
            return false;

        if ((value & 0xF0) == 0x10)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //转化为花牌
    public static int SwitchCard2HuaCard(int value)
    {
        // Keeps the low nibble and sets colour 0x10, so 0x03 becomes 0x13. SwitchHuaCard2Card
        // strips the high nibble again, turning 0x13 back into 0x03.
        return 0x10 | ((value & 0x0F));
    }

    //转化为牌
    public static int SwitchHuaCard2Card(int value)
    {
        return ((value & 0x0F));
    }
}
