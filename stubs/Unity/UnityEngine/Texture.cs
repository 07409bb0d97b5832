// Stand-in for UnityEngine.Texture and Texture2D (Unity engine): no pixels are drawn here; a texture
// keeps its size and the image bytes it was loaded from.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// LoadImage, ReadPixels and EncodeToJPG share one byte array: LoadImage fills it once a PNG or
    /// JPEG header gives a size, ReadPixels empties it, and EncodeToJPG returns a copy of it or,
    /// when it is empty, a white PNG of the current size built here.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        byte[] _bytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Format and mipmap are ignored and no pixel data is allocated, unlike Unity, which
        /// creates a texture of that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        // Keeps the bytes; the size comes from the PNG or JPEG header. False if they are no image.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (data == null || !ImageSize(data, out w, out h))
            {
                // Unity shows a small red-question-mark texture for unreadable data.
                width = 8;
                height = 8;
                _bytes = null;
                return false;
            }
            width = w;
            height = h;
            _bytes = (byte[])data.Clone();
            return true;
        }

        // The loaded bytes; a blank texture gives a blank PNG (LoadImage reads either).
        public byte[] EncodeToJPG()
        {
            // Unity encodes the texture's pixels as JPEG; this stub returns the bytes LoadImage
            // kept, so PNG input comes back as PNG.
            return _bytes != null ? (byte[])_bytes.Clone() : BlankPng(width, height);
        }

        // There is no screen to read from: the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Unity copies screen pixels into the texture here; this stub ignores every argument
            // and only drops the loaded bytes.
            _bytes = null;
        }

        public void Apply()
        {
        }

        // Width and height of PNG (IHDR) or JPEG (SOFn) data.
        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = d[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // A white RGB PNG of the given size (at least 1x1).
        internal static byte[] BlankPng(int w, int h)
        {
            w = Math.Max(1, w);
            h = Math.Max(1, h);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int i = 1; i < row.Length; i++)
                {
                    row[i] = 0xFF;
                }
                for (int y = 0; y < h; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, w);
            PutInt(ihdr, 4, h);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 2;   // RGB
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            PutInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            PutInt(crc, 0, (int)Crc32(body));
            s.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
