// Stand-in for UnityEngine.Debug (Unity engine log): one line on stdout per message, and the
// callback given to Application.RegisterLogCallback. Callable from any thread.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly object _lock = new object();
        [ThreadStatic] static bool _inCallback;

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), null);
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            string stack = exception.StackTrace ?? "";
            if (exception.InnerException != null)
            {
                stack += "\nInner: " + exception.InnerException;
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, stack);
        }

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        // stackTrace null: the caller's stack, taken only when a log callback wants it.
        static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] "
                : type == LogType.Exception ? "[Exception] " : "[Error] ";
            string line = prefix + condition;
            if (type == LogType.Exception)
            {
                // One line: the exception and the frame that threw it.
                string first = stackTrace.Split('\n')[0].Trim();
                if (first.Length > 0)
                {
                    line += " (" + first + ")";
                }
            }
            lock (_lock)
            {
                Console.Out.WriteLine(line);
            }
            // The callback runs on whichever thread logged; Unity's RegisterLogCallback gets
            // main-thread messages only, so a handler here may run off the main thread.
            Application.LogCallback cb = Application._logCallback;
            if (cb == null || _inCallback)
            {
                return;
            }
            if (stackTrace == null)
            {
                stackTrace = new StackTrace(2, true).ToString();
            }
            _inCallback = true;
            try
            {
                cb(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (_lock)
                {
                    Console.Out.WriteLine("[Exception] in log callback: " + e.GetType().Name + ": " + e.Message);
                }
            }
            finally
            {
                _inCallback = false;
            }
        }
    }
}
