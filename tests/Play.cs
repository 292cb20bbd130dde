// Shared for the tests: a fresh run of the example's scene with no saved progress, and its print.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Builds the example's scene with no saved progress and starts it.</summary>
    public static Host Fresh(System.Action beforeStart = null)
    {
        var host = new Host();
        PlayerPrefs.DeleteAll();
        beforeStart?.Invoke();
        host.Begin();
        return host;
    }

    /// <summary>Runs the commands and returns everything printed on screen.</summary>
    public static List<string> Do(this Host host, params string[] commands) => commands.SelectMany(host.Run).ToList();

    public static string Text(this Host host, string name) => host.scene[name].GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>Drags the player of the current level from its start to (x, y) over seconds.</summary>
    public static List<string> Drag(this Host host, float x, float y, float seconds = 1.5f)
    {
        var p = host.scene.player.transform.position;
        return host.Do("touch " + p.x + " " + p.y, "move " + x + " " + y + " " + seconds);
    }

    /// <summary>Opens level index nmb (0 = 1-1) and waits until the player stands at its start.</summary>
    public static List<string> Level(this Host host, int nmb) => host.Do("send uiController playLevel " + nmb, "wait 1");
}
