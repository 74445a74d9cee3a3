using Xunit;

public class BattleTests
{
    // Jobs 13 and 14: Play -> BattleGround creates a room, loads the battle map, spawns the player and
    // bots, runs the wait and countdown on the match UI; the helicopter comes, the parachute button
    // drops the player, who lands and gets the battle HUD.
    [Fact]
    public void BattleGroundStartsMatchAndParachuteLandsPlayer()
    {
        var game = new Game().RunAccepted("click btnPlay", "wait 1", "click btnBattleGround", "wait 8", "screen",
            "wait 26", "screen", "click btnParachute", "wait 4", "screen");
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        Assert.Contains("this.loadMapName=Map_Battle", game.Log);
        Assert.Contains("_stage=Countdown", game.Log);
        Assert.Contains("_stage=Battle", game.Log);
        Assert.Contains("textMatch: Waiting for players", game.Output);
        Assert.Matches("textTargets: [1-9]", game.Output);
        // The bots added are at most the starter's maxBots (5).
        Assert.DoesNotMatch("textTargets: (?:[6-9]|\\d\\d)", game.Output);
        int parachute = game.Output.IndexOf("[btnParachute]"), jump = game.Output.IndexOf("[btnJumpBig]");
        Assert.InRange(parachute, 0, jump);
        Assert.Equal(parachute, game.Output.LastIndexOf("[btnParachute]"));
    }
}
