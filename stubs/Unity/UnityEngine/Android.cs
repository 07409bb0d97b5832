// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (Unity's bridge to the Android activity).
// This machine has no Android activity: each call the scripts make is answered plainly, and where
// native code would answer through UnitySendMessage, the answer goes (on the next frame) to the
// object carrying AndroidCallback: payments come back unpaid, WeChat sign-in is refused (ShowAlert),
// TakePhoto gives a blank picture, installedAPK is false.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string _className;

        internal AndroidJavaObject(string className)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Activity.Call(this, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object r = Activity.Call(this, methodName, args);
            return r is T ? (T)r : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("currentActivity");
            }
            Debug.Log("AndroidJavaObject " + _className + ".GetStatic(" + fieldName + "): no Android here");
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // The activity's Java methods the scripts call.
    internal static class Activity
    {
        internal static object Call(AndroidJavaObject target, string method, object[] args)
        {
            string shown = target._className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")";
            if (target._className != "currentActivity")
            {
                Debug.Log("Android call " + shown + ": no Android here");
                return null;
            }
            switch (method)
            {
                case "order":
                    // AIPay billing: no payment is made; the result code "1" is not "0" (success).
                    Debug.Log("Android call " + shown + ": no billing here, answered unpaid");
                    Answer("MegCallback", "1");
                    return null;
                case "onPayment":
                    // IAPay billing: no payment is made; the result text is not "充值成功".
                    Debug.Log("Android call " + shown + ": no billing here, answered unpaid");
                    Answer("onPaymentCallBack", "充值失败");
                    return null;
                case "WechatCall":
                    // No WeChat app: sign-in refused, told to the user through AndroidCallback.ShowAlert.
                    Debug.Log("Android call " + shown + ": no WeChat here, sign-in refused");
                    Answer("ShowAlert", "微信登录失败");
                    return null;
                case "TakePhoto":
                    // No camera or gallery: a blank picture is saved where the native side saves one.
                    string file = Path.Combine(Application.persistentDataPath, "image.jpg");
                    File.WriteAllBytes(file, Texture2D.BlankPng(128, 128));
                    Debug.Log("Android call " + shown + ": no camera here, blank picture saved to " + file);
                    Answer("HeadImage", file);
                    return null;
                case "installedAPK":
                    Debug.Log("Android call " + shown + ": no Android apps here, not installed");
                    return false;
                default:
                    Debug.Log("Android call " + shown + ": no Android here");
                    return null;
            }
        }

        // UnitySendMessage to the object carrying AndroidCallback, delivered on the next frame.
        static void Answer(string method, string message)
        {
            EngineLoop.Post(delegate
            {
                Type type = TypeFinder.FindComponentType("AndroidCallback");
                Object[] found = type != null ? Object.FindObjectsOfType(type) : new Object[0];
                if (found.Length == 0)
                {
                    Debug.Log("Android answer " + method + "(" + message + "): no AndroidCallback object in the scene");
                    return;
                }
                ((Component)found[0]).gameObject.SendMessage(method, message);
            });
        }
    }
}
