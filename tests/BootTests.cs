/*
 * Checks the game's start-up path. The first test runs the host twice on one data folder. The
 * first run finds no profile: it creates one, logs in, connects and reaches the lobby, shows the
 * default main menu and writes profile.save. The second run loads that file instead. The second
 * test runs in this process: it stores cloud lists shorter than the profile's, has the game fetch
 * them, and reads back both the loaded profile and what was written to the cloud.
 */
using System.Collections.Generic;
using System.IO;
using Battle_Royale;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

[Collection("InProcessGame")]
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

        // The same Game keeps its DataPath, so this run finds the first run's profile.save; Output
        // and Log now hold only this run's text.
        game.Run("wait 5", "screen");
        Assert.Contains("Profile Loaded", game.Log);
        Assert.DoesNotContain("Creating New Profile", game.Log);
        Assert.Contains("[inputNick] = 匿名新兵", game.Output);
    }

    // The profile kept in the cloud loads whole when its lists are shorter than the game's (stored before slots
    // were added): the entries it has are taken, and the load goes on to save the profile back.
    [Fact]
    public void CloudProfileWithShorterListsLoads()
    {
        Game.StartHere();
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string>
            { { "UpgradeSlots", "2" }, { "Achievements", "4" }, { "UpgradeSlotsVehicles", "3" } } }, null, null);
        // Engine time passes after each request so its answer is handled before the next step
        // reads the result.
        EngineLoop.Run(0.1f);
        Boot.PlayFabClient.GetUserData();
        EngineLoop.Run(1);
        Dictionary<string, UserDataRecord> cloud = null;
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => cloud = r.Data, null);
        EngineLoop.Run(0.1f);
        var profile = Boot.Data.Profile;
        // The profile is taken before the reset, and the asserts run afterwards, so a failure
        // still leaves the engine reset.
        EngineLoop.Reset();
        // The cloud value "2" fills the first entry, and the rest are zeros up to the game's five
        // slots.
        Assert.Equal(new[] { 2, 0, 0, 0, 0 }, profile.slotsUpgrade);
        Assert.Equal(new[] { 4, 0, 0 }, profile.achievements);
        Assert.Equal(new[] { 3, 0, 0, 0 }, profile.slotsVehiclesUpgrade);
        // The profile written back joins the padded achievements with commas: 4, 0, 0 gives
        // "4,0,0".
        Assert.Equal("4,0,0", cloud["Achievements"].Value);
    }
}
