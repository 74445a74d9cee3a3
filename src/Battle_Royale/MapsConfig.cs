/*
 * Holds per-map zone and helicopter settings from a ScriptableObject asset and copies one map's
 * values into a Boot.StartDesc. Initialize must run before FillDefaultMap, because it builds the
 * name lookup and picks the default map; until then _defaultMap is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class MapData
    {
        public bool isDefaultMap;
        public string name = string.Empty;
        public int zoneSpawn = 50;
        public int zoneRadius = 900;
        public int zoneUpSpeedRadius = 200;

        public int zoneUpSpeed = 6;
        public int zoneSpeed = 4;
        public int heliHeight = 100;
        public int heliSpeed = 100;

    }

    public class MapsConfig : ScriptableObject, IMapsConfig
    {
        [SerializeField]
        private MapData[] _maps;

        private Dictionary<string, MapData> _data = new Dictionary<string, MapData>();

        /// <summary>
        /// If several maps are flagged as default, the last one in the array wins; if none is
        /// flagged, this stays null.
        /// </summary>
        private MapData _defaultMap;

        public void FillDefaultMap(Boot.StartDesc desc)
        {
            FillDesc(desc, _defaultMap);
        }

        /// <summary>
        /// The index is a raw array position with no bounds check, so an out-of-range value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void FillMap(Boot.StartDesc desc, int index)
        {
            FillDesc(desc, _maps[index]);
        }

        private void FillDesc(Boot.StartDesc desc, MapData map)
        {
            desc.heliHeight = map.heliHeight;
            desc.heliSpeed = map.heliSpeed;

            desc.mapBattleName = map.name;
            desc.zoneRadius = map.zoneRadius;
            desc.zoneSpawn = map.zoneSpawn;
            desc.zoneSpeed = map.zoneSpeed;
            desc.zoneUpSpeed = map.zoneUpSpeed;
            desc.zoneUpSpeedRadius = map.zoneUpSpeedRadius;
        }

        public void Initialize()
        {
            for (int i = 0; i < _maps.Length; i++)
            {
                var map = _maps[i];
                // Dictionary.Add throws on a repeated key, so map names must be unique, and a
                // second Initialize call on the same instance also throws.
                _data.Add(map.name, map);
                if (map.isDefaultMap)
                {
                    _defaultMap = map;
                }
            }
        }
    }
}
