/// <summary>
/// One room entry of config/room.json, mapped by LitJson on the field names.
/// </summary>
public class RoomVO
{
    /// <summary>
    /// Server kind ID (a GameType).
    /// </summary>
    public int kindID;
    public string label;
    public string title;
    /// <summary>
    /// A private (tailor) room entry.
    /// </summary>
    public bool tailor;
    /// <summary>
    /// A match room entry.
    /// </summary>
    public bool match;
}
