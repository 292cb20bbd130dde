// Stand-in for the game engine's Debug, Application and SystemInfo. Log lines print as they happen
// and are kept for the tests; OpenURL prints the address; Quit asks the host to stop.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Not an engine API: every line logged since the scene began, and the errors.</summary>
        public static List<string> lines = new List<string>();
        public static List<string> errors = new List<string>();

        public static void Log(object message) { lines.Add(message?.ToString()); Console.WriteLine("log: " + message); }
        public static void LogError(object message) { lines.Add(message?.ToString()); errors.Add(message?.ToString()); Console.WriteLine("error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Not an engine API: set by Quit for the host.</summary>
        public static bool quitRequested;

        public static void Quit() { quitRequested = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("open " + url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }
}
