/*
 * Wins and kills leaderboards: a value is submitted under a statistic name, and each board returns
 * its rows and the current user's own row.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    public interface ILeaderboardManager
    {
        event EventHandler PlayersStatistics;

        void UpdatePlayerStatistics(int val, string statisticName);
        void QueryPlayersStatisticsWins(int position);
        List<LeaderboardData> GetDataWins();
        LeaderboardData GetCurrentUserDataWins();
        List<LeaderboardData> GetDataKills();
        LeaderboardData GetCurrentUserDataKills();
    }
}
