/*
 * Decides whether an attempt to hack a vehicle succeeds and runs the hack menu while it plays out.
 * The constructor fills a table, per vehicle type, of six levels (0 to 5), each holding chance,
 * time, price and upgradeChance. Start reads the player's upgrade level for the vehicle's type
 * from the profile through conformityTypeToIndex, looks up that level's data, rolls against its
 * chance and shows the menu. The menu's completion callback then seats the local character if the
 * roll succeeded. isProcess is set by Start and cleared by that callback or by ResetHack, and
 * CanStartHack reports it; Start does not check it itself.
 */
namespace Battle_Royale
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class BrakerManager : IBrakerManager
	{
		/// <summary>
		/// True from Start until the hack menu's completion callback or ResetHack runs.
		/// </summary>
		private bool isProcess;

		/// <summary>
		/// Gives each vehicle type its slot in the profile's slotsVehiclesUpgrade array. The order
		/// here is Baggy, Apc, Jeep, Tank, which is not the order the constructor fills _data. A
		/// type missing from this map throws KeyNotFoundException.
		/// </summary>
		public Dictionary<VehicleType, int> conformityTypeToIndex = new Dictionary<VehicleType, int>()
		{
			{VehicleType.Baggy, 0},
			{VehicleType.Apc, 1},
			{VehicleType.Jeep, 2},
			{VehicleType.Tank, 3},
		};

		/// <summary>
		/// Maps type to level to BrakerData. For every type, chance rises from 30 to 80 in steps of
		/// 10 and time drops from 4.5 to 2 in steps of 0.5 across levels 0 to 5. Only price differs
		/// between types: level 5 costs 4800 for Baggy and 24000 for Tank. upgradeChance is 10
		/// except at level 5, where it is 0.
		/// </summary>
		Dictionary<VehicleType, Dictionary<int, BrakerData>> _data = new Dictionary<VehicleType, Dictionary<int, BrakerData>>();
		public BrakerManager()
		{
			Dictionary<int, BrakerData> newDict;
			newDict = new Dictionary<int, BrakerData>();
			newDict.Add(0, new BrakerData
			{
				chance = 30,
				time = 4.5f,
				price = 0,
				upgradeChance = 10
			});
			newDict.Add(1, new BrakerData
			{
				chance = 40,
				time = 4f,
				price = 800,
				upgradeChance = 10
			});
			newDict.Add(2, new BrakerData
			{
				chance = 50,
				time = 3.5f,
				price = 1200,
				upgradeChance = 10
			});
			newDict.Add(3, new BrakerData
			{
				chance = 60,
				time = 3f,
				price = 2000,
				upgradeChance = 10
			});
			newDict.Add(4, new BrakerData
			{
				chance = 70,
				time = 2.5f,
				price = 3200,
				upgradeChance = 10
			});
			newDict.Add(5, new BrakerData
			{
				chance = 80,
				time = 2f,
				price = 4800,
				upgradeChance = 0
			});

			_data.Add(VehicleType.Baggy, newDict);

			// A fresh dictionary is needed here: adding key 0 again to the Baggy dictionary would
			// throw ArgumentException.
			newDict = new Dictionary<int, BrakerData>();
			newDict.Add(0, new BrakerData
			{
				chance = 30,
				time = 4.5f,
				price = 0,
				upgradeChance = 10
			});
			newDict.Add(1, new BrakerData
			{
				chance = 40,
				time = 4f,
				price = 1000,
				upgradeChance = 10
			});

			newDict.Add(2, new BrakerData
			{
				chance = 50,
				time = 3.5f,
				price = 1500,
				upgradeChance = 10
			});
			newDict.Add(3, new BrakerData
			{
				chance = 60,
				time = 3f,
				price = 2500,
				upgradeChance = 10
			});
			newDict.Add(4, new BrakerData
			{
				chance = 70,
				time = 2.5f,
				price = 4000,
				upgradeChance = 10
			});

			newDict.Add(5, new BrakerData
			{
				chance = 80,
				time = 2f,
				price = 6000,
				upgradeChance = 0
			});

			_data.Add(VehicleType.Jeep, newDict);

			newDict = new Dictionary<int, BrakerData>();
			newDict.Add(0, new BrakerData
			{
				chance = 30,
				time = 4.5f,
				price = 0,
				upgradeChance = 10
			});
			newDict.Add(1, new BrakerData
			{
				chance = 40,
				time = 4f,
				price = 2000,
				upgradeChance = 10
			});

			newDict.Add(2, new BrakerData
			{
				chance = 50,
				time = 3.5f,
				price = 3000,
				upgradeChance = 10
			});
			newDict.Add(3, new BrakerData
			{
				chance = 60,
				time = 3f,
				price = 5000,
				upgradeChance = 10
			});
			newDict.Add(4, new BrakerData
			{
				chance = 70,
				time = 2.5f,
				price = 8000,
				upgradeChance = 10
			});

			newDict.Add(5, new BrakerData
			{
				chance = 80,
				time = 2f,
				price = 12000,
				upgradeChance = 0
			});

			_data.Add(VehicleType.Apc, newDict);

			newDict = new Dictionary<int, BrakerData>();
			newDict.Add(0, new BrakerData
			{
				chance = 30,
				time = 4.5f,
				price = 0,
				upgradeChance = 10
			});
			newDict.Add(1, new BrakerData
			{
				chance = 40,
				time = 4f,
				price = 4000,
				upgradeChance = 10
			});

			newDict.Add(2, new BrakerData
			{
				chance = 50,
				time = 3.5f,
				price = 6000,
				upgradeChance = 10
			});
			newDict.Add(3, new BrakerData
			{
				chance = 60,
				time = 3f,
				price = 10000,
				upgradeChance = 10
			});
			newDict.Add(4, new BrakerData
			{
				chance = 70,
				time = 2.5f,
				price = 16000,
				upgradeChance = 10
			});

			newDict.Add(5, new BrakerData
			{
				chance = 80,
				time = 2f,
				price = 24000,
				upgradeChance = 0
			});

			_data.Add(VehicleType.Tank, newDict);
		}

		/// <summary>
		/// The PlayerPrefs key is the enum name, such as "Tank", and the method returns 0 if that
		/// key was never set.
		/// </summary>
		public int GetSkillValue(VehicleType type)
		{
			return PlayerPrefs.GetInt(type.ToString(), 0);
		}

		public void SetSkillValue(VehicleType type, int val)
		{
			PlayerPrefs.SetInt(type.ToString(), val);
		}

		/// <summary>
		/// Throws KeyNotFoundException for a level outside 0 to 5 or for a type missing from the
		/// table.
		/// </summary>
		public BrakerData GetBrakeData(VehicleType type, int lvl)
		{
			return _data[type][lvl];
		}

		public int GetIndexByType(VehicleType type)
		{
			return conformityTypeToIndex[type];
		}

		/// <summary>
		/// Start passes this stored level straight to GetBrakeData, so the level must be one of 0
		/// to 5.
		/// </summary>
		public int GetUpgradeVehiclesLvl(VehicleType type)
		{
			return Boot.Data.Profile.slotsVehiclesUpgrade[conformityTypeToIndex[type]];
		}

		public bool CanStartHack() { return !isProcess; }

		/// <summary>
		/// The outcome is decided at once and returned before the hack animation ends; seating the
		/// character happens later, in the callback.
		/// </summary>
		public bool Start(IVehicle vehicle)
		{
			isProcess = true;
			Boot.UIRoot.MenuHack.gameObject.SetActive(true);

			int indexUpgrade = GetUpgradeVehiclesLvl(vehicle.VehicleType);
			var data = GetBrakeData(vehicle.VehicleType, indexUpgrade);

			// The int overload of Range excludes the upper bound, so the roll is 1 to 100. With
			// chance 30, rolls 1 to 30 succeed.
			int chance = UnityEngine.Random.Range(1, 101);
			bool isSuccess = chance <= data.chance;

			// The callback captures isSuccess and vehicle and runs after data.time, as driven by
			// MenuHack.
			Boot.UIRoot.MenuHack.StartHack(isSuccess, data.time, () =>
			{
				Boot.UIRoot.MenuHack.gameObject.SetActive(false);
				// The local character is rechecked at callback time because it may be gone, dead
				// or turned zombie after the hack began. isProcess is cleared whatever the result.
				if (isSuccess && Boot.NetGame.SelfPlayer != null &&
					Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.IsDead == false && Boot.NetGame.SelfPlayer.Character.IsZombi == false)
				{
					Boot.NetGame.SelfPlayer.Character.InputGetIn(vehicle);
				}

				isProcess = false;
			} );

			return isSuccess;
		}

		/// <summary>
		/// Reads Boot.NetGame.SelfPlayer.Character without a null check, so a local character must
		/// exist when this is called.
		/// </summary>
		public void ResetHack()
		{
			if (Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
			{
				Boot.NetGame.SelfPlayer.Character.ActiveVehicle.GetOut();
			}


			Boot.UIRoot.MenuHack.ResetHack();
			Boot.UIRoot.MenuHack.gameObject.SetActive(false);
			isProcess = false;
		}
	}
}
