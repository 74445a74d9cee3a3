/*
 * Implements IVibrator for iOS with a Vibrate that does nothing.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class IOSVibrator : IVibrator {

        public void Vibrate(long milliseconds)
        {
        }
    }
}
