// The example: starts the scene and plays it from typed commands, one a line (../shared/HOST.md).
using System;

var host = new Host();
foreach (var line in host.Begin()) Console.WriteLine(line);
string command;
while (!host.stopped && (command = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + command);
    foreach (var line in host.Run(command)) Console.WriteLine("  " + line);
}
UnityEngine.PlayerPrefs.Save();
