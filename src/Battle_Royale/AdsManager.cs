/*
 * Picks one ad backend by runtime platform and forwards every ad call to it: AdsHardCore on
 * Android, UnityAds on iPhone, and EmptyAds everywhere else, including the editor. Initialize runs
 * from the constructor, so calling it again replaces the backend. The manager's own logic is
 * limited to gating the banner on the profile's ads-off flag and storing the last reward type in a
 * static field.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

namespace Battle_Royale
{
    public class AdsManager : IAdsManager
    {
        private IAds _currentAds;
        private bool _isBannerActived;
        /// <summary>
        /// Static, so any code can read the type passed to the most recent three-argument
        /// ShowRewarded call.
        /// </summary>
        public static int reward_type = 0;
        public AdsManager()
        {
            Initialize();
        }

        public void Initialize()
        {
            var platform = Application.platform;
            if (platform == RuntimePlatform.Android)
            {
                _currentAds = new AdsHardCore();
            }
            else if (platform == RuntimePlatform.IPhonePlayer)
            {
                _currentAds = new UnityAds();
            }
            else
            {
                _currentAds = new EmptyAds();
            }
        }

        public void ShowNoSkip(Action callback)
        {
            _currentAds.ShowNoSkip(callback);
        }

        public void ShowRewarded(Action complete, Action cancel)
        {
            _currentAds.ShowRewarded(complete, cancel);
        }

        public bool IsReady()
        {
            return _currentAds.IsReady();
        }

        public void RequestVideo()
        {
        }

        public void ShowBanner()
        {
            // The flag stops repeated calls from showing the banner twice, and players with ads
            // turned off never see one.
            if (!Boot.Data.Profile.adsOff && (!_isBannerActived))
            {
                _isBannerActived = true;
                _currentAds.ShowBanner();
            }
        }

        public void HideBanner()
        {
            // Cleared every time, so a later ShowBanner can show the banner again.
            _isBannerActived = false;
            _currentAds.HideBanner();
        }

        public void SetBannerWidth(int w)
        {
            _currentAds.SetBannerWidth(w);
        }

        public void SetBannerPosition(float x, float y)
        {
            _currentAds.SetBannerPosition(x, y);
        }

        public void ShowRewardVideo(Action complete, Action cancel)
        {
            _currentAds.ShowRewarded(complete, cancel);
        }

        public void ShowRewarded(Action complete, Action cancel, int type)
        {
            // Set before the backend is called, so the value is already in place if complete or
            // cancel runs right away.
            reward_type = type;
            _currentAds.ShowRewarded(complete, cancel);
        }
    }
}
