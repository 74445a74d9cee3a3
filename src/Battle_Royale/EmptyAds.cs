using System;
using UnityEngine;

namespace Battle_Royale
{
    public class EmptyAds : IAds
    {
        public EmptyAds() { }

        public void Initialize()
        {
        }

        public void ShowNoSkip(Action callback)
        {
            callback?.Invoke();
        }

        /// <summary>
        /// Invokes complete and then cancel, so a caller receives both outcomes for one request.
        /// </summary>
        public void ShowRewarded(Action complete, Action cancel)
        {
            complete?.Invoke();
            cancel?.Invoke();
        }

        /// <summary>
        /// Always true, so callers that check readiness first get the immediate callbacks.
        /// </summary>
        public bool IsReady()
        {
            return true;
        }

        public void RequestRewardVideo()
        {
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
