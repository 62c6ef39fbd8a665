/*
 * Wraps UnityEngine.Debug so each distinct message text is logged at most once for the life of the
 * process. Every public overload funnels into LogOnce, which checks a static set of message
 * strings before dispatching to Debug by log type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class DebugOnce
{
    private static bool logsEnabled = true;
    /// <summary>
    /// Keyed on message.ToString() alone, so the same text sent as a warning after a plain log is
    /// suppressed, and the set only grows.
    /// </summary>
    private static HashSet<String> onceMessages = new HashSet<String>();

    public static void Log(object message)
    {
        LogOnce(message, LogType.Log, null);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Log, context);
    }

    public static void LogWarning(object message)
    {
        LogOnce(message, LogType.Warning, null);
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Warning, context);
    }

    public static void LogError(object message)
    {
        LogOnce(message, LogType.Error, null);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Error, context);
    }

    public static void LogException(Exception exception)
    {
        LogOnce(exception, LogType.Exception, null);
    }

    public static void LogException(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Exception, context);
    }

    public static void LogAssert(object message)
    {
        LogOnce(message, LogType.Assert, null);
    }

    public static void LogAssert(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Assert, context);
    }

    private static void LogOnce(object message, LogType logType, UnityEngine.Object context)
    {
        if (!logsEnabled)
        {
            return;
        }

        // The message must not be null, because ToString is called on it.
        if (onceMessages.Contains(message.ToString()))
        {
            return;
        }
        
        // The text is recorded before logging, so a later call with an equal string is dropped
        // even if it carries a different context object.
        onceMessages.Add(message.ToString());
        Log(message, logType, context);
    }

    private static void Log(object message, LogType logType, UnityEngine.Object context)
    {
        switch (logType)
        {
            case LogType.Log:
                Debug.Log(message, context);
                break;
            case LogType.Warning:
                Debug.LogWarning(message, context);
                break;
            case LogType.Error:
                Debug.LogError(message, context);
                break;
            case LogType.Exception:
                // Any exception thrown by Debug.LogException is swallowed, so logging cannot pass
                // an error up to the caller.
                try
                {
                    Debug.LogException(message as Exception, context);
                }
                catch (Exception)
                {
                    // no reaction
                }
                break;
            case LogType.Assert:
                break;
            default:
                break;
        }
    }
}
