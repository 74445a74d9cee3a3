/*
 * Caches the battle map's player spawns, bot waypoints, lobby waypoints and vehicles from child
 * transforms when the map loads, and answers bot navigation queries against the waypoint list.
 * Landing points go out one per waypoint through an array of occupation flags, which
 * ClearPointsOccupation resets. On unload, the spawned map items are despawned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class MapBattle:BaseMap
	{
		[SerializeField]
		private Transform  playerSpawnsObj;
		private List<PlayerSpawn> playerSpawns = new List<PlayerSpawn>();
		public List<PlayerSpawn> PlayerSpawns { get { return playerSpawns; } }

		[SerializeField]
		private Transform botWaypointsParent;

		[SerializeField]
		private Transform lobbyBotWaypointsParent;

		[SerializeField]
		private Transform carsParent;

		private List<Transform> _botWaypoints;
		private List<Transform> _lobbyBotWaypoints;
		private bool[] _occupiedPoints;

		private List<ITarget> _vehicles;
		public List<ITarget> Cars { get { return _vehicles; } }

		protected override void OnLoad()
		{
			playerSpawnsObj.GetComponentsInChildren<PlayerSpawn> (playerSpawns);

			_botWaypoints = new List<Transform> ();
			for (int i = 0; i < botWaypointsParent.childCount; i++)
			{
				_botWaypoints.Add (botWaypointsParent.GetChild (i));
			}
			_lobbyBotWaypoints = new List<Transform> ();
			for (int i = 0; i < lobbyBotWaypointsParent.childCount; i++)
			{
				_lobbyBotWaypoints.Add (lobbyBotWaypointsParent.GetChild (i));
			}
			// One flag per bot waypoint, at the same index.
			_occupiedPoints = new bool[_botWaypoints.Count];

			_vehicles = new List<ITarget> ();
			if (carsParent != null)
			{
				for (int i = 0; i < carsParent.childCount; i++)
				{
					// A child without a BaseVehicle component adds a null entry.
					_vehicles.Add (carsParent.GetChild (i).gameObject.GetComponent<BaseVehicle> ());
				}
			}



			ClearPointsOccupation ();
		}

		protected override void OnUnload()
		{
			MapItemSpawner.DespawnMapItems();
		}

		public List<Transform> PointsInZone(float dist)
		{
			var outer = new List<Transform>();
			_botWaypoints.ForEach (p =>
			{
				Vector2 chel = new Vector2(p.position.x, p.position.z);
				// Keeps points that lie more than dist inside the zone edge on the XZ plane. With
				// ZRadius 100 and a point 70 from ZCenter, dist 20 keeps it (30 > 20) and dist 40
				// drops it.
				if (Boot.Stager.ZRadius - Vector2.Distance(chel, Boot.Stager.ZCenter) > dist)
				{
					outer.Add(p);
				}
			});

			// If no point qualifies, one random waypoint is returned regardless of the zone, so
			// the result is not empty while any waypoints exist.
			if (outer.Count == 0)
			{
				int index = UnityEngine.Random.Range(0, _botWaypoints.Count);
				outer.Add(_botWaypoints[index]);
			}
			return outer;
		}

		public Transform XZClosestPoint(Vector3 pos)
		{
			Transform result = _botWaypoints[0];
			float minDistance = float.MaxValue;
			foreach (var point in _botWaypoints)
			{
				float dist = Utils.PlaneDistSquared(point.position, pos);
				if (dist < minDistance)
				{
					result = point;
					minDistance = dist;
				}
			}

			return result;
		}

		public Transform GetBotLandingPoint(Vector3 pos)
		{
			Transform result = _botWaypoints[0];
			float minDistance = float.MaxValue;
			int found = -1;
			for (int i = 0; i < _botWaypoints.Count; i++)
			{
				var point = _botWaypoints[i];
				// Skips points already given to an earlier bot. The chosen point is marked, so the
				// next caller gets a different one.
				if (_occupiedPoints[i])
				{
					continue;
				}
				float dist = Utils.PlaneDistSquared(point.position, pos);
				if (dist < minDistance)
				{
					result = point;
					minDistance = dist;
					found = i;
				}
			}
			// When every point is taken, found stays -1 and the first waypoint is returned without
			// marking anything.
			if (found >= 0)
				_occupiedPoints [found] = true;

			return result;
		}

		public void ClearPointsOccupation()
		{
			for (int i = 0; i < _occupiedPoints.Length; i++)
			{
				_occupiedPoints[i] = false;
			}
		}

		public Transform RandomLobbyWaypoint()
		{
			return _lobbyBotWaypoints.RandomElement ();
		}
	}
}
