/*
 * File access helper with a lazily created shared instance. The text and byte writes and one text
 * read use the StreamingAssets folder, while ReadFile reads text from
 * Application.persistentDataPath, which is captured when the instance is constructed. Missing or
 * unopenable files make the readers return null.
 */
using System;
using UnityEngine;
using System.IO;

namespace sysUtility
{
    class FileHelper
    {
        private String _sysPath = String.Empty;
        private static FileHelper _instance;
        /// <summary>
        /// Created on first access. The constructor is public, so other instances can still be
        /// made.
        /// </summary>
        internal static FileHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileHelper();
                }
                return _instance;
            }
        }

        public FileHelper()
        {
            _sysPath = Application.persistentDataPath;
        }

        public String ReadStreamingFile(String name)
        {
            String text = String.Empty;
            String path = Application.streamingAssetsPath + "/" + name;
            FileInfo fileInfo = new FileInfo(path);
            // A missing file gives null, while an existing empty file gives an empty string.
            if (!fileInfo.Exists)
            {
                return null;
            }
            StreamReader sr = null;
            sr = fileInfo.OpenText();
            text = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            return text;
        }

        /// <param name="overwrite">True表示覆盖原文件</param>
        public void WriteStreamingFile(String name, String data, Boolean overwrite = true)
        {
            StreamWriter sw;
            FileInfo fileInfo = new FileInfo(Application.streamingAssetsPath + "/" + name);
            // CreateText creates or truncates the file and AppendText adds to its end. WriteLine
            // puts a newline after data, so appended writes land on separate lines.
            if (!fileInfo.Exists)
            {
                sw = fileInfo.CreateText();

            }
            else
            {
                if (overwrite)
                {
                    sw = fileInfo.CreateText();
                }
                else
                {
                    sw = fileInfo.AppendText();
                }
            }
            sw.WriteLine(data);
            sw.Close();
            sw.Dispose();
        }

        public void WriteStreamingFile(String name, Byte[] data, Boolean overwrite = true)
        {
            String path = Application.streamingAssetsPath + "/" + name;
            FileInfo fileInfo = new FileInfo(path);
            try
            {
                FileStream fileStream;
                if (!fileInfo.Exists)
                {
                    // FileMode.Append also creates a missing file, so a new file gets the bytes
                    // either way. overwrite matters only for an existing file, which
                    // FileMode.Create truncates.
                    fileStream = new FileStream(path, FileMode.Append);

                }
                else
                {
                    if (overwrite)
                    {
                        fileStream = new FileStream(path, FileMode.Create);
                    }
                    else
                    {
                        fileStream = new FileStream(path, FileMode.Append);
                    }
                }
                BinaryWriter bw = new BinaryWriter(fileStream);
                bw.Write(data);
                bw.Flush();
                bw.Close();
                fileStream.Close();
                fileStream.Dispose();
            }
            catch (Exception e)
            {
                // Exceptions from opening or writing are logged and not rethrown, so the caller
                // gets no sign that the write failed.
                Log.Debug("===============" + e.Message);
            }
        }

        public String ReadFile(String name)
        {
            StreamReader sr = null;
            try
            {
                // Any failure to open the file, such as a missing file or directory, returns null.
                // Errors while reading after the file is open are not caught.
                sr = File.OpenText(_sysPath + "//" + name);
            }
            catch (Exception)
            {
                return null;
            }
            String text = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            return text;
        }

        public void WriteFile(String name, String data, Boolean overwrite = true)
        {
          
        }

        public void WriteFile(String name, Byte[] data, Boolean overwrite = true)
        {
            
        }
    }
}
