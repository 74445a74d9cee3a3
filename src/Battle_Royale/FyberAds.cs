/*
 * Ad backend in which every method is empty. IsReady always returns false, and ShowRewarded and
 * ShowNoSkip never invoke the callbacks they are given. Banner, width and position calls have no
 * effect.
 */
using System;
using UnityEngine;


namespace Battle_Royale
{
    public class FyberAds : IAds
        {
        #region Variables
        Action _callBackCancel;
        Action _callBack;
        int _counter;
        #endregion
        public FyberAds()
            {

            }

        public void Initialize()
            {

            }

        public void ShowNoSkip(Action callback)
            {

            }

        public void ShowRewarded(Action complete, Action cancel)
        {
        }
        public bool IsReady()
            {

            // Returning false lets callers that check readiness skip showing an ad.
            return false;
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
        #region REQUEST
        void RequestVideo()
        {
        }

        public void RequestRewardVideo()
        {
            // Public entry point that forwards to the private RequestVideo, which does nothing.
            RequestVideo();
        }
        #endregion
        }
}
