/// <summary>
/// Gender of the logged-in user (UserData.gender); cbGender 0 is boy.
/// </summary>
public enum GameGender
{
    GAME_GENDER_BOY = 0,
    GAME_GENDER_GIRL = 1,
}
