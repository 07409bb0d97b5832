/// <summary>
/// Table configuration: the kind id of the public (free) room, which always logs on as kind 3001.
/// </summary>
public static class CoolTableConfig
{
    public const int SERVER_HD_PUBLIC_ROOM_3A_ID = GameLogic3A.KIND_ID;    //3001
}
