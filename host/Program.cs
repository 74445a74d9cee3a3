// The start: the player. Loads the Start scene, then reads one command a line from standard input until
// `quit`, end of input or Application.Quit (commands: see README.md "Start the game"; mechanics: Automation).
using System;
using System.Globalization;
using UnityEngine;

EngineLoop.Start("Start");
string line;
while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
{
    // Command, name, and the rest of the line (the text to type, or the drag's numbers).
    string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0) continue;
    if (a[0] == "quit") break;
    string rest = a.Length > 2 ? a[2] : "";
    string[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    bool found = true;
    try
    {
        switch (a[0])
        {
            case "wait": EngineLoop.Run(Num(a[1])); break;
            case "screen": Console.Write(Automation.Screen()); break;
            case "click": found = Automation.Click(a[1]); break;
            case "hold": found = Automation.Hold(a[1], Num(n[0])); break;
            case "type": found = Automation.Type(a[1], rest); break;
            case "drag": found = Automation.Drag(a[1], Num(n[0]), Num(n[1]), n.Length > 2 ? Num(n[2]) : 0); break;
            case "key": Automation.Key(Enum.Parse<KeyCode>(a[1], true)); break;
            default: Console.WriteLine("error: unknown command: " + line); break;
        }
        if (!found) Console.WriteLine("error: not found: " + a[1]);
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
    {
        Console.WriteLine("error: bad arguments: " + line);
    }
}

static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
