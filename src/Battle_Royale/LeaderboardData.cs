/*
 * One leaderboard row, with every value stored as a display string.
 */
namespace Battle_Royale
{
    public class LeaderboardData
    {
        public string id = string.Empty;
        public string name = string.Empty;
        public string rate = string.Empty;
        public string position = string.Empty;
    }
}
