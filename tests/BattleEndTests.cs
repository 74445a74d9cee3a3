using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Battle_Royale;
using Xunit;

// Jobs 22 to 24 through the host: bots, the end of a match, the modes.
public class BattleEndTests
{
    // From the main menu, Play -> the mode's button; the parachute is opened when the helicopter is over the zone's
    // centre (it flies there in 10 s from the battle start), so the player lands in the middle of the map.
    private static string[] Land(string mode, params string[] then) =>
        new[] { "click btnPlay", "wait 1", "click " + mode, "wait 40", "click btnParachute", "wait 6", "screen" }
            .Concat(then).ToArray();

    private static int[] Numbers(string text, string pattern) =>
        Regex.Matches(text, pattern).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    // Job 22: the bots ride the helicopter, land around the middle, arm themselves, find each other, shoot (hits
    // other than the zone's 5) and kill: a kill by a bot carries the bot's id, and the dead leave the Alive count.
    [Fact]
    public void BotsLandArmAndFight()
    {
        var game = new Game().RunAccepted(Land("btnBattleGround", "wait 100", "screen"));
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        Assert.Matches("TakeDamage: damage=(?!5\\b)\\d+", game.Log);
        Assert.Contains(Numbers(game.Log, "HandleDead: killId=(-?\\d+)"), id => id > 1);
        var alive = Numbers(game.Output, "textTargets: (\\d+)");
        Assert.True(alive[0] > alive[^1], "Alive " + alive[0] + " -> " + alive[^1]);
    }

    // Job 23: a first match ends in defeat (the parachute opened early, far out: the zone kills the player): the
    // defeat screen shows killer, place, reward and kills; Leave goes back to the main menu with the reward added.
    // The second match is won (landed in the middle, every bot dies fighting or in the zone): the victory screen
    // with its reward and the double-for-an-ad button, which doubles only when the device's video reports success
    // (none does here); Leave; the achievements count the win and both rounds; the second counted game shows the
    // rate-us dialog.
    [Fact]
    public void DefeatThenVictoryRewardsAndRateUs()
    {
        var game = new Game().RunAccepted("click btnPlay", "wait 1", "click btnBattleGround", "wait 34", "click btnParachute",
            "wait 200", "screen", "click btnLeave", "wait 5", "screen");
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        Assert.Matches("textKiller: .*\\ntextPlace: #\\d+\\ntextReward: \\d+\\ntextKills: 0\\n\\[btnLeave\\]", game.Output);
        int money = 300 + Numbers(game.Output, "textReward: (\\d+)")[^1];
        // The place shown is the place paid (no kills: the reward is the place's alone).
        Assert.Equal(new GameModeHandlerPlayAlone().GetReward(Numbers(game.Output, "textPlace: #(\\d+)")[0] - 1, 1, 0), money - 300);
        Assert.Contains("textMoney: " + money + "\n", game.Output);

        // A new start on the same data: the money was saved.
        game.Run(Land("btnBattleGround", "wait 300", "screen", "click btnDouble", "screen", "click btnLeave", "wait 5",
            "click btnAchievements", "wait 1", "screen").Prepend("wait 5").ToArray());
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        Assert.DoesNotContain("error:", game.Output);
        Assert.Contains("TextTitle: Winner winner!", game.Output);
        Assert.Contains("[btnDouble]", game.Output);
        int[] reward = Numbers(game.Output, "textReward: (\\d+)");
        Assert.Equal(reward[^2], reward[^1]);
        Assert.Contains("textMoney: " + (money + reward[^1]) + "\n", game.Output);
        Assert.Contains("WinsProgress: 1/", game.Output);
        Assert.Contains("RoundsProgress: 2/", game.Output);
        // The second counted game with the character alive shows the rate-us dialog (the flag is cleared: once).
        string prefs = File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json"));
        Assert.Matches("\"COUNT_PLAY\": 2\\b", prefs);
        Assert.Matches("\"IS_SHOW_RATEUS\": 0\\b", prefs);
        Assert.Contains("title: Rate us\nmessage: Do you like the game? Rate us!", game.Output);
    }

    // Job 24: Squad splits the players into two sides, shown as ally and enemy counts; Zombies loads its map from
    // MapsConfig (Map_Pripyat), the zombie side fights with the melee "Zombi" weapon and a human killed by it
    // becomes a zombie.
    [Fact]
    public void SquadAndZombiesModes()
    {
        var game = new Game().RunAccepted(Land("btnSquad", "click btnPause", "click btnQuit", "click btnYes", "wait 5",
            "click btnPlay", "wait 1", "click btnZombies", "wait 40", "click btnParachute", "wait 100", "screen"));
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        int end = game.Output.IndexOf("[btnPause]");
        string squad = game.Output.Substring(0, end), zombies = game.Output.Substring(end);
        Assert.Contains("labelTargets: Allies", squad);
        Assert.Contains("labelVictims: Enemies", squad);
        Assert.All(Numbers(squad, "text(?:Targets|Victims): (\\d+)"), n => Assert.InRange(n, 1, 12));
        Assert.Contains("this.loadMapName=Map_Pripyat", game.Log);
        // The side is drawn at random: a zombie player (from the start, or a human killed by a zombie) keeps only
        // melee (no weapon slots, radio or reload); a human player is hunted by the zombies (25 a hit).
        if (!zombies.Contains("[btnRadio]"))
            Assert.DoesNotMatch("\\[Slot(?:Pistols|Automatics|Snipers)\\]|\\[btnReload\\]", zombies);
        else
            Assert.Contains("TakeDamage: damage=25", game.Log);
    }
}
