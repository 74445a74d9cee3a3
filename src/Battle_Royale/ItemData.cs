/*
 * Serializable item record: type, amount, and for weapons the weapon name.
 */
using UnityEngine;

namespace Battle_Royale
{
	[System.Serializable]
	public class ItemData
	{
		public string name;
		public ItemType type;

		public int amount;

		public string weapon;
	}
}
