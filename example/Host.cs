// The engine's part: runs the scene's frames and turns typed commands into touches, keys, button
// presses and app events, then prints what changed on screen (../shared/HOST.md). No game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns each command into input or calls on the scene, then steps the engine frame by frame; every
/// command except quit and lines that are blank or start with # runs at least one frame.
/// </summary>
public class Host
{
    public Scene scene;
    /// <summary>
    /// Set by the quit command, or after a frame in which Application.quitRequested is true; once
    /// set, Frames runs no more frames and Program's loop stops reading.
    /// </summary>
    public bool stopped;
    /// <summary>
    /// The finger's last world position, kept so move can interpolate from it; release does not
    /// clear it, so a later move starts where the last touch or move ended (origin before any
    /// touch).
    /// </summary>
    Vector3 finger;

    /// <summary>Builds the scene; Start runs with the first frame (Begin).</summary>
    public Host() { scene = SceneBuilder.Build(); }

    /// <summary>Runs the first frame: every active script starts. Returns what the screen shows.</summary>
    public List<string> Begin() { Frames(1); return ScreenPrint.Take(); }

    /// <summary>
    /// Advances up to n frames and stops early after the frame in which the app asked to quit.
    /// </summary>
    void Frames(int n)
    {
        for (int i = 0; i < n && !stopped; i++)
        {
            Engine.Frame();
            stopped = Application.quitRequested;
        }
    }

    /// <summary>
    /// Commands give world coordinates on the z = 0 plane; Input takes screen points, so they go
    /// through the main camera.
    /// </summary>
    static Vector2 ToScreen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Tries int first, then float, else keeps the string: "3" gives int 3, "0.5" gives float 0.5,
    /// "on" stays a string.
    /// </summary>
    static object Arg(string s) =>
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i
        : float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : (object)s;

    /// <summary>Runs one command and returns the lines that changed on screen after it.</summary>
    public List<string> Run(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and # comments return nothing and run no frame.
        if (w.Length == 0 || w[0].StartsWith("#")) return new List<string>();
        switch (w[0])
        {
            case "send":
                // Only pairs listed in Scene.buttons can be sent, so send reaches just what an
                // on-screen button would call.
                if (w.Length < 3 || !scene.buttons.Contains((w[1], w[2]))) { Console.WriteLine("no button " + string.Join(" ", w.Skip(1))); return new List<string>(); }
                var target = scene[w[1]];
                // Words after the method are joined back into one argument, so a string argument
                // may contain spaces.
                if (w.Length > 3) target.SendMessage(w[2], Arg(string.Join(" ", w.Skip(3))));
                else target.SendMessage(w[2]);
                Frames(1);
                break;
            case "touch":
                finger = new Vector3(F(w[1]), F(w[2]));
                Input.SetFinger(ToScreen(finger.x, finger.y));
                Frames(1);
                break;
            case "move":
                var to = new Vector3(F(w[1]), F(w[2]));
                // Move frames: duration (default 0.2 s) over Engine.FrameTime, rounded, at least
                // 1; with a frame time of 0.05 s, the default gives 4 steps.
                int n = Math.Max(1, (int)Math.Round((w.Length > 3 ? F(w[3]) : 0.2f) / Engine.FrameTime));
                var from = finger;
                for (int i = 1; i <= n && !stopped; i++)
                {
                    // Step i of n puts the finger i/n of the way, so the last step lands exactly
                    // on the target.
                    finger = Vector3.Lerp(from, to, (float)i / n);
                    Input.SetFinger(ToScreen(finger.x, finger.y));
                    Frames(1);
                }
                break;
            case "release":
                Input.SetFinger(null);
                Frames(1);
                break;
            case "tap":
                // A tap is one touch frame and then one release frame, with both outputs joined in
                // order.
                var touched = Run("touch " + w[1] + " " + w[2]);
                touched.AddRange(Run("release"));
                return touched;
            case "key":
                if (!Enum.TryParse(w[1], true, out KeyCode key)) { Console.WriteLine("no key " + w[1] + " (Escape, C, B or N)"); return new List<string>(); }
                Input.PressKey(key);
                Frames(2);
                break;
            case "wait":
                Frames(Math.Max(1, (int)Math.Round(F(w[1]) / Engine.FrameTime)));
                break;
            case "pause":
            case "resume":
                // One broadcast serves both: the argument is true for pause and false for resume.
                Engine.Broadcast("OnApplicationPause", w[0] == "pause");
                Frames(1);
                break;
            case "choose":
                // An unmatched choice is reported, but a frame still runs.
                if (!NativeDialog.Choose(w[1])) Console.WriteLine("no dialog offers " + w[1]);
                Frames(1);
                break;
            case "push":
                // The push arrives as received while running (launched false), with empty data.
                GoogleCloudMessageService.instance.DeliverPush(string.Join(" ", w.Skip(1)), new Dictionary<string, object>(), false);
                Frames(1);
                break;
            case "quit":
                // Runs no frame.
                stopped = true;
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
        return ScreenPrint.Take();
    }
}
