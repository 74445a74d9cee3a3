using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The weapon list from the WeaponsData data prefab, looked up by name or by index; the index
	/// is what goes over the network. Lookups work after Init.
	/// </summary>
	public class WeaponsData : BaseObj
	{
		public float switchTime = 0.5f;
		public float switchDelay = 0.25f;

		public List<WeaponData> weapons;

		private Dictionary<string, int> indexMap = new Dictionary<string, int>();

		/// <summary>
		/// Indexes the weapons by name and loads a pool for every view model; an empty or repeated
		/// name throws, as in GameData.Init.
		/// </summary>
		public void Init()
		{
			indexMap.Clear();
			for (int i = 0; i < weapons.Count; i++)
			{
				var weapon = weapons[i];
				if (string.IsNullOrEmpty(weapon.name))
					throw new UnityException(string.Format("Weapon Name Is Empty At {0}", i));
				if (indexMap.ContainsKey(weapon.name))
					throw new UnityException(string.Format("Duplicate Weapon Name \"{0}\"", weapon.name));
				indexMap.Add(weapon.name, i);

				var prefab = weapon.View != null ? weapon.View.prefab : null;
				if (prefab != null && !Boot.Instance.IsInizializedPool(prefab.name))
					Boot.PreSpawn(prefab);
			}
		}

		public bool HasWeapon(string name)
		{
			return WeaponIndex(name) >= 0;
		}

		/// <summary>
		/// -1 for an unknown name.
		/// </summary>
		public int WeaponIndex(string name)
		{
			int index;
			return name != null && indexMap.TryGetValue(name, out index) ? index : -1;
		}

		/// <summary>
		/// null for an unknown name or index.
		/// </summary>
		public WeaponData GetWeapon(string name)
		{
			return GetWeapon(WeaponIndex(name));
		}

		public WeaponData GetWeapon(int index)
		{
			return index >= 0 && index < weapons.Count ? weapons[index] : null;
		}
	}
}
