using System;

namespace Battle_Royale
{
    /// <summary>
    /// Rules of the chosen game mode: map, rewards, skins and what a death means.
    /// </summary>
    public interface IGameModeHandler
    {
        int MapIndex { get; }
        GameMode GameMode { get; }

        void Initialize();
        bool CanUseRandomMap();
        int GetReward(int targets, int allies, int kills);
        int GetRewardByKill(int kills);
        void UpdateSkin(Character character);
        void Set(Action<IAttacker, PlayerData> handleDead, Action<IAttacker, PlayerData> handleReincarnation);
        void HandleDeath(IAttacker attacker, PlayerData data);
    }
}
