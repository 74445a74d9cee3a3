/*
 * Implements ICharacterDeadHandler by storing the INetGame it is given; OnCharDeath does nothing
 * with its arguments.
 */
namespace Battle_Royale
{
    public class CharacterDeadHandler : ICharacterDeadHandler
    {
        private readonly INetGame _netGame;

        public CharacterDeadHandler(INetGame netGame)
        {
            _netGame = netGame;
        }

        public void OnCharDeath(Character character, int killer)
        {
        }
    }
}
