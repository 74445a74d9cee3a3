using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartShowsMainMenuWithNewProfileAndSecondStartLoadsIt()
    {
        var game = new Game().Run("wait 5", "screen");
        Assert.Contains("Creating New Profile", game.Log);
        Assert.Contains("OnLoginSuccess", game.Log);
        Assert.Contains("Connected To Photon", game.Log);
        Assert.Contains("MapLobby->OnLoad", game.Log);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        Assert.Contains("[inputNick] = 匿名新兵", game.Output);
        Assert.Contains("textMoney: 300", game.Output);
        Assert.Contains("radioCount: 3", game.Output);
        Assert.Contains("_version: v1.0.0", game.Output);
        Assert.Contains("[btnPlay]", game.Output);
        Assert.True(File.Exists(Path.Combine(game.DataPath, "profile.save")));

        game.Run("wait 5", "screen");
        Assert.Contains("Profile Loaded", game.Log);
        Assert.DoesNotContain("Creating New Profile", game.Log);
        Assert.Contains("[inputNick] = 匿名新兵", game.Output);
    }
}
