// Stand-in for the AppsFlyer attribution SDK (an outside service). The setters keep their values,
// trackAppLaunch prints, loadConversionData sends an organic install's conversion data (JSON) to the
// named callback object and method.
using UnityEngine;

public static class AppsFlyer
{
    static string devKey, appId;
    static bool debug, sandbox;

    public static void setAppsFlyerKey(string key) => devKey = key;
    public static void setAppID(string id) => appId = id;
    public static void setIsDebug(bool value) => debug = value;
    public static void setIsSandbox(bool value) => sandbox = value;
    public static void createValidateInAppListener(string callbackObject, string success, string failure) { }
    public static void trackAppLaunch() => Debug.Log("[AppsFlyer] app launch tracked for " + appId + (sandbox ? " (sandbox)" : ""));

    public static void loadConversionData(string callbackObject, string callbackMethod, string errorMethod)
    {
        var receiver = GameObject.Find(callbackObject);
        if (receiver == null) { Debug.LogError("[AppsFlyer] no callback object " + callbackObject); return; }
        receiver.SendMessage(callbackMethod, "{\"af_status\":\"Organic\",\"media_source\":\"organic\",\"campaign\":\"organic\",\"is_first_launch\":true}");
    }
}
