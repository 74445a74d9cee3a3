/*
 * Defines a vehicle that shows no reticle and calls HideShiperAim(true) when its character is the
 * local player's.
 */
namespace Battle_Royale
{
	using UnityEngine;


	public class Car : BaseVehicle
	{
		public override bool IsShowReticle
		{
			get
			{
				return false;

			}
		}

		public override void SetWeapon()
		{
			if (Character != null && Character.IsMine == true)
			{
				Boot.UIRoot.HideShiperAim(true);
			}
		}
	}
}
