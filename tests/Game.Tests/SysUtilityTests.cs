// First-commit sysUtility rules the login and the packets rest on.
using sysUtility;
using Xunit;

/// <summary>
/// Pins MD5Tool and Memory rules.
/// </summary>
public class SysUtilityTests
{
    [Fact]
    public void Encrypt_IsTheLowercaseHexMD5OfTheTrimmedText()
    {
        // Whitespace is trimmed before hashing, so the result equals MD5 of "abc".
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Tool.Encrypt("  abc \t"));
    }

    [Fact]
    public void Polishing_AppendsZeros_LeavingTheDataAsItIs()
    {
        byte[] data = { 7, 8, 9 };
        Assert.Equal(new byte[] { 7, 8, 9, 0, 0, 0, 0, 0 }, Memory.Polishing(data, 5).ToArray());
        // Polishing returns padded copy; input array stays unchanged.
        Assert.Equal(new byte[] { 7, 8, 9 }, data);
    }
}
