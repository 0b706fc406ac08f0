/*
 * Collects log lines in memory, each with a trailing newline, and on Print sends them as one Unity
 * log message and empties the list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class DelayedLog
{
    private static readonly List<string> LogList = new List<string>(10000);
    
    public static void Log(string txt)
    {
        LogList.Add(txt + "\n");
    }

    public static void Print()
    {
        var builder = new StringBuilder(LogList.Count);
        foreach (var msg in LogList)
        {
            builder.Append(msg);
        }

        LogList.Clear();

        Debug.Log(builder.ToString());
    }
}
