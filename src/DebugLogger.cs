// Collects the log messages the app writes, and tells the device spec, for the debug screens.
using System.Text;
using UnityEngine;

public class DebugLogger : MonoSingleton<DebugLogger>
{
    private static readonly StringBuilder m_Log = new StringBuilder();
    private bool m_Init;

    public void Init()
    {
        if (m_Init)
        {
            return;
        }
        m_Init = true;
        Application.logMessageReceived += OnLog;
    }

    protected override void OnFinalize()
    {
        if (m_Init)
        {
            Application.logMessageReceived -= OnLog;
        }
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (m_Log)
        {
            m_Log.Append('[').Append(type).Append("] ").AppendLine(condition);
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                m_Log.AppendLine(stackTrace);
            }
        }
    }

    public static string GetLog()
    {
        lock (m_Log)
        {
            return m_Log.ToString();
        }
    }

    public static void Clear()
    {
        lock (m_Log)
        {
            m_Log.Length = 0;
        }
    }

    public static string GetSpec()
    {
        return "Model : " + SystemInfo.deviceModel + "\n"
            + "OS : " + SystemInfo.operatingSystem + "\n"
            + "AppVer : " + Utiles.AppVer + "\n"
            + "UserID : " + Utiles.getUserID() + "\n"
            + "UUID : " + Utiles.getUUID();
    }
}
