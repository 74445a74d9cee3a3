/*
 * Describes one weapon slot: lock state, type, weapon name, ammo capped at ammoMax, and runtime
 * clip and active state kept in private fields.
 */
using System;

namespace Battle_Royale
{
	[Serializable]
	public class PlayerSlot
	{
		public string name;

		public bool locked;
		public SlotType type;

		public string weapon;

		public int ammo;
		/// <summary>
		/// These private fields lack SerializeField, so Unity serialization does not store them.
		/// </summary>
		private int clip;
		private bool active;

		public int ammoMax = 999;

		public bool Locked => locked;
		public bool Unlocked => !locked;

		public bool LackWeapon => string.IsNullOrEmpty(weapon);
		public bool HasWeapon => !LackWeapon;

		public int Ammo => ammo;

		public void SetAmmo(int val)
		{
			ammo = val;
		}

		/// <summary>
		/// Adds to ammo, clamps at ammoMax and returns the overflow: with ammo 990, adding 20 gives
		/// 1010, so 11 is returned and ammo becomes 999. Negative amounts are not clamped below
		/// zero.
		/// </summary>
		public int AddAmmo(int val)
		{
			ammo += val;

			int tail;

			if (ammo > ammoMax)
			{
				tail = ammo - ammoMax;
				ammo = ammoMax;
			}
			else
			{
				tail = 0;
			}

			return tail;
		}

		public int Clip => clip;

		public void SetClip(int val)
		{
			clip = val;
		}

		public bool Active => active;

		public void SetActive(bool val)
		{
			active = val;
		}
	}
}
