/*
 * Holds in-match player state: weapon slots, health, med kits and jacket, stored as ObscuredInt
 * values. Two other settings, play count and the rate-us flag, are read from and written to
 * PlayerPrefs rather than kept on the instance.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


namespace Battle_Royale
{
	[Serializable]
	public class PlayerData
	{
		public List<PlayerSlot> slots;

		public int maxHealth = 100;

		private ObscuredInt health;
		private ObscuredInt medKits;
		private ObscuredInt _jacket;

		public int Health => health;

		public void SetHealth(int val)
		{
			health = val;
		}

		public int MedKits => medKits;

		public void SetMedKits(int val)
		{
			medKits = val;
		}

		public int Jacket => _jacket;

		public void SetJaket(int val)
		{
			_jacket = val;
		}

		public int CountPlay
		{
			// Returns 0 when the key was never set.
			get { return PlayerPrefs.GetInt("COUNT_PLAY", 0); }
			set
			{
				PlayerPrefs.SetInt("COUNT_PLAY", value);
				// Saving right away writes the value to disk without waiting for a later save
				// call.
				PlayerPrefs.Save();
			}
		}

		public bool IsShowRateUs
		{
			// Defaults to true when the key is absent, so the prompt shows until it is turned off.
			get { return PlayerPrefs.GetInt("IS_SHOW_RATEUS", 1) == 1; }
			set
			{
				PlayerPrefs.SetInt("IS_SHOW_RATEUS", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
	}
}
