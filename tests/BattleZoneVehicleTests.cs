using System.Linq;
using Battle_Royale;
using UnityEngine;
using Xunit;

// Jobs 19 to 21 and 25 after landing, driven in this process the way the host drives the game (the host's commands
// call Automation); the tests read the ring, crates, vehicles and characters where nothing on screen shows them.
[Collection("InProcessGame")]
public class BattleZoneVehicleTests
{
    // Play -> BattleGround; the parachute is pressed once the helicopter (flying at the ring's centre) is within
    // the distance of that centre, then the fall; returns the player.
    private static Character Land(float fromCentre)
    {
        Automation.Click("btnPlay");
        EngineLoop.Run(1);
        Automation.Click("btnBattleGround");
        for (int i = 0; i < 3000; i++)
        {
            var heli = Boot.Stager == null ? null : Boot.Stager.Heli;
            if (heli != null && Vector2.Distance(new Vector2(heli.transform.position.x, heli.transform.position.z), Boot.Stager.ZCenter) < fromCentre
                && Automation.Click("btnParachute"))
                break;
            EngineLoop.Frame();
        }
        EngineLoop.Run(6);
        return Boot.NetGame.SelfPlayer.Character;
    }

    // Jobs 19 and 20: the radio button uses a radio and calls a crate in above the player; it falls and its loot
    // is picked up. The ring shrinks at its speed; outside it the player loses ZHealth every second; after a
    // minute of shrinking it pauses. A random crate with loot falls in the ring.
    [Fact]
    public void RadioCrateIsLootedRingShrinksHurtsOutsidePausesRandomCrateFalls()
    {
        Game.StartHere();
        var c = Land(1000);
        var stager = Boot.Stager;
        Assert.True(Automation.Click("btnRadio"));
        Assert.Contains("textRadio: 2", Automation.Screen());
        var crate = UnityEngine.Object.FindObjectsOfType<RadioDrop>().Single(d => !(d is RandomRadioDrop));
        Assert.Equal(Vector3.zero, Vector3.Scale(crate.transform.position - c.transform.position, new Vector3(1, 0, 1)));
        Assert.InRange(crate.transform.position.y - c.transform.position.y, 38, Boot.Starter.radioDropHeight);
        EngineLoop.Run(Boot.Starter.radioDropHeight / Boot.Starter.radioDropSpeed + 1);
        string screen = Automation.Screen();
        Assert.Contains("textMedkits: 2", screen);
        Assert.Matches("jacketPercentText: (100|95)%", screen);
        Assert.False(crate.gameObject.activeInHierarchy);

        float radius = stager.ZRadius;
        EngineLoop.Run(1);
        Assert.InRange(radius - stager.ZRadius, Boot.Starter.zoneSpeed - 0.1f, Boot.Starter.zoneSpeed + 0.1f);
        for (int i = 0; i < 60 && stager.IsInZone(c.transform.position); i++)
            EngineLoop.Run(1);
        int life = c.Health + c.Jacket;
        EngineLoop.Run(3);
        Assert.InRange(life - c.Health - c.Jacket, 2 * stager.ZHealth, 3 * stager.ZHealth);

        for (int i = 0; i < 60 && stager.ZRadius > Boot.Starter.zoneRadius - 60 * Boot.Starter.zoneSpeed + 1; i++)
            EngineLoop.Run(1);
        radius = stager.ZRadius;
        EngineLoop.Run(25);
        Assert.Equal(radius, stager.ZRadius);
        Assert.Matches(@"battleRingTimerText: [1-9]\d*\n", Automation.Screen());
        RandomRadioDrop random = null;
        for (int i = 0; i < 300 && random == null; i++, EngineLoop.Frame())
            random = UnityEngine.Object.FindObjectsOfType<RandomRadioDrop>().FirstOrDefault();
        Assert.True(stager.IsInZone(random.transform.position));
        Assert.Contains(random.Data, item => item.type == ItemType.Medkit);
        EngineLoop.Reset();
    }

    // Job 21: by a vehicle its get-in button shows and runs the hack (at level 5 of the upgrades); inside, Fire
    // fires the vehicle's gun, the stick drives it, ramming a character hurts it, and the get-out button leaves
    // at the exit point.
    [Fact]
    public void GetInHacksFiresDrivesRamsAndGetsOut()
    {
        Game.StartHere();
        Automation.Click("btnSettings");
        Automation.Click("btnClassic");
        Automation.Key(KeyCode.Escape);
        for (int i = 0; i < 4; i++)
            Boot.Data.SetUpgradeVehiclesSlot(i, 5);
        var c = Land(70);
        var v = UnityEngine.Object.FindObjectsOfType<BaseVehicle>().Where(x => x.CanShot).OrderBy(x => Vector3.Distance(x.transform.position, c.transform.position)).First();
        Game.WalkTo(c, v.GetOutPos.position, 0.7f);
        Assert.Contains("[btnGetIn]", Automation.Screen());
        for (int i = 0; i < 10 && !c.InCar; i++)
        {
            Automation.Click("btnGetIn");
            EngineLoop.Run(3.1f);
        }
        Assert.Same(v, c.ActiveVehicle);
        string screen = Automation.Screen();
        Assert.Contains("[btnGetOut]", screen);
        Assert.Contains("[btnFire]", screen);
        var effects = UnityEngine.Object.FindObjectsOfType<BaseEffect>();
        Automation.Hold("btnFire", 4.5f);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<BaseEffect>(), e => !effects.Contains(e) && Vector3.Dot(e.transform.position - v.GunPosition, v.GunForward) > 0);

        var bot = Boot.NetGame.Players.Select(p => p.Character).First(x => x != null && x != c && !x.IsDead);
        var agent = bot.GetComponent<UnityEngine.AI.NavMeshAgent>();
        bot.PlayerBot.enabled = false;
        agent.isStopped = true;
        agent.Warp(v.transform.position + v.transform.forward * 14);
        int health = bot.Health;
        Assert.Equal(100, bot.MaxHealth);
        Vector3 start = v.transform.position, forward = v.transform.forward;
        Automation.Drag("UIStick", 0, 100, 3);
        Assert.True(Vector3.Dot(v.transform.position - start, forward) > 20);
        Assert.True(bot.IsDead || bot.Health < health);

        EngineLoop.Run(2);
        Assert.True(Automation.Click("btnGetOut"));
        Assert.False(c.InCar);
        Assert.InRange(Vector3.Distance(c.transform.position, v.GetOutPos.position), 0, 0.5f);
        EngineLoop.Run(1);
        Assert.Contains("[btnGetIn]", Automation.Screen());
        EngineLoop.Reset();
    }

    // The hack's chance follows the upgrade level of the vehicle's kind (bought in the upgrades menu): a roll of
    // 1 to 100 up to 30 at level 0 and up to 80 at level 5 gets in.
    [Fact]
    public void HackChanceFollowsTheVehicleKindsUpgradeLevel()
    {
        Game.StartHere();
        var baggy = new GameObject("Baggy").AddComponent<Car>();
        int Wins() => Enumerable.Range(0, 4000).Count(_ => Boot.BrakeManager.Start(baggy));
        Assert.InRange(Wins(), 1040, 1280);
        foreach (var name in new[] { "btnShop", "btnCashShop", "money_pack_5", "money_pack_5", "btnBack", "btnBack", "btnUpgrade", "vehiclesTabBtn" })
            Automation.Click(name);
        for (int i = 0; i < 5; i++)
        {
            Automation.Click("HackBaggy");
            Automation.Click("btnYes");
        }
        Assert.Contains("percText: 80%", Automation.Screen());
        Assert.InRange(Wins(), 3040, 3280);
        EngineLoop.Reset();
    }

    // Job 22: a landing bot takes the free waypoint nearest to it, and only that one, so the next takes the next nearest.
    [Fact]
    public void BotLandingTakesTheNearestFreeWaypointOnly()
    {
        Game.ResetHere();
        var map = new GameObject("Map").AddComponent<MapBattle>();
        for (int x = 3; x > 0; x--)
        {
            var point = new GameObject("W" + x).transform;
            point.SetParent(map.transform.Find("botWaypointsParent"));
            point.position = new Vector3(x, 0, 0);
        }
        map.Load();
        Assert.Equal("W1", map.GetBotLandingPoint(Vector3.zero).name);
        Assert.Equal("W2", map.GetBotLandingPoint(Vector3.zero).name);
        EngineLoop.Reset();
    }

    // Job 25: the emote button plays the emote (the battle buttons step aside) and moving ends it; the map button
    // shows the minimap: the ground's edge is the map's edge, the player's icon follows the player as it walks and
    // the ring's size the zone's radius; Pause and Unpause; Quit asks first, Yes leaves to the main menu.
    [Fact]
    public void EmotePauseAndMinimap()
    {
        Game.StartHere();
        var c = Land(70);
        Automation.Click("btnEmodji");
        EngineLoop.Run(1);
        Assert.DoesNotContain("[btnRadio]", Automation.Screen());
        Automation.Drag("UIStick", 0, 100);
        EngineLoop.Run(1);
        Assert.Contains("[btnRadio]", Automation.Screen());

        Automation.Click("btnMap");
        EngineLoop.Run(1);
        Assert.Contains("PersonIconText: You", Automation.Screen());
        var map = Object.FindObjectsOfType<UIMiniMap>().Single(m => m.gameObject.activeInHierarchy).transform.Find("ViewPort/Content/Map");
        float scale = ((RectTransform)map).rect.width / GameObject.Find("Ground").GetComponent<BoxCollider>().size.x;
        var icon = (RectTransform)map.Find("PersonIcon");
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(c.transform.position.x * scale, icon.anchoredPosition.x, 0.5);
            Assert.Equal(c.transform.position.z * scale, icon.anchoredPosition.y, 0.5);
            Assert.Equal(Boot.Stager.ZRadius * 2 * scale, ((RectTransform)map.Find("BattleRing")).sizeDelta.x, 0.5);
            Automation.Drag("UIStick", 0, 100, 2);
        }
        Automation.Click("_btnUnpause");

        Automation.Click("btnPause");
        Assert.Contains("[btnUnpause]", Automation.Screen());
        Automation.Click("btnUnpause");
        Assert.DoesNotContain("[btnUnpause]", Automation.Screen());
        Automation.Click("btnPause");
        Automation.Click("btnQuit");
        Assert.Contains("title: Leave the match?", Automation.Screen());
        Automation.Click("btnYes");
        EngineLoop.Run(5);
        Assert.Contains("[btnPlay]", Automation.Screen());
        EngineLoop.Reset();
    }
}
