/*
 * Wraps Unity's console logging so each message is prefixed with the real time since startup in
 * parentheses and then run through string.Format with the given values. Warning and both Debug
 * overloads are Conditional on UNITY_EDITOR, so their calls, including argument evaluation, are
 * compiled away where that symbol is undefined.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Log {
    /// <summary>
    /// Inverted result: returns true only when the check fails and an error was logged, false when
    /// the condition holds.
    /// </summary>
    public static bool Assert(bool comparison, string message = "", params object[] values) {
        if (comparison) {
            return false;
        }

        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
        return true;
    }

    public static void PauseBreak(bool comparison, string message = "", params object[] values) {
        if (comparison) {
            return;
        }

        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
        UnityEngine.Debug.Break();
    }

    public static void Error(string message, params object[] values) {
        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }

    [Conditional("UNITY_EDITOR")]
    public static void Warning(string message, params object[] values) {
        UnityEngine.Debug.LogWarning(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }

    [Conditional("UNITY_EDITOR")]
    public static void Debug(string message = "") {
        // No values reach string.Format here, so a message containing a format item such as {0}
        // throws FormatException.
        UnityEngine.Debug.Log(string.Format("(" + Time.realtimeSinceStartup + ") " + message));
    }

    [Conditional("UNITY_EDITOR")]
    public static void Debug(string message, params object[] values) {
        UnityEngine.Debug.Log(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }

    [Conditional("UNITY_EDITOR")]
    public static void Debug(object obj) {
    }
}
