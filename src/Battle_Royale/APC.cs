/*
 * Makes an armored vehicle that always shows a reticle, always allows firing and uses the tank
 * camera config. LateUpdate aims the turret, and Forward, along the shared camera, but only on the
 * client whose own character drives this vehicle. OnPhotonSerializeView adds the turret direction
 * after the base vehicle state, so other clients follow the aim.
 */
namespace Battle_Royale
{
	using UnityEngine;

	public class APC : BaseVehicle
	{
		[SerializeField] private ParticleSystem _gunFire;
		[SerializeField] private Transform _turret;
		[SerializeField] private Transform _gun;
		[SerializeField] private AudioClip _clip;
		[SerializeField] private AudioSource _source;
		[SerializeField] private float _speedCoeff = 1.0f;

		public override bool IsShowReticle
		{
			get
			{
				return true;
			}
		}

		public override ICameraConfig GetConfig()
		{
			return Boot.CameraTankConfig;
		}

		public override Vector3 GunPosition
		{
			get
			{
				return _gun.position;
			}
		}

		public override Vector3 GunForward
		{
			get
			{
				return _gun.forward;
			}
		}

		public override bool CanShot
		{
			get
			{
				return true;
			}
		}

		public override Vector3 TurretForward
		{
			get
			{
				return _turret.forward;
			}
		}

		private void LateUpdate()
		{
			// The driver must be this exact vehicle and also the local player's character, so
			// remote clients keep the turret value they received.
			if (Character != null &&
				Character.ActiveVehicle != null &&
				Character.ActiveVehicle.ViewId == ViewId &&
				Boot.NetGame.SelfPlayer != null &&
				Boot.NetGame.SelfPlayer.Character == Character)
			{
				_turret.forward = Boot.CommonCamera.Forward;
				Forward = Boot.CommonCamera.Forward;
			}
		}

		/// <summary>
		/// Writer and reader both skip everything while no character is set, base fields included.
		/// The turret vector is read after the base fields, so it must stay in that order.
		/// </summary>
		public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (Character != null)
			{
				base.OnPhotonSerializeView(stream, info);
				if (stream.isWriting)
				{
					stream.SendNext(_turret.forward);
				}
				else
				{
					_turret.forward = (Vector3)stream.ReceiveNext();
				}
			}
		}

		public override void SetWeapon()
		{
			Character.Weapon.SetWeapon("APC");
		}

		/// <summary>
		/// Plays the sound and muzzle effect locally, then asks other clients to play only the
		/// muzzle effect.
		/// </summary>
		public override void DoFire()
		{
			_source.PlayOneShot(_clip);
			_gunFire.Play();
			photonView.RPC("DoFireRPC", PhotonTargets.Others);
		}

		[PunRPC]
		private void DoFireRPC()
		{
			_gunFire.Play();
		}
	}
}
