/// <summary>
/// Game family of this client, compared with Global.gameid (picks the voice package and room).
/// </summary>
public enum GAME_GENRE
{
    GAME_GENRE_MELRATOR = 0,    //三打哈
    GAME_GENRE_LAND = 1,        //斗地主
}
