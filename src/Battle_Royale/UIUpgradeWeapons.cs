/*
 * Upgrade screen with a weapons tab and a vehicles tab. Each UIUpgradeSector in the two lists is
 * one slot row, matched by its list position to the same index in the profile's upgrade levels. A
 * row's button passes the next level's price to Boot.Game.TryBuy, whose callback raises the stored
 * level and redraws that row. UpgardeSlotsChanged redraws every row whenever the data layer raises
 * its event. Weapon levels are capped by the price list length, vehicle levels by a fixed 5.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIUpgradeWeapons : BaseUI
	{
		[System.Serializable]
		public class SlotUpgradeData
		{
			public Text headerText;
			public Image progress;
			public Image progressPlus;
			public ButtonAdvanced btn;
			public Text price;
			public Text stats;
			public Text perText;
			public Image Icon;
			public GameObject backObj;
			public GameObject backFullObj;
			public GameObject lightObj;
			public GameObject maxUpgrade;
			public GameObject upgradeButtonSector;
		}

		[System.Serializable]
		public class SlotUpgradeVehiclesData
		{
			public Image progress;
			public Image progressPlus;
			public ButtonAdvanced btn;
			public Text price;
			public Text perText;
			public Text percText;
			public Text timeText;
			public VehicleType type;

			public GameObject buttonSector;
			public Text maxObj;
			public Image lightImage;
			public Image maxBack;
			public Image back;
		}

		[System.Serializable]
		public class UpgradeTabButtonView
		{
			[SerializeField] private Image icon;
			[SerializeField] private Text text;
			[SerializeField] private RectTransform rectTransform;
			[SerializeField] private Vector3 inactiveScale;
			[SerializeField] private float inactiveAlpha;

			/// <summary>
			/// An active tab gets full scale and opaque white. An inactive tab takes inactiveScale
			/// and inactiveAlpha, and any tint set in the editor is replaced by white either way.
			/// </summary>
			public void SetActive(bool val)
			{
				if (val)
				{
					rectTransform.localScale = Vector3.one;
					icon.color = new Color(1, 1, 1, 1);
					text.color = new Color(1, 1, 1, 1);
				}
				else
				{
					rectTransform.localScale = inactiveScale;
					icon.color = new Color(1, 1, 1, inactiveAlpha);
					text.color = new Color(1, 1, 1, inactiveAlpha);
				}
			}
		}

		[SerializeField] private List<UIUpgradeSector> dataWeapons;
		[SerializeField] private List<UIUpgradeSector> dataVehicles;

		[SerializeField] private ButtonAdvanced weaponsTabBtn;
		[SerializeField] private ButtonAdvanced vehiclesTabBtn;

		[SerializeField] private GameObject weaponsTab;
		[SerializeField] private UpgradeTabButtonView weaponTabButtonView;

		[SerializeField] private GameObject vehiclesTab;
		[SerializeField] private UpgradeTabButtonView vehiclesTabButtonView;

		[Header("Localization")]
		[SerializeField] private Text weapontTabTitle;

		[SerializeField] private Text vehiclesTabTitle;
		[SerializeField] private Text psedoWeapontTabTitle;
		[SerializeField] private Text psedoVehiclesTabTitle;
		private Localization localization;
		private List<ObscuredInt> slotUpgradeWeaponsPrices;
		private List<ObscuredInt> slotUpgradeVehiclesPrices;

		private IBrakerManager brakeManager;

		protected override void OnSpawn()
		{
			brakeManager = Boot.BrakeManager;
			Boot.Data.OnUpgardeSlotsChanged += UpgardeSlotsChanged;
			slotUpgradeWeaponsPrices = Boot.Data.Game.slotUpgradeWeaponsPrices;
			slotUpgradeVehiclesPrices = Boot.Data.Game.slotUpgradeVehiclesPrices;

			// This runs after the price lists are cached because the weapon rows read
			// slotUpgradeWeaponsPrices; run any earlier, it would pass null.
			UpgardeSlotsChanged();
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
			// The two tab handlers mirror each other: each shows one tab and its button view and
			// hides the other pair.
			weaponsTabBtn.OnClick += button =>
			{
				weaponsTab.gameObject.SetActive(true);
				weaponTabButtonView.SetActive(true);
				vehiclesTab.gameObject.SetActive(false);
				vehiclesTabButtonView.SetActive(false);
			};

			vehiclesTabBtn.OnClick += button =>
			{
				weaponsTab.gameObject.SetActive(false);
				weaponTabButtonView.SetActive(false);
				vehiclesTab.gameObject.SetActive(true);
				vehiclesTabButtonView.SetActive(true);
			};

			foreach (var data in dataWeapons)
			{
				data.SlotWeaponData.btn.OnClick += button =>
				{
					// The index is looked up from the row's list position at click time, and it
					// addresses the matching entry in Profile.slotsUpgrade.
					int idx = dataWeapons.IndexOf(data);

					// Price entry lvl+1 is the cost of reaching the next level, so level 2 charges
					// prices[3]. The level is raised only inside TryBuy's callback.
					Boot.Game.TryBuy(slotUpgradeWeaponsPrices[Boot.Data.Profile.slotsUpgrade[idx] + 1], Boot.Localization.Get("upgrade_2"), () =>
					{
						UpgradeWeaponsSlot(idx, data.SlotWeaponData, slotUpgradeWeaponsPrices);
					});
				};
			}

			foreach (var data in dataVehicles)
			{
				data.SlotVehiclesData.btn.OnClick += button =>
				{
					int idx = dataVehicles.IndexOf(data);

					// Vehicle prices come from the next level's brake data for the row's
					// VehicleType, not from a list.
					Boot.Game.TryBuy(brakeManager.GetBrakeData(data.SlotVehiclesData.type, Boot.Data.Profile.slotsVehiclesUpgrade[idx] + 1).price, Boot.Localization.Get("upgrade_2"), () =>
					{
						UpgradeVehiclesSlot(idx, data.SlotVehiclesData);
					});
				};
			}
		}

		public void InitLocalization()
		{
			weapontTabTitle.text = localization.Get("upgradeWeapons");
			vehiclesTabTitle.text = localization.Get("vehicles");
			psedoWeapontTabTitle.text = localization.Get("upgradeWeapons");
			psedoVehiclesTabTitle.text = localization.Get("vehicles");
		}

		/// <summary>
		/// Example with 6 prices (levels 0 to 5) at lvl 2: the price shows prices[3], stats shows
		/// "+2%", and the bars fill 0.4 and 0.6. At lvl 5 the price is blank, the max-level objects
		/// replace the back and the button sector, and both bars are full.
		/// </summary>
		public void SetSlotUpgradeData(int lvl, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
		{
			data.perText.text = "+1%";
			if (lvl < slotUpgradePrices.Count - 1)
			{
				data.price.text = slotUpgradePrices[lvl + 1] + "";
			}
			else
			{
				data.price.text = string.Empty;
			}

			// Level 0 hides the stats text instead of showing "+0%".
			if (lvl == 0)
			{
				data.stats.gameObject.SetActive(false);
			}
			else
			{
				data.stats.text = "+" + lvl + "%";
				data.stats.gameObject.SetActive(true);
			}
			bool isNotMaxUpgrade = lvl < slotUpgradePrices.Count - 1;
			data.backObj.SetActive(isNotMaxUpgrade);
			data.backFullObj.SetActive(!isNotMaxUpgrade);
			data.maxUpgrade.SetActive(!isNotMaxUpgrade);
			data.upgradeButtonSector.SetActive(isNotMaxUpgrade);
			data.lightObj.SetActive(!isNotMaxUpgrade);



			// The F suffix forces float division, so level 2 of 5 gives 0.4 rather than 0.
			float barValue = (lvl) / (slotUpgradePrices.Count - 1F);
			float barValuePlus;
			if (lvl < slotUpgradePrices.Count - 1)
				barValuePlus = (lvl + 1) / (slotUpgradePrices.Count - 1F);
			else
				barValuePlus = 1;
			data.progress.fillAmount = barValue;
			data.progressPlus.fillAmount = barValuePlus;

		}

		/// <summary>
		/// The chance, time and upgradeChance texts come from the current level's brake data, and
		/// the price from level lvl+1. At lvl 3 the bars fill 0.6 and 0.8. At lvl 5 the price is
		/// blank and the max objects are shown.
		/// </summary>
		public void SetSlotUpgradeVehiclesData(int lvl, SlotUpgradeVehiclesData data)
		{
			data.percText.text = brakeManager.GetBrakeData(data.type, lvl).chance + "%";
			data.timeText.text = brakeManager.GetBrakeData(data.type, lvl).time + "s";
			data.perText.text = brakeManager.GetBrakeData(data.type, lvl).upgradeChance + "%";
			// Vehicle levels are capped at 5 here, whatever the brake data holds.
			int maxLvl = 5;
			if (lvl < maxLvl)
			{
				data.price.text = brakeManager.GetBrakeData(data.type, lvl + 1).price.ToString();
			}
			else
			{
				data.price.text = string.Empty;
			}

			bool isNotMaxUpgrade = lvl < maxLvl;
			data.back.gameObject.SetActive(isNotMaxUpgrade);
			data.maxBack.gameObject.SetActive(!isNotMaxUpgrade);
			data.lightImage.gameObject.SetActive(!isNotMaxUpgrade);
			data.maxObj.gameObject.SetActive(!isNotMaxUpgrade);
			data.buttonSector.SetActive(isNotMaxUpgrade);
			
			float barValue = (lvl) / (maxLvl * 1.0F);
			float barValuePlus;
			if (lvl < maxLvl)
				barValuePlus = (lvl + 1) / (maxLvl * 1.0F);
			else
				barValuePlus = 1;
			data.progress.fillAmount = barValue;
			data.progressPlus.fillAmount = barValuePlus;
		}

		private void UpgradeWeaponsSlot(int index, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
		{
			Boot.Data.UpgradeSlot(index);

			// The row is redrawn from the profile value after UpgradeSlot has changed it.
			SetSlotUpgradeData(Boot.Data.Profile.slotsUpgrade[index], data, slotUpgradePrices);
		}

		private void UpgradeVehiclesSlot(int index, SlotUpgradeVehiclesData data)
		{
			Boot.Data.UpgradeVehiclesSlot(index);

			SetSlotUpgradeVehiclesData(Boot.Data.Profile.slotsVehiclesUpgrade[index], data);
		}

		private void UpgardeSlotsChanged()
		{
			var weaponPlayerLC = Boot.Data.Profile.slotsUpgrade;

			foreach (var data in dataWeapons)
			{
				int idx = dataWeapons.IndexOf(data);
				// Weapon rows are skipped while the profile's level list is empty.
				if (idx >= 0 && weaponPlayerLC.Count > 0)
				{
					SetSlotUpgradeData(weaponPlayerLC[idx], data.SlotWeaponData, slotUpgradeWeaponsPrices);
				}
			}

			var vehiclesPlayerLC = Boot.Data.Profile.slotsVehiclesUpgrade;

			foreach (var data in dataVehicles)
			{
				int idx = dataVehicles.IndexOf(data);

				// There is no emptiness check here, so slotsVehiclesUpgrade needs an entry for
				// every vehicle row.
				SetSlotUpgradeVehiclesData(vehiclesPlayerLC[idx], data.SlotVehiclesData);
			}
		}
	}
}
