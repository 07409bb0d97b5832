// Utility's protocol text and number formats, and the seat countdown TimeFireLine.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    /// <summary>
    /// Loading the engine module runs its constructor, which registers GBK before any test decodes
    /// text.
    /// </summary>
    static UtilityTests()
    {
        // GBK, registered by the engine as it loads, even where a test touches no engine type
        RuntimeHelpers.RunModuleConstructor(typeof(Debug).Module.ModuleHandle);
    }

    [Theory]
    [InlineData(new byte[] { 0xD6, 0xD0, 0xCE, 0xC4, 0x00, 0x41 }, "中文")]  // GBK, cut at the NUL
    [InlineData(new byte[] { 0x41, 0x42 }, "AB")]                            // no NUL: all of it
    [InlineData(null, "")]
    public void PlatformEncodingString_DecodesGBKUpToTheFirstNul(byte[] data, string text)
    {
        Assert.Equal(text, Utility.GetPlatfromEncodingString(data));
    }

    [Theory]
    [InlineData(9999, "9999")]
    [InlineData(12345, "1.2万")]
    [InlineData(-19999, "-1.9万")]       // cut down, not rounded
    [InlineData(50000, "5万")]
    [InlineData(123456789, "1.2亿")]
    public void ThousandSuffixNumber_WritesWanAndYiWithOneDecimal(long number, string text)
    {
        Assert.Equal(text, Utility.GetThousandSuffixNumber(number));
    }

    [Theory]
    [InlineData(7, "七")]
    [InlineData(10, "十")]
    [InlineData(12, "十二")]
    [InlineData(20, "二十")]
    [InlineData(35, "三十五")]
    [InlineData(100, "100")]
    public void Number2Hanzi_WritesChineseNumeralsUpTo99(int number, string text)
    {
        Assert.Equal(text, Utility.Number2Hanzi(number));
    }

    [Fact]
    public void Int2IP_ReadsTheFirstOctetFromTheLowByte()
    {
        // 0x7F, the low byte, is 127 and comes first; 0x01, the high byte, comes last.
        Assert.Equal("127.0.0.1", Utility.Int2IP(0x0100007F));
        Assert.Equal("10.0.0.200", Utility.Int2IP(unchecked((int)0xC800000A)));
    }

    [Fact]
    public void UrlEncode_PercentEncodesUtf8()
    {
        // Space, & and = are percent-encoded, and 中 becomes its three UTF-8 bytes E4 B8 AD.
        Assert.Equal("a%20b%26c%3D%E4%B8%AD", Utility.UrlEncode("a b&c=中"));
    }

    [Fact]
    public void NowUnixTimeStamp_IsInMilliseconds()
    {
        long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        long now = Utility.GetNowUnixTimeStamp();
        // The stamp must fall between two millisecond readings taken around the call.
        Assert.InRange(now, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    /// <summary>
    /// A bare timer with only the number label it writes to.
    /// </summary>
    static TimeFireLine Countdown()
    {
        GameObject go = new GameObject("TimeFireLine");
        TimeFireLine timer = go.AddComponent<TimeFireLine>();
        timer.number = new GameObject("number");
        timer.number.AddComponent<UILabel>();
        return timer;
    }

    [Fact]
    public void TimeFireLine_CountsDownOnceASecond_ThenHidesAndCallsItsEndHandlerOnce()
    {
        using (Harness h = new Harness(servers: false))
        {
            TimeFireLine timer = Countdown();
            int ended = 0;
            timer.TimerRun(3, () => ended++);
            h.Frames(45);   // 1.5 s
            Assert.Equal("1", timer.number.GetComponent<UILabel>().text);
            Assert.Equal(0, ended);
            // 90 more frames bring the total to 4.5 s, past the three-second end.
            h.Frames(90);
            Assert.Equal("0", timer.number.GetComponent<UILabel>().text);
            // The end handler ran exactly once, although 1.5 s passed after the end.
            Assert.Equal(1, ended);
            Assert.False(timer.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TimeFireLine_StopsOnOperateOver_WithoutCallingItsEndHandler()
    {
        using (Harness h = new Harness(servers: false))
        {
            TimeFireLine timer = Countdown();
            int ended = 0;
            timer.TimerRun(3, () => ended++);
            h.Frames(2);
            // The operate-over event stops the countdown early.
            EventGameDispatcher.EventGameOperateOver(1, 0x13);
            h.Frames(120);
            Assert.Equal(0, ended);
            Assert.False(timer.gameObject.activeSelf);
            // The label keeps the 2 it showed when the countdown was stopped.
            Assert.Equal("2", timer.number.GetComponent<UILabel>().text);
        }
    }
}
