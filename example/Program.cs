// The example host: does what the Unity player does for the level scene (or the scene named by its argument). It loads the scene, runs
// frames, types each line of standard input into the in-game console (back-quote, the text, Enter) and
// prints the log as it goes and the scene's objects at the end.
using System;
using UnityEngine;

Scenes.Define();
Host.Open(args.Length > 0 ? args[0] : Scenes.Level);
Host.Run(120);
string line;
while ((line = Console.ReadLine()) != null)
{
    // Back-quote until the console shows (a scene load closes it), then the line and Enter.
    for (int i = 0; i < 2 && !(CommandPrompt.TextField != null && CommandPrompt.TextField.isFocused); i++)
    {
        Host.Press(KeyCode.BackQuote); Host.Step(); Host.Release(KeyCode.BackQuote); Host.Step();
    }
    Console.WriteLine("> " + line);
    Host.Type(line);
    Host.Submit();
    Host.Run(60);
}
Console.WriteLine("--- scene objects ---");
Console.Write(Host.DumpScene());
