using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the game as `dotnet run --project host` would: the host process on its own data folder,
/// fed commands on standard input; returns what it printed (standard output, then the log).
/// </summary>
public sealed class Game
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));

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
}
