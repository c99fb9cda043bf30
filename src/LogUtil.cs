/*
 * Passes every log, warning and error straight to Unity's Debug log with the same message object.
 */
using UnityEngine;

/// <summary>
/// 日志工具，统一转发到UnityEngine.Debug
/// </summary>
public static class LogUtil
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
