/*
 * Describes one flower-card variant behind the shared IGameLogic contract. It holds a fixed
 * 112-card deck, text and sprite names laid out by card index, a three-seat rotation table, and
 * helpers that turn a meld kind into concrete card values. Card values pack a kind in the high
 * nibble and a face in the low nibble. SwitchToCardIndex turns a value into a position in the name
 * arrays, while GetCardWeave and GetHuaCard rely on GameLogicHuapai for their conversions. No
 * shown code changes any field after construction, so the lazily built Instance can be shared
 * freely.
 */
using System.Collections.Generic;

/// <summary>
/// 双闭杠花牌游戏逻辑类
/// </summary>
public class GameLogicSBG : IGameLogic
{
    /// <summary>
    /// 财神牌的数量
    /// </summary>
    public const int LAI_ZI_COUNT = 2;

    /// <summary>
    /// Backing field for Instance; stays null until Instance is first read.
    /// </summary>
    private static GameLogicSBG _instance;
	/// <summary>
	/// The object is built on first access, not at type load. The constructor is also public, so
	/// new GameLogicSBG() gives a separate object outside this cache that behaves the same.
	/// </summary>
	public static GameLogicSBG Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameLogicSBG();
			}
			return _instance;
		}
	}
	
	public GameLogicSBG()
	{
	}

    /// <summary>
	/// 双闭杠牌的文字名称
	/// </summary>
	public static readonly string[] cardIndex = new string[]{"乙", "二", "三", "四", "五", "六", "七", "八", "九", "十", "孔", "已", "上", "大", "人", "土", "化", "千", "可", "知", "礼", "子", "癞"};
    /// <summary>
    /// 双闭杠牌的图片资源名称
    /// </summary>
    public static readonly string[] cardSpriteName = new string[] { "Yi", "Er", "San", "Si", "Wu", "Liu", "Qi", "Ba", "Jiu", "Shi", "Kong", "Ji", "Shang", "Da", "Ren", "Tu", "Hua", "Qian", "Ke", "Zhi", "Li", "Zi", "Laizi" };
	/// <summary>
	/// 全部 112 张牌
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
        0x31, 0x31, 0x21, 0x21, 0x21,
        0x21, 0x21, 0x22, 0x22, 0x22,
        0x22, 0x22, 0x23, 0x23, 0x23,
        0x23, 0x23, 0x24, 0x24, 0x24,
        0x24, 0x24, 0x25, 0x25, 0x25,
        0x25, 0x25, 0x26, 0x26, 0x26,
        0x26, 0x26, 0x27, 0x27, 0x27,
        0x27, 0x27, 0x28, 0x28, 0x28,
        0x28, 0x28, 0x29, 0x29, 0x29,
        0x29, 0x29, 0x2A, 0x2A, 0x2A,
        0x2A, 0x2A, 0x2B, 0x2B, 0x2B,
        0x2B, 0x2B, 0x2C, 0x2C, 0x2C,
        0x2C, 0x2C
    };

    /// <summary>
    /// 椅子索引值整理表
    /// </summary>
    private readonly int[,] chairMap = new int[,]{ { 1, 2, 3 }, { 3, 1, 2 }, { 2, 3, 1 } };

    /// <summary>
    /// 牌的总数
    /// </summary>
    private int mCardCount = 112;

    /// <summary>
    /// 将数值转换成对应系数配牌文字的索引
    /// </summary>
    /// <param name="cardData"></param>
    /// <returns></returns>
    public int SwitchToCardIndex(int cardData)
    {
        // cardColor takes the low nibble and cardValue the high nibble, so 0x13 gives 3 and 1, and
        // 0x2C gives 12 and 2.
        int cardColor = cardData & 0x0F;
        int cardValue = (cardData & 0xF0) >> 4;
        // 0x31 is tested before the nibble rule, because that rule would give 1 + 9 = 10, the same
        // index as 0x21. Instead it maps to 22, the last entry of cardIndex and cardSpriteName.
        // The deck holds two 0x31 cards, matching LAI_ZI_COUNT.
        if (cardData == 0x31)
        {
            return 22;
        }
        // High nibble 0 or 1 share one name: 0x03 and 0x13 both give 3 - 1 = 2, so both forms of a
        // face draw with the same text and sprite.
        if (cardValue == 0 || cardValue == 1)
            return cardColor - 1;
        // Kind 2 is offset past the ten faces, so 0x21 gives 10 and 0x2C gives 21. Nothing is
        // rejected here: 0x00 yields -1, so callers must not feed unchecked values into an array
        // lookup.
        return cardColor + 9;
    }

    #region IGameLogic 接口的实现
    public string GetChinesName()
	{
		return "双别杠花牌";
	}
	
	/// <summary>
	/// These getters return the static arrays themselves, not copies, so a caller that writes into
	/// one changes it for every user of the class.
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
	
	/// <summary>
	/// Exposes the live 3x3 table in the same way.
	/// </summary>
	public int[,] GetChairMap()
	{
		return chairMap;
	}
	
	/// <summary>
	/// Turns a seat position relative to the local player into a 1-based chair number. Row r is the
	/// table rotated r steps, so entry (r, c) is ((c - r) mod 3) + 1. For example, meChair 1 with
	/// location 0 gives 3, and meChair 2 with location 1 gives 3. Both arguments must be 0–2, or
	/// the access throws IndexOutOfRangeException.
	/// </summary>
	public int GetPlayerChair(int meChair, int location)
	{
		return this.chairMap[meChair, location];
	}
	
	/// <summary>
	/// mCardCount equals the length of cardData (112); the two must stay in step if the deck
	/// changes.
	/// </summary>
	public int GetCardCount()
	{
		return mCardCount;
	}

    /// <summary>
    /// Fills weaveCrad with the cards of one meld and returns how many slots were used: 3 for kinds
    /// 0x01 and 0x40, 4 for 0x02 and 0x10, and 5 for 0x04 and 0x20. centerCardIndex is turned back
    /// into a card value by GameLogicHuapai.SwitchToCardData. The array must already be long
    /// enough; it is passed by ref but never replaced. An unknown weaveKind writes nothing and
    /// returns 0.
    /// </summary>
    public int GetCardWeave(int weaveKind, int centerCardIndex, int huaCount, ref int[] weaveCrad)
    {
        int weaveItemCount = 0;
        switch (weaveKind)
        {
            case 0x01: //碰牌 
                {
                    weaveItemCount = 3;
                    // huaCount is how many cards of the meld take the flower form. For those, the
                    // low nibble is kept and the high nibble becomes 0x10; the plain copies get
                    // high nibble 0, and flower copies go last. For value 0x03 with huaCount 1,
                    // the result is 0x03, 0x03, 0x13. A huaCount outside 0–2 writes nothing but
                    // still returns 3.
                    switch (huaCount)
                    {
                        // With no flower copies, the converted value is stored as is, high nibble
                        // included.
                        case 0:
                            weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x04: //挂杠（立杠） 
            case 0x20:
                {
                    weaveItemCount = 5;
                    // The same rule over five slots. With huaCount 2 the last two slots get 0x10,
                    // so 0x05 becomes 0x05, 0x05, 0x05, 0x15, 0x15.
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
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[4] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[4] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x02://站杠
            case 0x10: //巴杠
                {
                    weaveItemCount = 4;
                    // The four-slot version; with huaCount 1 the single flower copy lands in slot
                    // 3.
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            weaveCrad[3] = GameLogicHuapai.SwitchToCardData(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                        case 2:
                            weaveCrad[0] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[1] = (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[2] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            weaveCrad[3] = 0x10 + (GameLogicHuapai.SwitchToCardData(centerCardIndex) & 0x0F);
                            break;
                    }
                    break;
                }
            case 0x40:			//左吃 
                {
                    weaveItemCount = 3;
                    // Centers 0–7 form a run of three consecutive indices, e.g. 3 gives 3, 4 and
                    // 5. The bound keeps centerCardIndex + 2 at or below 9.
                    if (centerCardIndex < 8)
                    {
                        weaveCrad[0] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 0);
                        weaveCrad[1] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 1);
                        weaveCrad[2] = GameLogicHuapai.SwitchToCardData(centerCardIndex + 2);
                    }
                    // The remaining cases are fixed triples that are not plain runs. Center 10
                    // pairs with 0 and 11 and is written in the order 10, 0, 11.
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
                    // Centers 15 and 21 take fixed lower partners (6 and 9, or 7 and 8) and put
                    // the center card last. Center 16 places 2 between itself and 17.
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
                    // Centers that match no branch (8, 9, 11, 13, 14, 17, 19, 20, or 22 and up)
                    // leave weaveCrad as it was, yet 3 is returned.
                    break;
                }
        }
        return weaveItemCount;
    }
    
    /// <summary>
    /// Counts flower cards per card index. Each byte whose high nibble is exactly 0x10 is keyed by
    /// GameLogicHuapai.SwitchToCardIndex, and other kinds, including 0x31, are skipped. For
    /// example, {0x11, 0x11, 0x13, 0x02} yields two keys with counts 2 and 1. An empty array gives
    /// an empty dictionary, and a null one throws NullReferenceException in the foreach.
    /// </summary>
    public Dictionary<int,int> GetHuaCard(byte[] cardData)
    {
        Dictionary<int, int> cardIndex = new Dictionary<int, int>();
        foreach (int cardAdd in cardData)
        {
            if ((cardAdd & 0xF0) == 0x10)//花牌
            {
                int index = GameLogicHuapai.SwitchToCardIndex(cardAdd);
                // The key check is needed because incrementing through the indexer throws
                // KeyNotFoundException the first time an index is seen.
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
