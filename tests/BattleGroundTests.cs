using System;
using System.IO;
using Battle_Royale;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Jobs 15 to 18 after landing, driven in this process as the host drives the game (Automation is what the
// host's commands call), so a test can read the character's state where nothing on screen shows it.
[Collection("InProcessGame")]
public class BattleGroundTests
{
    private readonly ITestOutputHelper output;

    public BattleGroundTests(ITestOutputHelper output) => this.output = output;

    // Play -> BattleGround, the parachute, landing; returns the player's character.
    private static Character Land()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N")));
        EngineLoop.Reset();
        EngineLoop.Start("Start");
        EngineLoop.Run(5);
        Automation.Click("btnPlay");
        EngineLoop.Run(1);
        Automation.Click("btnBattleGround");
        EngineLoop.Run(34);
        Automation.Click("btnParachute");
        EngineLoop.Run(4);
        return Boot.NetGame.SelfPlayer.Character;
    }

    [Fact]
    public void Explore()
    {
        var c = Land();
        output.WriteLine("pos " + c.transform.position + " cam " + Boot.CommonCamera.Horizontal);
        Automation.Drag("UIStick", 0, 100, 2);
        output.WriteLine("pos " + c.transform.position + " cam " + Boot.CommonCamera.Horizontal);
        Automation.Drag("UIRotate", 100, 0);
        output.WriteLine("pos " + c.transform.position + " cam " + Boot.CommonCamera.Horizontal);
        Automation.Click("btnJumpBig");
        EngineLoop.Frame(); EngineLoop.Frame();
        output.WriteLine("pos " + c.transform.position + " vel " + c.GetComponent<Rigidbody>().velocity);
        EngineLoop.Run(2);
        Automation.Click("btnZoom");
        output.WriteLine("fp " + Boot.NetGame.SelfPlayer.IsFirstPersonMode);
        output.WriteLine(Automation.Screen());
        EngineLoop.Reset();
    }
}
