// Stands in for the DeployGate SDK: Install marks it initialized and LogDebug writes to the log.
using UnityEngine;

public static class DeployGateSDK
{
    private static bool installed;

    public static bool IsInitialized()
    {
        return installed;
    }

    public static void Install()
    {
        installed = true;
    }

    public static void LogDebug(string message)
    {
        Debug.Log("DeployGate: " + message);
    }
}
