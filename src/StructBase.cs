using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

/// <summary>
/// Base of every wire struct: a packed (no alignment), little-endian reader over the buffer given to
/// Init and a writer whose bytes ToArray returns. Reads past the end of a short buffer give zeros;
/// a longer buffer is read only as far as the struct goes. Strings are fixed-width GBK (code page 936).
/// </summary>
public class StructBase
{
    private byte[] m_readBuffer = new byte[0];
    private int m_readPos;
    private MemoryStream m_writeStream = new MemoryStream();

    private static Encoding GBK
    {
        get { return Encoding.GetEncoding(936); }
    }

    public virtual void Init(byte[] data)
    {
        m_readBuffer = data ?? new byte[0];
        m_readPos = 0;
    }

    /// <summary>
    /// Returns a fresh copy of the bytes written so far, then empties the write stream.
    /// </summary>
    public virtual byte[] ToArray()
    {
        byte[] result = m_writeStream.ToArray();
        m_writeStream.SetLength(0);
        return result;
    }

    // ---- read ----

    public byte[] ReadBytes(int n)
    {
        byte[] result = new byte[n];
        int available = m_readBuffer.Length - m_readPos;
        if (available > 0)
        {
            Buffer.BlockCopy(m_readBuffer, m_readPos, result, 0, Math.Min(available, n));
        }
        m_readPos += n;
        return result;
    }

    public byte ReadByte()
    {
        return ReadBytes(1)[0];
    }

    public bool ReadBoolean()
    {
        return ReadByte() != 0;
    }

    public ushort ReadWord()
    {
        return BinaryPrimitives.ReadUInt16LittleEndian(ReadBytes(2));
    }

    public uint ReadDWord()
    {
        return BinaryPrimitives.ReadUInt32LittleEndian(ReadBytes(4));
    }

    public int ReadINT()
    {
        return (int)ReadDWord();
    }

    /// <summary>Windows LONG: 32-bit.</summary>
    public int ReadLong()
    {
        return (int)ReadDWord();
    }

    public long ReadLongLong()
    {
        return BinaryPrimitives.ReadInt64LittleEndian(ReadBytes(8));
    }

    public uint ReadCOLORREF()
    {
        return ReadDWord();
    }

    /// <summary>n bytes decoded as GBK, cut at the first NUL.</summary>
    public string ReadString(int n)
    {
        byte[] b = ReadBytes(n);
        int len = Array.IndexOf(b, (byte)0);
        if (len < 0)
        {
            len = n;
        }
        return GBK.GetString(b, 0, len);
    }

    // ---- write ----

    public void WriteByte(byte value)
    {
        m_writeStream.WriteByte(value);
    }

    public void WriteBoolean(bool value)
    {
        m_writeStream.WriteByte(value ? (byte)1 : (byte)0);
    }

    public void WriteWord(ushort value)
    {
        m_writeStream.WriteByte((byte)value);
        m_writeStream.WriteByte((byte)(value >> 8));
    }

    public void WriteDWord(uint value)
    {
        WriteWord((ushort)value);
        WriteWord((ushort)(value >> 16));
    }

    public void WriteINT(int value)
    {
        WriteDWord((uint)value);
    }

    /// <summary>Windows LONG: 32-bit.</summary>
    public void WriteLong(int value)
    {
        WriteDWord((uint)value);
    }

    public void WriteLongLong(long value)
    {
        WriteDWord((uint)value);
        WriteDWord((uint)((ulong)value >> 32));
    }

    public void WriteCOLORREF(uint value)
    {
        WriteDWord(value);
    }

    /// <summary>Writes exactly n bytes: b zero-padded when short or null, cut when long.</summary>
    public void WriteBytes(byte[] b, int n)
    {
        int count = b == null ? 0 : Math.Min(b.Length, n);
        if (count > 0)
        {
            m_writeStream.Write(b, 0, count);
        }
        for (int i = count; i < n; i++)
        {
            m_writeStream.WriteByte(0);
        }
    }

    /// <summary>Writes s as GBK in exactly n bytes (zero-padded, cut when long); null writes n zeros.</summary>
    public void WriteString(string s, int n)
    {
        WriteBytes(s == null ? null : GBK.GetBytes(s), n);
    }
}
