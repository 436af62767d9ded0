// The example host: does what the Unity player does for the level scene. It loads the scene, runs
// frames, types each line of standard input into the in-game console (back-quote, the text, Enter) and
// prints the log as it goes and the scene's objects at the end.
using System;
using UnityEngine;

Scenes.Define();
Host.Open(Scenes.Level);
Host.Run(120);
Host.Press(KeyCode.BackQuote); Host.Step(); Host.Release(KeyCode.BackQuote); Host.Step();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Host.Type(line);
    Host.Submit();
    Host.Run(60);
}
Host.Press(KeyCode.BackQuote); Host.Step(); Host.Release(KeyCode.BackQuote);
Host.Run(60);
Console.WriteLine("--- scene objects ---");
Console.Write(Host.DumpScene());
