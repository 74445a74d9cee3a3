/*
 * Connects the game to PlayFab under the Android device's ID, and afterwards stores and loads the
 * player profile as PlayFab user data. When spawned, the object reads the device ID through JNI
 * and logs in with account creation on. A successful login stores the PlayFab ID, sets the
 * logged-in flag, tries push registration, hides the loading screen and starts the game. The
 * profile methods do nothing until that flag is set. A failed profile upload schedules a delayed
 * retry, and the saveProc flag keeps only one retry pending at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

namespace Battle_Royale
{
    public class PlayFabClient : BaseObj
	{	
		private string playFabClientId;
		/// <summary>
		/// Gates SetNick, SetUserData and GetUserData, which return silently while it is false.
		/// </summary>
		private bool loggined = false;
        /// <summary>
        /// Set by GetUserData: true when the server returned at least one key, false when the user
        /// data was empty.
        /// </summary>
        private bool cloudSave = false;

        private string android_id;
		private string ios_id;
        public string pushToken;

        /// <summary>
        /// True while a retry coroutine is waiting; it keeps further failed uploads from stacking
        /// more retries.
        /// </summary>
        private bool saveProc = false;

        public string PlayFabClientId
        {
            get
            {
                return playFabClientId;
            }
        }
        public bool IsLoggined
        {
            get
            {
                return loggined;
            }
        }
        public bool IsCloudSave
        {
            get
            {
                return cloudSave;
            }
        }

        protected override void OnSpawn()
        {
            Debug.Log("[@!#@!$!%^$^!^] OnSpawn");
            LoginPlayFab();
        }

        public void LoginPlayFab()
		{
			PlayFabSettings.TitleId = "YOUR_TITLE_ID";
            GetDeviceId(); // Detect unique device

            Debug.Log("[*&^%$#@!] Start LoginPlayFab ******************\n");
            
            // CreateAccount = true makes an unknown device ID create a new account instead of
            // failing, so a first launch still reaches OnLoginSuccess.
            PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest() { AndroidDeviceId = android_id, CreateAccount = true }, OnLoginSuccess, OnLoginFailure_0);
        }

		private void RegisterForPush()
		{
            // Needs both a push token and a completed login; if either is missing the call returns
            // without registering.
            if (string.IsNullOrEmpty(pushToken) || string.IsNullOrEmpty(playFabClientId))
                return;

            AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest();
            request.DeviceToken = pushToken;

            request.SendPushNotificationConfirmation = true;
            request.ConfirmationMessage = "Push notifications registered successfully";
            PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, OnPfAndroidReg, OnPfFail);
        }

        private void OnPfAndroidReg(AndroidDevicePushNotificationRegistrationResult result)
        {
            Debug.Log("PlayFab: Push Registration Successful");
        }
        private void OnPfFail(PlayFabError error)
        {
            Debug.Log("PlayFab: api error: " + error.GenerateErrorReport());
        }

        public bool GetDeviceId(bool silent=false)
		{
			// Each Java proxy sits in a using block so its JNI reference is released after
			// ANDROID_ID has been read from Settings.Secure.
			using (var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver"))
            using (var secure = new AndroidJavaClass("android.provider.Settings$Secure"))
            {
                android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
            }
			// The method returns true whenever the reads above do not throw.
			return true;
		}

        void OnLoginSuccess(LoginResult result)
        {
            Debug.Log("[*&^%$#@!] OnLoginSuccess ******************\n");

            Debug.Log("PlayFab connect");
            // The ID must be stored before RegisterForPush, which checks that it is not empty.
            playFabClientId = result.PlayFabId;
            loggined = true;

            RegisterForPush();

            Debug.Log("[*&^%$#@!] Fake OnLoginSuccess -> Stub1 ******************\n");
            Boot.Get<UIMain>().SetLoad(false);
            Debug.Log("[*&^%$#@!] Fake OnLoginSuccess -> Stub2 ******************\n");

            Debug.Log("[*&^%$#@!] Fake OnLoginSuccess -> Trying StartGame ******************\n");
            Boot.Game.StartGame();
            
        }

		void OnLoginFailure(PlayFabError error)
		{
            // Temp bypass
            Debug.Log("[*&^%$#@!] Fake LoginFail -> OnLoginSuccess ******************\n");

            playFabClientId = "";
            loggined = true;

            Debug.Log("[*&^%$#@!] Fake LoginFail -> Stub0 ******************\n");
            RegisterForPush();

            Debug.Log("[*&^%$#@!] Fake LoginFail -> Stub1 ******************\n");
            Boot.Get<UIMain>().SetLoad(false);
            Debug.Log("[*&^%$#@!] Fake LoginFail -> Stub2 ******************\n");

            Debug.Log("[*&^%$#@!] Fake LoginFail -> Trying StartGame ******************\n");
            Boot.Game.StartGame();
        }

        public void SetNick(string nick)
        {
            if (!loggined)
                return;
            // On success the profile is saved again through its own save request; on failure the
            // UI is told the name is unavailable.
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = nick }, (result) =>
            {
                Debug.Log("Successfully change name");
                Boot.Data.Profile.SaveRequest();
            }, (error) =>
            {
                Debug.Log("Got error setting user data " + error);
                Boot.Get<UIMain>().NameNotAvalible();
            });
        }
		
		public void CheckVersion()
		{
        }
		
		public static bool IsVersionAllowed(string minAllowed)
		{
            // System.Version needs at least a major and minor part, so both the argument and
            // Application.version must have a form like "1.5" or parsing throws.
            System.Version min = new System.Version(minAllowed);
            System.Version current = new System.Version(Application.version);
            // Only major and minor are compared, and build numbers are ignored. For example,
            // minAllowed "1.5" gives 1000005 and version "1.12" gives 1000012, so the version is
            // allowed.
            int currentVersion = current.Major * 1000000 + current.Minor;
            int minVersion = min.Major * 1000000 + min.Minor;
            return currentVersion >= minVersion;
        }

        public void SetUserData(Profile Profile)
        {
            if (!loggined)
                return;

            // Each list is joined with commas, such as skins ["a","b"] becoming "a,b"; an empty
            // list is stored as an empty string.
            string skinSet = string.Empty;
            for (int i = 0; i < Profile.skins.Count; i++)
            {
                if (i == 0)
                    skinSet = Profile.skins[i];
                else
                    skinSet += "," + Profile.skins[i];
            }
            string emodjiSet = string.Empty;
            for (int i = 0; i < Profile.emodjis.Count; i++)
            {
                if (i == 0)
                    emodjiSet = Profile.emodjis[i].ToString();
                else
                    emodjiSet += "," + Profile.emodjis[i];
            }
            string slotSet = string.Empty;
            for (int i = 0; i < Profile.slotsUpgrade.Count; i++)
            {
                if (i == 0)
                    slotSet = Profile.slotsUpgrade[i].ToString();
                else
                    slotSet += "," + Profile.slotsUpgrade[i];
            }
            string slotVehiclesSet = string.Empty;
            for (int i = 0; i < Profile.slotsVehiclesUpgrade.Count; i++)
            {
                if (i == 0)
                    slotVehiclesSet = Profile.slotsVehiclesUpgrade[i].ToString();
                else
                    slotVehiclesSet += "," + Profile.slotsVehiclesUpgrade[i];
            }
            string achievementSet = string.Empty;
            for (int i = 0; i < Profile.achievements.Count; i++)
            {
                if (i == 0)
                    achievementSet = Profile.achievements[i].ToString();
                else
                    achievementSet += "," + Profile.achievements[i];
            }

            // Every profile field is sent as a string, and daily is serialized with JsonUtility.
            // Success clears saveProc; failure starts the Save coroutine, which retries after a
            // delay.
            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest()
            {
                Data = new Dictionary<string, string>()
                        {
                            { "Nick", Profile.nick },
                            { "Money", Profile.money.ToString() },
                            { "Skins", skinSet},
                            { "Emodjis", emodjiSet},
                            { "Radios", Profile.radios.ToString()},
                            { "UpgradeSlots", slotSet},
                            { "UpgradeSlotsVehicles", slotVehiclesSet},
                            { "AdsOff", Profile.adsOff.ToString()},
                            { "Achievements", achievementSet},
                            { "Daily", JsonUtility.ToJson(Profile.daily)},
                        }
            }, (result) => 
            {
                saveProc = false;
            }, (error) =>
            {
                StartCoroutine(Save());
            });
        }

        public void GetUserData()
        {
            if (!loggined)
                return;

            PlayFabClientAPI.GetUserData(new GetUserDataRequest()
            {
                Keys = null
            }, (result) => {
                Debug.Log("Got user data:");
                // No stored data means there is no cloud save yet, so the local data is uploaded.
                // Otherwise the returned dictionary is passed to the data layer to be applied.
                if (result.Data == null || result.Data.Count == 0)
                {
                    cloudSave = false;
                    Boot.Data.SavePlayFab();
                }
                else
                {
                    cloudSave = true;
                    Boot.Data.PlayFabGetDataCallBack(result.Data);
                }
                Boot.Get<UIMain>().SetLoad(false);
            }, (error) => {
                Debug.Log("Got error retrieving user data:");
                Debug.Log(error.ErrorMessage);
            });
        }

        private IEnumerator Save()
        {
            // If a retry is already waiting, the extra failure is dropped and not queued.
            if (saveProc)
                yield break;

            // The flag is raised before the one-second wait so that failures arriving during the
            // wait hit the check above.
            saveProc = true;
            yield return new WaitForSeconds(1.0f);
            // The pending retry runs now; a failure of it may start the next one.
            saveProc = false;
            Boot.Data.Profile.SaveRequest();
        }

        void OnLoginFailure_0(PlayFabError error)
        {
            Debug.Log("[*&^%$#@!] OnLoginFailure ******************\n");

            // A failed login hides the loading screen and reports the failed connection to the
            // game, so the game does not start.
            Boot.Get<UIMain>().SetLoad(false);
            Boot.Game.FailConnection();
            Debug.LogWarning("PlayFab not connect");
            Debug.LogError("Here's some debug information:");
            // The guard keeps a null error from throwing while the report is built.
            if (error != null) Debug.LogError(error.GenerateErrorReport());
        }

    }

}
