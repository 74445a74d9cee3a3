/*
 * An asset holding how many of each map item the spawner places, edited in the inspector and
 * created through the asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MapItemSpawnerConfig", menuName = "Battle Royale Settings/Map Item Spawner Config", order = 1)]
public class MapItemSpawnerSettings : ScriptableObject
{

    [SerializeField] int CrowbarCount;
    [SerializeField] int BaseballBatCount;
    [SerializeField] int BaseballbatSawCount;
    [SerializeField] int FireaxeCount;
    [SerializeField] int PaddleCount;
    [SerializeField] int KatanaCount;
    [SerializeField] int ScytheCount;
    [SerializeField] int PanCount;

    [SerializeField] int SniperCount;
    [SerializeField] int PistolCount;
    [SerializeField] int RevolverCount;
    [SerializeField] int DesertEagleCount;
    [SerializeField] int AKCount;
    [SerializeField] int AssaultRifle02Count;
    [SerializeField] int MinigunCount;
    [SerializeField] int SMGCount;
    [SerializeField] int ShotgunCount;
    [SerializeField] int StrikerShotgunCount;
    [SerializeField] int DoublebarrelShotgunCount;

    [SerializeField] int MedkitCount;
    [SerializeField] int JacketsCount;

    /// <summary>
    /// Builds a new dictionary from item name to count on each call. The keys become spawn point
    /// item names and are passed to Boot.Spawn, whose pools are prespawned under the prefab names
    /// found in Resources/MapItems. Dictionary keys are case-sensitive. Some keys differ from their
    /// field names, such as SniperCount under Rifle01, AKCount under AssaultRifle01 and
    /// JacketsCount under Jacket. A count of zero or less places none of that item.
    /// </summary>
    public Dictionary<string, int> GetMapItemCounts()
    {
	return new Dictionary<string, int> 
        {
            {"Crowbar", CrowbarCount },
            {"baseballBat", BaseballBatCount },
            {"BaseballbatSaw",  BaseballbatSawCount},
            {"Fireaxe",  FireaxeCount},
            {"Paddle", PaddleCount },
            {"Katana", KatanaCount },
            {"Scythe", ScytheCount },
            {"Pan", PanCount },
            {"Rifle01",  SniperCount},
            {"Pistol",  PistolCount},
            {"Revolver",  RevolverCount},
            {"DesertEagle",  DesertEagleCount},
            {"AssaultRifle01", AKCount},
            {"AssaultRifle02",  AssaultRifle02Count},
            {"Minigun",  MinigunCount},
            {"SMG",  SMGCount},
            {"Shotgun", ShotgunCount },
            {"StrikerShotgun", StrikerShotgunCount },
            {"DoublebarrelShotgun",  DoublebarrelShotgunCount},
            {"Medkit", MedkitCount},
            {"Jacket", JacketsCount},

        };

    }
}
