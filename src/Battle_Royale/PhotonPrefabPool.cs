/*
 * Connects the project's spawn pool to Photon's IPunPrefabPool. Instantiate spawns a PhotonObj by
 * prefab id and places it. Destroy returns the object through PhotonDespawn instead of destroying
 * it, and ignores a null object.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class PhotonPrefabPool : BaseObj, IPunPrefabPool
    {
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            var obj = Boot.Spawn<PhotonObj>(prefabId);
            obj.transform.SetPositionAndRotation(position, rotation);
            return obj.gameObject;       
        }

        public void Destroy(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            var view = gameObject.GetComponent<PhotonObj>();
            view.PhotonDespawn();
        }
    }
}
