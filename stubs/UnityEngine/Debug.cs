// Stand-in for Unity's API: UnityEngine.Debug. Writes to stderr with a level prefix; errors, exceptions and failed
// asserts are also recorded in Driver.Errors so that tests can check that none happened.
using System;
using StandIn;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + " " + (message ?? "Null"));

        public static void Log(object message) => Write("[Log]", message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning]", message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogError(object message)
        {
            Write("[Error]", message);
            Driver.Errors.Add((message ?? "Null").ToString());
        }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Write("[Exception]", exception);
            Driver.Errors.Add(exception == null ? "Null exception" : exception.GetType().Name + ": " + exception.Message);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition) { if (!condition) AssertFailed("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) AssertFailed(message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) AssertFailed(message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) AssertFailed(string.Format(format, args)); }
        static void AssertFailed(object message)
        {
            Write("[Assert]", message);
            Driver.Errors.Add("Assertion failed: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
