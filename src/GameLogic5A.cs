/*
 * Supplies the card tables and card arithmetic for the variant named 五精花牌, implementing IGameLogic
 * as a single instance created on first use. Its deck, name tables, chair rotation and meld rules
 * match the three-player variant value for value; only the name returned by GetChinesName and the
 * internal visibility of Instance differ. Cards carry their colour in the high nibble and their
 * value in the low nibble. SwitchToCardIndex and GameLogicHuapai.SwitchToCardData convert between
 * card values and table indices. GetCardWeave expands a meld into its card values, and GetHuaCard
 * counts the hua cards in a hand.
 */
using System.Collections.Generic;

class GameLogic5A : IGameLogic
{
    private static GameLogic5A _instance;

    /// <summary>
    /// Total cards in the deck: 22 kinds, each appearing five times in cardData.
    /// </summary>
    int mCardCount = 110;
    /// <summary>
    /// Indexed as [local chair, location], with both in the range 0 to 2. Each row shifts 1, 2, 3
    /// one place right, so GetPlayerChair(2, 0) returns 2.
    /// </summary>
    readonly int[,] chairMap = {
            {1, 2, 3},
            {3, 1, 2},
            {2, 3, 1}
        };

    /// <summary>
    /// Names indexed by the result of SwitchToCardIndex. Index 22 exists here even though no card
    /// in cardData maps to it.
    /// </summary>
    public static readonly string[] cardIndex = { "乙", "二", "三", "四", "五", "六", "七", "八", "九", "十", "孔", "已", "上", "大", "人",
								    		      "土", "化", "千", "可", "知", "礼", "子", "癞" };

    /// <summary>
    /// Must stay parallel to cardIndex, because both tables are read with the same index.
    /// </summary>
    public static readonly string[] cardSpriteName = { 
        "Yi", "Er", "San", "Si", "Wu", "Liu", "Qi", "Ba", "Jiu", "Shi", 
        "Kong", "Ji", "Shang", "Da", "Ren", "Tu", "Hua", "Qian", "Ke", 
        "Zhi", "Li", "Zi", "Laizi" };     //名字

    /// <summary>
    /// Each kind appears five times. Odd plain values 1, 3, 5, 7 and 9 have two copies tagged 0x10
    /// (hua), for example 0x11 beside three 0x01 cards.
    /// </summary>
    public static readonly int[] cardData = {
        0x01,0x01,0x01,0x11,0x11,                        //乙牌
        0x02,0x02,0x02,0x02,0x02,                        //二牌
        0x03,0x03,0x03,0x13,0x13,                        //三牌
        0x04,0x04,0x04,0x04,0x04,                        //四牌
        0x05,0x05,0x05,0x15,0x15,                        //五牌
        0x06,0x06,0x06,0x06,0x06,                        //六牌
        0x07,0x07,0x07,0x17,0x17,                        //七牌
        0x08,0x08,0x08,0x08,0x08,                        //八牌
        0x09,0x09,0x09,0x19,0x19,                        //九牌
        0x0A,0x0A,0x0A,0x0A,0x0A,                        //十牌
        0x21,0x21,0x21,0x21,0x21,                        //孔牌
        0x22,0x22,0x22,0x22,0x22,                        //已牌
        0x23,0x23,0x23,0x23,0x23,                        //上牌
        0x24,0x24,0x24,0x24,0x24,                        //大牌
        0x25,0x25,0x25,0x25,0x25,                        //人牌
        0x26,0x26,0x26,0x26,0x26,                        //土牌
        0x27,0x27,0x27,0x27,0x27,                        //化牌
        0x28,0x28,0x28,0x28,0x28,                        //千牌
        0x29,0x29,0x29,0x29,0x29,                        //可牌
        0x2A,0x2A,0x2A,0x2A,0x2A,                        //知牌
        0x2B,0x2B,0x2B,0x2B,0x2B,                        //礼牌
        0x2C,0x2C,0x2C,0x2C,0x2C                         //子牌
    };
    /// <summary>
    /// Built on the first read and kept for all later reads. GameLogicHuapai.GetCurrentGameLogic
    /// returns it for GameType.MELRATOR5A.
    /// </summary>
    internal static GameLogic5A Instance {
        get {
            if (_instance == null) {
                _instance = new GameLogic5A();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Colours 0 and 1 share indices 0 to 9, so 0x05 and 0x15 both give 4. Colour 2 and higher add
    /// 9 to the value, so 0x22 gives 11.
    /// </summary>
    public int SwitchToCardIndex(int cardData) {
        int value = cardData & GameLogicHuapai.MASK_VALUE;
        int color = (cardData & GameLogicHuapai.MASK_COLOR) >> 4;
        if (color == 0 || color == 1)
            return value - 1;
        else
            return value + 9;
    }

    /// <summary>
    /// Returns a literal here, where the three-player variant returns a constant.
    /// </summary>
    public string GetChinesName() {
        return "五精花牌";
    }

    public string[] GetCardIndex() {
        return cardIndex;
    }

    public string[] GetCardSpriteName() {
        return cardSpriteName;
    }

    public int[] GetCardData() {
        return cardData;
    }

    public int[,] GetChairMap() {
        return chairMap;
    }

    /// <summary>
    /// Both arguments index chairMap directly and must lie in 0 to 2.
    /// </summary>
    public int GetPlayerChair(int meChair, int location) {
        return chairMap[meChair, location];
    }

    public int GetCardCount() {
        return mCardCount;
    }

    /// <summary>
    /// Writes a meld into weaveCrad and returns its card count. An unlisted weaveKind writes
    /// nothing and returns 0. weaveCrad needs room for five values to cover the largest case.
    /// </summary>
    public int GetCardWeave(int weaveKind, int centerCardIndex, int huaCount, ref int[] weaveCrad)
    {
        int cbWeaveCardCount = 0;

        switch (weaveKind)
        {
            case 0x01:    //碰牌操作
                {
                    cbWeaveCardCount = 3;
                    // The first huaCount slots receive colour 0x10 and the rest receive 0x00,
                    // keeping only the low nibble of the centre card. For centre index 8 (0x09)
                    // and huaCount 2, the result is 0x19, 0x19, 0x09. Other huaCount values leave
                    // the slots as they were.
                    switch (huaCount)
                    {
                        case 0:
                            {	//花牌判断
                                weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                break;
                            }
                        case 1:
                            {
                                // For a centre index of 10 or above, the 0x0F mask removes the
                                // 0x20 colour, so index 11 (0x22) becomes 0x12 and 0x02 in these
                                // slots.
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                break;
                            }
                        case 2:
                            {
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                break;
                            }
                    }

                    break;
                }
            case 0x04:    //招牌操作
            case 0x20:    //暗招操作
                {
                    // Five cards, with the same hua placement as above: slot 0 is hua for huaCount
                    // 1, and slots 0 and 1 are hua for huaCount 2.
                    cbWeaveCardCount = 5;
                    switch (huaCount)
                    {
                        case 0:
                            {	//花牌判断
                                weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[3] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[4] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                break;
                            }
                        case 1:
                            {
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[3] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[4] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                break;
                            }
                        case 2:
                            {
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[3] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[4] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                break;
                            }
                    }
                    break;
                }
            case 0x02:    //提牌操作
            case 0x10:    //碰杠操作
                {
                    // Four cards, with hua copies always placed first.
                    cbWeaveCardCount = 4;
                    switch (huaCount)
                    {
                        case 0:
                            {	//花牌判断
                                weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                weaveCrad[3] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                                break;
                            }
                        case 1:
                            {
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[3] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F)); ;
                                break;
                            }
                        case 2:
                            {
                                weaveCrad[0] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[1] = (int)(0x10 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[2] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                weaveCrad[3] = (int)(0x00 | (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F));
                                break;
                            }
                    }
                    break;
                }
            case 0x40:    //其它操作
                {
                    // Fixed three-card patterns keyed by centre index. A run covers indices 0 to
                    // 7, so index 3 gives 0x04, 0x05, 0x06.
                    cbWeaveCardCount = 3;
                    if (centerCardIndex < 8)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex+1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex+2);
                    }
                    // Index 10 gives 0x21, 0x01 and 0x22.
                    if (centerCardIndex == 10)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(0);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                    }
                    // Index 12 gives 0x23, 0x24 and 0x25.
                    if (centerCardIndex == 12)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex +2);
                    }
                    // 0x6 and 0x9 are table indices, so they become cards 0x07 and 0x0A; the third
                    // card, index 15, is 0x26.
                    if (centerCardIndex == 15)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(0x6);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(0x9);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                    }
                    // Index 16 gives 0x27, 0x03 and 0x28.
                    if (centerCardIndex == 16)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(2);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                    }
                    // Index 18 gives 0x29, 0x2A and 0x2B.
                    if (centerCardIndex == 18)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 2);
                    }
                    // Index 21 gives 0x08, 0x09 and 0x2C. An index without a branch, such as 9 or
                    // 20, still returns 3 with the slots unchanged.
                    if (centerCardIndex == 21)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(0x7);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(0x8);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                    }
                    break;
                }
        }

        return cbWeaveCardCount;
    }

    /// <summary>
    /// Builds a map from card index to the number of hua copies (high nibble 0x10) in cardData.
    /// Other colours are ignored, so a hand without hua cards yields an empty map. For { 0x15,
    /// 0x01, 0x15 }, the result is {4: 2}.
    /// </summary>
    public Dictionary<int, int> GetHuaCard(byte[] cardData)
    {
        Dictionary<int, int> list = new Dictionary<int, int>();
        foreach (int card in cardData)
        {
            if ((card & GameLogicHuapai.MASK_COLOR) == 0x10)
            {
                // The index comes from the logic chosen by Global.currentGameType, not necessarily
                // from this instance.
                int index = GameLogicHuapai.SwitchToCardIndex(card);
                if (list.ContainsKey(index))
                {
                    list[index]++;
                }
                else
                {
                    list.Add(index, 1);
                }

            }

        }
        return list;
    }

}
