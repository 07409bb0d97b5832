using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Static helpers: protocol text, addresses, waits, number texts, URL encoding and time.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Coroutine: calls back after sec seconds.
    /// </summary>
    public static IEnumerator Wait(float sec, Action callback)
    {
        yield return new WaitForSeconds(sec);
        callback();
    }

    /// <summary>
    /// Coroutine: calls back after sec whole seconds; UIManage keeps it to stop it early.
    /// </summary>
    public static IEnumerator StartWait(int sec, Action callback)
    {
        yield return new WaitForSeconds(sec);
        callback();
    }

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static long GetNowUnixTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Decodes a fixed-size protocol string: GBK (code page 936) up to the first NUL. "" for null.
    /// </summary>
    public static string GetPlatfromEncodingString(byte[] data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        int length = Array.IndexOf(data, (byte)0);
        if (length < 0)
        {
            length = data.Length;
        }
        return Encoding.GetEncoding(936).GetString(data, 0, length);
    }

    /// <summary>
    /// Dotted IPv4 of an address sent in a DWORD, first octet in the low byte (as read
    /// little-endian off the wire: 7F 00 00 01 is 127.0.0.1).
    /// </summary>
    public static string Int2IP(int ip)
    {
        return (ip & 0xFF) + "." + ((ip >> 8) & 0xFF) + "." + ((ip >> 16) & 0xFF) + "." + ((ip >> 24) & 0xFF);
    }

    /// <summary>
    /// Percent-encodes a query value as UTF-8 (space as %20).
    /// </summary>
    public static string UrlEncode(string str)
    {
        return Uri.EscapeDataString(str ?? string.Empty);
    }

    /// <summary>
    /// Short money text for the seat labels: under 10000 as is, then in 万 (10^4) or 亿 (10^8)
    /// with at most one decimal, cut down, not rounded up: 12345 is "1.2万", 100000000 is "1亿".
    /// </summary>
    public static string GetThousandSuffixNumber(long number)
    {
        long abs = Math.Abs(number);
        string sign = number < 0 ? "-" : string.Empty;
        if (abs < 10000L)
        {
            return number.ToString();
        }
        if (abs < 100000000L)
        {
            return sign + Tenths(abs / 1000L) + "万";
        }
        return sign + Tenths(abs / 10000000L) + "亿";
    }

    /// <summary>
    /// A count of tenths as text: 12 is "1.2", 10 is "1".
    /// </summary>
    static string Tenths(long tenths)
    {
        if (tenths % 10 == 0)
        {
            return (tenths / 10).ToString();
        }
        return (tenths / 10) + "." + (tenths % 10);
    }

    static readonly string[] HanziDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

    /// <summary>
    /// Chinese numeral of 0..99: 1 "一", 10 "十", 12 "十二", 20 "二十", 21 "二十一". Other
    /// numbers are written in digits.
    /// </summary>
    public static string Number2Hanzi(int number)
    {
        if (number < 0 || number > 99)
        {
            return number.ToString();
        }
        if (number < 10)
        {
            return HanziDigits[number];
        }
        int tens = number / 10;
        int ones = number % 10;
        return (tens == 1 ? string.Empty : HanziDigits[tens]) + "十" + (ones == 0 ? string.Empty : HanziDigits[ones]);
    }
}
