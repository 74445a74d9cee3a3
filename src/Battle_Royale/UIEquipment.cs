using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Battle equipment panel. Both lists are indexed by SlotType: playerSlots shows what the
    /// character carries, pickupSlots offers the ground weapons that would swap into a slot.
    /// A tap on either is latched by UpdateInput for one input frame.
    /// </summary>
    public class UIEquipment : BaseUI
    {
        [SerializeField]
        private List<UISlot> playerSlots;
        [SerializeField]
        private List<UISlot> pickupSlots;

        private SlotType pressedPlayerSlot = SlotType.Unknown;
        private SlotType pressedPickupSlot = SlotType.Unknown;

        public event EventHandler UpdateInputEvent;

        public SlotType SelectedPlayerSlot { get; private set; }
        public SlotType SelectedPickupSlot { get; private set; }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            for (int i = 0; i < playerSlots.Count; i++)
            {
                var slot = (SlotType)i;
                playerSlots[i].BtnSlot.OnClick += (b) => pressedPlayerSlot = slot;
            }
            for (int i = 0; i < pickupSlots.Count; i++)
            {
                var slot = (SlotType)i;
                pickupSlots[i].BtnSlot.OnClick += (b) => pressedPickupSlot = slot;
            }
            Init();
        }

        /// <summary>
        /// Starts a life of the local character: every slot empty, the ones the profile has not
        /// opened hidden, no offers and no selection. The vehicle guns' slots (Tank and on) stay
        /// hidden: they are open so a vehicle can select its gun, but only hold one in a vehicle,
        /// where this panel is not shown.
        /// </summary>
        public void Init()
        {
            pressedPlayerSlot = SlotType.Unknown;
            pressedPickupSlot = SlotType.Unknown;
            SelectedPlayerSlot = SlotType.Unknown;
            SelectedPickupSlot = SlotType.Unknown;

            for (int i = 0; i < playerSlots.Count; i++)
            {
                playerSlots[i].gameObject.SetActive(Boot.Data.Profile.HasSlot(i) && i < (int)SlotType.Tank);
                playerSlots[i].SetEmpty();
            }
            HideAllPickupSlots();
        }

        /// <summary>
        /// Call once per input frame, before the character reads the selections.
        /// </summary>
        public void UpdateInput()
        {
            SelectedPlayerSlot = pressedPlayerSlot;
            SelectedPickupSlot = pressedPickupSlot;
            pressedPlayerSlot = SlotType.Unknown;
            pressedPickupSlot = SlotType.Unknown;

            UpdateInputEvent.SafeRaise(this, EventArgs.Empty);
            // The pickup choice is spent by the update the event runs; kept, the drop of the swapped-out
            // weapon, entered on the next physics step, would swap it straight back.
            SelectedPickupSlot = SlotType.Unknown;
        }

        public UISlot GetPlayerSlot(SlotType slot)
        {
            return playerSlots[(int)slot];
        }

        public void HideAllPickupSlots()
        {
            foreach (var slot in pickupSlots)
                slot.gameObject.SetActive(false);
        }

        public void ShowPickup(SlotType slot, Sprite icon)
        {
            var uiSlot = pickupSlots[(int)slot];
            uiSlot.SetWeaponIcon(icon);
            uiSlot.gameObject.SetActive(true);
        }
    }
}
