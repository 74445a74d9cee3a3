/*
 * Tank vehicle. For the local driver its turret follows the camera, and every other copy gets the
 * turret direction through Photon serialization. Firing goes out as an RPC. Ramming a character
 * while moving triggers a network hit, limited by a per-target timeout.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class Tank : BaseVehicle
    {
        public override bool IsShowReticle => true;

        [SerializeField] ParticleSystem _gunFire;
        [SerializeField] Transform _turret;
        [SerializeField] Transform _gun;
        [SerializeField] AudioClip _clip;
        [SerializeField] AudioSource _source;
        [SerializeField] float _speedCoeff = 1;

        public override ICameraConfig GetConfig()
        {
            return Boot.CameraTankConfig;
        }

        public override Vector3 GunPosition => _gun.position;

        public override Vector3 GunForward => _gun.forward;

        public override bool CanShot => true;

        public override Vector3 TurretForward => _turret.forward;

        void LateUpdate()
        {
            // The camera steers this copy only when its active vehicle is this one and its
            // character is the local player's. Other copies receive the turret direction in
            // OnPhotonSerializeView.
            if (Character != null && Character.ActiveVehicle != null && Character.ActiveVehicle.ViewId == ViewId
                && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character == Character)
            {
                _turret.forward = Boot.CommonCamera.Forward;
                Forward = Boot.CommonCamera.Forward;
            }
        }

        public override void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
        {
            if (Character != null)
            {
                // The base state goes first and the turret direction last, so writer and reader
                // consume stream values in the same order. Both sides skip everything while no
                // character is set.
                base.OnPhotonSerializeView (stream, info);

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

        public override void SetWeapon()
        {
            Character.Weapon.SetWeapon("Tank");
        }

        protected override void OnCollisionEnter(Collision collision)
        {

            if (controller == null ) {
                return;
            }

            if (!controller.IsMove) {
                return;
            }

            var predictedId = LackChar ? -1 : Character.ViewId;
            var target = Utils.FindTarget(predictedId, collision.collider);
            if (target == null) 
            {
                return;
            }

            if (target.Type != TargetType.Character) 
            {
                return;
            }
            double time = 0;
            // A target with no entry leaves time at 0, so it can be hit. Otherwise hits are
            // refused until PhotonNetwork.time passes the stored value.
            timeouts.TryGetValue(target.ViewId, out time);

            if (time > PhotonNetwork.time)
            {
                return;
            }
            NetCarHit(target);
        }

        public override void DoFire()
        {
            // PhotonTargets.All includes the sender, so the shooter hears and sees the shot
            // through the same RPC as everyone else.
            photonView.RPC("DoFireRPC", PhotonTargets.All);
        }

        [PunRPC]
        void DoFireRPC ()
        {
            _source.PlayOneShot(_clip);
            _gunFire.Play();
        }

    }
}
