/*
 * Pads payloads that are shorter than a struct's fixed size before they are parsed.
 */
using UnityEngine;
using System;
using sysUtility;


/// <summary>
/// 命令结构数据处理
/// </summary>
internal class CmdStruct
{
    public CmdStruct()
    {
    }
    /// <summary>
    /// When data is shorter than size, asks Memory.Polishing for size - data.Length extra bytes;
    /// for example, 3 bytes with size 5 requests 2 more. Longer or equal arrays are returned as
    /// they are, with no truncation.
    /// </summary>
    public static byte[] PolishingStruct(byte[] data, int size)
    {
        //如果小于协议数据长度则以0补齐
        if (data.Length < size)
        {
            data = Memory.Polishing(data, size - data.Length).ToArray();
        }
        return data;
    }
}
