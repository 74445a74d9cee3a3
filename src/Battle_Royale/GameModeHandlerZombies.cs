/*
 * Zombie-mode handler. Rewards are computed exactly as in group mode. Characters in odd groups are
 * turned into zombies with a random extended skin. A death caused by an attacker goes to the
 * reincarnation callback rather than the death callback. MapIndex returns 0 until Initialize runs
 * and 1 after it, and random maps are allowed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameModeHandlerZombies : GameModeHandlerBase
    {
        private int _mapIndex;

        /// <summary>
        /// This is the same 29-entry table as group mode, read the same way by GetReward.
        /// </summary>
        public GameModeHandlerZombies()
        {
            var rew = new List<int> {100, 50, 45, 41, 39, 37, 31, 25, 19, 13,10,10,10,10,10,10,10,10,10
                ,10,10,10,10,10,10,10,10,10,10};
            _rewardByRate = rew;
        }

        public override int MapIndex
        {
            get { return _mapIndex; }
        }

        public override int RewardForKill
        {
            get { return 10; }
        }

        public override GameMode GameMode { get { return GameMode.Zombies; } }

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
            _mapIndex = 1;
        }

        private List<int> _rewardByRate;

        /// <summary>
        /// With targets at 0, the first alliesCount entries are averaged with integer division;
        /// otherwise the entry at targets + alliesCount - 1 is used. For example, 1 target and 2
        /// allies read index 2, which is 45.
        /// </summary>
        public override int GetReward(int targets, int alliesCount, int kills)
        {
            int rewardForKill = GetRewardByKill(kills);

            int bank = 0;
            int bankPerUser = 0;

            if (targets == 0)
            {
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

        /// <summary>
        /// Only characters with an odd GroupID that are not yet zombies change. The IsZombi check
        /// keeps a repeat call from rolling a new skin.
        /// </summary>
        public override void UpdateSkin(Character character)
        {
            if (character.GroupID % 2 != 0 && !character.IsZombi)
            {
                var extendedSkinName = Boot.Data.Game.GetRandomExtendedSkinName();

                character.UpdateSkin(extendedSkinName);
                character.SetZombi();
            }
        }

        /// <summary>
        /// A death with no attacker is final; a death with any attacker becomes a reincarnation.
        /// Each callback is skipped if Set has not supplied it.
        /// </summary>
        public override void HandleDeath(IAttacker attacker, PlayerData data)
        {
            if (attacker == null)
            {
                if (_handleDead != null)
                {
                    _handleDead(attacker, data);
                }
            }
            else
            {
                if (_handleReincarnation != null)
                {
                    _handleReincarnation(attacker, data);
                }
            }
        }

        public override bool CanUseRandomMap()
        {
            return true;
        }
    }
}
