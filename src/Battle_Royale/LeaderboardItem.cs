/*
 * Fills one leaderboard row's name, rate and position texts from a LeaderboardData object, or
 * clears all three.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Battle_Royale
{
    public class LeaderboardItem : MonoBehaviour
    {

        [SerializeField] Text playerName;
        [SerializeField] Text delimeter;
        [SerializeField] Text playerRate;
        [SerializeField] Text playerPosition;

        /// <summary>
        /// A null argument leaves the texts as they are. An empty name is replaced by the
        /// placeholder on the passed object itself, so the caller's data changes too.
        /// </summary>
        public void SetData(LeaderboardData data)
        {
            if (data != null)
            {
                if (string.IsNullOrEmpty(data.name))
                {
                    data.name = "Name";
                }

                playerName.text = data.name;
                playerRate.text = data.rate;
                playerPosition.text = data.position;
            }
        }

        public void Reset()
        {
            playerName.text = string.Empty;
            playerRate.text = string.Empty;
            playerPosition.text = string.Empty;
        }
    }
}
