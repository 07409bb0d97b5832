/// <summary>
/// Gender as sent in cbGender by the room server (0 boy, 1 girl).
/// </summary>
public static class GenderType
{
    public const int Male = (int)GameRule.Gender.GENDER_MALE;
    public const int Female = (int)GameRule.Gender.GENDER_FAMALE;
}
