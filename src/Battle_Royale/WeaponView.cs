using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// What a weapon looks and sounds like: slot icons, animations, the model spawned in the right
	/// hand at offset and rotation (euler), and its sounds.
	/// </summary>
	[Serializable]
	public class WeaponView
	{
		public Sprite icon;
		public Sprite shadowIcon;
		public AnimWeapon animation;
		public AnimMelee meleeAnimation;
		public GameObject prefab;
		public Vector3 offset;
		public Vector3 rotation;
		public AudioClip shotSound;
		public AudioClip reloadSound;
		public AudioClip switchSound;
		public AudioClip noAmmoSound;
	}
}
