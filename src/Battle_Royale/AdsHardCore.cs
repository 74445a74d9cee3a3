using System;
using UnityEngine.Advertisements;

namespace Battle_Royale
{
    /// <summary>
    /// The Android ad provider: rewarded and interstitial videos through the ads service, no
    /// banner. A rewarded video that is not ready or not watched to the end cancels.
    /// </summary>
    public class AdsHardCore : IAds
    {
        public bool IsReady()
        {
            return Advertisement.IsReady("rewardedVideo");
        }

        public void ShowNoSkip(Action callback)
        {
            if (!Advertisement.IsReady("video"))
            {
                callback?.Invoke();
                return;
            }
            Advertisement.Show("video", new ShowOptions { resultCallback = result => callback?.Invoke() });
        }

        public void ShowRewarded(Action complete, Action cancel)
        {
            if (!IsReady())
            {
                cancel?.Invoke();
                return;
            }
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result => (result == ShowResult.Finished ? complete : cancel)?.Invoke()
            });
        }

        public void ShowBanner()
        {
        }

        public void HideBanner()
        {
        }

        public void SetBannerWidth(int w)
        {
        }

        public void SetBannerPosition(float x, float y)
        {
        }
    }
}
