/*
 * Stands in for UnityEngine.Debug for code in the global namespace, such as Divider. Each log,
 * warning, error and exception call is forwarded to Unity's logger only when
 * Environment.Instance.Logging equals DebugLog.On. Otherwise the call is dropped without output.
 */
using Syreza;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Debug wrapper that blocks logs unless logging is turned on.
/// </summary>
public class Debug
{
    /// <summary>
    /// Passed straight through from Unity, with no logging check.
    /// </summary>
    public static bool isDebugBuild => UnityEngine.Debug.isDebugBuild;


    /// <summary>
    /// The caller still evaluates the message argument even when the log is dropped, so costly
    /// string building happens regardless of the setting.
    /// </summary>
    public static void Log(object message)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.Log(message);
        }
    }

    public static void Log(object message, Object context)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    public static void LogWarning(object message, Object context)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
    }

    public static void LogError(object message)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    public static void LogError(object message, Object context)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    public static void LogException(System.Exception exception)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
    public static void LogException(System.Exception exception, Object context)
    {
        if (IsDevelopment())
        {
            UnityEngine.Debug.LogException(exception, context);
        }
    }

    /// <summary>
    /// The setting is read on every call rather than cached, so changing
    /// Environment.Instance.Logging affects the very next log.
    /// </summary>
    private static bool IsDevelopment()
    {
        return Environment.Instance.Logging == DebugLog.On;
    }
}
