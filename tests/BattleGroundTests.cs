using System;
using System.Linq;
using Battle_Royale;
using UnityEngine;
using Xunit;

// Jobs 15 to 18 after landing, driven in this process the way the host drives the game (the host's commands
// call Automation); the tests read the character where nothing on screen shows its state.
[Collection("InProcessGame")]
public class BattleGroundTests
{
    // Settings -> controls (classic ones give the Fire button), Play -> BattleGround, the parachute over the middle
    // of the map, landing; returns the player.
    private static Character Land(bool classic = false, string mode = "btnBattleGround")
    {
        Game.StartHere();
        Automation.Click("btnSettings");
        Automation.Click(classic ? "btnClassic" : "btnNew");
        Automation.Key(KeyCode.Escape);
        Automation.Click("btnPlay");
        EngineLoop.Run(1);
        Automation.Click(mode);
        EngineLoop.Run(30);
        // Jumps when the helicopter comes nearest to the middle of the map, where the items lie.
        for (float last = float.MaxValue; !Automation.Screen().Contains("[btnJumpBig]") && !Automation.Screen().Contains("[btnJump]"); EngineLoop.Frame())
        {
            float now = Boot.Stager.Heli == null ? float.MaxValue : Flat(Boot.Stager.Heli.transform.position);
            if (now > last)
                break;
            last = now;
        }
        Automation.Click("btnParachute");
        EngineLoop.Run(4);
        return Boot.NetGame.SelfPlayer.Character;
    }

    // Runs the steps on a landed player. A run in which a bot kills the player, the bots take the items the steps
    // need, or the match ends (every bot dead), is void and played again (the bots shoot and loot at will).
    private static void Play(bool classic, Action<Character> steps)
    {
        for (int run = 0; ; run++)
        {
            var c = Land(classic);
            try
            {
                steps(c);
                return;
            }
            catch (Exception) when (run < 2 && (c.Data == null || c.IsDead || voidRun || !Boot.Stager.gameObject.activeSelf) && !selfKilled)
            {
            }
            finally
            {
                selfKilled = voidRun = false;
                EngineLoop.Reset();
            }
        }
    }

    private static bool selfKilled, voidRun;

    private static float Flat(Vector3 p) => new Vector2(p.x, p.z).magnitude;

    private static float Yaw(Vector3 from, Vector3 to) => Mathf.Atan2(to.x - from.x, to.z - from.z) * Mathf.Rad2Deg;

    // Turns the camera with a drag on the screen (sensitivity 0.3 degree a point) to look from it at the point.
    private static void Face(Vector3 point)
    {
        for (int i = 0; i < 2; i++)
        {
            Vector3 cam = Boot.CamMain.transform.position, d = point - cam;
            float pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;
            Automation.Drag("UIRotate", Mathf.DeltaAngle(Boot.CommonCamera.Horizontal, Yaw(cam, point)) / 0.3f, (pitch - Boot.CommonCamera.Vertical) / 0.3f);
        }
    }

    // Walks onto the nearest spawn point holding one of the items until one is taken; returns the item's name.
    // Bots loot too: when they leave none, the run is void.
    private static string Loot(Character c, Func<bool> taken, params string[] items)
    {
        for (int i = 0; i < 4; i++)
        {
            var point = MapItemSpawner.Instance.spawnPoints.Where(p => p.gameObject.activeSelf && items.Contains(p.mapItemName))
                .OrderBy(p => (p.transform.position - c.transform.position).magnitude).FirstOrDefault();
            if (point == null)
                break;
            Game.WalkTo(c, point.transform.position, 0.5f);
            EngineLoop.Run(3);
            if (c.Data != null && taken())
                return point.mapItemName;
        }
        voidRun = true;
        return null;
    }

    // Job 15: the stick moves the character, a drag on the screen turns the camera, Jump jumps, Zoom toggles the view.
    [Fact]
    public void StickMovesDragTurnsJumpJumpsZoomTogglesView()
    {
        Play(false, c =>
        {
            Vector3 start = c.transform.position;
            Assert.True(Automation.Drag("UIStick", 0, 100, 2));
            Assert.InRange((c.transform.position - start).magnitude, 8, 25);
            float yaw = Boot.CommonCamera.Horizontal;
            Assert.True(Automation.Drag("UIRotate", 100, 0));
            Assert.Equal(30, Mathf.DeltaAngle(yaw, Boot.CommonCamera.Horizontal), 1);
            Assert.Equal(0, Mathf.DeltaAngle(Boot.CommonCamera.Horizontal, Yaw(Vector3.zero, c.transform.forward)), 1);
            EngineLoop.Run(1);
            float ground = c.transform.position.y;
            Automation.Click("btnJumpBig");
            EngineLoop.Run(0.1f);
            Assert.True(c.transform.position.y > ground + 0.3f);
            EngineLoop.Run(1);
            Assert.Equal(ground, c.transform.position.y, 1);
            Automation.Click("btnZoom");
            Assert.True(Boot.NetGame.SelfPlayer.IsFirstPersonMode);
            Assert.Equal(0, Mathf.DeltaAngle(Yaw(Vector3.zero, c.transform.forward), Yaw(Vector3.zero, Boot.CamMain.Cam.transform.forward)), 1);
            Automation.Click("btnZoom");
            Assert.False(Boot.NetGame.SelfPlayer.IsFirstPersonMode);
            Assert.Null(Boot.CommonCamera.transform.parent);
            // A wall between the pivot and the camera pulls the camera in at the clip time (0.05 s), not the return time.
            var cam = Boot.CommonCamera;
            var wall = new GameObject("wall").AddComponent<BoxCollider>();
            wall.transform.SetPositionAndRotation(cam.Pivot.position - cam.Pivot.forward * 2.5f, cam.Pivot.rotation);
            wall.size = new Vector3(3, 3, 0.2f);
            EngineLoop.Run(0.1f);
            Assert.InRange(cam.SlotDistance, 2, 3);
            // A step plays one of the character's step clips, the first one too.
            var audio = c.Skin.View.GetComponent<CharAudio>();
            var step = new AudioClip();
            audio.SetStepSounds(new System.Collections.Generic.List<AudioClip> { step });
            audio.PlayFootStepAudio();
            Assert.Same(step, audio.GetComponent<AudioSource>().clip);
        });
    }

    // Job 16: walking onto a spawn point spawns its item and takes a weapon into the empty slot; a full slot offers
    // the swap on the equipment panel and the swap drops the old weapon; a killed character leaves its loot.
    [Fact]
    public void WeaponIsTakenFullSlotOffersSwapDeathDropsLoot()
    {
        Play(false, c =>
        {
            string first = Loot(c, () => c.Weapon.CurrentWeapon.name != "Empty", "SMG", "AssaultRifle01");
            Assert.Matches(@"SlotAutomaticsAmmo: [1-9]\d*/\d+", Automation.Screen());
            string held = c.Weapon.CurrentWeapon.name, weapon = held == "AK" ? "SMG" : "AK";
            Assert.NotNull(Loot(c, () => Automation.Screen().Contains("[PickupAutomatics]"), first == "SMG" ? "AssaultRifle01" : "SMG"));
            Assert.Equal(held, c.Weapon.CurrentWeapon.name);
            // The pickup despawned on the loot and spawned again from its pool after a walk off swaps nothing out of reach.
            Vector3 spot = c.transform.position;
            c.Pickup.Despawn();
            Automation.Drag("UIStick", 0, 100, 1);
            Boot.Spawn<CharPickup>(c.transform).Init(c);
            Automation.Click("PickupAutomatics");
            EngineLoop.Run(1);
            Assert.Equal(held, c.Weapon.CurrentWeapon.name);
            Game.WalkTo(c, spot, 0.3f);
            EngineLoop.Run(1);
            Assert.True(Automation.Click("PickupAutomatics"));
            EngineLoop.Run(1);
            Assert.Equal(weapon, c.Weapon.CurrentWeapon.name);
            Assert.Contains(Drop(c).Data, i => i.weapon == held);
            Automation.Drag("UIStick", 0, 100, 1);
            selfKilled = true;
            c.TakeDamage(null, 1000);
            EngineLoop.Run(1);
            Assert.Contains(Drop(c).Data, i => i.type == ItemType.Weapon && i.weapon == weapon);
        });
    }

    private static string[] Held(Character c) => c.Skin.RightHand.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    private static PlayerDrop Drop(Character c) => UnityEngine.Object.FindObjectsOfType<PlayerDrop>()
        .Where(d => (d.transform.position - c.transform.position).magnitude < 1).Single();

    // Job 18: a medkit and a jacket are taken; damage takes the jacket first, then health, on the HUD with the
    // direction arrow; the medkit button heals and starts its cooldown.
    [Fact]
    public void DamageTakesJacketFirstMedkitHealsWithCooldown()
    {
        Play(false, c =>
        {
            Assert.NotNull(Loot(c, () => c.Data.MedKits > 0, "Medkit"));
            Assert.NotNull(Loot(c, () => c.Jacket > 0, "Jacket"));
            string screen = Automation.Screen();
            int kits = c.Data.MedKits, health = c.Health;
            Assert.Contains("textMedkits: " + kits, screen);
            Assert.Contains("[btnMedkit]", screen);
            Assert.Contains("jacketPercentText: 100%", screen);
            var bot = Boot.NetGame.Players.First(p => p.Character != null && p.Character != c).Character;
            c.TakeDamage(bot, 30);
            screen = Automation.Screen();
            Assert.Contains("jacketPercentText: 70%", screen);
            Assert.Equal(health, c.Health);
            Assert.NotEqual(0, Boot.UIRoot.DamageDirection.transform.Find("pivot").rotation.z, 3);
            c.TakeDamage(bot, 90);
            Assert.Contains("jacketPercentText: 0%", Automation.Screen());
            Assert.Equal(health - 20, c.Health);
            Assert.True(Automation.Click("btnMedkit"));
            screen = Automation.Screen();
            Assert.Contains("healthPercentText: 100%", screen);
            Assert.Contains("textMedkits: " + (kits - 1), screen);
            Assert.Contains("textTimeCDMedkits: 10", screen);
        });
    }

    // Job 17: a slot switches the weapon, whose view comes into the hand after the switch time; Fire runs the clip
    // down and a miss leaves an impact; Reload refills the clip from the reserve; an empty weapon shows the no-ammo
    // warning; the sniper rifle opens the scope (its own Fire button, first person); a hit damages its target.
    [Fact]
    public void SlotSwitchesFireShootsReloadRefillsNoAmmoWarns()
    {
        Play(true, c =>
        {
            var bot = Boot.NetGame.Players.First(p => p.Character != null && p.Character != c && p.Character.Data.Health > 20).Character;
            int health = bot.Data.Health, offset = Boot.Data.Game.botSystem.botFakeViewIdOffset;
            // A bot's id carries the offset (the code's default 20000): the hit still finds the bot's view.
            Boot.Data.Game.botSystem.botFakeViewIdOffset = 20000;
            c.NetHit(bot, 20, false, Vector3.zero, Vector3.zero);
            Boot.Data.Game.botSystem.botFakeViewIdOffset = offset;
            Assert.Equal(health - 20, bot.Data.Health);
            Assert.Equal(health - 20, bot.Health);
            string item = Loot(c, () => c.Weapon.CurrentWeapon.name != "Empty", "Pistol", "SMG", "AssaultRifle01", "Shotgun");
            var data = c.Weapon.CurrentWeapon;
            Assert.Equal(item == "AssaultRifle01" ? "AK" : item, data.name);
            Assert.True(Automation.Click("SlotEmpty"));
            Assert.Equal("Empty", c.Weapon.CurrentWeapon.name);
            EngineLoop.Run(Boot.Data.Weapons.switchTime);
            Automation.Click("Slot" + data.slot);
            Assert.DoesNotContain(data.View.prefab.name, Held(c));
            EngineLoop.Run(Boot.Data.Weapons.switchTime);
            Assert.Equal(data.name, c.Weapon.CurrentWeapon.name);
            Assert.Contains(data.View.prefab.name, Held(c));
            Assert.InRange(c.Skin.RightHand.position.y - c.transform.position.y, 1, 1.8f);
            EngineLoop.Run(1);
            var slot = c.Data.slots[(int)data.slot];
            int reserve = slot.Ammo, clip = slot.Clip;
            Face(c.transform.position + c.transform.forward * 6);
            Automation.Hold("btnFire", data.shotTime * 2.5f);
            Assert.InRange(slot.Clip, 1, clip - 2);
            Assert.Contains("Slot" + data.slot + "Ammo: " + slot.Clip + "/" + reserve, Automation.Screen());
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<BaseEffect>(), e => e.name.EndsWith("Impact"));
            EngineLoop.Run(data.shotTime);
            clip = slot.Clip;
            Automation.Click("btnReload");
            EngineLoop.Run(data.reloadTime + 0.2f);
            Assert.Equal(data.clip, slot.Clip);
            Assert.Equal(reserve - (data.clip - clip), slot.Ammo);
            Automation.Hold("btnFire", (slot.Clip + slot.Ammo) * (data.shotTime + 0.1f) + data.reloadTime * 4);
            Assert.Equal(0, slot.Clip + slot.Ammo);
            Assert.True(GameObject.Find("noAmmo").activeInHierarchy);
            Assert.NotNull(Loot(c, () => c.Weapon.CurrentWeapon.name == "Rifle01", "Rifle01"));
            string screen = Automation.Screen();
            Assert.Contains("[buttonFire]", screen);
            Assert.DoesNotContain("[btnFire]", screen);
            Assert.True(Boot.NetGame.SelfPlayer.IsFirstPersonMode);
            Automation.Click("SlotEmpty");
            EngineLoop.Run(0.5f);
            Assert.Contains("[btnFire]", Automation.Screen());
            Assert.False(Boot.NetGame.SelfPlayer.IsFirstPersonMode);
        });
    }

    // Job 17, melee: in Zombies the zombies hunt the player, and each swing of their melee weapon hits the player
    // standing within its reach in front of them for its damage (zombies that swing together add up); the killing
    // hit raises the player as a zombie that holds the same weapon. The side is drawn at random: a match that makes
    // the player a zombie is played again.
    [Fact]
    public void MeleeSwingHitsWhatIsInFront()
    {
        var c = Land(false, "btnZombies");
        for (int run = 0; c.IsZombi && run < 15; run++)
        {
            EngineLoop.Reset();
            c = Land(false, "btnZombies");
        }
        try
        {
            var zombi = Boot.Data.Weapons.GetWeapon("Zombi");
            for (int frame = 0; frame < 1800 && !c.IsZombi; frame++)
            {
                int health = c.Health;
                // Walks toward the nearest zombie while none is near enough to see the player.
                var near = Boot.NetGame.Players.Where(p => p.Character != null && p.Character != c && p.Character.IsZombi && !p.Character.IsDead)
                    .Select(p => p.Character.transform.position).OrderBy(p => (p - c.transform.position).magnitude).First();
                if ((near - c.transform.position).magnitude > 15)
                {
                    Automation.Drag("UIRotate", Mathf.DeltaAngle(Boot.CommonCamera.Horizontal, Yaw(c.transform.position, near)) / 0.3f, 0);
                    Automation.Drag("UIStick", 0, 100, 0.3f);
                }
                else
                    EngineLoop.Frame();
                if (c.Health == health)
                    continue;
                Assert.Contains(Boot.NetGame.Players, p => p.Character != null && p.Character.IsZombi && p.Character != c
                    && Vector3.Dot(p.Character.transform.forward, c.transform.position - p.Character.transform.position) > 0
                    && (c.transform.position - p.Character.transform.position).magnitude <= zombi.maxRange + c.Capsule.radius);
                if (!c.IsZombi)
                    Assert.Equal(0, (health - c.Health) % (int)zombi.damage);
            }
            Assert.True(c.IsZombi);
            Assert.Equal(c.MaxHealth, c.Health);
            Assert.Equal("Zombi", c.Weapon.CurrentWeapon.name);
        }
        finally
        {
            EngineLoop.Reset();
        }
    }
}
