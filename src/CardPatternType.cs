/// <summary>
/// Card back style, stored as int in PlayerPrefs "CardPatternType".
/// </summary>
public enum CardPatternType
{
    Normal = 0,
    Salix = 1,
}
