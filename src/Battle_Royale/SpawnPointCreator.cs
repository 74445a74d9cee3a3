/*
 * An editor-side tool that rebuilds the item spawn points under the MapItemSpawner object from the
 * MapItem objects placed under a scene object named WeaponsPickups. RemapSpawnPoints replaces each
 * placed pickup with a trigger spawn point at its position. RecacheSpawnPoints then stores the
 * points in the spawner's list and numbers them.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    [RequireComponent(typeof(MapItemSpawner))]
    public class SpawnPointCreator : MonoBehaviour
    {
        #region Editor Actions

        public void RemapSpawnPoints()
        {
            const string SpawnPointName = "SpawnPoint";
            List<MapItem> mapItems = GameObject.Find("WeaponsPickups").GetComponentsInChildren<MapItem>().ToList();
            GameObject go = gameObject;
            MapItemSpawner itermSpawner = go.GetComponent<MapItemSpawner>();

            var spawnPoints = go.GetComponentsInChildren<MapItemSpawnPoint>();
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                // Only children named SpawnPoint are removed, so spawn points with other names
                // survive a remap.
                if (spawnPoints[i].name != SpawnPointName) {
                    continue;
                }
                DestroyImmediate(spawnPoints[i].gameObject);
            }

            // Counts pickups per item name; the totals are only logged at the end.
            Dictionary<string, int> prefubNames = new Dictionary<string, int>();

            foreach (var item in mapItems)
            {
                if (prefubNames.ContainsKey (item.prefabItemSettings.name)) {
                    prefubNames [item.prefabItemSettings.name]++;
                } else {
                    prefubNames.Add (item.prefabItemSettings.name, 1);
                }


                GameObject spawnPoint = new GameObject();
                spawnPoint.isStatic = true;
                spawnPoint.layer = LayerMask.NameToLayer("SpawnPoint");
                spawnPoint.name = SpawnPointName;

                spawnPoint.transform.position = item.transform.position;

                spawnPoint.AddComponent<MapItemSpawnPoint>();

                spawnPoint.transform.SetParent(go.transform);

                MapItemSpawnPoint script = spawnPoint.GetComponent<MapItemSpawnPoint>();

                spawnPoint.AddComponent<SphereCollider>();
                SphereCollider collider = spawnPoint.GetComponent<SphereCollider>();
                // A radius-50 trigger sphere that MapItemSpawnPoint reacts to. The point's
                // mapItemName is left empty here, because the spawner assigns it at startup.
                collider.radius = 50f;
                collider.isTrigger = true;
            }

            RecacheSpawnPoints();
            foreach (var kvp in prefubNames) {
                Debug.Log (kvp.Key + ":" + kvp.Value);
            }
        }

        public void RecacheSpawnPoints()
        {
            GameObject go = gameObject;

            MapItemSpawner itermSpawner = go.GetComponent<MapItemSpawner>();
            itermSpawner.spawnPoints.Clear();
            var spawnPoints = go.GetComponentsInChildren<MapItemSpawnPoint>();

            // Ids follow GetComponentsInChildren order, counting up from 0.
            var id = 0;
            foreach (MapItemSpawnPoint spawnPoint in spawnPoints)
            {
                itermSpawner.spawnPoints.Add(spawnPoint);
                spawnPoint.id = id;
                id++;
            }
            Debug.Log("Cached " + spawnPoints.Length + " spawn points");
        }

        #endregion
    }
}
