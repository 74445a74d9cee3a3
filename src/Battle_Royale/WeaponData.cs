using System;

namespace Battle_Royale
{
	/// <summary>
	/// One weapon: its slot, mode, clip size and timings in seconds. A shot fires shotNum rays of
	/// maxRange; melee hits within meleeAngle degrees.
	/// </summary>
	[Serializable]
	public class WeaponData
	{
		public string name;
		public SlotType slot;
		public WeaponMode mode;

		public int clip;
		public float reloadTime;
		public float shotDelay;
		public float shotTime;
		public int shotNum = 1;

		public float damage;
		public float maxRange;
		public float meleeAngle;
		public bool isExplosion;
		public bool hasFlush;

		public WeaponView View;
	}
}
