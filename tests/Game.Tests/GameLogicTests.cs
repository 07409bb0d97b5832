// First-commit card rules: the tables, index switches, chair maps and weaves of the four rule sets
// and the shared helpers of GameLogicHuapai.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so Dispose puts
/// Global.currentGameType back to NONE and a game type set by one test never carries into the next.
/// </summary>
public class GameLogicTests : IDisposable
{
    /// <summary>
    /// Picks the rule set's singleton by code; any other string, "SBG" included, gets GameLogicSBG.
    /// </summary>
    static IGameLogic Logic(string game)
    {
        switch (game)
        {
            case "3A": return GameLogic3A.Instance;
            case "5A": return GameLogic5A.Instance;
            case "SDZ": return GameLogicSDZ.Instance;
            default: return GameLogicSBG.Instance;
        }
    }

    public void Dispose()
    {
        Global.currentGameType = GameType.NONE;
    }

    [Theory]
    [InlineData("3A", 110)]
    [InlineData("5A", 110)]
    [InlineData("SDZ", 110)]
    [InlineData("SBG", 112)]
    public void CardTable_HoldsFiveOfEachIndex_AndEachCardSwitchesToItsIndexAndBack(string game, int count)
    {
        IGameLogic logic = Logic(game);
        int[] cards = logic.GetCardData();
        Assert.Equal(count, cards.Length);
        Assert.Equal(count, logic.GetCardCount());
        Assert.Equal(23, logic.GetCardIndex().Length);
        Assert.Equal(23, logic.GetCardSpriteName().Length);

        // Counts the cards per index: the first 22 indices take five copies each, 22 × 5 = 110,
        // and only SBG's two extra cards (112 − 110) land on index 22.
        int[] perIndex = new int[23];
        foreach (int card in cards)
        {
            // Plain and flower copies share an index: 0x13 and 0x03 both go to index 2, and
            // switching index 2 back gives 0x03, which is 0x13 & ~0x10.
            int index = logic.SwitchToCardIndex(card);
            perIndex[index]++;
            if (card == 0x31)
            {
                Assert.Equal(22, index);    // 癞, SBG only
            }
            else
            {
                // a flower copy switches back to its plain card
                Assert.Equal(card & ~0x10, GameLogicHuapai.SwitchToCardData(index));
            }
        }
        Assert.All(perIndex.Take(22), n => Assert.Equal(5, n));
        Assert.Equal(count - 110, perIndex[22]);
        // two flower copies of each odd rank
        Assert.Equal(new[] { 0x11, 0x11, 0x13, 0x13, 0x15, 0x15, 0x17, 0x17, 0x19, 0x19 }, cards.Where(c => (c & 0xF0) == 0x10));
        Assert.Equal("乙", logic.GetCardIndex()[logic.SwitchToCardIndex(0x11)]);
        Assert.Equal("子", logic.GetCardIndex()[logic.SwitchToCardIndex(0x2C)]);
    }

    [Theory]
    [InlineData("3A", 3)]
    [InlineData("5A", 3)]
    [InlineData("SDZ", 8)]
    [InlineData("SBG", 3)]
    public void ChairMap_RotatesTheSeats_SoEachRowGivesEverySeatOnce(string game, int seats)
    {
        IGameLogic logic = Logic(game);
        int[,] map = logic.GetChairMap();
        Assert.Equal(seats, map.GetLength(0));
        Assert.Equal(seats, map.GetLength(1));
        for (int me = 0; me < seats; me++)
        {
            for (int location = 0; location < seats; location++)
            {
                // Chairs are 1-based. With three seats, me = 2 and location = 0 give (0 − 2 + 3) %
                // 3 + 1 = 2; adding seats before % keeps the value non-negative, and as location
                // runs over every seat, each chair from 1 to seats comes out once.
                Assert.Equal((location - me + seats) % seats + 1, logic.GetPlayerChair(me, location));
            }
        }
    }

    [Fact]
    public void CardSpriteName_PrefixesFlowerCards_AndIsEmptyWithoutAGame()
    {
        // GetCardSpriteName depends on the current game type, so the test sets one and clears it
        // later; a flower card gets a "Hua" prefix on its plain name.
        Global.currentGameType = GameType.SDRSBG;
        Assert.Equal("San", GameLogicHuapai.GetCardSpriteName(0x03));
        Assert.Equal("HuaSan", GameLogicHuapai.GetCardSpriteName(0x13));
        Assert.Equal("Laizi", GameLogicHuapai.GetCardSpriteName(0x31));
        Assert.Equal("人", GameLogicHuapai.GetChineseName(0x25));
        Global.currentGameType = GameType.NONE;
        Assert.Equal(string.Empty, GameLogicHuapai.GetCardSpriteName(0x03));
    }

    [Theory]
    [InlineData(0x00, false)]
    [InlineData(0x13, true)]
    [InlineData(0x03, false)]
    public void IsHuaCard_IsTheFlowerColorAndNotZero(int card, bool hua)
    {
        // 0x13 has the flower color 1 in its high nibble; 0x00 and 0x03 have color 0.
        Assert.Equal(hua, GameLogicHuapai.IsHuaCard(card));
    }

    [Fact]
    public void FlowerSwitches_SetAndClearTheFlowerColor()
    {
        // The color is the high nibble: setting 0x10 turns 0x07 into 0x17, clearing it goes back,
        // and 0x25 has color 2.
        Assert.Equal(0x17, GameLogicHuapai.SwitchCard2HuaCard(0x07));
        Assert.Equal(0x07, GameLogicHuapai.SwitchHuaCard2Card(0x17));
        Assert.Equal(1, GameLogicHuapai.GetCardColor(0x17));
        Assert.Equal(2, GameLogicHuapai.GetCardColor(0x25));
    }

    /// <summary>
    /// For "3A", 0x01, 1, 2, one flower copy of the index-2 card 0x03 gives { 0x13, 0x03, 0x03 };
    /// with hua 0 all three are plain.
    /// </summary>
    [Theory]
    [InlineData("3A", 0x01, 0, 2, new[] { 0x03, 0x03, 0x03 })]
    [InlineData("3A", 0x01, 1, 2, new[] { 0x13, 0x03, 0x03 })]
    [InlineData("5A", 0x01, 2, 4, new[] { 0x15, 0x15, 0x05 })]
    [InlineData("SBG", 0x01, 1, 2, new[] { 0x03, 0x03, 0x13 })]        // SBG puts the flowers last
    [InlineData("SDZ", 0x20, 2, 8, new[] { 0x19, 0x19, 0x09, 0x09, 0x09 })]
    [InlineData("SBG", 0x04, 2, 8, new[] { 0x09, 0x09, 0x09, 0x19, 0x19 })]
    [InlineData("3A", 0x10, 1, 6, new[] { 0x17, 0x07, 0x07, 0x07 })]
    [InlineData("SBG", 0x02, 0, 14, new[] { 0x25, 0x25, 0x25, 0x25 })]
    [InlineData("3A", 0x40, 0, 0, new[] { 0x01, 0x02, 0x03 })]
    [InlineData("SDZ", 0x40, 0, 10, new[] { 0x21, 0x01, 0x22 })]
    [InlineData("3A", 0x40, 0, 12, new[] { 0x23, 0x24, 0x25 })]
    [InlineData("SBG", 0x40, 0, 15, new[] { 0x07, 0x0A, 0x26 })]
    [InlineData("3A", 0x40, 0, 16, new[] { 0x27, 0x03, 0x28 })]
    [InlineData("5A", 0x40, 0, 18, new[] { 0x29, 0x2A, 0x2B })]
    [InlineData("3A", 0x40, 0, 21, new[] { 0x08, 0x09, 0x2C })]
    [InlineData("3A", 0x40, 0, 9, new[] { -1, -1, -1 })]               // no group: count, nothing written
    [InlineData("3A", 0x01, 3, 2, new[] { -1, -1, -1 })]               // huaCount out of range: the same
    [InlineData("SBG", 0x80, 0, 2, new int[0])]                         // not a weave
    public void CardWeave_WritesTheMeldOfItsKind(string game, int kind, int hua, int center, int[] expected)
    {
        // The buffer starts as all -1 so untouched slots show; in the rows expecting three -1
        // values the method returns 3 yet writes nothing, and Take(count) compares only the first
        // count entries.
        int[] weave = { -1, -1, -1, -1, -1 };
        // The inline data runs kind, hua, center, but GetCardWeave takes center before hua.
        int count = Logic(game).GetCardWeave(kind, center, hua, ref weave);
        Assert.Equal(expected.Length, count);
        Assert.Equal(expected, weave.Take(count));
    }

    [Fact]
    public void HuaCard_CountsFlowerCardsPerIndex()
    {
        Global.currentGameType = GameType.SDRSBG;
        // 0x11 twice lands on index 0 and 0x19 on index 8; the plain 0x05 and 0x25 and the color-3
        // card 0x31 add no entry, so only indices holding flower cards appear.
        Dictionary<int, int> hua = GameLogicSBG.Instance.GetHuaCard(new byte[] { 0x11, 0x05, 0x19, 0x11, 0x31, 0x25 });
        Assert.Equal(new Dictionary<int, int> { { 0, 2 }, { 8, 1 } }, hua);
    }

    [Fact]
    public void SortCards_OrdersByCardIndex()
    {
        // The harness is disposed at the end of the block; each card is a GameObject with a
        // ColliderCard whose up object carries a UISprite, and SortCards reorders the ArrayList in
        // place.
        using (Harness h = new Harness(servers: false))
        {
            Global.currentGameType = GameType.MELRATOR3A;
            ArrayList cards = new ArrayList();
            foreach (int value in new[] { 0x25, 0x0A, 0x13, 0x01 })
            {
                GameObject go = new GameObject("card");
                ColliderCard card = go.AddComponent<ColliderCard>();
                card.up = new GameObject("up");
                card.up.AddComponent<UISprite>();
                card.Value = value;
                cards.Add(go);
            }
            GameLogicHuapai.SortCards(cards);
            // by index 0, 2, 9, 14: not by value, which would put 0x0A before 0x13
            Assert.Equal(new[] { 0x01, 0x13, 0x0A, 0x25 }, cards.Cast<GameObject>().Select(g => g.GetComponent<ColliderCard>().Value));
        }
    }
}
