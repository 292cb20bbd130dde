// Stand-in for the AppsFlyer attribution SDK (an outside service). trackAppLaunch prints the app id
// and sandbox setting that were set; loadConversionData sends an organic install's media source and
// campaign (JSON) to the named callback object and method.
using UnityEngine;

public static class AppsFlyer
{
    static string appId;
    static bool sandbox;

    public static void setAppsFlyerKey(string key) { }
    public static void setAppID(string id) => appId = id;
    public static void setIsDebug(bool value) { }
    public static void setIsSandbox(bool value) => sandbox = value;
    public static void createValidateInAppListener(string callbackObject, string success, string failure) { }
    public static void trackAppLaunch() => Debug.Log("[AppsFlyer] app launch tracked for " + appId + (sandbox ? " (sandbox)" : ""));

    public static void loadConversionData(string callbackObject, string callbackMethod, string errorMethod)
    {
        var receiver = GameObject.Find(callbackObject);
        if (receiver == null) { Debug.LogError("[AppsFlyer] no callback object " + callbackObject); return; }
        receiver.SendMessage(callbackMethod, "{\"media_source\":\"organic\",\"campaign\":\"organic\"}");
    }
}
