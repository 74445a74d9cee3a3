using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Battle_Royale;
using UnityEngine;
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
        string file = Path.Combine(Game.ResetHere(), "save");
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
        string file = Path.Combine(Game.ResetHere(), "save");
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
                    if (request.Url.AbsolutePath == "/api/stall")
                    {
                        response.ContentLength64 = 10;
                        response.OutputStream.Write(new byte[] { 1 });
                        continue;
                    }
                    string body = request.Url.AbsolutePath switch
                    {
                        "/api/load" => "loaded",
                        "/api/get" => "got " + request.Headers["X-Token"],
                        "/api/post" => new StreamReader(request.InputStream).ReadToEnd(),
                        _ => null,
                    };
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

    // Runs frames until done, for up to 30 s of real time (a UnityWebRequest's frames do not wait for it).
    private static void FramesUntil(Func<bool> done)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < 30)
            EngineLoop.Frame();
        Assert.True(done());
    }

    // Job 27: Load, SendPost and SendGet reach the base address given to the constructor and hand the
    // answer to the success callback (the header is sent when named).
    [Fact]
    public void RequestsGoToTheGivenAddressAndReachTheSuccessCallback()
    {
        Game.ResetHere();
        using var server = new Server();
        var http = new HttpConnection(server.Address + "api/");
        string loaded = null, posted = null, got = null;
        http.Load("load", www => loaded = www.text, e => loaded = e, null);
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
        Game.ResetHere();
        using var server = new Server();
        var http = new HttpConnection(server.Address + "api/");
        var failures = new Dictionary<string, string>();
        Action<string> failed(string name) => error => failures[name] = error;
        http.Load("missing", www => Assert.Fail("loaded"), failed("load"), null);
        http.Load("stall", www => Assert.Fail("stalled"), failed("stall"), null);
        http.SendPost("missing", new WWWForm(), d => Assert.Fail("posted"), failed("post"));
        new HttpConnection("http://127.0.0.1:" + FreePort() + "/").SendGet("get", null, null, d => Assert.Fail("got"), failed("get"));
        FramesUntil(() => failures.Count == 4);
        // The errors are the web layer's own and passed on as they are; the stall is HttpConnection's timeout.
        Assert.All(new[] { "load", "post", "get" }, name => Assert.NotEqual("timed-out", failures[name]));
        Assert.Equal("timed-out", failures["stall"]);
    }

    // Job 28: a setting changed through SettingVar is kept in PlayerPrefs for the next start; Settings.Reset
    // clears PlayerPrefs, writes every default back and tells the listeners. (The game's Settings singleton
    // outlives EngineLoop.Reset, so a new start here also drops it.)
    [Fact]
    public void SettingsAreKeptInPlayerPrefsAndResetToDefaults()
    {
        var instance = typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        Game.ResetHere();
        instance.SetValue(null, null);
        PlayerPrefs.SetString("other", "x");
        Settings.Inst.Sensitivity.SetFloat(0.7f);
        EngineLoop.Reset();
        instance.SetValue(null, null);
        var settings = Settings.Inst;
        Assert.Equal(0.7f, settings.Sensitivity.Float);

        int changed = 0;
        settings.Sensitivity.OnChanged += () => changed++;
        settings.Reset();
        Assert.Equal(1, changed);
        Assert.False(PlayerPrefs.HasKey("other"));
        Assert.Equal("0.3", PlayerPrefs.GetString("sensitivity"));
        // A device whose culture has a comma decimal reads and writes the values with a dot all the same.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        float sensitivity = settings.Sensitivity.Float;
        settings.Sensitivity.SetFloat(0.3f);
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(0.3f, sensitivity);
        Assert.Equal("0.3", PlayerPrefs.GetString("sensitivity"));
        // An unparsable value reads as 0: "1.0" is no int.
        Assert.Equal(0, settings.SoundVolume.Int);
    }

    // Requests to the crash-report host (fixed in LogRouter) go to a local listener in this test process, set
    // before any request is made; every other address is reached directly.
    internal sealed class ReportCatcher : IWebProxy
    {
        public static readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);

        [ModuleInitializer]
        internal static void Route()
        {
            Listener.Start();
            HttpClient.DefaultProxy = new ReportCatcher();
        }

        public ICredentials Credentials { get; set; }
        public Uri GetProxy(Uri destination) => new Uri("http://" + Listener.LocalEndpoint);
        public bool IsBypassed(Uri host) => host.Host != "logs-01.loggly.com";

        // Answers one request and returns its request line and form fields.
        public static (string, Dictionary<string, string>) Receive()
        {
            using var client = Listener.AcceptTcpClient();
            var reader = new StreamReader(client.GetStream());
            string line = reader.ReadLine(), header;
            int length = 0;
            while ((header = reader.ReadLine()) != "")
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(header.Substring(15));
            var body = new char[length];
            reader.ReadBlock(body, 0, length);
            client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"));
            return (line, new string(body).Split('&').Select(f => f.Split('='))
                .ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1])));
        }
    }

    // Job 28: the game's LogRouter reports the first exception logged (with the device, version and PlayFab id)
    // to the bulk address of its logging service, and only that one.
    [Fact]
    public async Task FirstExceptionIsReportedOnce()
    {
        Game.StartHere();
        var report = Task.Run(ReportCatcher.Receive);
        Debug.LogException(new InvalidOperationException("boom"));
        FramesUntil(() => report.IsCompleted);
        var (line, fields) = await report;
        Assert.StartsWith("POST http://logs-01.loggly.com/bulk/YOUR_LOGGLY_TOKEN/" + Application.platform + "/ ", line);
        Assert.Equal("InvalidOperationException: boom", fields["_condition"]);
        Assert.Equal(Application.version, fields["_version"]);
        Assert.Equal(Boot.PlayFabClient.PlayFabClientId, fields["_playFabId"]);
        Assert.Equal(Application.platform.ToString(), fields["platform"]);

        Debug.LogException(new InvalidOperationException("again"));
        EngineLoop.Run(1);
        Assert.False(ReportCatcher.Listener.Pending());
        EngineLoop.Reset();
    }

    // DebugConsole has no test: its log is only drawn with GUI, which the stand-in does not draw, and the
    // game never creates it.

    // Job 28: CommandLine reads -port and -rate once; a value that is no number keeps the default. (The
    // process's arguments are swapped through the runtime's own field: a test host has no others.)
    [Fact]
    public void CommandLineReadsPortAndRate()
    {
        Game.ResetHere();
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
