// Stand-in for Unity's API: UnityEngine.Debug. Writes to stderr with a level prefix; errors, exceptions and failed
// asserts are also recorded in Driver.Errors so that tests can check that none happened.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + " " + (message ?? "Null"));

        public static void Log(object message) => Write("[Log]", message);
        public static void LogWarning(object message) => Write("[Warning]", message);

        public static void LogError(object message)
        {
            Write("[Error]", message);
            Driver.Errors.Add((message ?? "Null").ToString());
        }

        public static void LogException(Exception exception)
        {
            Write("[Exception]", exception);
            Driver.Errors.Add(exception == null ? "Null exception" : exception.GetType().Name + ": " + exception.Message);
        }
    }
}
