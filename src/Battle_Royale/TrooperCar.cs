using UnityEngine;

namespace Battle_Royale
{
    public class TrooperCar : BaseVehicle
    {

        [SerializeField] Transform _turret;
        [SerializeField] Transform _gun;

		[SerializeField] ParticleSystem _gunFire;

		[SerializeField] AudioClip _clip;
		[SerializeField] AudioSource _source;

		public override bool IsShowReticle => true;

        public override ICameraConfig GetConfig()
        {
            return Boot.CameraTrooperCarConfig; 
        }

        public override Vector3 GunPosition => _gun.position;

        public override Vector3 GunForward => _gun.forward;

        public override bool CanShot => true;

        public override void SetWeapon()
        {
            Character.Weapon.SetWeapon("JeepMachineGun");
        }

        void LateUpdate()
        {

            // Only the vehicle driven by the local player's own character follows the local camera;
            // every other copy gets its turret direction from the network stream.
            if (Character != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character == Character)
            {
                _turret.forward = Boot.CommonCamera.Forward;
                Forward = Boot.CommonCamera.Forward;
            }

        }
        /// <summary>
        /// The turret direction comes after the base fields, so writer and reader must agree on the
        /// order.
        /// </summary>
        public override void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
        {
            if (Character != null)
            {
                base.OnPhotonSerializeView(stream, info);

                if (stream.isWriting)
                {
                    stream.SendNext (_turret.forward);
                }
                else
                {
                    _turret.forward = (Vector3) stream.ReceiveNext ();
                }
            }
        }

        public override void DoFire()
        {
			// Sound and flash play locally here; DoFireRPC plays the flash on the other clients.
			_source.PlayOneShot(_clip);
			_gunFire.Play();
            photonView.RPC("DoFireRPC", PhotonTargets.Others);
		}

		[PunRPC]
		void DoFireRPC ()
		{
			_gunFire.Play();
		}

    }
}
