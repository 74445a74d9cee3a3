/*
 * Converts item lists to and from a flat int array holding three values per item: the type, the
 * amount, and a weapon-table index for weapons or -1 otherwise. ItemsDataToRaw builds the array
 * and ParseRawItemsData rebuilds the list, resolving names through the weapon table, so both sides
 * rely on the same table order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Battle_Royale
{
    public static class DataUtils
    {
        /// <summary>
        /// Example: a weapon at table index 4 with amount 30, followed by a medkit with amount 2,
        /// gives six ints: weapon type, 30, 4, medkit type, 2, -1. Types other than weapon, medkit
        /// and jacket throw.
        /// </summary>
        public static int[] ItemsDataToRaw(List<ItemData> src)
        {
            if (src.Count == 0)
                return new int[0];

            int[] result = new int[src.Count * 3];
            for (int i = 0; i < src.Count; i++)
            {
                ItemData item = src[i];
                result[i * 3] = (int)item.type;
                result[i * 3 + 1] = item.amount;

                switch (item.type)
                {
                    case ItemType.Weapon:
                        if (string.IsNullOrEmpty(item.weapon))
                        {
                            // No weapon index: the parser skips this item only.
                            result[i * 3 + 2] = -1;
                            break;
                        }

                        int weaponIndex = Boot.Data.Weapons.WeaponIndex(item.weapon);
                        // An unknown name is only logged; -1 is still stored, so the parser drops
                        // the item.
                        if (weaponIndex == -1)
                            Debug.LogError("weapon=" + item.weapon);

                        WeaponData weaponData = Boot.Data.Weapons.GetWeapon(weaponIndex);

                        result[i * 3 + 2] = weaponIndex;
                        break;
                    case ItemType.Medkit:
                        result[i * 3 + 2] = -1;
                        break;
                    case ItemType.Jacket:
                        result[i * 3 + 2] = -1;
                        break;
                    default:
                        throw new Exception("Unsupported Item Type " + item.type);
                }
            }

            return result;
        }

        /// <summary>
        /// dest is cleared even for null or empty input. Values past the last full triple are
        /// ignored. Medkits and jackets with amount 0 or less are dropped, while weapons are kept
        /// whatever their amount.
        /// </summary>
        public static void ParseRawItemsData(int[] raw, List<ItemData> dest)
        {
            dest.Clear();

            if (raw == null || raw.Length == 0)
                return;

            int length = raw.Length / 3;
            for (int i = 0; i < length; i++)
            {
                ItemData data = new ItemData();
                data.type = (ItemType)raw[i * 3];
                data.amount = raw[i * 3 + 1];

                switch (data.type)
                {
                    case ItemType.Weapon:
                        int weaponIndex = raw[i * 3 + 2];
                        if (weaponIndex < 0)
                            continue;

                        data.weapon = Boot.Data.Weapons.GetWeapon(weaponIndex).name;
                        data.name = data.weapon;
                        dest.Add(data);
                        break;
                    case ItemType.Medkit:
                        data.weapon = string.Empty;
                        data.name = "Medkit";
                        if(data.amount > 0)
                        dest.Add(data);
                        break;
                    case ItemType.Jacket:
                        data.weapon = string.Empty;
                        data.name = "Jacket";
                        if(data.amount > 0)
                        dest.Add(data);
                        break;
                    default:
                        throw new Exception("Unsupported Item Type " + data.type);
                }
            }
        }
    }
}
