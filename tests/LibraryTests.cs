using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Battle_Royale;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// Jobs 26 to 28 (the library parts), driven through the engine stand-in in this process; they share its
// static state (log event, PlayerPrefs, objects), so they run in the one non-parallel collection.
[Collection("InProcessGame")]
public class LibraryTests
{
    [Serializable]
    public class Foreign
    {
        public int value = 1;
    }

    private static readonly string Folder = Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));

    private static string Start()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        EngineLoop.Reset();
        return Path.Combine(Folder, Guid.NewGuid().ToString("N"));
    }

    // Loads through SaveMaster and returns the object with the warnings it logged.
    private static object Load(SaveMaster save, string file, List<string> warnings)
    {
        Application.LogCallback log = (condition, _, type) => { if (type == LogType.Warning) warnings.Add(condition); };
        Application.logMessageReceived += log;
        try
        {
            return save.Load(file);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }

    // Job 26: a profile saved in each format loads back equal (Binary and XML keep its Guid too; JsonUtility
    // keeps only Unity-serializable fields, as in Unity); a missing or damaged file loads as null with the
    // error reported.
    [Theory]
    [InlineData(SaveFormat.Binary)]
    [InlineData(SaveFormat.XML)]
    [InlineData(SaveFormat.JSON)]
    public void ProfileSavesAndLoadsBackAndBadFilesLoadAsNull(SaveFormat format)
    {
        string file = Start();
        var profile = new ProfileData
        {
            guid = Guid.NewGuid(), nick = "Tester", skin = "skin2", money = 150, daily = "{\"day\":2,\"time\":\"5\"}", emodji = 3,
            skins = new() { "skin1", "skin2" }, emodjis = new() { 1, 3 }, slots = new() { 0, 4 }, radios = 2,
            lang = Localization.PseudoLanguage.Russian, slotsUpgrade = new() { 1, 0 }, slotsVehiclesUpgrade = new() { 2 },
            adsOff = true, achievements = new() { 1, 12, 600 },
        };
        var save = new SaveMaster();
        save.Init(typeof(ProfileData), format);
        save.Save(file, profile);
        var warnings = new List<string>();
        var loaded = (ProfileData)Load(save, file, warnings);
        Assert.Empty(warnings);
        Assert.Equal(JsonUtility.ToJson(profile), JsonUtility.ToJson(loaded));
        if (format != SaveFormat.JSON)
            Assert.Equal(profile.guid, loaded.guid);

        File.WriteAllText(file, "damaged");
        Assert.Null(Load(save, file, warnings));
        Assert.Null(Load(save, file + ".missing", warnings));
        Assert.Equal(2, warnings.Count);
        Assert.Contains("FileNotFoundException", warnings[1]);
    }

    // Job 26: the binary binder lets only the save type's assembly and plain system types in; a foreign type
    // is refused, and a type of the right assembly that is not the save type is reported too.
    [Fact]
    public void BinaryLoadRefusesForeignTypesAndOtherSaveTypes()
    {
        string file = Start();
        var other = new SaveMaster();
        other.Init(typeof(Foreign), SaveFormat.Binary);
        other.Save(file, new Foreign());
        var save = new SaveMaster();
        save.Init(typeof(ProfileData), SaveFormat.Binary);
        var warnings = new List<string>();
        Assert.Null(Load(save, file, warnings));
        Assert.Contains("Type is not allowed in save data: LibraryTests+Foreign", warnings.Single());

        other.Init(typeof(DailyData), SaveFormat.Binary);
        other.Save(file, new DailyData { day = 1, time = "0" });
        Assert.Null(Load(save, file, warnings));
        Assert.Equal("Loaded ISaveData is not of Save Type: Battle_Royale.ProfileData", warnings[1]);
    }

    // A local server for HttpConnection: /api/load and /api/get answer with text, /api/post echoes the form,
    // /api/stall sends headers and then nothing, anything else is a 500.
    private sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Address;

        public Server()
        {
            Address = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    var request = context.Request;
                    var response = context.Response;
                    string body = request.Url.AbsolutePath switch
                    {
                        "/api/load" => "loaded",
                        "/api/get" => "got " + request.Headers["X-Token"],
                        "/api/post" => new StreamReader(request.InputStream).ReadToEnd(),
                        _ => null,
                    };
                    if (request.Url.AbsolutePath == "/api/stall")
                    {
                        response.ContentLength64 = 10;
                        response.OutputStream.Write(new byte[] { 1 });
                        response.OutputStream.Flush();
                        continue;
                    }
                    response.StatusCode = body == null ? 500 : 200;
                    var bytes = Encoding.UTF8.GetBytes(body ?? "error");
                    response.OutputStream.Write(bytes);
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose() => listener.Close();
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
            EngineLoop.Frame();
        Assert.True(done());
    }

    // Job 27: Load, SendPost and SendGet reach the base address given to the constructor and hand the
    // answer to the success callback (the header is sent when named).
    [Fact]
    public void RequestsGoToTheGivenAddressAndReachTheSuccessCallback()
    {
        Start();
        using var server = new Server();
        var http = new HttpConnection(server.Address + "api/");
        string loaded = null, posted = null, got = null;
        float progress = 0;
        http.Load("load", www => loaded = www.text, e => loaded = e, p => progress = p);
        var form = new WWWForm();
        form.AddField("nick", "Tester");
        form.AddField("kills", 3);
        http.SendPost("post", form, d => posted = d.text, e => posted = e);
        http.SendGet("get", "X-Token", "abc", d => got = d.text, e => got = e);
        FramesUntil(() => loaded != null && posted != null && got != null);
        Assert.Equal("loaded", loaded);
        Assert.Equal("nick=Tester&kills=3", posted);
        Assert.Equal("got abc", got);
    }

    // Job 27: an error answer, an unreachable host and a download that stalls for three seconds reach the
    // failed callback.
    [Fact]
    public void FailedRequestsReachTheFailedCallback()
    {
        Start();
        using var server = new Server();
        var http = new HttpConnection(server.Address + "api/");
        var failures = new Dictionary<string, string>();
        Action<string> failed(string name) => error => failures[name] = error;
        http.Load("missing", www => Assert.Fail("loaded"), failed("load"), null);
        http.Load("stall", www => Assert.Fail("stalled"), failed("stall"), null);
        http.SendPost("missing", new WWWForm(), d => Assert.Fail("posted"), failed("post"));
        new HttpConnection("http://127.0.0.1:" + FreePort() + "/").SendGet("get", null, null, d => Assert.Fail("got"), failed("get"));
        FramesUntil(() => failures.Count == 4);
        Assert.Equal("500 Internal Server Error", failures["load"]);
        Assert.Equal("timed-out", failures["stall"]);
        Assert.Equal("HTTP/1.1 500 Internal Server Error", failures["post"]);
        Assert.Equal("Cannot connect to destination host", failures["get"]);
    }

    // Job 28: a setting changed through SettingVar is kept in PlayerPrefs for the next start and raises
    // OnChanged; Settings.Reset clears PlayerPrefs and writes every default back.
    [Fact]
    public void SettingsAreKeptInPlayerPrefsAndResetToDefaults()
    {
        Start();
        PlayerPrefs.SetString("other", "x");
        int changed = 0;
        Settings.Inst.Sensitivity.OnChanged += () => changed++;
        Settings.Inst.Sensitivity.SetFloat(0.7f);
        EngineLoop.Reset();
        Assert.Equal(0.7f, new SettingVar("sensitivity", "0.3").Float);

        Settings.Inst.Reset();
        Assert.Equal(2, changed);
        Assert.False(PlayerPrefs.HasKey("other"));
        Assert.Equal("0.3", PlayerPrefs.GetString("sensitivity"));
        // An unparsable value reads as 0: "1.0" is no int.
        Assert.Equal(0, Settings.Inst.SoundVolume.Int);
    }

    // Job 28: CommandLine reads -port and -rate once; a value that is no number keeps the default. (The
    // process's arguments are swapped through the runtime's own field: a test host has no others.)
    [Fact]
    public void CommandLineReadsPortAndRate()
    {
        Start();
        var field = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
        var args = field.GetValue(null);
        try
        {
            field.SetValue(null, new[] { "game", "-port", "5055", "-rate", "fast" });
            var commandLine = new GameObject("CommandLine").AddComponent<CommandLine>();
            Assert.Equal(5055, commandLine.GetPort(1));
            Assert.Equal(30, commandLine.GetRate(30));
            field.SetValue(null, new[] { "game", "-port", "6000" });
            Assert.Equal(5055, commandLine.GetPort(1));
        }
        finally
        {
            field.SetValue(null, args);
        }
    }
}
