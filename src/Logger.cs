using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Use everywhere to log messages.
/// </summary>
public static class Logger
{
    public static bool DebugLogEnabled = false;

    public static List<ErrorWithKind> errors = new List<ErrorWithKind>();

    private static string GetPrefix(LogPrefixKind logPrefix, string s)
    {
        return logPrefix == LogPrefixKind.None ? s : "[<color=#7A7AA3>" + logPrefix + "</color>] " + s;
    }

    public static void e(LogPrefixKind logPrefix, string s)
    {
        Debug.LogError(GetPrefix(logPrefix, s));
    }

    public static void d(LogPrefixKind logPrefix, string s)
    {
        Debug.Log(GetPrefix(logPrefix, s));
    }

    public static void w(LogPrefixKind logPrefix, string s)
    {
        Debug.LogWarning(GetPrefix(logPrefix, s));
    }

    public static void LogError(string s)
    {
        AddError(s, ErrorKind.Error);
        Debug.LogError(s);
    }

    public static void LogWarning(string s)
    {
        AddError(s, ErrorKind.Warning);
        Debug.LogWarning(s);
    }

    public static void Log(string s)
    {
        AddError(s, ErrorKind.Debug);
        Debug.Log(s);
    }

    public static void e(string s)
    {
        AddError(s, ErrorKind.Error);
        Debug.LogError(s);
    }

    /// <summary>
    /// <para>Just log the message.</para>
    /// </summary>
    /// <param name="s">Message to log.</param>
    public static void d(string s)
    {
        AddError(s, ErrorKind.Warning);
        Debug.Log(s);
    }

    public static void w(string s)
    {
        AddError(s, ErrorKind.Warning);
        Debug.LogWarning(s);
    }

    private static void AddError(string s, ErrorKind kind)
    {
        while (errors.Count > 10)
        {
            errors.RemoveAt(0);
        }

        if (errors.Count == 0 || errors[errors.Count - 1].Message != s)
        {
            errors.Add(new ErrorWithKind() { Message = s, ErrorKind = kind });
        }
    }

    public static object describe(byte[] data)
    {
        return new object();
    }

    #region LogHandler

    /// <summary>
    /// Collect information about errors, exceptions and asserts.
    /// </summary>
    private static void HandleLog(string logString, string stackTrace, LogType type)
    {
        if ((type == LogType.Error || type == LogType.Exception || type == LogType.Assert) &&
            !logString.Contains("because the networkView 'AllocatedID:") &&
            !logString.Contains("not found during lookup") &&
            !logString.Contains("Couldn't perform remote Network.Destroy"))
        {
            StatisticCollector.Error(type, logString, stackTrace, false);
        }

        switch (type)
        {
            case LogType.Exception:
            case LogType.Assert:
            case LogType.Error:
                Debug.LogError(logString);
                break;
            case LogType.Warning:
                Debug.LogWarning(logString);
                break;
            case LogType.Log:
                Debug.Log(logString);
                break;
            default:
                Debug.LogError(logString);
                break;
        }
    }

    /// <summary>
    /// Registers handler on log messages in Unity.
    /// </summary>
    public static void RegisterCustomLogHandler()
    {
        Application.logMessageReceived += new Application.LogCallback(HandleLog);
    }

    /// <summary>
    /// Unregisters log message handler.
    /// </summary>
    public static void UnRegisterCustomLogHandler()
    {
        Application.logMessageReceived -= new Application.LogCallback(HandleLog);
    }

    #endregion
}
