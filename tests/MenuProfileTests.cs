/*
 * Runs the host on a data folder and checks the main menu's nick, licence, daily reward and
 * navigation. Profile reads the binary profile.save directly. When given a change, it rewrites
 * that file so the next Run starts from a chosen state, such as a past unlock time. Nicks collects
 * each printed nick field in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Battle_Royale;
using Xunit;

public class MenuProfileTests
{
    /// <summary>
    /// One entry for each printed screen, in the order the screens were printed.
    /// </summary>
    static string[] Nicks(Game game) =>
        Regex.Matches(game.Output, @"\[inputNick\] = (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();

    static ProfileData Profile(Game game, Action<ProfileData> change = null)
    {
        string path = Path.Combine(game.DataPath, "profile.save");
        ProfileData data;
        // This using block closes the file before File.Create opens the same path for writing.
        using (var file = File.OpenRead(path))
            data = (ProfileData)new BinaryFormatter().Deserialize(file);
        if (change != null)
        {
            change(data);
            using var file = File.Create(path);
            new BinaryFormatter().Serialize(file, data);
        }
        return data;
    }

    [Fact]
    public void NickCountsThreeToTwelveCharactersWithoutSpacesFallsBackOtherwiseAndIsKept()
    {
        var game = new Game().Run("wait 5",
            "type inputNick a b c", "screen", "type inputNick ab", "screen",
            "type inputNick abcdefghijkl", "screen", "type inputNick abcdefghijklm", "screen");
        // "a b c" loses its spaces and gives "abc". "ab" has two characters, so "abc" stays.
        // Twelve characters are accepted, while thirteen keep the previous nick.
        Assert.Equal(new[] { "abc", "abc", "abcdefghijkl", "abcdefghijkl" }, Nicks(game));
        Assert.Equal("abcdefghijkl", Profile(game).nick);

        game.Run("wait 5", "screen");
        // The next start shows the nick saved by the first run.
        Assert.Equal(new[] { "abcdefghijkl" }, Nicks(game));
    }

    [Fact]
    public void LicenceIsAskedUntilAcceptedThenDailyRewardOrStarterPackOfferFollows()
    {
        var game = new Game().Run("wait 5", "screen");
        // A first start is in Chinese.
        Assert.Contains("mainText: " + Game.Text("license_consent", "ChineseCN"), game.Output);
        Assert.DoesNotContain("[btnCollect]", game.Output);

        game.Run("wait 5", "screen", "click accept", "wait 5", "screen", "click btnCollect");
        // Splitting on the money bar puts the text before the first screen in entry 0, so
        // screens[1] is this run's first screen.
        string[] screens = game.Output.Split("textMoney:");
        Assert.Contains("[accept]", screens[1]);
        Assert.DoesNotContain("[accept]", screens[2]);
        Assert.Contains("[btnCollect]", screens[2]);
        Assert.DoesNotContain("[buySpecialOffer]", screens[2]);

        // With the daily reward collected, the starter offer shows on the next start. Skipping it
        // removes the offer, so the second screen has no skip button.
        game.Run("wait 5", "screen", "click skipSpecialOffer", "screen");
        screens = game.Output.Split("textMoney:");
        Assert.DoesNotContain("[accept]", screens[1]);
        Assert.DoesNotContain("[btnCollect]", screens[1]);
        Assert.Contains("specialOfferMessage: " + Game.Text("specialOffer", "ChineseCN") + " " + Game.Text("benefit", "ChineseCN"), screens[1]);
        Assert.Contains("[buySpecialOffer]", screens[1]);
        Assert.DoesNotContain("[skipSpecialOffer]", screens[2]);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    // West of UTC: the unlock time is a Unix second, the device's zone does not move it.
    [Fact]
    public void CollectGivesTheDaysRewardMovesToTheNextDayAndLocksItForADay()
    {
        var game = new Game { Zone = "America/New_York" }.RunAccepted("wait 4", "screen", "click btnCollect", "click btnDaily", "screen");
        string[] screens = game.Output.Split("textMoney:");
        Assert.Contains("Day1Reward: 1", screens[1]);
        Assert.Contains("Day7Reward: 5", screens[1]);
        Assert.Contains("[btnCollect]", screens[1]);
        // Day 1 gives one radio, so the count goes from the default 3 to 4.
        Assert.Contains("radioCount: 4", screens[2]);
        Assert.Contains("Day1Reward: 1", screens[2]);
        Assert.DoesNotContain("[btnCollect]", screens[2]);
        string daily = Profile(game).daily;
        Assert.Contains("\"day\":1", daily);
        double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        // The unlock time is the collect time plus 86400 seconds; the 60 s margin covers the time
        // the run takes.
        Assert.InRange(double.Parse(Regex.Match(daily, "\"time\":\"([^\"]+)\"").Groups[1].Value) - now, 86400 - 60, 86400);

        // The unlock passed an hour ago: day 2 gives money; after the seventh day the calendar starts again.
        Profile(game, p => p.daily = "{\"day\":1,\"time\":\"" + (int)(now - 3600) + "\"}");
        // The stored day 1 is the second day; its reward takes the money from 300 to 400.
        game.Run("wait 5", "click btnCollect", "screen");
        Assert.Contains("textMoney: 400", game.Output);
        // Day 6 is the seventh day, and time "0" is long past. Its five radios take 4 to 9, and
        // the stored day wraps to 0.
        Profile(game, p => p.daily = "{\"day\":6,\"time\":\"0\"}");
        game.Run("wait 5", "click btnCollect", "screen");
        Assert.Contains("radioCount: 9", game.Output);
        Assert.Contains("\"day\":0", Profile(game).daily);
    }

    [Fact]
    public void BackAndEscapeGoUpOneLevelAndEscapeFromTheMainMenuQuits()
    {
        var game = new Game().RunAccepted("click btnShop", "click btnBack", "click btnUpgrade", "key Escape",
            "click btnDaily", "key Escape", "screen", "key Escape", "screen");
        // Log lines with menuState set to Unknown are dropped, and only the last seven states are
        // compared.
        var states = Regex.Matches(game.Log, "menuState=(\\w+)").Select(m => m.Groups[1].Value).ToList();
        states.RemoveAll(s => s == "Unknown");
        Assert.Equal(new[] { "Main", "Shop", "Main", "UpgardeWeapons", "Main", "Main", "Main" }, states.Skip(states.Count - 7));
        string[] screens = game.Output.Split("textMoney:");
        // The second Escape from the main menu quits before the last screen command, so only one
        // screen is printed.
        Assert.Equal(2, screens.Length);
        Assert.Contains("[btnPlay]", screens[1]);
        Assert.DoesNotContain("[btnCollect]", screens[1]);
    }
}
