// Stand-in for the AppsFlyer analytics plug-in (not its code): each call prints a line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: key " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("AppsFlyer: app " + appleAppId);
    }

    public static void init(string key, string callbackObject)
    {
        Debug.Log("AppsFlyer: init");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: " + eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)));
    }
}
