/*
 * Handles a locally owned character's contact with loot in the world. Jackets, medkits, ammo and
 * weapons for empty slots are taken on contact, while weapons that would replace a held one are
 * offered through the equipment UI. StepOnWorldItem and StepOutWorldItem track the touched loot
 * and set itemsChanged. UpdatePickup, which also runs on the UI's UpdateInputEvent, rebuilds the
 * pickup icons and swaps weapons when a slot is selected. Init must run first, and every change to
 * a world item's contents is sent through the character's network calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Battle_Royale
{
    public class CharPickup : BaseObj
    {
        private bool inited;
        private Character character;
        private List<IWorldItem> items = new List<IWorldItem>();
        /// <summary>
        /// Set whenever items gains or loses an entry, so the next UpdatePickup redraws the icons
        /// even when no slot is selected.
        /// </summary>
        private bool itemsChanged = false;
        private WeaponsData weapons;
        private UIEquipment uiEquipment;

        public override int PreSpawn { get { return 8; } }

        /// <summary>
        /// Clears references, the loot list and the UI event subscription made in Init, so a pooled
        /// instance starts uninitialised.
        /// </summary>
        protected override void OnDespawn()
        {
            if (uiEquipment != null)
                uiEquipment.UpdateInputEvent -= OnUpdatePikcup;
            items.Clear();
            uiEquipment = null;
            weapons = null;
            character = null;
            itemsChanged = false;
            inited = false;
        }

        public void Init(Character _character)
        {
            character = _character;
            weapons = Boot.Data.Weapons;
            uiEquipment = Boot.UIRoot.Equipment;
            itemsChanged = false;
            inited = true;

            // Subscribes on every Init; OnDespawn removes the handler.
            Boot.Get<UIEquipment>().UpdateInputEvent += OnUpdatePikcup;
        }

        public void StepOnWorldItem(IWorldItem item)
        {
            // Loot is taken only by an initialised, locally owned character that can pick up; when
            // CanPickUp fails the item is not tracked either, so UpdatePickup offers no swap for
            // it.
            if (!inited) return;
            if (!character.IsMine) return;
            if (!character.CanPickUp()) return;

            if (items.Contains(item)) return;
            items.Add(item);
            itemsChanged = true;

            var changed = false;

            int index = 0;
            // Caps the loop at 999 passes: cnt starts at 1000 and is decremented before each
            // check, so the pass that would bring it to 0 never runs.
            int cnt = 1000;

            item.Data.Reverse();

            // index advances only when an entry is kept; when an entry is removed, the next one
            // slides into the same index and is checked on the next pass.
            while (index < item.Data.Count && --cnt > 0)
            {
                var itemData = item.Data[index];

                switch (itemData.type)
                {
                    case ItemType.Jacket:
                        // A jacket entry is added in full only while the character is below
                        // MaxJacket; otherwise it stays in the item.
                        if (itemData.amount > 0 && character.Jacket < character.MaxJacket)
                        {
                            character.AddJacket(itemData.amount);
                            changed = true;

                            item.Data.RemoveAt(index);
                        }
                        else
                        {
                            ++index;
                        }
                        break;
                    // A medkit entry is always removed from the item, even one with amount 0,
                    // which adds nothing.
                    case ItemType.Medkit:
                        if (itemData.amount > 0)
                        {
                            character.AddMedKits(itemData.amount);
                            changed = true;
                        }

                        item.Data.RemoveAt(index);
                        break;
                    case ItemType.Weapon:

                        var weapon = weapons.GetWeapon(itemData.weapon);
                        var slot = character.Data.slots[(int)weapon.slot];

                        if (slot.Locked)
                        {
                            ++index;
                            continue;
                        }

                        // When the weapon's slot is empty, the weapon is picked up with its
                        // entry's amount and the entry is removed.
                        if(slot.LackWeapon)
                        {
                            changed = true;
                            character.Weapon.PickupWeapon(weapon, itemData.amount);
                            item.Data.RemoveAt(index);
                            continue;
                        }

                        if (slot.weapon == itemData.weapon && itemData.amount > 0)
                        {
                            changed = true;
                            // When AddAmmo returns a value above 0, that value becomes the entry's
                            // new amount. For example, an entry of 30 with 10 returned leaves 10
                            // on the ground, and a return of 0 removes the entry.
                            var needAmount = character.Weapon.AddAmmo(weapon.slot, itemData.amount);

                            if (needAmount > 0)
                            {
                                itemData.amount = needAmount;
                                ++index;
                            }
                            else 
                            {
                                item.Data.RemoveAt(index);
                            }
                            continue;
                        }
                        else
                        {
                            ++index;
                            continue;
                        }
                    default:
                        throw new Exception("Unsupported Item Type " + itemData.type);
                }
            }

            // The remaining contents go over the network only after a change; a step that took
            // nothing sends nothing.
            if (changed)
            {
                character.NetUpdateWorldItem(item.ViewId, item.Data);
            }
        }

        public void StepOutWorldItem(IWorldItem item)
        {
            if (!inited) return;
            if (!character.IsMine) return;

            if (items.Contains(item))
            {
                items.Remove(item);
                itemsChanged = true;
            }
        }

        private void OnUpdatePikcup(object sender, EventArgs e)
        {
            UpdatePickup();
        }

        public void UpdatePickup()
        {
            if (!inited) return;
            if (!character.IsMine) return;
            // Returns early when no loot was touched or left and no slot is selected; while a slot
            // stays selected, every call rescans.
            if (!itemsChanged && uiEquipment.SelectedPickupSlot == SlotType.Unknown) return;

            itemsChanged = false;
            uiEquipment.HideAllPickupSlots();
            if (items.Count == 0) return;

            int itemIndex = 0;
            int itemCnt = 1000;

            while (itemIndex < items.Count && --itemCnt > 0)
            {
                var item = items[itemIndex++];

                int dataIndex = 0;
                int dataCnt = 1000;

                item.Data.Reverse();

                while (dataIndex < item.Data.Count && --dataCnt > 0)
                {
                    var itemData = item.Data.ElementAt(dataIndex);

                    switch (itemData.type)
                    {
                        case ItemType.Weapon:

                            if (itemData.weapon == null)
                            {
                                // A weapon entry with no weapon name ends the whole scan, so later
                                // entries and items show no icon.
                                return;
                            }

                            var weaponData = weapons.GetWeapon(itemData.weapon);
                            var amount = itemData.amount;
                            var slot = character.Data.slots[(int)weaponData.slot];

                            if (slot.Locked)
                            {
                                ++dataIndex;
                                continue;
                            }

                            // A copy of the weapon already held is never offered as a swap;
                            // StepOnWorldItem treats it as ammo.
                            if (slot.weapon == itemData.weapon)
                            {
                                ++dataIndex;
                                continue;
                            }

                            // Until the player selects this weapon's slot, the entry only shows
                            // its icon. For example, a ground weapon for a slot that holds a
                            // different weapon puts its icon in that slot.
                            if (uiEquipment.SelectedPickupSlot != weaponData.slot)
                            {
                                uiEquipment.ShowPickup(weaponData.slot, weaponData.View.icon);
                                ++dataIndex;
                                continue;
                            }

                            // Swap: the entry is removed from the world item and the new contents
                            // are sent before the held weapon is dropped.
                            item.Data.RemoveAt(dataIndex);
                            character.NetUpdateWorldItem(item.ViewId, item.Data);

                            character.NetPlayerDrop(new List<ItemData>() 
                            { 
                                new ItemData()
                                {
                                    // The dropped item carries the held weapon's reserve and clip
                                    // together, read before slot.weapon is cleared; for example,
                                    // 20 Ammo plus 10 Clip drops as 30.
                                    type = itemData.type,
                                    amount = slot.Ammo + slot.Clip,
                                    weapon = slot.weapon,
                                    name = slot.weapon,
                                }
                            });

                            slot.weapon = string.Empty;
                            character.Weapon.PickupWeapon(weaponData, amount);
                            // break leaves the switch without advancing dataIndex, so the entry
                            // that slid into the removed entry's place is checked next.
                            break;
                        case ItemType.Medkit:
                            // Medkits and jackets are taken in StepOnWorldItem, so here they are
                            // only stepped over.
                            ++dataIndex;
                            break;
                        case ItemType.Jacket:
                            ++dataIndex;
                            break;
                        default:
                            throw new Exception("Unsupported Item Type " + itemData.type);
                    }
                }
            }
        }
    }
}
