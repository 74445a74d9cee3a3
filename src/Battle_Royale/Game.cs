/*
 * Coordinates startup and spending for the session. OnSpawn caches the shared services from Boot
 * and hooks InitLocalization to language changes, so the cached dialog texts follow the current
 * language. StartGame and Go(false) set up analytics and start the network game five frames later.
 * Purchases check the money, ask for confirmation and deduct only once confirmed, writing through
 * Data so that saves and events fire.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.Advertisements;
using Photon;
using Battle_Royale;
using ExitGames.Client.Photon;

namespace Battle_Royale
{
	public class Game : BaseObj
	{
		Data data;
		Profile profile;
		GameData gameData;
		UIRoot uiRoot;
		UIMessageBox messageBox;
		UIMessageConfirmBuy messageConfirmBuy;
		NetGame netGame;
		Analytics analytics;
		
		private string radioTextNotEnough;
		private string radioHeaderEnough;
		private string tryBuyHeader;
		private string tryBuyTextNotEnough;
		private string tryBuyHeaderNotEnough;
		private string updateText;
		private string versionOld;
		private string connectionError;

		private string checkInternet;


		HttpConnection http;
		Localization localization;

		protected override void OnSpawn()
		{
			localization = Boot.Localization;
			// Here InitLocalization is only subscribed, so the texts stay null until a language
			// change or a direct call.
			localization.OnLanguageChanged += InitLocalization;
			data = Boot.Data;
			profile = data.Profile;
			gameData = data.Game;
			uiRoot = Boot.UIRoot;
			messageBox = uiRoot.MessageBox;
			messageConfirmBuy = uiRoot.MessageConfirmBuy;
			netGame = Boot.NetGame;

			analytics = Boot.Analytics;

			http = new HttpConnection("http://203.0.113.10/api/");
		}

		public void InitLocalization()
		{
			radioTextNotEnough = localization.Get("radioTextNotEnough");
			radioHeaderEnough = localization.Get("radioHeaderEnough");
			tryBuyHeaderNotEnough = localization.Get("tryBuyHeaderNotEnough");
			tryBuyTextNotEnough = localization.Get("tryBuyTextNotEnough");
			tryBuyHeader = localization.Get("tryBuyHeader");
			updateText = localization.Get("update");
			versionOld = localization.Get("vesrionOld");
			connectionError = localization.Get("connectionError");
			checkInternet = localization.Get("technicalWork");


		}

		public void StartGame()
		{
			analytics.Init();
			analytics.AddService(Boot.Create<UnityAnalyticsService>());
			analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());
			Boot.WaitFrames(5, () => netGame.Go());
		}

		public void OldVersion()
		{
			uiRoot.MessageBox.ShowMessage(updateText, versionOld, () => Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalrarel.BattleGroundRoyale"));

		}

		public void FailConnection()
		{
			uiRoot.MessageBox.ShowMessage(connectionError, checkInternet, () => Go(true));
		}

		public void Go(bool checkVersion)
		{
			// The retry after a failed connection signs in again; a successful sign-in starts the game.
			if (checkVersion)
				Boot.PlayFabClient.LoginPlayFab();
			if (!checkVersion)
			{
				analytics.Init();
				analytics.AddService(Boot.Create<UnityAnalyticsService>());
				analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());
				Boot.WaitFrames(5, () => netGame.Go());
			}
		}

		/// <summary>
		/// Compares exactly three dot-separated numeric parts, major first. App 1.4.2 against
		/// minimum 1.3.9 passes on the minor part, and 1.3.1 against 1.3.2 fails on the last. Fewer
		/// parts or non-numeric text throws.
		/// </summary>
		private bool IsVersionAllowed(string minAllowed)
		{
			string[] version = Application.version.Split('.');
			string[] minAllowedParts = minAllowed.Split('.');

			int[] intVersion = new int[] { int.Parse(version[0]), int.Parse(version[1]), int.Parse(version[2]) };
			int[] intMinAllowed = new int[] { int.Parse(minAllowedParts[0]), int.Parse(minAllowedParts[1]), int.Parse(minAllowedParts[2]) };

			if (intVersion[0] < intMinAllowed[0])
				return false;

			if (intVersion[0] == intMinAllowed[0])
			{
				if (intVersion[1] < intMinAllowed[1])
					return false;

				if (intVersion[1] == intMinAllowed[1])
				{
					if (intVersion[2] < intMinAllowed[2])
						return false;
				}
			}

			return true;
		}

		public void TryBuyRadio()
		{
			if ((int)profile.money < gameData.radioPrice)
			{
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(radioTextNotEnough, gameData.radioPrice));
				return;
			}

			// Money is read again on confirmation, so the deduction uses the balance at that
			// moment.
			messageConfirmBuy.ShowQuestion(radioHeaderEnough, gameData.radioPrice, () =>
			{
				data.SetMoney((int)profile.money - gameData.radioPrice);
				TakeRadio();
				Boot.UIRoot.SetMenuMain();
			});
		}

		public void TakeRadio()
		{
			data.SetRadios((int)profile.radios + 1);
		}

		/// <summary>
		/// The callback runs only after confirmation and after the price is deducted; with too
		/// little money only a message is shown.
		/// </summary>
		public void TryBuy(int price, string name, Action callback)
		{
			if ((int)profile.money < price)
			{
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(tryBuyTextNotEnough + " " + name, price));
				return;
			}

			messageConfirmBuy.ShowQuestion(tryBuyHeader + " " + name.ToUpper() + "?", price, () =>
			{
				data.SetMoney((int)profile.money - price);
				callback.Invoke();
			});
		}

	

		/// <summary>
		/// Does nothing without radios; otherwise one radio is spent before the drop is sent
		/// through the local player's character.
		/// </summary>
		public void RadioSpawn()
		{
			if (profile.radios <= 0)
				return;

			data.SetRadios(((int)profile.radios) - 1);
			netGame.SelfPlayer.Character.NetRadioDrop();
		}
	}
}
