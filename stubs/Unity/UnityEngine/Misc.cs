// Stand-in for assorted UnityEngine types (Unity engine): Screen, SystemInfo, Camera, colliders,
// audio, fonts, text assets and key codes.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        static string _id;

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get
            {
                string model = ReadLine("/sys/devices/virtual/dmi/id/product_name");
                return string.IsNullOrEmpty(model) ? "PC" : model;
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        // A stable id of this machine: SHA-1 of its machine id (or of its name and user).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_id == null)
                {
                    string seed = ReadLine("/etc/machine-id");
                    if (string.IsNullOrEmpty(seed))
                    {
                        seed = Environment.MachineName + "/" + Environment.UserName;
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    _id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _id;
            }
        }

        static string ReadLine(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    // An orthographic camera; screen and world points convert through its position and size.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;

        // Viewport rect, normalized.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = rect.height * Screen.height;
            float unit = h > 0f ? orthographicSize * 2f / h : 0f;
            float cx = (rect.x + rect.width / 2f) * Screen.width;
            float cy = (rect.y + rect.height / 2f) * Screen.height;
            return transform.position + new Vector3((position.x - cx) * unit, (position.y - cy) * unit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float h = rect.height * Screen.height;
            float perUnit = orthographicSize > 0f ? h / (orthographicSize * 2f) : 0f;
            float cx = (rect.x + rect.width / 2f) * Screen.width;
            float cy = (rect.y + rect.height / 2f) * Screen.height;
            Vector3 d = position - transform.position;
            return new Vector3(cx + d.x * perUnit, cy + d.y * perUnit, d.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    // A sound asset; there are no sounds here, so clips are blank (length 0).
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // Plays nothing audible: keeps the state the scripts read.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Font : Object
    {
    }

    // A text asset (Resources.Load of a text file); placeholders are empty.
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
