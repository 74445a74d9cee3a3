/*
 * A one-shot trigger that spawns its assigned map item when a qualifying user first touches it,
 * then turns itself off.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

namespace Battle_Royale
{
    public class MapItemSpawnPoint : MonoBehaviour
    {
        private List<ItemType> spawnTypes;
		//Является СПАВНом предмета
        public bool isSpawned;
		public string mapItemName;

		public int id;
		private bool _allTypesAvailable = true;

		void Start()
        {
			isSpawned = false;
        }

		void OnTriggerEnter(Collider col)
		{
			IMapItemSpawnPointUser itemUser = col.GetComponent<IMapItemSpawnPointUser> ();

			if (itemUser == null) {
				// For colliders on layer 18, the user component may sit on a parent object
				// instead.
				if (col.gameObject.layer == 18) {
					itemUser = col.GetComponentInParent<IMapItemSpawnPointUser> ();
				}
			}

			if (itemUser == null) {
				return;
			}

			if(!itemUser.IsCanTriggerSpawnPoint()){
				return;
			}
            if (isSpawned)
			{
                return;
            }

			// Marking and deactivating the point before spawning makes any further contacts return
			// early.
			isSpawned = true;
			gameObject.SetActive (false);

			RaycastHit hit;
			// Drops the item onto the first surface within 5 units below. With no hit, the item
			// spawns at the point's own position.
			Physics.Raycast (transform.position, Vector3.down, out hit, 5f);

			Vector3 position = Vector3.zero;

            if (hit.collider == null) {
                position = transform.position;
            } else {
			    position = hit.point;
            }

            MapItemSpawner.Instance.SpawnMapItem (mapItemName, position);

		}

	}
}
