/*
 * Sends vibration requests to Android's vibrator system service through Unity's Java bridge. The
 * three static fields look up the player class, the current activity and that service once, when
 * the class is initialised, and both methods reuse that object.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class AndroidVibrator : IVibrator
    {
        public static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        public static AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

        public void Vibrate(long milliseconds)
        {
            vibrator.Call("vibrate", milliseconds);
        }

        public void Cancel()
        {
            vibrator.Call("cancel");
        }
    }
}
