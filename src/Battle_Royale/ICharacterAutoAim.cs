/*
 * A single aim step with no arguments or result.
 */
namespace Battle_Royale
{
    public interface ICharacterAutoAim
    {
        void UpdateAim();
    }
}
