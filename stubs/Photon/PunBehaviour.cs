// Stand-in for Photon PUN 1's behaviour bases and interfaces (Photon.MonoBehaviour, Photon.PunBehaviour,
// IPunCallbacks, IPunObservable, IPunPrefabPool; see README.md).
using UnityEngine;

/// <summary>
/// Photon PUN 1's IPunCallbacks declares more callbacks than these, among them
/// OnDisconnectedFromPhoton, OnPhotonCreateRoomFailed and OnPhotonPlayerConnected. A class
/// implementing this interface here need only provide the ones listed.
/// </summary>
public interface IPunCallbacks
{
    void OnConnectedToPhoton();
    void OnConnectedToMaster();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnReceivedRoomListUpdate();
    void OnCreatedRoom();
    void OnJoinedRoom();
    void OnLeftRoom();
    void OnPhotonJoinRoomFailed(object[] codeAndMsg);
    void OnPhotonInstantiate(PhotonMessageInfo info);
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
    void OnMasterClientSwitched(PhotonPlayer newMasterClient);
    void OnOwnershipTransfered(object[] viewAndPlayers);
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView cachedView;

        public PhotonView photonView
        {
            get
            {
                if (cachedView == null)
                {
                    cachedView = GetComponent<PhotonView>();
                }
                return cachedView;
            }
        }
    }

    public class PunBehaviour : MonoBehaviour, IPunCallbacks
    {
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnReceivedRoomListUpdate() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnOwnershipTransfered(object[] viewAndPlayers) { }
    }
}
