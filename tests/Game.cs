using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Battle_Royale;
using UnityEngine;

/// <summary>
/// Runs the game as `dotnet run --project host` would: the host process on its own data folder,
/// fed commands on standard input; returns what it printed (standard output, then the log). The static
/// members start and drive the game in this process instead, as the host does (through Automation).
/// </summary>
public sealed class Game
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));

    // The time zone of the host runs (the TZ variable), when set.
    public string Zone;

    public string Output { get; private set; }
    public string Log { get; private set; }

    public Game Run(params string[] commands)
    {
        Directory.CreateDirectory(DataPath);
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = DataPath,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = DataPath;
        // Each host run draws the same random numbers, so a match plays out the same way every time.
        info.Environment["RANDOM_SEED"] = "1";
        // The game's crash report (LogRouter) names an outside host: web requests go to this machine.
        info.Environment["http_proxy"] = "http://127.0.0.1:9";
        info.Environment["no_proxy"] = "127.0.0.1,localhost";
        if (Zone != null)
            info.Environment["TZ"] = Zone;
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        foreach (var command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        if (!process.WaitForExit(300000))
            process.Kill(true);
        Output = output.Result;
        Log = error.Result;
        return this;
    }

    // A first start shows the licence dialog over the main menu; Accept closes it a second later and starts the
    // menu. The first start's language is Chinese; the tests read English texts, chosen in the settings.
    // RunAccepted and StartHere are that one start step, for the host and for this process.
    public Game RunAccepted(params string[] commands) =>
        Run(new[] { "wait 5", "click accept", "wait 1", "click btnSettings", "click btnEn", "key Escape" }.Concat(commands).ToArray());

    // The game's localization table, read once: a row a key, a column a language (the first row names them).
    private static readonly string[][] Table =
        File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "localization.txt")).Select(l => l.Split('\t')).ToArray();

    // The text of a key in a language: its column of the table.
    public static string Text(string key, string language) => Table.First(r => r[0] == key)[Array.IndexOf(Table[0], language)];

    private static int seed;

    // In this process: a new data folder (returned) and the engine reset, drawing from the next random seed (1, 2, 3,
    // ... in turn), so a run of the tests repeats itself while each replayed match is another.
    public static string ResetHere()
    {
        string folder = Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Environment.SetEnvironmentVariable("RANDOM_SEED", (++seed).ToString());
        EngineLoop.Reset();
        return folder;
    }

    // In this process: a fresh start (ResetHere and a new profile, as the profile's file is fixed per process; then
    // what is given, before the scene runs), the Start scene to the main menu and the licence accepted.
    public static void StartHere(Action before = null)
    {
        ResetHere();
        File.Delete(Constants.ProfileFilename);
        before?.Invoke();
        EngineLoop.Start("Start");
        EngineLoop.Run(5);
        Automation.Click("accept");
        EngineLoop.Run(1);
        Automation.Click("btnSettings");
        Automation.Click("btnEn");
        Automation.Key(KeyCode.Escape);
    }

    // Turns the camera with a drag on the screen (0.3 degree a point) and walks with the stick until the
    // character stands within the distance of the point.
    public static void WalkTo(Character c, Vector3 point, float within)
    {
        for (int i = 0; i < 15; i++)
        {
            Vector3 d = point - c.transform.position;
            d.y = 0;
            if (d.magnitude < within)
                return;
            Automation.Drag("UIRotate", Mathf.DeltaAngle(Boot.CommonCamera.Horizontal, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg) / 0.3f, 0);
            float far = Mathf.Min(d.magnitude - within, 30);
            Automation.Drag("UIStick", 0, far > 4 ? 100 : 30, far > 4 ? (far - 3) / 6.7f : 0.3f);
            EngineLoop.Run(0.5f);
        }
    }
}
