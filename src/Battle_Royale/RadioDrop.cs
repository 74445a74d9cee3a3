/*
 * A crate that falls under a parachute. NetRadioDrop sends an RPC to all clients, and each client
 * places the crate radioDropHeight above the target and starts a countdown of the fall time.
 * Update lowers it at radioDropSpeed until the countdown goes negative, then hides the parachute.
 * A dropping value of -1 means idle, and spawn and despawn reset to it.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class RadioDrop : BaseDrop
	{
        [SerializeField] private GameObject parachute;

        protected float dropping = -1f;

        protected override void OnPhotonDespawn()
        {
            base.OnPhotonDespawn();

            parachute.gameObject.SetActive(false);

            dropping = -1f;
        }

        protected override void OnPhotonSpawn()
        {
            base.OnPhotonSpawn();

            parachute.gameObject.SetActive(false);

            dropping = -1f;
        }

        public void NetRadioDrop(Vector3 dropPos)
        {
            photonView.RPC("RpcRadioDrop", PhotonTargets.All, dropPos);
        }

        [PunRPC]
        public void RpcRadioDrop(Vector3 dropPos)
        {
            parachute.gameObject.SetActive(true);

            transform.position = dropPos + Vector3.up * Boot.Starter.radioDropHeight;

            // The fall time is height over speed. For example, height 60 and speed 5 give 12
            // seconds, which lowers the crate about 60 units back to dropPos.
            dropping = Boot.Starter.radioDropHeight / Boot.Starter.radioDropSpeed;
        }

        protected virtual void Update()
        {
            if (dropping < 0)
            {
                return;
            }

            transform.Translate(0f, -Boot.Starter.radioDropSpeed * Time.deltaTime, 0f);
            dropping -= Time.deltaTime;

            if (dropping < 0)
            {
                // After landing, dropping stays just below zero but not at -1, which
                // RandomRadioDrop uses to tell a landed crate from an idle one.
                parachute.gameObject.SetActive(false);
            }
        }
    }
}
