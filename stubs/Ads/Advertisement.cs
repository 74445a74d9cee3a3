// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here; a placement is ready unless an
// ad is showing, and a shown ad reports ShowResult.Finished on a later frame (see README.md).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public enum PlacementState
    {
        Ready,
        Waiting
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool showing;

        internal static void ResetStandIn() => showing = false;

        public static bool IsReady(string placementId) => !showing;

        public static PlacementState GetPlacementState() => showing ? PlacementState.Waiting : PlacementState.Ready;

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showing)
            {
                StandInPump.Later(() => showOptions?.resultCallback?.Invoke(ShowResult.Failed));
                return;
            }
            showing = true;
            Debug.Log("Advertisement: showing " + placementId);
            StandInPump.Later(() =>
            {
                showing = false;
                showOptions?.resultCallback?.Invoke(ShowResult.Finished);
            });
        }
    }
}
