// Debug checks: ASSERT logs a failed condition as an error; SendDebugLog writes the collected log and device spec to a file.
using System.IO;
using UnityEngine;

public static class DebugCommon
{
    public static void ASSERT(bool condition, string message = "")
    {
        if (!condition)
        {
            Debug.LogError("ASSERT: " + message);
        }
    }

    public static void SendDebugLog()
    {
        string path = Path.Combine(Application.temporaryCachePath, "debuglog.txt");
        File.WriteAllText(path, DebugLogger.GetSpec() + "\n\n" + DebugLogger.GetLog());
        Debug.Log("debug log written to " + path);
    }
}
