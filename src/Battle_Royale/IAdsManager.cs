/*
 * Ad front the game calls; UISkins grants an ad skin through ShowRewarded.
 */
using System;

namespace Battle_Royale
{
    public interface IAdsManager
    {
        void RequestVideo();
        bool IsReady();
        void ShowNoSkip(Action callback);
        void ShowRewarded(Action complete, Action cancel);
        void HideBanner();
    }
}
