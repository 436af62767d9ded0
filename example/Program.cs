// The example host: does what the Unity player does. It opens build index 0 (or the scene named by the
// first argument), runs frames, and plays each line of standard input: a line starting with '!' is the
// player's other input (keys, axes, clicks, pads, waits), any other line is typed into the in-game
// console (back-quote, the text, Enter). It prints the log as it goes and the scene's objects (and texts) at the end.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

Scenes.Define();
string[] lines = Console.In.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
int next = 0;
// Pads given before the first frame are plugged in when the game starts.
for (; next < lines.Length && lines[next].StartsWith("!pad ") && lines[next].EndsWith(" on"); next++) Play(lines[next]);
if (args.Length > 0) Host.Open(args[0]);
else { SceneManager.LoadScene(0); Host.Step(); }
Host.Run(120);
string scene = SceneManager.GetActiveScene().name;
Console.WriteLine("--- scene " + scene + " ---");
for (; next < lines.Length; next++)
{
    Console.WriteLine("> " + lines[next]);
    if (lines[next].StartsWith("!")) Play(lines[next]);
    else Command(lines[next]);
    if (scene != SceneManager.GetActiveScene().name) Console.WriteLine("--- scene " + (scene = SceneManager.GetActiveScene().name) + " ---");
}
Console.WriteLine("--- scene objects ---");
Console.Write(Host.DumpScene());

static void Command(string line)
{
    // Back-quote until the console shows (a scene load closes it), then the line and Enter.
    for (int i = 0; i < 2 && !(CommandPrompt.TextField != null && CommandPrompt.TextField.isFocused); i++) Tap(KeyCode.BackQuote);
    if (!(CommandPrompt.TextField != null && CommandPrompt.TextField.isFocused)) { Console.WriteLine("error: no console in this scene"); return; }
    Host.Type(line);
    Host.Submit();
    Host.Run(60);
}

// !key K [seconds] (tap, or hold), !axis Name value seconds (the name may hold spaces), !click Name, !hover Name, !wait seconds,
// !pad N on|off|A|B|Start|stick X Y [seconds]
static void Play(string line)
{
    string[] w = line.Substring(1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float At(int i, float otherwise = 0) { return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : otherwise; }
    try
    {
        switch (w[0])
        {
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                Host.Press(key); Host.RunSeconds(At(2, 1f / 60)); Host.Release(key); Host.Step();
                break;
            case "axis":
                string axis = string.Join(" ", w[1..^2]); // a name may hold spaces ("Mouse X")
                Host.SetAxis(axis, At(w.Length - 2)); Host.RunSeconds(At(w.Length - 1)); Host.SetAxis(axis, 0); Host.Step();
                break;
            case "click":
            case "hover":
                GameObject go = GameObject.Find(w[1]) ?? throw new ArgumentException("no object named " + w[1]);
                if (w[0] == "click") Host.Click(go); else Host.Hover(go);
                Host.Step();
                break;
            case "wait":
                Host.RunSeconds(At(1));
                break;
            case "pad":
                var slot = (PlayerIndex)int.Parse(w[1]);
                var held = new GamePadState { IsConnected = w[2] != "off" };
                if (w[2] == "A") held.Buttons.A = ButtonState.Pressed;
                else if (w[2] == "B") held.Buttons.B = ButtonState.Pressed;
                else if (w[2] == "Start") held.Buttons.Start = ButtonState.Pressed;
                else if (w[2] == "stick") held.ThumbSticks.Left = new GamePadThumbSticks.StickValue(At(3), At(4));
                else if (w[2] != "on" && w[2] != "off") throw new ArgumentException("no pad input " + w[2]);
                GamePad.SetState(slot, held);
                if (w[2] == "on" || w[2] == "off") break;
                Host.RunSeconds(At(5, 1f / 60));
                GamePad.SetState(slot, new GamePadState { IsConnected = true });
                Host.Step();
                break;
            default:
                throw new ArgumentException("unknown input !" + w[0]);
        }
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("error: " + e.Message);
    }
}

static void Tap(KeyCode key) { Host.Press(key); Host.Step(); Host.Release(key); Host.Step(); }
