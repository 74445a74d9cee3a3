/*
 * Base for objects created over PUN. Photon calls OnPhotonInstantiate on spawn, which caches the
 * PhotonView and marks the object spawned before the OnPhotonSpawn hook runs. PhotonDespawn
 * reverses this before handing off to BaseObj's Despawn.
 */
namespace Battle_Royale
{
    using UnityEngine;

    public abstract class PhotonObj : BaseObj
    {
        private bool photonSpawned;

        protected PhotonView photonView;

        protected PhotonObj()
        {
        }

        public bool PhotonSpawned
        {
            get
            {
                return this.photonSpawned;
            }
        }

        public virtual bool IsMine
        {
            get
            {
                // Both IsMine and NotMine are false while no PhotonView is cached, as before spawn
                // or after despawn.
                return this.photonView && this.photonView.isMine;
            }
        }

        public virtual bool NotMine
        {
            get
            {
                return this.photonView && !this.photonView.isMine;
            }
        }

        public bool IsMaster
        {
            get
            {
                return PhotonNetwork.isMasterClient;
            }
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            this.photonView = base.GetComponent<PhotonView>();
            this.photonSpawned = true;
            this.OnPhotonSpawn();
        }

        public void PhotonDespawn()
        {
            // The hook runs first so overrides can still use photonView.
            this.OnPhotonDespawn();
            this.photonView = null;
            this.photonSpawned = false;
            this.Despawn();
        }

        protected virtual void OnPhotonSpawn()
        {
        }

        protected virtual void OnPhotonDespawn()
        {
        }
    }
}
