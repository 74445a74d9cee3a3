// Stand-in for the asset-store RateBox (PaperPlaneTools): the settings classes and the store page address.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxConditions
    {
    }

    public class RateBoxTextSettings
    {
    }

    public class RateBoxSettings
    {
    }

    public static class RateBox
    {
        /// <summary>The app's page in the store of the running platform.</summary>
        public static string GetStoreUrl(string appStoreId, string marketUrl)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXPlayer:
                    return "https://itunes.apple.com/app/id" + appStoreId;
                case RuntimePlatform.Android:
                    return "market://details?id=" + marketUrl;
                default:
                    return "https://play.google.com/store/apps/details?id=" + marketUrl;
            }
        }
    }
}
