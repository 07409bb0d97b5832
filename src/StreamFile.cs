using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a small saved file (Login.cf: account type, username, password) under a root folder.
/// Format: each int is 4 bytes little-endian; each string is an int byte count, then its UTF-8 bytes.
/// </summary>
public class StreamFile
{
    private static string rootPath = Application.persistentDataPath + "/";

    private BinaryReader reader;

    /// <summary>
    /// Folder the file names are relative to, with its trailing "/".
    /// </summary>
    public static void SetRootPath(string path)
    {
        rootPath = path;
    }

    public bool HasFile(string name)
    {
        return File.Exists(rootPath + name);
    }

    /// <summary>
    /// Opens the file; "r" is reading, the only mode used.
    /// </summary>
    public void Open(string name, string mode)
    {
        reader = new BinaryReader(File.OpenRead(rootPath + name), Encoding.UTF8);
    }

    public void Read(out int value)
    {
        value = reader.ReadInt32();
    }

    public void Read(out string value)
    {
        int length = reader.ReadInt32();
        value = Encoding.UTF8.GetString(reader.ReadBytes(length));
    }

    public void Close()
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
    }

    public static void RemoveFile(string name)
    {
        if (File.Exists(rootPath + name))
        {
            File.Delete(rootPath + name);
        }
    }
}
