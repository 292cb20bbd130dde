// Stand-in for the Everyplay recording SDK (an outside service): ready for recording as soon as a
// handler subscribes; start, pause, resume and stop with metadata; PlayLastRecording prints the last
// recording's metadata; Show and the sharing modal print.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    static bool recording, paused;
    static Dictionary<string, object> metadata = new Dictionary<string, object>();
    static Dictionary<string, object> last;

    public static event ReadyForRecordingDelegate ReadyForRecording { add => value(true); remove { } }

    public static bool IsRecording() => recording;
    public static bool IsPaused() => paused;
    public static void StartRecording() { recording = true; paused = false; metadata = new Dictionary<string, object>(); Debug.Log("[Everyplay] recording"); }
    public static void PauseRecording() { if (recording) { paused = true; Debug.Log("[Everyplay] recording paused"); } }
    public static void ResumeRecording() { paused = false; Debug.Log("[Everyplay] recording resumed"); }
    public static void SetMetadata(string key, object value) => metadata[key] = value;

    public static void StopRecording()
    {
        recording = paused = false;
        last = metadata;
        Debug.Log("[Everyplay] recording stopped " + Describe(last));
    }

    public static void PlayLastRecording() => Debug.Log(last == null ? "[Everyplay] no recording" : "[Everyplay] playing recording " + Describe(last));
    public static void Show() => Debug.Log("[Everyplay] hub");
    public static void ShowSharingModal() => Debug.Log("[Everyplay] sharing " + (last == null ? "" : Describe(last)));
    static string Describe(Dictionary<string, object> m) => "{" + string.Join(", ", m.Select(p => p.Key + ": " + p.Value)) + "}";
}
