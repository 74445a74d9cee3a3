/*
 * Death callback; killer is an owner id, a bot view id, or -1.
 */
namespace Battle_Royale
{
    public interface ICharacterDeadHandler
    {
        void OnCharDeath(Character character, int killer);
    }
}
