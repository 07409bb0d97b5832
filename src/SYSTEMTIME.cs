/// <summary>
/// Windows SYSTEMTIME (member expiry, tagged field DTP_MEMBER_OVERDATE).
/// </summary>
public class SYSTEMTIME : StructBase
{
    public ushort wYear;
    public ushort wMonth;
    public ushort wDayOfWeek;
    public ushort wDay;
    public ushort wHour;
    public ushort wMinute;
    public ushort wSecond;
    public ushort wMilliseconds;

    /// <summary>
    /// Each field is a 2-byte word, so the size is eight words, 8 × 2 = 16 bytes; this must change
    /// with the field list.
    /// </summary>
    public static int Size
    {
        // 2 + 2 + 2 + 2 + 2 + 2 + 2 + 2
        get { return 16; }
    }

    public override void Init(byte[] data)
    {
        // The base Init runs before any ReadWord. The eight reads then follow the field order,
        // which is the order ToArray writes in.
        base.Init(data);
        wYear = ReadWord();
        wMonth = ReadWord();
        wDayOfWeek = ReadWord();
        wDay = ReadWord();
        wHour = ReadWord();
        wMinute = ReadWord();
        wSecond = ReadWord();
        wMilliseconds = ReadWord();
    }

    public override byte[] ToArray()
    {
        // This writes the same eight words in the same order as Init reads them, so a value that
        // goes out through ToArray comes back unchanged through Init.
        WriteWord(wYear);
        WriteWord(wMonth);
        WriteWord(wDayOfWeek);
        WriteWord(wDay);
        WriteWord(wHour);
        WriteWord(wMinute);
        WriteWord(wSecond);
        WriteWord(wMilliseconds);
        return base.ToArray();
    }
}
