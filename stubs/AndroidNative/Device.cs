// Stand-in for the Android native plugin's dialogs, device calls and messaging (GCM). The rate popup
// is a dialog (RATED, REMIND, DECLINED) answered by the host's `choose`; popups, messages, the share
// intent and the rating page print. Messaging: registration succeeds, the last message is empty, and
// DeliverPush hands a push to the handlers (the host's `push` command and the tests).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp
{
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        var popup = new AndroidRateUsPopUp();
        NativeDialog.Open(title + " " + message, new[] { "RATED", "REMIND", "DECLINED" },
            choice => popup.ActionComplete?.Invoke((AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), choice)));
        return popup;
    }
}

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url) => Debug.Log("[Android] rating page " + url);
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string subject) => Debug.Log("[Android] share: " + caption + " / " + message);
}

public static class AndroidMessage
{
    public static void Create(string title, string message) => Debug.Log("[Android] message: " + title + message);
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) => Debug.Log("[Android] popup: " + title + " " + message);
}

public class AndroidActivityResult
{
    public int code;
    public int requestId;
}

public class AndroidApp
{
    static AndroidApp app;
    public static AndroidApp instance => app ?? (app = new AndroidApp());
    public event Action<AndroidActivityResult> OnActivityResult;
}

public class GP_GCM_RegistrationResult
{
    public bool IsSucceeded;
}

public class GoogleCloudMessageService
{
    static GoogleCloudMessageService service;
    public static GoogleCloudMessageService instance => service ?? (service = new GoogleCloudMessageService());
    public static GoogleCloudMessageService Instance => instance;
    public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;
    public static event Action<string> ActionCouldMessageLoaded;
    public static event Action<string, Dictionary<string, object>> ActionGCMPushLaunched;
    public static event Action<string, Dictionary<string, object>> ActionGCMPushReceived;

    public void RgisterDevice()
    {
        Debug.Log("[GCM] device registered");
        ActionCMDRegistrationResult?.Invoke(new GP_GCM_RegistrationResult { IsSucceeded = true });
    }

    public void LoadLastMessage() => ActionCouldMessageLoaded?.Invoke("");
    public void Init() { }

    /// <summary>A push arrives (launched: the app was opened from it).</summary>
    public void DeliverPush(string message, Dictionary<string, object> data, bool launched)
    {
        if (launched) ActionGCMPushLaunched?.Invoke(message, data);
        else ActionGCMPushReceived?.Invoke(message, data);
    }
}
