/*
 * Routes log messages tagged with a type and a level to registered listeners, to KGFDebug and to
 * an output chosen by platform. Log is the single path for Debug, Warning and Error calls: it
 * notifies listeners first, then applies the per-level LogFilter, then writes to the Unity console
 * in the editor or on iPhone and to standard output elsewhere. LogInfo and LogFatal go only to
 * KGFDebug. The synchronized registration methods all lock on the class's Type object, so they
 * cannot interleave.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;

/// <summary>
/// Simple debug logging class, that logs output to the console and allow priority levels
/// </summary>
/// 
public class CDralaviaDebug {

    /// <summary>
    /// Listeners get the raw object, type and level of every Log call, before any filtering.
    /// </summary>
    public delegate void OnLogDelegate(object obj, CDralaviaLogType logType, CDralaviaLogLevel logLevel);
    private static OnLogDelegate l;
    private static event OnLogDelegate OnLogEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { l += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { l -= value; }
    }

    /// <summary>
    /// Per-level mask of the types that are printed; clearing a type's bit silences it at that
    /// level, though listeners still see it. Any level passed to Log needs an entry here, or the
    /// dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<CDralaviaLogLevel, CDralaviaLogType> LogFilter =

        new Dictionary<CDralaviaLogLevel, CDralaviaLogType>
    {
        {CDralaviaLogLevel.Debug, CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication |
                             CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO |
                             CDralaviaLogType.Logic | CDralaviaLogType.Mail | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity },

        {CDralaviaLogLevel.Warning, CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication |
                             CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO |
                             CDralaviaLogType.Logic | CDralaviaLogType.Mail  | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity },

        {CDralaviaLogLevel.Error, CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication |
                             CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO |
                             CDralaviaLogType.Logic | CDralaviaLogType.Mail | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity }
    };

    ///<summary>
    /// Log text output to editor console
    ///</summary>
    ///
    public static void Log(object _Obj, CDralaviaLogType type, CDralaviaLogLevel level)
    {
        // Listeners run before the filter, so they also receive messages the filter suppresses.
        if (l != null)
            l(_Obj, type, level);

        if ((LogFilter[level] & type) == 0)
            return;

        // The type name is padded to 15 characters so messages line up, e.g. type IO with text x
        // gives "[IO             ] x".
        string message = "[" + (type.ToString()).PadRight(15, ' ') + "] " + _Obj.ToString();

        // Levels are tested as bit flags in the order Debug, Warning, Error, so a value with
        // several flags takes the first branch that matches.
        if ((level & CDralaviaLogLevel.Debug) == CDralaviaLogLevel.Debug)
        {
            KGFDebug.AddLogDelayed(KGFeDebugLevel.eDebug, _Obj.ToString(), type.ToString());

            // The editor and iPhone use the Unity console; other players write to standard output,
            // where warnings and errors are marked with a WARNING: or ERROR: prefix.
            if (CDralaviaAppInfo.IsInEditor() || (Application.platform == RuntimePlatform.IPhonePlayer))
                UnityEngine.Debug.Log(message);
            else
                Console.Out.WriteLine(message);
        }
        else if ((level & CDralaviaLogLevel.Warning) == CDralaviaLogLevel.Warning)
        {
            KGFDebug.AddLogDelayed(KGFeDebugLevel.eWarning, _Obj.ToString(), type.ToString());

            if (CDralaviaAppInfo.IsInEditor() || (Application.platform == RuntimePlatform.IPhonePlayer))
                UnityEngine.Debug.LogWarning(message);
            else
                Console.Out.WriteLine("WARNING: " + message);
        }
        else if ((level & CDralaviaLogLevel.Error) == CDralaviaLogLevel.Error)
        {
            KGFDebug.AddLogDelayed(KGFeDebugLevel.eError, _Obj.ToString(), type.ToString());

            if (CDralaviaAppInfo.IsInEditor() || (Application.platform == RuntimePlatform.IPhonePlayer))
                UnityEngine.Debug.LogError(message);
            else
                Console.Out.WriteLine("ERROR: " + message);
        }
    }
    /// <summary>
    /// Shorthand overloads default the level to Debug and, where omitted, the type to Default.
    /// </summary>
    public static void Log(object _Obj, CDralaviaLogType type)
    {
        Log(_Obj, type, CDralaviaLogLevel.Debug);
    }
    public static void Log(object _Obj) {
        Log(_Obj, CDralaviaLogType.Default, CDralaviaLogLevel.Debug);
    }

    /*
     * Error level logs
     */
    public static void LogError(object _Obj, CDralaviaLogType type) {
        CDralaviaDebug.Log(_Obj, type, CDralaviaLogLevel.Error);
    }

    public static void LogError(object _Obj) {
        CDralaviaDebug.Log(_Obj, CDralaviaLogType.Default, CDralaviaLogLevel.Error);
    }

    /*
     * Warning level logs
     */
    public static void LogWarning(object _Obj, CDralaviaLogType type) {
        CDralaviaDebug.Log(_Obj, type, CDralaviaLogLevel.Warning);
    }

    public static void LogWarning(object _Obj) {
        CDralaviaDebug.Log(_Obj, CDralaviaLogType.Default, CDralaviaLogLevel.Warning);
    }

    /// <summary>
    /// Info skips listeners, LogFilter and the console; it reaches only KGFDebug.
    /// </summary>
    public static void LogInfo(object _Obj, CDralaviaLogType type)
    {
        KGFDebug.AddLogDelayed(KGFeDebugLevel.eInfo, _Obj.ToString(), type.ToString());
    }

    public static void LogInfo(object _Obj)
    {
        LogInfo(_Obj, CDralaviaLogType.Default);
    }

    /// <summary>
    /// Same KGFDebug-only path as LogInfo.
    /// </summary>
    public static void LogFatal(object _Obj, CDralaviaLogType type)
    {
        KGFDebug.AddLogDelayed(KGFeDebugLevel.eFatal, _Obj.ToString(), type.ToString());
    }

    public static void LogFatal(object _Obj)
    {
        LogFatal(_Obj, CDralaviaLogType.Default);
    }


    /// <summary>Check if a condition is set, otherwise print the failed assertion and throw an exception</summary>
    /// 
    public static void Assert(bool condition, string message)
    {
        // The failure is logged as a Default-type Error before throwing, so it reaches listeners
        // and the console even if the exception is caught. An empty message yields just "ASSERTION
        // ERROR"; message must not be null, since its Length is read.
        if (condition == false) {
            CDralaviaDebug.LogError("ASSERTION ERROR" + (message.Length>0 ? ": " + message:""));
            throw new Exception("ASSERTION ERROR" + (message.Length > 0 ? ": " + message : ""));
        }
    }
    /// <summary>Check if a condition is set, otherwise print the failed assertion and throw an exception</summary>
    /// 
    public static void Assert(bool condition)
    {
        Assert(condition, "");
    }

    /// <summary>
    /// Removing before adding means registering the same delegate twice still leaves one entry, so
    /// each message reaches it once.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddLogEvent(OnLogDelegate _LogDelegate)
    {
        // Remove first to make shure not to add twice
        l -= _LogDelegate;

        l += _LogDelegate;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveLogEvent(OnLogDelegate _LogDelegate)
    {
        l -= _LogDelegate;
    }
}
