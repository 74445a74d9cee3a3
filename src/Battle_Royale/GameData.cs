/*
 * Holds the game's tuning data and content catalogues (skins, emodjis, effects, rewards,
 * achievements and bot settings) and turns them into lookup tables when Init runs. Init must be
 * called before GetSkin, GetEmodji or AchievementsData are used. It fills the name and id
 * dictionaries, checks the default skin and the starting player against them and against the
 * weapon catalogue, and prespawns prefabs and effects through Boot. DailyReward grants its prize
 * through Boot.Data and advances the profile's daily cycle. BotSystemData scores targets and
 * builds random bot identities from the same catalogues.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Linq;

namespace Battle_Royale
{
    public class GameData : BaseObj
    {
        public int jacketMaxHP = 1000;
        public int adRewardMultiplier = 2;
        public int adRewardMoney = 10;

        public int killReward;
        public List<int> placeReward;
        public int radioPrice;
        public float enemyBarTime = 1f;
        public float enemyBarBias = 0.5f;

        public List<string> fleshEffects;
        public List<string> impactEffects;
        public List<string> explosionEffects;

        public string defaultSkin;
        public int defaultEmodji;

        public List<int> defaultSlots;

        public List<int> slotPrices;
        public List<ObscuredInt> slotUpgradeWeaponsPrices;
        public List<ObscuredInt> slotUpgradeVehiclesPrices;

        public List<SkinData> skins;
        public List<EmodjiData> emodjis;

        //random skins
        public List<SkinData> skinsExtended;
        public List<EmodjiData> emodjisExtended;


        public List<DailyReward> dailyRewards;

        public ProfileData startProfile;
        public PlayerData startPlayer;

        public List<ItemData> radioDrop;

        public BotSystemData botSystem;

        /// <summary>
        /// Filled only by Init. Base and extended catalogues get separate maps, so the same key may
        /// appear once in each without failing the duplicate checks.
        /// </summary>
        private Dictionary<int, EmodjiData> emodjiMap;
        private Dictionary<int, EmodjiData> emodjiExtendedMap;

        private Dictionary<string, SkinData> skinMap;
        private Dictionary<string, SkinData> skinExtendedMap;
        
         public List<AchievementData> killAchievementSteps;
         public List<AchievementData> winsAchievementSteps;
         public List<AchievementData> roundsAchievementSteps;
        
         /// <summary>
         /// Null until Init builds it from the three step lists. A null step list is stored as null
         /// rather than rejected.
         /// </summary>
         public Dictionary<AchievementType,List<AchievementData>> AchievementsData;

        private bool inited;


        /// <summary>
        /// The maps are created empty here, so lookups made before Init return null instead of
        /// throwing.
        /// </summary>
        public GameData()
        {
            emodjiMap = new Dictionary<int, EmodjiData>();
            emodjiExtendedMap = new Dictionary<int, EmodjiData>();
            skinMap = new Dictionary<string, SkinData>();
            skinExtendedMap = new Dictionary<string, SkinData>();
        }

        /// <summary>
        /// Looks in the base skins first, then the extended ones, so a name present in both
        /// resolves to the base entry. Returns null when neither map has the name, and a null name
        /// makes ContainsKey throw.
        /// </summary>
        public SkinData GetSkin(string name)
        {
            if (skinMap.ContainsKey(name))
            {
                return skinMap[name];
            }
            if (skinExtendedMap.ContainsKey(name))
            {
                return skinExtendedMap[name];
            }
            return null;
        }

        /// <summary>
        /// Same order as GetSkin but keyed by id: base emodjis win over extended ones with the same
        /// id, and an unknown id gives null.
        /// </summary>
        public EmodjiData GetEmodji(int id)
        {
            if (emodjiMap.ContainsKey(id))
            {
                return emodjiMap[id];
            }
            if (emodjiExtendedMap.ContainsKey(id))
            {
                return emodjiExtendedMap[id];
            }
            return null;
        }

        /// <summary>
        /// Picks uniformly from skinsExtended. Random.Range with int arguments excludes the upper
        /// bound, so a Count of 4 gives an index from 0 to 3. An empty list makes the indexing
        /// throw.
        /// </summary>
        public string GetRandomExtendedSkinName()
        {
            var index = Random.Range(0, skinsExtended.Count);
            return skinsExtended[index].name;
        }

        /// <summary>
        /// Uses the same uniform pick as the extended skin picker; each of the three effect pickers
        /// requires a non-empty list.
        /// </summary>
        public string GetRandomFleshEffect()
        {
            return fleshEffects[Random.Range(0, fleshEffects.Count)];
        }

        public string GetRandomImpactEffect()
        {
            return impactEffects[Random.Range(0, impactEffects.Count)];
        }

        public string GetRandomExplosionEffect()
        {
            return explosionEffects[Random.Range(0, explosionEffects.Count)];
        }

        /// <summary>
        /// Skipped entirely on devices reporting 1024 MB of system memory or less, since Unity
        /// gives systemMemorySize in megabytes. Otherwise it spawns a random flesh effect by name
        /// and points its forward axis along the surface normal.
        /// </summary>
        public void SpawnFlesh(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var t = Boot.Spawn<BaseEffect>(GetRandomFleshEffect()).transform;
                t.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        /// <summary>
        /// Uses the same memory gate and orientation as SpawnFlesh, drawing from the impact effect
        /// list.
        /// </summary>
        public void SpawnImpact(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var t = Boot.Spawn<BaseEffect>(GetRandomImpactEffect()).transform;
                t.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        /// <summary>
        /// Uses the same memory gate and orientation as SpawnFlesh, drawing from the explosion
        /// effect list.
        /// </summary>
        public void SpawnExplosion(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var t = Boot.Spawn<BaseEffect>(GetRandomExplosionEffect()).transform;
                t.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        /// <summary>
        /// Validates the configured data and builds the lookup maps. Every failed check throws
        /// UnityException at that point, leaving the maps partly filled. weapons is consulted only
        /// for the start player's slot weapons. Init must run once: a second call hits the
        /// duplicate-name check on the first skin, because the maps keep their entries.
        /// </summary>
        public void Init(WeaponsData weapons)
        {
            foreach (var skin in skins)
            {
                // Names are the dictionary keys that GetSkin, defaultSkin and the start profile
                // refer to, so an empty name is rejected before the duplicate check.
                if (string.IsNullOrEmpty(skin.name))
                {
                    throw new UnityException(string.Format("Skin Name Is Empty", skin.name));
                }
                if (skinMap.ContainsKey(skin.name))
                {
                    throw new UnityException(string.Format("Duplicate Skin Name \"{0}\"", skin.name));
                }
                skinMap.Add(skin.name, skin);
                Boot.PreSpawn(skin.prefab);
            }
            foreach (var skin in skinsExtended)
            {
                if (string.IsNullOrEmpty(skin.name))
                {
                    throw new UnityException(string.Format("Extended Skin Name Is Empty", skin.name));
                }
                if (skinExtendedMap.ContainsKey(skin.name))
                {
                    throw new UnityException(string.Format("Extended Duplicate Skin Name \"{0}\"", skin.name));
                }
                skinExtendedMap.Add(skin.name, skin);
                Boot.PreSpawn(skin.prefab);
            }

            // Emodjis are keyed by id, not name. Only duplicate ids are checked, and the name
            // appears only in the message.
            foreach (var emodji in emodjis)
            {
                if (emodjiMap.ContainsKey(emodji.id))
                {
                    throw new UnityException(string.Format("Duplicate Skin Emodji \"{0}\"", emodji.name));
                }
                emodjiMap.Add(emodji.id, emodji);
            }

            foreach (var emodji in emodjisExtended)
            {
                if (emodjiExtendedMap.ContainsKey(emodji.id))
                {
                    throw new UnityException(string.Format("Extended Duplicate Skin Name \"{0}\"", emodji.name));
                }
                emodjiExtendedMap.Add(emodji.id, emodji);
            }

            // The default skin and the starting profile's skin must both be base skins. An
            // extended-only name fails these checks even though GetSkin would find it.
            if (string.IsNullOrEmpty(defaultSkin) || !skinMap.ContainsKey(defaultSkin))
            {
                throw new UnityException(string.Format("Default Skin \"{0}\" Not Found", defaultSkin));
            }

            if (string.IsNullOrEmpty(startProfile.skin) || !skinMap.ContainsKey(startProfile.skin))
            {
                throw new UnityException(string.Format("Start Data Skin \"{0}\" Not Found", startProfile.skin));
            }

            if (startPlayer.maxHealth <= 0)
            {
                throw new UnityException(string.Format("Start Player Health \"{0}\" Must Be Greater Than 0", startPlayer.maxHealth));
            }

            // The starting player must have exactly nine slots.
            if (startPlayer.slots.Count != 9)
            {
                throw new UnityException(string.Format("Start Player Slots \"{0}\" Must Be Equal \"{1}\"", startPlayer.slots.Count, 9));
            }

            // Slot i must have type (SlotType)i and a name equal to that type's enum name, so list
            // order matches enum order. A slot holding a weapon must reference a weapon that
            // exists and whose own slot type equals the slot's type.
            for (int i = 0; i < startPlayer.slots.Count; i++)
            {
                var slot = startPlayer.slots[i];
                if (slot.name != slot.type.ToString())
                {
                    throw new UnityException(string.Format("Invalid Start Player Slot Name \"{0}\" Expected \"{1}\"", slot.name, slot.type));
                }
                if ((int)slot.type != i)
                {
                    throw new UnityException(string.Format("Invalid Start Player Slot Type \"{0}\" Expected \"{1}\"", slot.type, (SlotType)i));
                }
                if (slot.HasWeapon)
                {
                    if (!weapons.HasWeapon(slot.weapon))
                    {
                        throw new UnityException(string.Format("Start Slot Weapon \"{0}\" For Not Found For Slot \"{1}\"", slot.weapon, slot.type));
                    }
                    var weapon = weapons.GetWeapon(slot.weapon);
                    if (weapon.slot != slot.type)
                    {
                        throw new UnityException(string.Format("Invalid Start Weapon \"{0}\" For Slot \"{1}\"", weapon.name, slot.type));
                    }
                }
            }
            
            
            AchievementsData = new Dictionary<AchievementType, List<AchievementData>>()
            {
                [AchievementType.Kills] = killAchievementSteps,
                [AchievementType.Wins] = winsAchievementSteps,
                [AchievementType.Rounds] = roundsAchievementSteps
            };
            

            // Effects are prespawned only after every validation has passed, so a failing check
            // leaves them unprepared.
            foreach (string fleshEffect in fleshEffects)
            {
                Boot.PreSpawn<BaseEffect>(fleshEffect);
            }
            foreach (string impackEffect in impactEffects)
            {
                Boot.PreSpawn<BaseEffect>(impackEffect);
            }
            foreach (string explosionEffect in explosionEffects)
            {
                Boot.PreSpawn<BaseEffect>(explosionEffect);
            }

            inited = true;
        }
    }

    /// <summary>
    /// One entry in the daily reward cycle. Get grants it and schedules the next claim.
    /// </summary>
    [Serializable]
    public class DailyReward
    {
        public enum RewardType
        { 
            Radios,
            Money
        }
        
        public RewardType type;
        public ObscuredInt value;
        public ObscuredInt day;
        
        private DateTime _timeCollect;
        private readonly DateTime Epoch = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

        /// <summary>
        /// Grants value as radios or money, then moves Profile.daily to the next index in
        /// dailyRewards. The index is taken from the profile's stored day, not from this entry's
        /// day field, and wraps to 0 past the end: with 7 rewards and a current day of 6, nextDay
        /// is 7, which is not below 7, so it becomes 0. The next claim time is stored as Unix
        /// seconds (UTC), one day from now, formatted as a string, and a profile save is requested.
        /// </summary>
        public void Get()
        {
            if (type == RewardType.Radios)
            {
                Boot.Data.AddRadios(value);
            }
            else if (type == RewardType.Money)
            {
                Boot.Data.AddMoney(value);
            }

            int nextDay = Boot.Data.Profile.daily.day + 1;
            Debug.Log("nextReward " + nextDay + " ## " +Boot.Data.Game.dailyRewards.Count);
            
            if (nextDay >= Boot.Data.Game.dailyRewards.Count)
            {
                nextDay = 0;
            }
            
            var data = new DailyData()
            {
                day = nextDay,
                time = (DateTime.UtcNow+TimeSpan.FromDays(1)-Epoch).TotalSeconds.ToString()
            };
            
        
            Boot.Data.Profile.daily = data;
            
            Boot.Data.Profile.SaveRequest();
         }
    }

    /// <summary>
    /// Persisted daily state. day indexes dailyRewards, and time holds the Unix-seconds string
    /// written by DailyReward.Get.
    /// </summary>
    [Serializable]
    public class DailyData
    {
        [SerializeField]
        public int day = 0;
    
        [SerializeField]
        public string time;
    }

    [Serializable]
    public class AdsSkinData
    {
         public String url;
         public Sprite skinButtuonIcon;
    }

    [Serializable]
    public class SkinData
    {
        public enum PurchaseType
        {
            InGameCurrency,
            IAP,
            Promo,
            Social,
            ADS
        }
        public string name;
        public GameObject prefab;
        public ObscuredInt price;
        public string purchase_code;
        public List<PerksStats> perks;
        public float speedBonus = 1f;
        public bool special;
        public PurchaseType purchaseType;
        public bool hidden;
        public AdsSkinData adsSkinData;
    }

    /// <summary>
    /// id is the key GetEmodji uses and must be unique within its own list, or Init throws.
    /// </summary>
    [Serializable]
    public class EmodjiData
    {
        public int id;
        public string name;
        public ObscuredInt price;
        public string purchase_code;
        public bool active;
    }
    
    [Serializable]
    public class AchievementData
    {
        public string id;
        public int value;
    }


    [Serializable]
    public class PerksStats
    {
        public int index;
        public float per;
    }

    /// <summary>
    /// Bot tuning values, plus helpers that rank targets and roll random bot identities.
    /// </summary>
    [Serializable]
    public class BotSystemData
    {
        [Serializable]
        public class BotWeaponSet
        {
            public List<BotWeaponCell> Cells;
        }

        public class BotSpecialValues
        {
            public string Name;
            public BotWeaponSet WeaponSet;
            public string Skin;
        }

        [Serializable]
        public struct BotWeaponCell
        {
            public string Name;
            public int Ammo;
        }

        public LayerMask layersToShoot;

        public float botFov;
        public float botViewDistance;
        public float botAwarenessDistance;

        public int botFakeViewIdOffset = 20000;

        public float newTargetToZoneMinDist = 10;
        public float shootingCharMinDistance = 6;
        public float shootingCarMinDistance = 14;
        public float targetsRefreshRate = 0.08f;

        public float minTimeToEquip = 4.5f;
        public float maxTimeToEquip = 15f;

        public float botAccurancy = 0.65f;
        public float botAddPeriod = 3.5f;

        public float botCarViewDistane;
        public float botCarAwarenessDistance;

        public List<BotWeaponSet> WeaponSets;

        private int[] botSkinRollValues = new[]
        {
            380, 220, 120, 80, 60, 50, 30, 10, 10, 8, 6, 4, 2, 5, 5, 4, 1, 1, 1,
            1, 1, 1
        };

        public List<string> Names;

        /// <summary>
        /// Scores a target by the inverse of its squared planar distance, tripled for non-bot
        /// targets. A human 2 units away scores 3 × 1/4 = 0.75 and still loses to a bot 1 unit
        /// away, which scores 1.0. A zero distance gives an infinite score.
        /// </summary>
        public float CalculatePriorityValue(ITarget me, ITarget enemy)
        {
            var distanceRating = 1f / Utils.PlaneDistSquared(me.transform.position, enemy.transform.position);
            if (!enemy.IsBot)
            {
                distanceRating *= 3;
            }

            return distanceRating;
        }

        /// <summary>
        /// Returns the enemy with the highest CalculatePriorityValue, so nearer targets and human
        /// players are preferred.
        /// </summary>
        public ITarget TargetByPriority(List<ITarget> enemies, ITarget me)
        {
            return enemies.MaxBy(a => CalculatePriorityValue(me, a));
        }

        /// <summary>
        /// Each field is picked independently. The skin comes from the base skins list in
        /// Boot.Data.Game, never from skinsExtended.
        /// </summary>
        public BotSpecialValues GenerateSpecialValues()
        {
            var val = new BotSpecialValues();
            val.Name = Names.RandomElement();
            val.WeaponSet = WeaponSets.RandomElement();
            val.Skin = Boot.Data.Game.skins.RandomElement().name;
            return val;
        }
    }
}
