// Shared for the tests: a fresh run of the example's scene with no saved progress, and its print.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Builds the example's scene with no saved progress or cloud saves and starts it.</summary>
    public static Host Fresh(System.Action<Host> beforeStart = null)
    {
        var host = new Host();
        PlayerPrefs.DeleteAll();
        System.IO.File.Delete("savedgames.txt");
        beforeStart?.Invoke(host);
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

/// <summary>Level elements that a test places, wired as the Inspector would.</summary>
public static class Elements
{
    /// <summary>A plain object in level nmb's container at (x, y) with a box collider.</summary>
    public static GameObject Box(this Host host, int nmb, string name, string tag, float x, float y, float sx = 1, float sy = 1)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = host.scene.levels[nmb].transform;
        o.transform.localPosition = new Vector3(x, y, 0);
        o.transform.localScale = new Vector3(sx, sy, 1);
        o.AddComponent<Collider>();
        return o;
    }

    public static levelInfo Info(this Host host, int nmb) => host.scene.levels[nmb].GetComponent<levelInfo>();
}

public static class Pads
{
    /// <summary>A keypad (plain, timed or mover) in level nmb, wired as the Inspector would.</summary>
    public static T Pad<T>(this Host host, int nmb, string tag, float x, float y) where T : MonoBehaviour
    {
        var o = host.Box(nmb, tag, tag, x, y);
        o.AddComponent<SpriteRenderer>();
        var pad = o.AddComponent<T>();
        var info = host.Info(nmb);
        var sprites = new[] { new Sprite("pad_off"), new Sprite("pad_on") };
        switch (pad)
        {
            case keyPadManager k: k.padSprites = sprites; k.particleManager = host.scene.particleObject; k.lc = info; k.targetDoors = new GameObject[0]; info.keyPads = info.keyPads.Append(o).ToArray(); break;
            case timedKeyPadManager t: t.padSprites = sprites; t.particleManager = host.scene.particleObject; t.lc = info; t.soundController = host.scene.soundObject; t.targetDoors = new GameObject[0];
                t.timerText = new GameObject("timerText").AddComponent<TextMesh>(); t.timerTextAnim = t.timerText.gameObject.AddComponent<Animator>(); info.timedKeyPads = info.timedKeyPads.Append(o).ToArray(); break;
            case moverKeyPad m: m.padSprites = sprites; m.particleManager = host.scene.particleObject; m.parentTimer = info.gameObject; m.soundController = host.scene.soundObject;
                m.timerText = new GameObject("moverText").AddComponent<TextMesh>(); m.timerTextAnim = m.timerText.gameObject.AddComponent<Animator>(); info.movingKeypads = info.movingKeypads.Append(o).ToArray(); break;
        }
        return pad;
    }
}
