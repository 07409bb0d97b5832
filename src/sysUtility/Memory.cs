/*
 * Static helpers for filling, zero-padding and copying arrays.
 */
using System.Collections.Generic;

namespace sysUtility
{
    class Memory
    {
        /// <summary>
        /// Writes nValue into buffer[nPos] through buffer[nPos + nCount - 1]. An nCount of 0 or
        /// less changes nothing, and a range past the end throws.
        /// </summary>
        public static void FillMemory<T>(T[] buffer, int nPos, T nValue, int nCount)
        {
            int i = 0;
            for (i = 0; i < nCount; ++i)
            {
                buffer[i + nPos] = nValue;
            }
        }

        /// <summary>
        /// Returns a new list holding data followed by length zero bytes; for example, 3 bytes and
        /// a length of 2 give 5 entries.
        /// </summary>
        public static List<byte> Polishing(byte[] data, int length)
        {
            List<byte> result = new List<byte>();
            result.AddRange(data);
            for (var i = 0; i < length; i++)
            {
                result.Add((byte)0);
            }
            return result;
        }

        public static void CopyMemory(byte[] bufferSrc, int nPosSrc, byte[] BufferDest, int nPosDest, int nCount)
        {
            try
            {
                System.Array.Copy(bufferSrc, nPosSrc, BufferDest, nPosDest, nCount);
            }
            catch (System.Exception e)
            {
                // Copy errors, such as a bad range or a null array, are logged and not rethrown.
                Log.Debug("Array.Copy error:" + e);
            }
        }
    }
}
