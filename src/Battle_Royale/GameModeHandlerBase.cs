/*
 * Shared base for game-mode handlers. It supplies the default per-kill reward and stores the death
 * and reincarnation callbacks that subclasses invoke. Set must be called before HandleDeath for a
 * callback to fire; until then the calls do nothing.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public abstract class GameModeHandlerBase : IGameModeHandler
    {
        protected Action<IAttacker, PlayerData> _handleDead;

        protected Action<IAttacker, PlayerData> _handleReincarnation;

        public abstract int MapIndex { get; }

        public abstract int RewardForKill { get; }
        
        public abstract GameMode GameMode { get; }

        public abstract void AddUser(Character character);

        /// <summary>
        /// The reward is linear in kills: 3 kills at a RewardForKill of 10 give 30.
        /// </summary>
        public virtual int GetRewardByKill(int kills)
        {
           return RewardForKill * kills;
        }

        public abstract int GetReward(int targets, int allies, int kills);

        public abstract void Initialize();

        public virtual void UpdateSkin(Character character)
        {
        }

        public virtual void Set(Action<IAttacker, PlayerData> handleDead, Action<IAttacker, PlayerData> handleReincarnation)
        {
            _handleDead = handleDead;
            _handleReincarnation = handleReincarnation;
        }

        /// <summary>
        /// By default every death counts as final and the reincarnation callback is never used;
        /// subclasses may route deaths differently.
        /// </summary>
        public virtual void HandleDeath(IAttacker attacker, PlayerData data)
        {
            if (_handleDead != null)
            {
                _handleDead(attacker, data);
            }
        }

        public virtual bool CanUseRandomMap()
        {
            return false;
        }
    }
}
