/*
 * Places networked map items. At startup it prespawns a pool for each item prefab under
 * Resources/MapItems, then scatters the item counts from its settings across randomly chosen spawn
 * points, activating only those points. When a player triggers an active point, the master client
 * allocates a scene view ID. A buffered RPC then instantiates the item with that same ID on every
 * client, later joiners included. DespawnMapItems, called when the battle map unloads, releases
 * those IDs and returns the objects to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Battle_Royale
{
    public class MapItemSpawner : MonoBehaviour
    {
        [SerializeField]
        private MapItemSpawnerSettings spawnerSettings;

        private List<MapItem> spawnedMapItems = new List<MapItem>();

        public List<MapItemSpawnPoint> spawnPoints = new List<MapItemSpawnPoint>();

        /// <summary>
        /// Set in Start. Spawn points reach the spawner through it, and DespawnMapItems does
        /// nothing while it is null.
        /// </summary>
        public static MapItemSpawner Instance;

        private PhotonView photonView;

        private Dictionary<ItemType, List<string>> mapItemNamesByItemTypes = new Dictionary<ItemType, List<string>>();

        private List<ItemType> availableItemTypes = new List<ItemType> { ItemType.Weapon, ItemType.Jacket, ItemType.Medkit };

        void Start()
        {
            photonView = GetComponent<PhotonView> ();

            Instance = this;

            foreach (var type in availableItemTypes)
            {
                mapItemNamesByItemTypes .Add (type, new List<string> ());
            }


            MapItem[] mapItems = Resources.LoadAll<MapItem>("MapItems");

            foreach (MapItem item in mapItems)
            {
                if (mapItemNamesByItemTypes.ContainsKey (item.prefabItemSettings.type)) {
                    mapItemNamesByItemTypes [item.prefabItemSettings.type].Add (item.name);
                }
                // A pool already set up under this prefab name is reused rather than prespawned
                // again.
                if (!Boot.Instance.IsInizializedPool (item.name)) {

                    GameObject itemPrefab = (GameObject)Resources.Load ("MapItems/" + item.name);
                    Boot.PreSpawn (itemPrefab);

                }
            }

            InitializeSpawner(); 
        }

        public void Update()
        {
        }
            
        public static void DespawnMapItems(){

            if (Instance == null) {
                return;
            }

            for (int i=0; i < Instance.spawnedMapItems.Count; i++)
            {
                // Each item's view ID is cleaned locally, released and zeroed before the object
                // goes back to the pool, so a reused object does not carry an old ID.
                PhotonNetwork.networkingPeer.LocalCleanPhotonView (Instance.spawnedMapItems [i].photonView);
                PhotonNetwork.UnAllocateViewID (Instance.spawnedMapItems [i].photonView.viewID);
                Instance.spawnedMapItems [i].photonView.viewID = 0;

                Boot.Despawn (Instance.spawnedMapItems [i].gameObject);
            }
            Instance.spawnedMapItems.Clear ();
            Debug.Log ("DespawnMapItemSpawner");
        }

        private void InitializeSpawner()
        {
            // Every point starts inactive and unspawned; only the points given an item below are
            // switched back on.
            List<MapItemSpawnPoint> freePoints = new List<MapItemSpawnPoint>();

            foreach (MapItemSpawnPoint point in spawnPoints) {
                freePoints.Add (point);
                point.gameObject.SetActive (false);
                point.isSpawned = false;
            }

            int countMapItemPoints = freePoints.Count;

            //Количество итемов по типам
            int countMapItems = 0;
            var dicitemCounts = spawnerSettings.GetMapItemCounts ();
            foreach (var kvp in dicitemCounts) {
                for (var i = 0; i < kvp.Value; i++) {
                    countMapItems++;
                    // Once points run out, the remaining items are still counted but not placed.
                    // With 10 points and counts summing to 12, 10 points are activated and the
                    // error below is logged.
                    if (freePoints.Count == 0) {
                        continue;
                    }

                    //Находим нужную точку спавна
                    MapItemSpawnPoint randSpawnPoint = freePoints [UnityEngine.Random.Range (0, freePoints.Count)];

                    //назначаем точке спавна итем
                    randSpawnPoint.mapItemName = kvp.Key;

                    //Active=true - Это триггер "Спавн" игрока, надо если кто-то наступити становиться FALSE.
                    randSpawnPoint.gameObject.SetActive (true);

                    //Убираем выбранную точку спавна
                    freePoints.Remove (randSpawnPoint);
                }
            }
            if (countMapItemPoints < countMapItems) {
                Debug.LogError ("Спавн точек меньше чем итемов!");
            }
        }

        public void SpawnMapItem(string itemName, Vector3 position)
        {
            if (!PhotonNetwork.isMasterClient) {
                return;
            }
            // Only the master allocates the ID, so all clients share one view ID for the item.
            int itemId = PhotonNetwork.AllocateSceneViewID ();

            photonView.RPC (
                "InstantiateMapItem", 
                PhotonTargets.AllBufferedViaServer, 
                new object[]{position, itemName, itemId}
            );
        }
            
        [PunRPC]
        public void InstantiateMapItem(Vector3 position, string mapItemName, int photonViewId){
            GameObject go = Boot.Spawn (mapItemName);
            MapItem mapItem = go.GetComponent<MapItem> ();
            spawnedMapItems.Add (mapItem);

            // Assigning the allocated ID ties the pooled object to the same PhotonView on every
            // client, so its RPCs reach the matching copy.
            mapItem.photonView.viewID = photonViewId;
            go.transform.position = position;
        }

        public string GetRandomMapItemPrefabName()
        {
            List<string> mapItemNames = new List<string>();
            var counts = spawnerSettings.GetMapItemCounts();
            // Every configured name is a candidate, including names with a count of zero, and each
            // has the same chance whatever its count.
            foreach (var kvp in counts)
            {
                mapItemNames.Add (kvp.Key);
            }

            if (mapItemNames.Count == 0)
            {
                return String.Empty;
            }

            return mapItemNames[UnityEngine.Random.Range(0, mapItemNames.Count)];
        }
    }
}
