/*
 * Device vibration that lasts the given number of milliseconds.
 */
namespace Battle_Royale
{
    public interface IVibrator
    {
        void Vibrate(long milliseconds);
    }
}
