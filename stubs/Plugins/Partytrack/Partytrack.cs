// Stands in for the Partytrack SDK: start keeps the app id, and payments and events (with the custom parameters set before them) go to the log.
using System.Collections.Generic;
using UnityEngine;

public static class Partytrack
{
    private static int appId;
    private static bool started;
    private static readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

    public static void start(int app_id, string app_key)
    {
        appId = app_id;
        started = true;
        Debug.Log("Partytrack: started, app " + appId);
    }

    public static void setCustomEventParameter(string name, string value)
    {
        parameters[name] = value;
    }

    public static void sendEvent(int event_id)
    {
        Send("event " + event_id);
    }

    public static void sendPayment(string item_name, int item_num, string item_price_currency, double item_price)
    {
        Send("payment " + item_name + " x" + item_num + " " + item_price + " " + item_price_currency);
    }

    private static void Send(string what)
    {
        if (!started)
        {
            Debug.LogError("Partytrack: " + what + " before start, dropped");
            return;
        }
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            what += ", " + parameter.Key + "=" + parameter.Value;
        }
        parameters.Clear();
        Debug.Log("Partytrack: app " + appId + " " + what);
    }
}
