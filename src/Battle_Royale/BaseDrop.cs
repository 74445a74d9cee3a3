/*
 * Holds the item list of a networked pickup. Trigger enter and exit handlers are hooked on network
 * spawn and unhooked on despawn, and they tell a touching character's pickup component about this
 * drop. NetWorldItemData takes a flat int array of item triples. If no entry still holds anything,
 * it destroys the network object; otherwise it broadcasts the array, and each client parses it
 * into the data list.
 */
namespace Battle_Royale
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class BaseDrop : PhotonObj, IWorldItem
	{
		[SerializeField] private ColliderTrigger _trigger;
		protected List<ItemData> data = new List<ItemData>();
		
		public BaseDrop() { }

		public List<ItemData> Data
		{
			get
			{
				return data;
			}
		}

		/// <summary>
		/// Unhooks the handlers before hiding the trigger, so a pooled instance never holds
		/// duplicate subscriptions.
		/// </summary>
		protected override void OnPhotonDespawn()
		{
			_trigger.TriggerEnter -= OnTriggerEnterEvent;
			_trigger.TriggerExit -= OnTriggerExitEvent;
			_trigger.gameObject.SetActive(false);
			data.Clear();
		}

		protected override void OnPhotonSpawn()
		{
			_trigger.TriggerEnter += OnTriggerEnterEvent;
			_trigger.TriggerExit += OnTriggerExitEvent;
			_trigger.gameObject.SetActive(true);
			// photonView is refetched on each spawn, before any RPC or destroy uses it.
			photonView = GetComponent<PhotonView>();
			data.Clear();
		}

		/// <summary>
		/// Reads raw as triples (type, val_1, val_2). empty becomes false if any entry holds
		/// something: a weapon with val_2 &gt;= 0, or a medkit or jacket with val_1 &gt; 0.
		/// Leftover values past a multiple of three are ignored, so a length of 7 checks two
		/// entries. Any other type throws.
		/// </summary>
		public static void NetWorldItemDataBase(int[] raw, out bool empty)
		{
			empty = true;
			for (var i = 0; i < raw.Length / 3; ++i)
			{
				var type = (ItemType)raw[i * 3];
				var val_1 = raw[i * 3 + 1];
				var val_2 = raw[i * 3 + 2];
				switch (type)
				{
					case ItemType.Weapon:
						if (val_2 >= 0)
							empty = false;
						break;

					case ItemType.Medkit:
						if (val_1 > 0)
							empty = false;
						break;

					case ItemType.Jacket:
						if (val_1 > 0)
							empty = false;
						break;

					default:
						throw new Exception("Unsupported Item Type " + type);
				}
			}
		}

		/// <summary>
		/// A zero-length array skips the check and destroys the object directly.
		/// </summary>
		public void NetWorldItemData(int[] raw)
		{
			var empty = raw.Length == 0;
			if (!empty)
				NetWorldItemDataBase(raw, out empty);
			if (empty)
				PhotonNetwork.Destroy(photonView);
			else
				photonView.RPC("RpcWorldItemData", PhotonTargets.All, raw);
		}

		/// <summary>
		/// Runs on every client, sender included, because the RPC targets All.
		/// </summary>
		[PunRPC]
		public void RpcWorldItemData(int[] raw)
		{
			DataUtils.ParseRawItemsData(raw, data);
		}

		/// <summary>
		/// Colliders without a Character component are ignored; pickup state is updated right after
		/// registering the drop.
		/// </summary>
		private void OnTriggerEnterEvent(object sender, EventArgsGeneric<Collider> e)
		{
			var character = e.SomeObject.GetComponent<Character>();
			if (character == null)
				return;
			character.Pickup.StepOnWorldItem(this);
			character.Pickup.UpdatePickup();
		}

		private void OnTriggerExitEvent(object sender, EventArgsGeneric<Collider> e)
		{
			var character = e.SomeObject.GetComponent<Character>();
			if (character == null)
				return;
			character.Pickup.StepOutWorldItem(this);
			character.Pickup.UpdatePickup();
		}

		/// <summary>
		/// Returns -1 when no PhotonView is assigned.
		/// </summary>
		public int OwnerId
		{
			get
			{
				if (photonView != null)
					return photonView.ownerId;
				return -1;
			}
		}

		public int ViewId
		{
			get
			{
				if (photonView != null)
					return photonView.viewID;
				return -1;
			}
		}
	}
}
