// Stands in for the ECPN push-notification plug-in: Register asks for a device token, which never comes here, as no push service is reachable.
using System;
using UnityEngine;

public class ECPNManager : MonoSingleton<ECPNManager>
{
    public void Register(string projectId, Action<string> onDeviceToken)
    {
        Debug.LogWarning("ECPNManager: no push service to register project " + projectId + " with; no device token");
    }
}
