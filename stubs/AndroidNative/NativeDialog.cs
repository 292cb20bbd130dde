// Stand-in for the native plugin's dialogs: one dialog at a time is open, with its options; the host's
// `choose OPTION` answers it (NativeDialog.Choose).
using System;
using UnityEngine;

public static class NativeDialog
{
    static string[] options;
    static Action<string> answer;

    internal static void Open(string title, string[] choices, Action<string> onAnswer)
    {
        options = choices;
        answer = onAnswer;
        Debug.Log("[Dialog] " + title + ": " + string.Join(" | ", choices));
    }

    /// <summary>Host: answers the open dialog; false when none is open or the option is not offered.</summary>
    public static bool Choose(string option)
    {
        if (answer == null || Array.IndexOf(options, option) < 0) return false;
        var a = answer;
        answer = null;
        a(option);
        return true;
    }
}
