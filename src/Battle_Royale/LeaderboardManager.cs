/*
 * Fetches the wins and kills leaderboards through PlayFab, plus the current player's own standing
 * on each, then raises PlayersStatistics. A full query is a chain of asynchronous calls: the top
 * wins, the player's wins entry, the top kills, the player's kills entry, and finally the event.
 * QueryPlayersStatisticsWins starts the whole chain. QueryPlayersStatisticsKills runs only its
 * second half. Results go into shared fields that the getters return by reference, so callers
 * should read them after the event. An error at any step is logged and ends the chain without
 * raising the event.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Battle_Royale
{
    public class LeaderboardManager : ILeaderboardManager
    {
        /// <summary>
        /// Page size for both top lists, which always start at position 0, so the position
        /// arguments have no effect on the requests.
        /// </summary>
        private const int maxResultCount = 30;
        public const string StatisticsNameWinners = "winners";
        public const string StatisticsNameKills = "kills";

        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler PlayersStatistics = delegate {  };
        /// <summary>
        /// Runs the cloud script function UpdateStatistics with statisticName as its only
        /// parameter. Success is ignored and failures are only logged.
        /// </summary>
        public void UpdatePlayerStatistics(int val, string statisticName)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "UpdateStatistics",
                FunctionParameter = statisticName
            };
            List<StatisticUpdate> playerStatistics = new List<StatisticUpdate>();
            playerStatistics.Add(new StatisticUpdate { StatisticName = statisticName, Value = val });
            PlayFabClientAPI.ExecuteCloudScript(request, (response) =>
            {
            }, (error) => {
                if (error != null)
                    Debug.Log(error.ErrorMessage);
            });
        }

        public void QueryPlayersStatisticsWins(int position)
        {
            // Cleared before the request is sent, so the list stays empty until results arrive and
            // old rows never mix with new ones.
            _dataWins.Clear();
            var req = new GetLeaderboardRequest()
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameWinners
            };

            PlayFabClientAPI.GetLeaderboard(req,
                OnResultLeaderboardWins
            , (b) => { Debug.Log("Error " + b.ErrorMessage); }, null, null);
        }

        public void QueryPlayersStatisticsKills(int position)
        {
            _dataKills.Clear();
            var req = new GetLeaderboardRequest()
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameKills
            };

            PlayFabClientAPI.GetLeaderboard(req,
                OnResultLeaderboardKills
            , (b) => { Debug.Log("Error " + b.ErrorMessage); }, null, null);
        }

        private void OnCurrentResultWins(GetLeaderboardAroundPlayerResult res)
        {
            // If the player has no entry, the list is empty and the previous values stay in place.
            if (res.Leaderboard.Count > 0)
            {
                var d = res.Leaderboard[0];

                _currentUserDataWins.id = d.PlayFabId;
                _currentUserDataWins.name = d.DisplayName;
                // PlayFab positions start at 0; adding 1 makes the top player show as "1".
                _currentUserDataWins.position = (d.Position + 1).ToString();
                _currentUserDataWins.rate = d.StatValue.ToString();
            }

            // Chains into the kills half, so the event fires only after both boards have loaded.
            QueryPlayersStatisticsKills(0);
        }

        private void OnResultLeaderboardWins(GetLeaderboardResult res)
        {
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                var data = res.Leaderboard[i];

                var dataLeaderboard = new LeaderboardData();

                dataLeaderboard.name = data.DisplayName;
                dataLeaderboard.rate = data.StatValue.ToString();
                dataLeaderboard.id = data.PlayFabId;
                dataLeaderboard.position = (data.Position + 1).ToString();
                _dataWins.Add(dataLeaderboard);
            }

            // Asking for one result around the player returns just the player's own row.
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameWinners
            }, OnCurrentResultWins, er => { Debug.LogError("Error 1 " + er.ErrorMessage); });
        }

        private void OnCurrentResultKills(GetLeaderboardAroundPlayerResult res)
        {
            if (res.Leaderboard.Count > 0)
            {
                var d = res.Leaderboard[0];

                _currentUserDataKills.id = d.PlayFabId;
                _currentUserDataKills.name = d.DisplayName;
                _currentUserDataKills.position = (d.Position + 1).ToString();
                _currentUserDataKills.rate = d.StatValue.ToString();
            }

            // Raised at the end of either chain, including one started by
            // QueryPlayersStatisticsKills alone.
            PlayersStatistics(this, EventArgs.Empty);
        }

        private void OnResultLeaderboardKills(GetLeaderboardResult res)
        {
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                var data = res.Leaderboard[i];

                var dataLeaderboard = new LeaderboardData();

                dataLeaderboard.name = data.DisplayName;
                dataLeaderboard.rate = data.StatValue.ToString();
                dataLeaderboard.id = data.PlayFabId;
                dataLeaderboard.position = (data.Position + 1).ToString();
                _dataKills.Add(dataLeaderboard);
            }

            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameKills
            }, OnCurrentResultKills, er => { Debug.LogError("Error 1 " + er.ErrorMessage); });
        }

        /// <summary>
        /// Returns the live list, which the next query clears and refills.
        /// </summary>
        public List<LeaderboardData> GetDataWins()
        {
            return _dataWins;
        }

        public LeaderboardData GetCurrentUserDataWins()
        {
            return _currentUserDataWins;
        }

        public List<LeaderboardData> GetDataKills()
        {
            return _dataKills;
        }

        public LeaderboardData GetCurrentUserDataKills()
        {
            return _currentUserDataKills;
        }

        /// <summary>
        /// These objects are reused across queries and overwritten in place.
        /// </summary>
        List<LeaderboardData> _dataWins = new List<LeaderboardData>();
        LeaderboardData _currentUserDataWins = new LeaderboardData();
        List<LeaderboardData> _dataKills = new List<LeaderboardData>();
        LeaderboardData _currentUserDataKills = new LeaderboardData();
    }
}
