/*
 * Describes the variant with a 110-card deck behind the IGameLogic contract. It holds text and
 * sprite names by card index, an eight-seat rotation table, and meld and flower-count helpers
 * built on GameLogicHuapai conversions. Faces 2, 4, 6, 8 and 10 and the kind-2 values 0x21–0x2C
 * each come five times, while odd faces 1–9 come as three 0x0N and two 0x1N cards. With no 0x31 in
 * the deck, SwitchToCardIndex needs no special case and yields 0–21 for these cards. Instance is a
 * lazily created shared object.
 */
using System.Collections.Generic;

/// <summary>
/// 耍刁子游戏逻辑类
/// </summary>
public class GameLogicSDZ: IGameLogic
{
    /// <summary>
    /// 耍刁子游戏逻辑实例对象
    /// </summary>
    private static GameLogicSDZ _instance;
	/// <summary>
	/// Built on first read; a GameLogicSDZ made with new is equally usable, since no shown code
	/// changes its fields.
	/// </summary>
	public static GameLogicSDZ Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameLogicSDZ();
			}
			return _instance;
		}
	}
	
	public GameLogicSDZ()
	{
	}

    /// <summary>
    /// 耍刁子牌的文字名称
    /// </summary>
    public static readonly string[] cardIndex = new string[] { "乙", "二", "三", "四", "五", "六", "七", "八", "九", "十", "孔", "已", "上", "大", "人", "土", "化", "千", "可", "知", "礼", "子", "癞" };
    /// <summary>
    /// 耍刁子牌的图片资源名称
    /// </summary>
    public static readonly string[] cardSpriteName = new string[] { "Yi", "Er", "San", "Si", "Wu", "Liu", "Qi", "Ba", "Jiu", "Shi", "Kong", "Ji", "Shang", "Da", "Ren", "Tu", "Hua", "Qian", "Ke", "Zhi", "Li", "Zi", "Laizi" };

	/// <summary>
	/// 全部 110 张牌
	/// </summary>
	public static readonly int[] cardData = new int[]
    {
        0x01, 0x01, 0x01, 0x11, 0x11,
        0x02, 0x02, 0x02, 0x02, 0x02,
        0x03, 0x03, 0x03, 0x13, 0x13,
        0x04, 0x04, 0x04, 0x04, 0x04,
        0x05, 0x05, 0x05, 0x15, 0x15,
        0x06, 0x06, 0x06, 0x06, 0x06,
        0x07, 0x07, 0x07, 0x17, 0x17,
        0x08, 0x08, 0x08, 0x08, 0x08,
        0x09, 0x09, 0x09, 0x19, 0x19,
        0x0A, 0x0A, 0x0A, 0x0A, 0x0A,
        0x21, 0x21, 0x21, 0x21, 0x21,
        0x22, 0x22, 0x22, 0x22, 0x22,
        0x23, 0x23, 0x23, 0x23, 0x23,
        0x24, 0x24, 0x24, 0x24, 0x24,
        0x25, 0x25, 0x25, 0x25, 0x25,
        0x26, 0x26, 0x26, 0x26, 0x26,
        0x27, 0x27, 0x27, 0x27, 0x27,
        0x28, 0x28, 0x28, 0x28, 0x28,
        0x29, 0x29, 0x29, 0x29, 0x29,
        0x2A, 0x2A, 0x2A, 0x2A, 0x2A,
        0x2B, 0x2B, 0x2B, 0x2B, 0x2B,
        0x2C, 0x2C, 0x2C, 0x2C, 0x2C
	};

    /// <summary>
    /// 椅子索引值整理表
    /// </summary>
    private readonly int[,] chairMap = new int[,] { { 1, 2, 3, 4, 5, 6, 7, 8 },
		{ 8, 1, 2, 3, 4, 5, 6, 7 }, { 7, 8, 1, 2, 3, 4, 5, 6 }, { 6, 7, 8, 1, 2, 3, 4, 5 },
		{ 5, 6, 7, 8, 1, 2, 3, 4 }, { 4, 5, 6, 7, 8, 1, 2, 3 }, { 3, 4, 5, 6, 7, 8, 1, 2 },
		{ 2, 3, 4, 5, 6, 7, 8, 1 } };

    /// <summary>
    /// 牌的总数
    /// </summary>
    private int mCardCount = 110;

    /// <summary>
    /// 将数值转换成对应系数配牌文字的索引
    /// </summary>
    /// <param name="cardData"></param>
    /// <returns></returns>
    public int SwitchToCardIndex(int cardData)
    {
        // cardColor is the low nibble and cardValue the high nibble, so 0x15 splits into 5 and 1,
        // and 0x2A into 10 and 2.
        int cardColor = cardData & 0x0F;
        int cardValue = (cardData & 0xF0) >> 4;
        // Both forms of a face get one name: 0x05 and 0x15 both give 4.
        if (cardValue == 0 || cardValue == 1)
            return cardColor - 1;
        // Kind 2 continues after the ten faces: 0x21 gives 10 and 0x2C gives 21. Any other high
        // nibble also takes this path, so 0x31 would give 10.
        return cardColor + 9;
    }

    #region IGameLogic 接口的实现

    public string GetChinesName()
	{
		return "耍刁子花牌";
	}
	
	/// <summary>
	/// Returns the static array itself, so a caller's changes to it are seen everywhere.
	/// </summary>
	public string[] GetCardIndex()
	{
		return cardIndex;
	}

    public string[] GetCardSpriteName()
    {
        return cardSpriteName;
    }

    public int[] GetCardData()
    {
        return cardData;
    }
	
	public int[,] GetChairMap()
	{
		return chairMap;
	}
	
	/// <summary>
	/// Each row rotates seats 1–8 one step further, so entry (r, c) is ((c - r) mod 8) + 1; meChair
	/// 2 with location 0 gives 7. Indices outside 0–7 throw IndexOutOfRangeException.
	/// </summary>
	public int GetPlayerChair(int meChair, int location)
	{
		return this.chairMap[meChair, location];
	}
	
	/// <summary>
	/// 110, equal to the length of cardData.
	/// </summary>
	public int GetCardCount()
	{
		return mCardCount;
	}

    /// <summary>
    /// Writes one meld into weaveCrad and returns the slot count: 3 for 0x01 and 0x40, 4 for 0x02
    /// and 0x10, 5 for 0x04 and 0x20. Any other kind returns 0 with no writes. weaveCrad must be at
    /// least that long. Values come from GameLogicHuapai.SwitchToCardData(centerCardIndex).
    /// </summary>
    public int GetCardWeave(int weaveKind, int centerCardIndex, int huaCount, ref int[] weaveCrad)
    {
        int weaveItemCount = 0;
        switch (weaveKind)
        {
            case 0x01: //碰牌 
                {
                    weaveItemCount = 3;
                    // huaCount picks how many slots use the flower form (low nibble kept, high
                    // nibble 0x10). Here those copies fill the leading slots, and plain copies
                    // with a cleared high nibble follow. For value 0x07 with huaCount 2, the pong
                    // is 0x17, 0x17, 0x07. A huaCount outside 0–2 writes nothing.
                    switch (huaCount)
                    {
                        // Without flower copies, the converted value is stored unchanged.
                        case 0:
                            weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x04: //挂杠（立杠） 
            case 0x20:
                {
                    weaveItemCount = 5;
                    // The five-slot version: huaCount 1 gives one flower copy in slot 0 and four
                    // plain ones after it.
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[3] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[4] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[4] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[4] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x02://站杠
            case 0x10: //巴杠
                {
                    weaveItemCount = 4;
                    // The four-slot version, again with the flower copies first.
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[3] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x40:			//左吃 
                {
                    weaveItemCount = 3;
                    // Centers 0–7 form runs of three consecutive indices; 7 gives 7, 8, 9, the
                    // highest run.
                    if (centerCardIndex < 8)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 2);
                    }
                    // Fixed non-run triples follow for 10, 12, 15, 16, 18 and 21, each written in
                    // its own order, e.g. 10 gives 10, 0, 11 and 15 gives 6, 9, 15.
                    if (centerCardIndex == 10)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(0);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                    }
                    if (centerCardIndex == 12)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 2);
                    }
                    if (centerCardIndex == 15)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(6);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(9);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                    }
                    if (centerCardIndex == 16)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(2);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                    }
                    if (centerCardIndex == 18)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 2);
                    }
                    if (centerCardIndex == 21)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(7);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(8);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                    }
                    // Centers with no branch, such as 8, 9, 11 or 13, leave weaveCrad unchanged
                    // while 3 is still returned.
                    break;
                }
        }
        return weaveItemCount;
    }

    /// <summary>
    /// Counts flower cards per card index. Only bytes whose high nibble is 0x10 count, keyed by
    /// GameLogicHuapai.SwitchToCardIndex, so {0x15, 0x15, 0x05} gives one key with count 2. An
    /// empty input gives an empty dictionary.
    /// </summary>
    public Dictionary<int, int> GetHuaCard(byte[] cardData)
    {
        Dictionary<int, int> cardIndex = new Dictionary<int, int>();
        foreach (int cardAdd in cardData)
        {
            if ((cardAdd & 0xF0) == 0x10)//花牌
            {
                int index = GameLogicHuapai.SwitchToCardIndex(cardAdd);
                // The first sighting of an index adds it with 1 and later ones increment, which
                // avoids the indexer's KeyNotFoundException.
                if (cardIndex.ContainsKey(index))
                {
                    cardIndex[index]++;
                }
                else
                {
                    cardIndex.Add(index, 1);
                }
            }
        }
        return cardIndex;
    }

    #endregion
}
