/// <summary>
/// Game kind; the values are the server kind ids (tagGameServer.wKindID, RoomVO.kindID).
/// "Unknown" has four spellings in the code, all the same value.
/// </summary>
public enum GameType
{
    NONE = 0,
    UnKnow = NONE,
    UNKNOW = NONE,
    UNKNOWN = NONE,
    SDRSDZ = 10,                        //耍刁子
    LordLand = 20,                      //斗地主 (not served; value chosen)
    XueLiu = 30,                        //血流成河 (not served; value chosen)
    SDRSBG = 301,                       //双别杆
    MELRATOR5A = 333,                   //五精
    Chat = 1000,                        //聊天场
    MELRATOR3A = GameLogic3A.KIND_ID,   //三精 3001
}
