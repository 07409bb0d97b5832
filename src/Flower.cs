/// <summary>
/// Suit of a playing card (Poker).
/// </summary>
public enum Flower
{
    None,
    Spades,
    Hearts,
    Club,
    Diamond,
    SmallJoker,
    BigJoker,
}
