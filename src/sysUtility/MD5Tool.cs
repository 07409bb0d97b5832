/*
 * Hashes trimmed text with MD5 into a 32-character lowercase hex string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace sysUtility
{
    class MD5Tool
    {
        public static String Encrypt(String str)
        {
            str = str.Trim();
            MD5 md5 = new MD5CryptoServiceProvider();
            // Encoding.ASCII replaces each non-ASCII character with '?', so such input hashes as
            // if those characters were '?'.
            Byte[] md5Bytes = md5.ComputeHash(Encoding.ASCII.GetBytes(str));
            return BitConverter.ToString(md5Bytes).Replace("-", String.Empty).ToLower();
        }
    }
}
