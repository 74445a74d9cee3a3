/*
 * A single scaling step with no arguments or result.
 */
namespace Battle_Royale
{
    public interface IReticleScale
    {
        void Scale();
    }
}
