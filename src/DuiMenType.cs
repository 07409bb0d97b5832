/// <summary>
/// Card indices (GameLogic cardIndex) that get a special voice line when played.
/// </summary>
public enum DuiMenType
{
    CaiGua = 9,         //十
    Jizi3Xian = 10,     //孔
    Jizi3Zhong = 11,    //已
    Jizi2Xian = 16,     //化
    Jizi2Zhong = 17,    //千
    Wang = 21,          //子
}
