/*
 * Fallback IVibrator whose Vibrate ignores the duration and does nothing.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class OtherPlatformsVibrator : IVibrator
    {
        public void Vibrate(long milliseconds)
        {
        }
    }
}
