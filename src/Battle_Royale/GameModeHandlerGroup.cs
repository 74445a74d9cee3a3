/*
 * Group-mode rewards: a kill bonus plus a share taken from a fixed table of 29 values. The mode
 * always uses map 0 and needs no per-user setup.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEngine;

namespace Battle_Royale
{
    public class GameModeHandlerGroup : GameModeHandlerBase
    {
        public GameModeHandlerGroup()
        {
            // The table is read from index 0, and every entry from the eleventh onward is 10.
            var rew = new List<int> {100, 50, 45, 41, 39, 37, 31, 25, 19, 13,10,10,10,10,10,10,10,10,10
                                    ,10,10,10,10,10,10,10,10,10,10};
            _rewardByRate = rew;
        }

        public override int MapIndex
        {
            get { return 0; }
        }

        public override int RewardForKill
        {
            get { return 10; }
        }

        public override GameMode GameMode { get { return GameMode.Group; } }

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
        }

        private List<int> _rewardByRate;

        /// <summary>
        /// When targets is 0, the first alliesCount entries are summed and split evenly with
        /// integer division. For example, 3 allies give (100 + 50 + 45) / 3 = 65, and adding 20 for
        /// 2 kills makes 85. Otherwise the entry at targets + alliesCount - 1 is used: 2 targets
        /// and 3 allies read index 4, which is 39. An index outside the table logs an error and
        /// gives no share.
        /// </summary>
        public override int GetReward(int targets, int alliesCount, int kills)
        {
            int rewardForKill = GetRewardByKill(kills);

            int bank = 0;
            int bankPerUser = 0;

            if (targets == 0)
            {
                // This branch has no range check, so alliesCount must not exceed 29, the table
                // length.
                for (int i = 0; i < alliesCount; i++)
                {
                    bank += _rewardByRate[i];
                }
                if (alliesCount > 0)
                {
                    bankPerUser = bank / alliesCount;
                }
            }
            else
            {
                int index = targets + alliesCount - 1;
                if (index < 0 || index >= _rewardByRate.Count)
                {
                    bankPerUser = 0;
                    Debug.LogError("Error Index reward");
                }
                else
                    bankPerUser = _rewardByRate[index];
            }

            int totalReward = rewardForKill + bankPerUser;
            
            Debug.Log("allies "+alliesCount + " bank "+ bank + " bankperuser "+ bankPerUser + " forkill "+ rewardForKill + " total: "+ totalReward);

            return totalReward;
        }
    }
}
