/*
 * Ad backend that shows nothing. It always reports ready, runs the no-skip and reward callbacks
 * immediately, and ignores banner and request calls.
 */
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
            // The null-conditional call skips a null callback instead of throwing.
            callback?.Invoke();
        }

        /// <summary>
        /// Invokes complete at once: with no ad to show, the request counts as watched.
        /// </summary>
        public void ShowRewarded(Action complete, Action cancel)
        {
            complete?.Invoke();
        }

        public bool IsReady()
        {
            // Always true, so callers never wait for an ad to load before showing one.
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
