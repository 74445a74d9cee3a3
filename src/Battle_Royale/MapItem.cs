/*
 * A networked pickup on the map that holds a list of item data, which characters can pick from
 * while standing in its trigger. Entering or leaving the trigger registers the pickup with the
 * character's Pickup. NetWorldItemData sends new contents to every client by RPC. The pickup
 * deactivates itself once its list is empty or a disable RPC arrives.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
    public class MapItem : Photon.PunBehaviour, IWorldItem
    {
        [SerializeField]
        private ItemData item;

        public ItemData prefabItemSettings { get { return item; } }

        private Collider coll;

        public PhotonView PhotonView { get { return photonView; } }

        private void Awake()
        {
            coll = GetComponent<Collider>();
            // Forced into a trigger so characters pass through it and still get enter and exit
            // calls.
            coll.isTrigger = true;

            // Only weapon, medkit and jacket pickups are accepted; any other type throws when the
            // object wakes.
            switch (item.type)
            {
                case ItemType.Weapon:
                case ItemType.Medkit:
                case ItemType.Jacket:
                    break;
                default:
                    throw new Exception("Unsupported Item Type " + item.type);
            }

            // Starts as a one-element list holding the prefab's configured item. RpcWorldItemData
            // later rewrites this list in place.
            data = new List<ItemData> { item };
        }

        public List<ItemData> Data { get { return data; } }

        private List<ItemData> data;

        void Update()
        {
            // Checked every frame, so a list emptied by RpcWorldItemData hides the pickup on the
            // next frame.
            if (data.Count == 0)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Empty raw data, or a success reported by the base parser, disables the pickup. Otherwise
        /// the data is applied, on every client.
        /// </summary>
        public void NetWorldItemData(int[] raw)
        {
            bool success = raw.Length == 0;
            if (!success)
            {
                BaseDrop.NetWorldItemDataBase(raw, out success);
            }

            if(success){
                photonView.RPC("RpcDisableMapItem", PhotonTargets.All);
            }
            else{
                photonView.RPC("RpcWorldItemData", PhotonTargets.All, raw);
            }
        }

        [PunRPC]
        public void RpcDisableMapItem(){
            gameObject.SetActive(false);
        }

        [PunRPC]
        public void RpcWorldItemData(int[] raw)
        {
            DataUtils.ParseRawItemsData(raw, data);
        }

        void OnTriggerEnter(Collider other)
        {
            Character chel = other.GetComponent<Character>();
            if (chel == null)
            {
                return;
            }
            chel.Pickup.StepOnWorldItem(this);
            chel.Pickup.UpdatePickup();
        }

        void OnTriggerExit(Collider other)
        {
            Character chel = other.GetComponent<Character>();
            if (chel == null)
            {
                return;
            }
            chel.Pickup.StepOutWorldItem(this);
            chel.Pickup.UpdatePickup();
        }

        /// <summary>
        /// -1 means no PhotonView is attached; ViewId follows the same rule.
        /// </summary>
        public int OwnerId{
            get{
                if (photonView != null) {
                    return photonView.ownerId;
                }
                return -1;
            }
        }

        public int ViewId{
            get{
                if (photonView != null) {
                    return photonView.viewID;
                }
                return -1;
            }
        }
    }
}
