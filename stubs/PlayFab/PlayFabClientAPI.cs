// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFabError): a plain sign-in service
// and back end kept in memory (accounts by device, display names, user data, statistics, leaderboards);
// answers arrive on a later frame, as from a real request (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport() => "PlayFab error: " + ErrorMessage;

        public override string ToString() => GenerateErrorReport();
    }

    public static class PlayFabClientAPI
    {
        private sealed class Account
        {
            public string Id;
            public string DisplayName;
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
            public readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        }

        private sealed class Refused : Exception
        {
            public Refused(string message) : base(message)
            {
            }
        }

        private static readonly Dictionary<string, Account> devices = new Dictionary<string, Account>();
        private static readonly List<Account> accounts = new List<Account>();
        private static Account session;

        internal static void ResetStandIn()
        {
            devices.Clear();
            accounts.Clear();
            session = null;
            PlayFabSettings.TitleId = null;
        }

        /// <summary>
        /// This stub ignores customData and extraHeaders. The SDK hands customData back as
        /// CustomData on the result or error, and these classes have no such field.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(false, () =>
            {
                // Here a missing TitleId reaches errorCallback a frame later, while the SDK throws
                // a PlayFabException from the login call itself.
                if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
                {
                    throw new Refused("PlayFabSettings.TitleId is not set");
                }
                string key = "android:" + request.AndroidDeviceId;
                if (!devices.TryGetValue(key, out var account))
                {
                    if (request.CreateAccount != true)
                    {
                        throw new Refused("User not found");
                    }
                    account = new Account { Id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                    devices[key] = account;
                    accounts.Add(account);
                }
                session = account;
                return new LoginResult { PlayFabId = account.Id };
            }, resultCallback, errorCallback);
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request,
            Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () =>
            {
                if (string.IsNullOrEmpty(request.DeviceToken))
                {
                    throw new Refused("DeviceToken is required");
                }
                return new AndroidDevicePushNotificationRegistrationResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () =>
            {
                string name = request.DisplayName;
                if (name == null || name.Length < 3 || name.Length > 25)
                {
                    throw new Refused("Display name must be 3 to 25 characters");
                }
                if (accounts.Any(a => a != session && a.DisplayName == name))
                {
                    throw new Refused("Name not available");
                }
                session.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () =>
            {
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    session.Data[pair.Key] = pair.Value;
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () => new GetUserDataResult
            {
                Data = session.Data.Where(p => request.Keys == null || request.Keys.Contains(p.Key))
                    .ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value })
            }, resultCallback, errorCallback);
        }

        /// <summary>The title's cloud script: "UpdateStatistics" adds one to the statistic named by the parameter.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () =>
            {
                if (request.FunctionName != "UpdateStatistics")
                {
                    throw new Refused("CloudScript function not found: " + request.FunctionName);
                }
                if (!(request.FunctionParameter is string statistic) || statistic.Length == 0)
                {
                    throw new Refused("UpdateStatistics expects a statistic name");
                }
                session.Stats[statistic] = session.Stats.GetValueOrDefault(statistic) + 1;
                return new ExecuteCloudScriptResult();
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () => new GetLeaderboardResult
            {
                Leaderboard = Rank(request.StatisticName).Skip(Math.Max(0, request.StartPosition)).Take(Max(request.MaxResultsCount)).ToList()
            }, resultCallback, errorCallback);
        }

        /// <summary>A player without a value for the statistic is listed after the ranked ones with 0.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Send(true, () =>
            {
                var player = string.IsNullOrEmpty(request.PlayFabId) ? session : accounts.FirstOrDefault(a => a.Id == request.PlayFabId);
                if (player == null)
                {
                    throw new Refused("User not found");
                }
                var ranked = Rank(request.StatisticName);
                int index = ranked.FindIndex(e => e.PlayFabId == player.Id);
                if (index < 0)
                {
                    index = ranked.Count;
                    ranked.Add(Entry(player, 0, index));
                }
                int max = Max(request.MaxResultsCount);
                int start = Math.Max(0, Math.Min(index - (max - 1) / 2, ranked.Count - max));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = ranked.Skip(start).Take(max).ToList() };
            }, resultCallback, errorCallback);
        }

        private static int Max(int? requested) => Math.Clamp(requested ?? 10, 1, 100);

        private static List<PlayerLeaderboardEntry> Rank(string statistic)
        {
            return accounts.Where(a => statistic != null && a.Stats.ContainsKey(statistic)).OrderByDescending(a => a.Stats[statistic])
                .Select((a, i) => Entry(a, a.Stats[statistic], i)).ToList();
        }

        private static PlayerLeaderboardEntry Entry(Account account, int value, int position)
        {
            return new PlayerLeaderboardEntry { PlayFabId = account.Id, DisplayName = account.DisplayName, StatValue = value, Position = position };
        }

        private static void Send<T>(bool needsLogin, Func<T> work, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            StandInPump.Later(() =>
            {
                T result;
                try
                {
                    // A call made before login also fails through errorCallback on a later frame
                    // here, while the SDK throws a PlayFabException with this message at once.
                    if (needsLogin && session == null)
                    {
                        throw new Refused("Must be logged in to call this method");
                    }
                    result = work();
                }
                catch (Refused e)
                {
                    // The error carries only a message, while the SDK's PlayFabError also gives an
                    // Error code, an HttpCode and ErrorDetails.
                    errorCallback?.Invoke(new PlayFabError { ErrorMessage = e.Message });
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }
    }
}
