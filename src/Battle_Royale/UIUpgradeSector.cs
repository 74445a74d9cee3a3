/*
 * Holds one slot's weapon and vehicle view sets, assigned in the inspector. UIUpgradeWeapons reads
 * the set that matches the list holding the sector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIUpgradeSector : MonoBehaviour
	{
		[SerializeField] private UIUpgradeWeapons.SlotUpgradeData _slotWeaponData;
		[SerializeField] private UIUpgradeWeapons.SlotUpgradeVehiclesData _slotVehicleData;

		public UIUpgradeWeapons.SlotUpgradeData SlotWeaponData => _slotWeaponData;
		public UIUpgradeWeapons.SlotUpgradeVehiclesData SlotVehiclesData => _slotVehicleData;
	}
}
