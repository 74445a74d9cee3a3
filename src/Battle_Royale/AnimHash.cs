/*
 * Caches Animator parameter hashes, each computed once by Animator.StringToHash at class
 * initialization, so animation code can set parameters by int instead of hashing strings on every
 * call.
 */
namespace Battle_Royale
{
	using UnityEngine;

	public static class AnimHash
	{
		public static readonly int Speed_f    		= Animator.StringToHash("Speed_f");
		public static readonly int Jump_b     		= Animator.StringToHash("Jump_b");
		public static readonly int Crouch_b   		= Animator.StringToHash("Crouch_b");
		public static readonly int Grounded   		= Animator.StringToHash("Grounded");

		/// <summary>
		/// Each string must match a parameter name in the Animator controller exactly, suffix
		/// included; a hash for any other string addresses no parameter.
		/// </summary>
		public static readonly int WeaponType_int   = Animator.StringToHash("WeaponType_int");
		public static readonly int MeleeType_int   	= Animator.StringToHash("MeleeType_int");
		public static readonly int Shoot_b    		= Animator.StringToHash("Shoot_b");
		public static readonly int FullAuto_b       = Animator.StringToHash("FullAuto_b");
		public static readonly int Reload_b   		= Animator.StringToHash("Reload_b");

		public static readonly int Death_b    		= Animator.StringToHash("Death_b");
		public static readonly int DeathType_int 	= Animator.StringToHash("DeathType_int");
		public static readonly int Animation_int    = Animator.StringToHash("Animation_int");

		/// <summary>
		/// The fields spell Horivontal while the hashed strings read Horizontal_f. Only the string
		/// decides the hash, so renaming these fields does not change which parameter they address.
		/// </summary>
		public static readonly int Body_Horivontal_f = Animator.StringToHash("Body_Horizontal_f");
		public static readonly int Body_Vertical_f   = Animator.StringToHash("Body_Vertical_f");
		public static readonly int Head_Horivontal_f = Animator.StringToHash("Head_Horizontal_f");
		public static readonly int Head_Vertical_f   = Animator.StringToHash("Head_Vertical_f");

		public static readonly int Lobby_action 	= Animator.StringToHash("Lobby_action");
		public static readonly int HelicopterAction = Animator.StringToHash("HelicopterAction");
	}
}
