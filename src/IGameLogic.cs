using System.Collections.Generic;

/// <summary>
/// Card rules of one huapai variant (GameLogic3A, GameLogic5A, GameLogicSDZ, GameLogicSBG): card
/// indexes and sprites, seat mapping, weaves and flower cards.
/// </summary>
public interface IGameLogic
{
    int SwitchToCardIndex(int cardData);
    string GetChinesName();
    string[] GetCardIndex();
    string[] GetCardSpriteName();
    int[] GetCardData();
    int[,] GetChairMap();
    int GetPlayerChair(int meChair, int location);
    int GetCardCount();
    int GetCardWeave(int weaveKind, int centerCardIndex, int huaCount, ref int[] weaveCrad);
    Dictionary<int, int> GetHuaCard(byte[] cardData);
}
