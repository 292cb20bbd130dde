using System.IO;
using UnityEngine;
using Xunit;
public class Scratch
{
    [Fact]
    public void Dump()
    {
        var host = Play.Fresh();
        host.Do("send uiController toLevelSelect");
        host.Level(0);
        host.Drag(6, 0);
        host.Do("release", "wait 2", "send uiController restartLevel", "wait 1", "touch -6 0", "wait 12");
        var shown = host.Do("move 6 0 1.5", "wait 2");
        File.WriteAllLines("/tmp/dump.txt", shown);
        File.AppendAllLines("/tmp/dump.txt", Debug.lines);
    }
}
