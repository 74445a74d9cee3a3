/*
 * Owns the player profile and the weapon and game tables, and sends every profile change through
 * one save path. Init must run first. It builds the tables, loads the profile from a local binary
 * file or creates one from the start profile, and wires each save request to rewrite that file.
 * The setters change one field, request a save and sometimes raise an event. When cloud user data
 * arrives, PlayFabGetDataCallBack merges it into the profile, checks for reward messages and
 * switches saving so that later saves also go to PlayFab.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

using System.Linq;
using PlayFab.ClientModels;
using PlayFab;

namespace Battle_Royale
{
	public class Data : BaseObj
	{
		private bool inited;
		private SaveMaster saveMaster;

		private Coroutine loadCloudSave;

		public WeaponsData Weapons { get; private set; }
		public GameData Game       { get; private set; }
		public Profile Profile     { get; private set; }

		public event ProfileHandler OnNickChanged = delegate { };

		public event ProfileHandler OnMoneyChanged = delegate { };

		public event ProfileHandler OnRadiosChanged = delegate { };

		public event ProfileHandler OnUpgardeSlotsChanged = delegate { };

		public void Init()
		{
			Profile = new Profile();

			this.Weapons = Boot.Create<WeaponsData>();
			Weapons.Init();

			// GameData is initialised with the weapon table, so Weapons must be ready first; its
			// startProfile is the template used below.
			Game = Boot.Create<GameData>();
			Game.Init(this.Weapons);

			saveMaster = new SaveMaster();
			saveMaster.Init(typeof(ProfileData), SaveFormat.Binary);
			ProfileData _profile = saveMaster.Load(Constants.ProfileFilename) as ProfileData;

			// A loaded save can lack lists or the daily record; each null list is filled from the
			// start profile, and an empty daily becomes the JSON of day 0 with time "0".
			if (_profile != null)
			{
				if (_profile.achievements == null)
					_profile.achievements = Game.startProfile.achievements;
				if (_profile.slotsVehiclesUpgrade == null)
					_profile.slotsVehiclesUpgrade = Game.startProfile.slotsVehiclesUpgrade;
				if (_profile.slotsUpgrade == null)
					_profile.slotsUpgrade = Game.startProfile.slotsUpgrade;
				if (_profile.daily == null || _profile.daily == string.Empty)
				{
					DailyData ss = new DailyData();
					ss.day = 0;
					ss.time = "0";
					_profile.daily = JsonUtility.ToJson(ss);
				}

				Profile = Profile.ToProfile(_profile);

				Debug.Log("Profile Loaded");
			}
			else
			{
				Debug.Log("Creating New Profile");

				// With no save file, the profile is built from a clone of the start profile and
				// only this branch assigns a new guid.
				Profile = Profile.ToProfile(ObjectCopier.Clone(Game.startProfile));
				Profile.guid = Guid.NewGuid();
			}

			// From here on, each SaveRequest rewrites the local file; SavePlayFab later replaces
			// this listener with one that also uploads.
			Profile.SetSaveRequestedListener(() => {

				saveMaster.Save(Constants.ProfileFilename, Profile.ToProfileData());
			});

			inited = true;
		}

		public void SetNick(string val)
		{
			Profile.nick = val;
			Profile.SaveRequest();
			OnNickChanged();
		}

		public void SetSkin(string val)
		{
			Profile.skin = val;
			Profile.SaveRequest();
		}

		public void SetEmodji(int val)
		{
			Profile.emodji = val;
			Profile.SaveRequest();
		}

		public void SetLanguage(Localization.PseudoLanguage val)
		{
			Profile.lang = val;
			Profile.SaveRequest();
		}

		public void SetMoney(int val)
		{
			Profile.money = val;
			Profile.SaveRequest();
			OnMoneyChanged();
		}

		public void AddMoney(int val)
		{
			SetMoney(((int)Profile.money) + val);
		}

		/// <summary>
		/// Unlike AddMoney, this floors at zero: 50 minus 80 saves 0.
		/// </summary>
		public void SubMoney(int val)
		{
			SetMoney(Mathf.Max(0, ((int)Profile.money) - val));
		}

		public void SetRadios(int val)
		{
			Profile.radios = val;
			Profile.SaveRequest();
			OnRadiosChanged();
		}

		public void AddRadios(int val)
		{
			Profile.radios += val;
			Profile.SaveRequest();
			OnRadiosChanged();
		}

		/// <summary>
		/// The UI progress is set before the stored value; index must fall inside the achievements
		/// list.
		/// </summary>
		public void SetAchievementsStats(int index, int stats)
		{
			Boot.Get<UIAchievementMenu>().SetProgress(index, stats);
			Profile.achievements[index] = stats;
			Profile.SaveRequest();
		}

		public void SetUpgradeSlot(int index, int lvl)
		{
			Profile.slotsUpgrade[index] = lvl;
			Profile.SaveRequest();			
		}

		public void UpgradeSlot(int index)
		{
			Profile.slotsUpgrade[index]++;
			Profile.SaveRequest();			

		}
		public void SetUpgradeVehiclesSlot(int index, int lvl)
		{
			Profile.slotsVehiclesUpgrade[index] = lvl;
			Profile.SaveRequest();
			OnUpgardeSlotsChanged();
		}

		public void UpgradeVehiclesSlot(int index)
		{
			Profile.slotsVehiclesUpgrade[index]++;
			Profile.SaveRequest();
		}

		/// <summary>
		/// Swaps the local-only listener for one that writes the file and also pushes the profile
		/// to PlayFab, then requests a save.
		/// </summary>
		public void SavePlayFab()
		{
			Profile.SetSaveRequestedListener(() => {

				saveMaster.Save(Constants.ProfileFilename, Profile.ToProfileData());
				Boot.PlayFabClient.SetUserData(Profile);
			});
			Profile.SaveRequest();
		}


		/// <summary>
		/// Each messagesTops entry is worth 10 radios, so three entries give 30. The first entry
		/// uses the tops_rewards_message text, the others append the _and text, and the total comes
		/// last. A missing key, an empty list or a failed request shows nothing.
		/// </summary>
		public void GetMessages()
		{
	
			var request = new PlayFab.ClientModels.GetUserDataRequest
			{
				Keys = new List<string> { "Messages" }
			};
		
		
			PlayFabClientAPI.GetUserData(request, result =>
			{
				if (!result.Data.ContainsKey("Messages"))
					return;
			
				UserDataRecord messages = result.Data["Messages"];
		
				Messages m =  JsonUtility.FromJson<Messages>(messages.Value);
			
			

				if(m.messagesTops.Length < 1)
					return;
		
				int radioPrize = 0;
				string mes = "";

				for(int i = 0; i < m.messagesTops.Length; i++)
				{
				
					radioPrize += 10;
				
					if(i == 0)
					{
						mes = mes + string.Format(Boot.Localization.Get("tops_rewards_message"), Boot.Localization.Get(m.messagesTops[i].LocKey));
					}
					else
					{
						mes = mes + " " + string.Format(Boot.Localization.Get("tops_rewards_message_and"), Boot.Localization.Get(m.messagesTops[i].LocKey));
					}
				
				
				
				}
			
			
			
				mes += "\n\n" + string.Format(Boot.Localization.Get("tops_rewards"), radioPrize);
			
				// Radios are added before GetTopsPrize, so the uploaded Radios value already
				// includes the prize.
				Boot.UIRoot.MessageBox.ShowMessage(Boot.Localization.Get("tops_rewards_title"), mes, () =>{
					AddRadios(radioPrize);
					GetTopsPrize();
				});
			
			}, error => {});
		}

		/// <summary>
		/// Clears messagesTops in the cloud so the same rewards are not offered again, and stores
		/// the current radio count; both outcomes are ignored.
		/// </summary>
		public void GetTopsPrize()
		{
		
		
			UpdateUserDataRequest request = new UpdateUserDataRequest
			{
				Data = new Dictionary<string, string> {
                    { "Messages",  "{\"messagesTops\" : []}"},
					{ "Radios",  Profile.radios.ToString()},

                }
			};

			PlayFabClientAPI.UpdateUserData(request, result => {

			}, error =>
			{
			
			});
		
		
		}
		
		/// <summary>
		/// Merges cloud keys one by one and skips null records. Plain values overwrite the local
		/// ones, while skins and emodjis are comma-separated lists whose new entries are added and
		/// nothing is removed.
		/// </summary>
		public void PlayFabGetDataCallBack(Dictionary<string, UserDataRecord> data)
		{
			if (data == null) return;

			foreach (var item in data)
			{
				if (item.Value == null)
					continue;

				if (item.Key == "Nick")
				{
					Boot.Get<UIMain>().SetNick(item.Value.Value);
					Profile.nick = item.Value.Value;
					OnNickChanged();

				}


				if (item.Key == "Money")
				{

				
				
					// Non-numeric text makes Convert.ToInt32 throw, which stops the merge before
					// the later steps.
					Profile.money = Convert.ToInt32(item.Value.Value);
					OnMoneyChanged();
				}

				if (item.Key == "Skins")
				{
					string[] skins = item.Value.Value.Split(',');
					for (int k = 0; k < skins.Length; k++)
					{

						if (!Profile.skins.Contains(skins[k]))
							Profile.AddSkin(skins[k]);

					}

				}

				if (item.Key == "Emodjis")
				{
					string[] emodjis = item.Value.Value.Split(',');
					for (int k = 0; k < emodjis.Length; k++)
					{

						if (!Profile.emodjis.Contains(Convert.ToInt32(emodjis[k])))
							Profile.AddEmodji(Convert.ToInt32(emodjis[k]));

					}

				}


				if (item.Key == "Radios")
				{
					Profile.radios = Convert.ToInt32(item.Value.Value);
					OnRadiosChanged();
				}

				if (item.Key == "UpgradeSlots")
				{

					if (item.Value.Value == null)
						continue;
				
					// Only the overlap of local slots and cloud entries is applied, and empty
					// entries count as 0: "2,,5" over four slots sets 2, 0, 5 and leaves the
					// fourth.
					string[] upgrades = item.Value.Value.Split(',');

					for (int k = 0; k < Profile.slotsUpgrade.Count && k < upgrades.Length; k++)
					{
						if (upgrades[k] == null || upgrades[k] == string.Empty)
							upgrades[k] = "0";
						Profile.slotsUpgrade[k] = Convert.ToInt32(upgrades[k]);

						SetUpgradeSlot(k, Convert.ToInt32(upgrades[k]));
					}

				}
			
				if (item.Key == "Achievements")
				{
					if (item.Value.Value == null)
						continue;
				
					string[] upgrades = item.Value.Value.Split(',');

					for (int k = 0; k < Profile.achievements.Count && k < upgrades.Length; k++)
					{
						if (upgrades[k] == null || upgrades[k] == string.Empty)
							upgrades[k] = "0";
					
						SetAchievementsStats(k, Convert.ToInt32(upgrades[k]));
					}
				}

				if (item.Key == "UpgradeSlotsVehicles")
				{

				
					if (item.Value.Value == null)
						continue;
				
					string[] upgrades = item.Value.Value.Split(',');

					for (int k = 0; k < Profile.slotsVehiclesUpgrade.Count && k < upgrades.Length; k++)
					{
						if (upgrades[k] == null || upgrades[k] == string.Empty)
							upgrades[k] = "0";
						Profile.slotsVehiclesUpgrade[k] = Convert.ToInt32(upgrades[k]);
						SetUpgradeVehiclesSlot(k, Convert.ToInt32(upgrades[k]));
					}

				}
			
				if (item.Key == "AdsOff")
				{
					Profile.adsOff = Convert.ToBoolean(item.Value.Value);

					if (Profile.adsOff)
					{
						Boot.Get<UIMenuMoney>().DisableAdsOff();
					}
				}

				if (item.Key == "Daily")
				{




					Profile.daily = JsonUtility.FromJson<DailyData>(item.Value.Value);

					Debug.Log("Load daily " + Profile.daily.day);
				}


			}

			// Without cloud achievements, every achievement is reset to 0, counted from the start
			// profile.
			if (!data.ContainsKey("Achievements"))
			{
				for (int i = 0; i < Boot.Data.Game.startProfile.achievements.Count; i++)
				{
					SetAchievementsStats(i, 0);
				}
			}

		
			// After the merge, reward messages are fetched, the nick is sent, and saving switches
			// to local plus cloud.
			GetMessages();

			Boot.PlayFabClient.SetNick(Profile.nick);

			SavePlayFab();
		
		
		}
	}
}
