using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Battle_Royale;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

[CollectionDefinition("InProcessGame", DisableParallelization = true)]
public class InProcessGame
{
}

public class MenuSettingsTests
{
    private static readonly string[] Languages = { "En", "Ru", "Sp", "SpLat", "Pt", "PtBr", "Fr", "De", "Ja", "Kr", "Cn", "Cnt" };

    // The localization table's column of each of those languages.
    private static readonly string[] Columns = { "English", "Russian", "SpanishUA", "SpanishLAT", "PortugueseEU", "PortugueseBR",
        "French", "German", "Japanese", "Korean", "ChineseCN", "ChineseTW" };

    // Each screen printed starts with the money bar.
    private static string[] Screens(Game game) => game.Output.Split("textMoney:").Skip(1).ToArray();

    private static string Marked(string screen) => string.Join(",", Regex.Matches(screen, @"(?m)^active(\w+): ✓").Select(m => m.Groups[1].Value));

    // Job 9: every language button selects its own language (the marker follows Localization's language
    // order); sensitivity, controls, quality, music and the language are kept on the next start.
    [Fact]
    public void SettingsSelectEachLanguageAndAreKept()
    {
        var commands = new[] { "click btnSettings", "screen" }
            .Concat(Languages.SelectMany(l => new[] { "click btn" + l, "screen" }))
            .Concat(new[] { "type sliderSens 0.7", "click btnClassic", "click btnMQ", "click MusicOn", "click btnRu" });
        var game = new Game().RunAccepted(commands.ToArray());
        var screens = Screens(game);
        Assert.Equal(new[] { "En" }.Concat(Languages), screens.Select(Marked));
        // Each button shows the screen in its own language: that language's text, no longer the English one.
        var seen = screens.Skip(1).Select(screen => Regex.Match(screen, "labelSensitivity: .*").Value).ToArray();
        Assert.Equal(Columns.Select(l => "labelSensitivity: " + Game.Text("labelSensitivity", l)), seen);
        Assert.All(seen.Skip(1), text => Assert.NotEqual(seen[0], text));
        Assert.Contains("[sliderSens] = 0.3", screens[0]);
        Assert.Contains("iconNew: ✓", screens[0]);
        Assert.Contains("iconHQ: ✓", screens[0]);
        Assert.Contains("[MusicOn]", screens[0]);

        game.Run("wait 5", "click btnSettings", "screen");
        var kept = Screens(game).Last();
        Assert.Equal("Ru", Marked(kept));
        Assert.Contains("[sliderSens] = 0.7", kept);
        Assert.Contains("iconClassic: ✓", kept);
        Assert.DoesNotContain("iconNew:", kept);
        Assert.Contains("iconMQ: ✓", kept);
        Assert.DoesNotContain("iconHQ:", kept);
        Assert.Contains("[MusicOff]", kept);
        Assert.DoesNotContain("[MusicOn]", kept);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    // Job 10: the leaderboard shows the player's own rank (named by the nick sent to PlayFab) and the tabs
    // switch; every opening draws the kills list, so the wins tab shows as the one not chosen.
    [Fact]
    public void LeaderboardShowsOwnRankAndTabsSwitch()
    {
        var game = new Game().RunAccepted("type inputNick Tester", "wait 1", "click btnLeaderBoard", "wait 1", "screen",
            "click btnWins", "wait 1", "screen", "click btnKills", "wait 1", "screen", "click btnWins", "key Escape",
            "click btnLeaderBoard", "wait 1", "screen");
        var screens = Screens(game);
        const string own = "playerName: Tester\ndelimeter: \nplayerRate: 0\nplayerPosition: 1\n";
        Assert.All(screens, s => Assert.Contains(own, s));
        Assert.Contains("winsTitleOff: Rating", screens[0]);
        Assert.DoesNotContain("killsTitleOff", screens[0]);
        Assert.Contains("killsTitleOff: Kills", screens[1]);
        Assert.DoesNotContain("winsTitleOff", screens[1]);
        Assert.Contains("winsTitleOff: Rating", screens[2]);
        Assert.Contains("winsTitleOff: Rating", screens[3]);
        Assert.DoesNotContain("killsTitleOff", screens[3]);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    // Job 11: the progress follows the saved profile: at the start (0 of the first step), inside the steps
    // (the next step is the goal) and past the last step (points over the last step).
    [Fact]
    public void AchievementsShowTheProfilesProgress()
    {
        var game = new Game().RunAccepted("click btnAchievements", "screen");
        Assert.Contains("WinsProgress: 0/1", game.Output);
        Assert.Contains("KillsProgress: 0/10", game.Output);
        Assert.Contains("RoundsProgress: 0/5", game.Output);

        var save = new SaveMaster();
        save.Init(typeof(ProfileData), SaveFormat.Binary);
        string file = Path.Combine(game.DataPath, "profile.save");
        var profile = (ProfileData)save.Load(file);
        profile.achievements = new() { 1, 12, 600 };
        save.Save(file, profile);

        game.Run("wait 5", "click btnAchievements", "screen");
        Assert.Contains("WinsProgress: 1/10", game.Output);
        Assert.Contains("KillsProgress: 12/100", game.Output);
        Assert.Contains("RoundsProgress: 600/200", game.Output);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }
}

// Runs the game in this process, so the PlayFab stand-in can hold other players first.
[Collection("InProcessGame")]
public class LeaderboardRankTests
{
    private static string Rows(string screen) => string.Join(" ", Regex.Matches(screen, @"playerName: (\w+)\ndelimeter: \nplayerRate: (\d+)\nplayerPosition: (\d+)")
        .Select(m => m.Groups[3].Value + "." + m.Groups[1].Value + "=" + m.Groups[2].Value));

    // Ranks 1 to 3 fill the top rows, later ranks get list rows, and the player without a value is ranked
    // after everyone, in both tabs. Bob and Dan tie in wins: the back end, not the game, orders them.
    [Fact]
    public void TopThreeThenListRowsThenOwnRank()
    {
        string[] names = { "Ann", "Bob", "Cid", "Dan" };
        Game.StartHere(() =>
        {
            PlayFabSettings.TitleId = "test";
            for (int i = 0; i < names.Length; i++)
            {
                PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = names[i], CreateAccount = true }, null, null);
                PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = names[i] }, null, null);
                foreach (var statistic in Enumerable.Repeat("kills", 2 + i).Concat(Enumerable.Repeat("winners", i % 2)))
                    PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "UpdateStatistics", FunctionParameter = statistic }, null, null);
            }
        });
        Automation.Click("btnLeaderBoard");
        EngineLoop.Run(1);
        string kills = Automation.Screen();
        Automation.Click("btnWins");
        string wins = Automation.Screen();
        EngineLoop.Reset();
        Assert.Equal("1.Dan=5 2.Cid=4 3.Bob=3 4.Ann=2 5.Name=0", Rows(kills));
        Assert.Contains(Rows(wins), new[] { "1.Bob=1 2.Dan=1 3.Name=0", "1.Dan=1 2.Bob=1 3.Name=0" });
    }
}

[Collection("InProcessGame")]
public class LocalizationArrayTests
{
    // Job 9: an array of texts is in the chosen language.
    [Fact]
    public void ArrayIsInTheChosenLanguage()
    {
        Game.StartHere();
        Automation.Click("btnSettings");
        Automation.Click("btnRu");
        var texts = Boot.Localization.GetArray(new[] { "labelSensitivity", "kills" });
        EngineLoop.Reset();
        Assert.Equal(new[] { Game.Text("labelSensitivity", "Russian"), Game.Text("kills", "Russian") }, texts);
    }
}
