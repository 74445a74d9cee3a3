/*
 * Wraps Unity Ads placements. The non-skippable "video" placement calls its callback on any
 * result, or at once when it is not ready. The "rewardedVideo" placement stores the complete and
 * cancel callbacks, and HandleShowResult dispatches them. Banner and initialize methods do
 * nothing.
 */
namespace Battle_Royale
{
	using System;
	using UnityEngine;
	using UnityEngine.Advertisements;

	public class UnityAds : IAds
	{
		public UnityAds()
		{
		}

		private Action completeCB;
		private Action cancelCB;

		/// <summary>
		/// Checks only the rewarded placement, not the "video" placement used by ShowNoSkip.
		/// </summary>
		public bool IsReady()
		{
			return Advertisement.IsReady("rewardedVideo");
		}

		public void Initialize()
		{
			return;
		}

		public void ShowNoSkip(Action callback)
		{
			Debug.Log("!!!!!!! ShowNoSkip");
			if(!Advertisement.IsReady("video"))
			{
				Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
				callback();
				return;
			}
			Debug.Log("!!!!!!! Showing");
			Advertisement.Show("video", new UnityEngine.Advertisements.ShowOptions
			{
				resultCallback = result => callback()
			});
		}

		/// <summary>
		/// When the placement is not ready, cancel runs at once and nothing is stored. A second
		/// call before a result arrives overwrites the stored pair.
		/// </summary>
		public void ShowRewarded(Action complete, Action cancel)
		{
			Debug.Log("!!!!!!! ShowRewarded");
			if (!Advertisement.IsReady("rewardedVideo"))
			{
				Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
				cancel();
				return;
			}
			this.completeCB = complete;
			this.cancelCB = cancel;
			Debug.Log("!!!!!!! Showing");
			Advertisement.Show("rewardedVideo", new UnityEngine.Advertisements.ShowOptions
			{
				resultCallback = this.HandleShowResult
			});
		}

		public void RequestRewardVideo()
		{
		}

		public void ShowBanner()
		{
			return;
		}

		public void HideBanner()
		{
			return;
		}

		public void SetBannerWidth(int w)
		{
			return;
		}

		public void SetBannerPosition(float x, float y)
		{
			return;
		}

		/// <summary>
		/// The callbacks are read and cleared before any is invoked, so a pair runs at most once,
		/// and a callback that starts another ad keeps its new pair. Finished calls complete;
		/// Skipped and Failed call cancel.
		/// </summary>
		private void HandleShowResult(ShowResult result)
		{
			Action complete = this.completeCB;
			Action cancel = this.cancelCB;
			completeCB = null;
			cancelCB = null;
			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log("The ad was successfully shown.");
					if (complete != null)
						complete();
					break;
				case ShowResult.Skipped:
					Debug.Log("The ad was skipped before reaching the end.");
					if (cancel != null)
						cancel();
					break;
				case ShowResult.Failed:
					Debug.LogError("The ad failed to be shown.");
					if (cancel != null)
						cancel();
					break;
			}
		}
	}
}
