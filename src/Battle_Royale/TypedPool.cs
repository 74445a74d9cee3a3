/*
 * Pools clones of one BaseObj prefab under the pool's transform. Init sets the prefab and name and
 * creates the first batch, so it must run before Spawn. Spawn pops a free clone, grows the pool
 * when none are left, activates it and subscribes to its Despawned event. Despawn reverses each
 * step and returns the clone to the free stack.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Battle_Royale
{
	public class TypedPool : MonoBehaviour
	{
		private BaseObj orig;
		private string objName;

		private List<BaseObj> list = new List<BaseObj>();
		private Stack<BaseObj> free = new Stack<BaseObj>();
		private List<BaseObj> spawned = new List<BaseObj>();

		public bool Ready { get; private set; }

		public void Init<T>(T _orig, string _objName) where T : BaseObj
		{
			orig = _orig;
			objName = _objName;
			Enlarge();
			Ready = true;
		}

		/// <summary>
		/// The first fill uses the prefab's PreSpawn, or 4 when it is zero or less; later fills
		/// double the total. With PreSpawn 0 the pool grows 4, then 8, then 16.
		/// </summary>
		private int NewCapacity()
		{
			if (list.Count == 0)
			{
				if (orig.PreSpawn <= 0)
				{
					return 4;
				}
				else
				{
					return orig.PreSpawn;
				}
			}

			return list.Count * 2;
		}

		private void Enlarge()
		{
			int capacity = NewCapacity();

			while (list.Count < capacity)
			{
				// Clones are created inactive under the pool, so they stay hidden until spawned.
				var res = Instantiate(orig, transform, false);
				res.name = objName;
				res.gameObject.SetActive(false);
				list.Add(res);
				free.Push(res);
			}
		}

		public T Spawn<T>(Transform parent) where T : BaseObj
		{
			if (free.Count > 0)
			{
				return SpawnFromFree<T>(parent);
			}

			Enlarge();
			return SpawnFromFree<T>(parent);
		}

		private T SpawnFromFree<T>(Transform parent) where T : BaseObj
		{
			var res = free.Pop();
			spawned.Add(res);

			if (parent != null)
			{
				res.transform.SetParent(parent, false);
			}

			res.gameObject.SetActive(true);
			// The object is activated before its Spawn call, then subscribed so its Despawned
			// event sends it back to the pool.
			res.Spawn(this);

			// Spawn after activation
			res.Despawned += OnDespawned;

			return res as T;
		}

		private void OnDespawned(object sender, System.EventArgs e)
		{
			Despawn(sender as BaseObj);
		}

		public void Despawn(BaseObj res)
		{
			// Null input is ignored.
			if (res == null)
			{
				return;
			}

			res.gameObject.SetActive(false);
			res.transform.SetParent(transform, false);

			free.Push(res);
			spawned.Remove(res);

			res.Despawned -= OnDespawned;
		}

		public void DespawnAll()
		{
			// Walks from the end so that, if despawning removes an entry from spawned, the entries
			// not yet visited keep their indexes.
			for (int i = spawned.Count - 1; i >= 0; i--)
			{
				spawned[i].Despawn();
			}
		}
	}
}
