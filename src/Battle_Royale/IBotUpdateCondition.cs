/*
 * Decides whether a bot player's logic should run. The null variant always answers no. The real
 * one needs a character, a bot state other than Disabled, and master-client status.
 */
namespace Battle_Royale
{
    public interface IBotUpdateCondition
    {
        bool IsUpdate();
    }

    public class NullBotUpdateCondition : IBotUpdateCondition
    {
        public bool IsUpdate() => false;
        /// <summary>
        /// The class holds no state, so one shared instance is enough.
        /// </summary>
        public static IBotUpdateCondition Instance = new NullBotUpdateCondition();
    }

    public class BotUpdateCondition : IBotUpdateCondition
    {
        readonly Player _player;
        public BotUpdateCondition(Player player)
        {
            _player = player;
        }

        public bool IsUpdate()
        {
            if (!_player.HasCharacter)
                return false;

            if (_player.BotState == BotState.Disabled)
                return false;

            // Only the master client drives bots, so every other client gets false, even for
            // active bots.
            if (!PhotonNetwork.isMasterClient)
                return false;

            return true;
        }
    }
}
