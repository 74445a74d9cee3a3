/*
 * Solo-mode rewards: a kill bonus plus a place reward from a fixed 32-entry table, on map 0.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Battle_Royale
{
    public class GameModeHandlerPlayAlone : GameModeHandlerBase
    {
        public GameModeHandlerPlayAlone()
        {
            var place = new List<int> {100, 60, 45, 35, 30, 25, 25, 20, 20, 20, 15,15,15,15,15,10,10,10,10,10
                                        ,10,10,10,10,10,10,10,10,10,10,10,10};
            _placeReward = place;
        }

        public override int MapIndex { get { return 0; } }

        public override int RewardForKill { get { return 10; } }

        public override GameMode GameMode { get { return GameMode.PlayAlone; } }

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
            
        }

        private List<int> _placeReward;
        
        /// <summary>
        /// targets is used as the table index and is clamped to the last entry. For example, 3
        /// targets and 1 kill give 35 + 10 = 45, while 40 targets read index 31, giving 10 plus the
        /// kill bonus. A negative targets value makes the lookup throw.
        /// </summary>
        public override int GetReward(int targets, int allies, int kills)
        {
            int rewardForKill = GetRewardByKill(kills);
            
            int maxIndex = targets < _placeReward.Count ? targets : _placeReward.Count - 1;
            int rewardForPlace = _placeReward[maxIndex];
            
            return rewardForKill + rewardForPlace;
        }
    }
}
