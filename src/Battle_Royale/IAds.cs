using System;

namespace Battle_Royale
{
    /// <summary>
    /// One ad provider; AdsManager picks one per platform.
    /// </summary>
    public interface IAds
    {
        bool IsReady();
        void ShowNoSkip(Action callback);
        void ShowRewarded(Action complete, Action cancel);
        void ShowBanner();
        void HideBanner();
        void SetBannerWidth(int w);
        void SetBannerPosition(float x, float y);
    }
}
