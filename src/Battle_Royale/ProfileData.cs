/*
 * Keeps the player's persistent profile (identity, money, owned skins, emojis and slots, upgrades,
 * achievements, daily data) and converts it to and from ProfileData. ProfileData mirrors the same
 * fields as plain types, turns obscured values into ints and bools, and keeps daily as a JSON
 * string. The skin and emoji helpers first seed an empty list with the game default from
 * Boot.Data.Game. For slots, HasSlot also accepts the defaults without storing them.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Battle_Royale.Localization;
using UnityEngine;


namespace Battle_Royale
{
	[Serializable]
	public class Profile : SaveController
	{
		public Guid guid;
		public string nick;
		public string skin;
		public int emodji;
		public ObscuredInt money;
		public DailyData daily;

		[SerializeField] public List<string> skins;
		public List<int> emodjis;
		public List<int> slots;

		public ObscuredInt radios;

		public PseudoLanguage lang;

		public List<int> slotsUpgrade;
		public List<int> slotsVehiclesUpgrade;
		public ObscuredBool adsOff;
		public List<int> achievements;

		/// <summary>
		/// The same ProfileData instance is reused and overwritten by every call to ToProfileData.
		/// </summary>
		private ProfileData data = new ProfileData();

		public int GetUpgradeVehiclesLvl(int index)
		{
			// Throws if index is outside slotsVehiclesUpgrade.
			return slotsVehiclesUpgrade[index];
		}

		public void AddEmodji(int emodji)
		{
			// A null or empty list is replaced by one that holds the default emoji before the new
			// one is added.
			if (emodjis == null || emodjis.Count == 0)
			{
				emodjis = new List<int>() {Boot.Data.Game.defaultEmodji};
			}

			if (!emodjis.Contains(emodji))
			{
				emodjis.Add(emodji);
			}
			else
			{
				// Runs when the emoji is already owned; the list stays unchanged.
				Debug.Log("Not found" + emodjis.Count);
			}
		}

		public void AddSkin(string skin)
		{
			if (skins == null || skins.Count == 0)
			{
				skins = new List<string>() {Boot.Data.Game.defaultSkin};
			}

			if (!skins.Contains(skin))
			{
				skins.Add(skin);
			}
			else
			{
				Debug.Log("Not found" + skins.Count);
			}
		}

		/// <summary>
		/// Can replace an empty skin list with the default one, so this check can change state.
		/// </summary>
		public bool HasSkin(string skin)
		{
			if (skins == null || skins.Count == 0)
			{
				skins = new List<string>() {Boot.Data.Game.defaultSkin};
			}

			return skins != null && skins.Contains(skin);
		}

		public bool HasEmodji(int id)
		{
			if (emodjis == null || emodjis.Count == 0)
			{
				emodjis = new List<int>() {Boot.Data.Game.defaultEmodji};
			}

			return emodjis != null && emodjis.Contains(id);
		}

		public void AddSlot(int slot)
		{
			if (slots == null || slots.Count == 0)
			{
				slots = new List<int>();
				// The defaults are copied in before the new slot is added.
				slots.AddRange(Boot.Data.Game.defaultSlots);
			}

			// No duplicate check is made, so the same slot can appear more than once.
			slots.Add(slot);
		}

		public void SetAds(bool val)
		{
			adsOff = val;
		}

		public void SetAchivementProgress(int id, int val)
		{
			// Throws if id is outside the achievements list.
			achievements[id] = val;
		}

		public bool HasSlot(int slot)
		{
			if (slots == null)
			{
				slots = new List<int>();
			}

			// Default slots count as owned even though they are not added to the list here.
			return slots.Contains(slot) || Boot.Data.Game.defaultSlots.Contains(slot);
		}

		public bool LackSlot(int slot)
		{
			return !HasSlot(slot);
		}

		/// <summary>
		/// The lists are assigned by reference, so the returned data shares them with this profile.
		/// </summary>
		public ProfileData ToProfileData()
		{
			data.guid = guid;
			data.nick = nick;
			data.skin = skin;
			data.emodji = emodji;
			data.money = money;
			data.skins = skins;
			data.emodjis = emodjis;
			data.slots = slots;
			data.radios = radios;
			data.lang = lang;
			data.slotsUpgrade = slotsUpgrade;
			data.slotsVehiclesUpgrade = slotsVehiclesUpgrade;
			data.adsOff = adsOff;
			data.achievements = achievements;
			// Daily data is stored as a JSON string made by JsonUtility.
			data.daily = JsonUtility.ToJson(daily);
			return data;
		}

		/// <summary>
		/// Overwrites every field from data and returns this instance, allowing chained calls.
		/// </summary>
		public Profile ToProfile(ProfileData data)
		{
			guid = data.guid;
			nick = data.nick;
			skin = data.skin;
			emodji = data.emodji;
			money = data.money;
			skins = data.skins;
			emodjis = data.emodjis;
			slots = data.slots;
			radios = data.radios;
			lang = data.lang;
			slotsUpgrade = data.slotsUpgrade;
			slotsVehiclesUpgrade = data.slotsVehiclesUpgrade;
			adsOff = data.adsOff;
			achievements = data.achievements;
			daily = JsonUtility.FromJson<DailyData>(data.daily);
			return this;
		}
	}

	[Serializable]
	public class ProfileData
	{
		public Guid guid;
		public string nick;
		public string skin;
		public int money;
		public string daily;
		public int emodji;
		public List<string> skins;
		public List<int> emodjis;
		public List<int> slots;

		public int radios;
		public PseudoLanguage lang;


		public List<int> slotsUpgrade;
		public List<int> slotsVehiclesUpgrade;


		public bool adsOff;
		public List<int> achievements;

		public ProfileData()
		{
		}
	}
}
