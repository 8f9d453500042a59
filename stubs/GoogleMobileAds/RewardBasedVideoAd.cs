// Stand-in for the Google Mobile Ads SDK: the reward video, which fills on the next frame after a load and plays its events when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The one reward video ad. Requests keeps every request it was given.
	/// </summary>
	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public List<AdRequest> Requests = new List<AdRequest>();

		private bool loaded;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		/// <summary>
		/// Requests a video; it is loaded on the next frame, which raises OnAdLoaded. Without an ad unit
		/// there is nothing to fill, which raises OnAdFailedToLoad.
		/// </summary>
		public void LoadAd(AdRequest request, string adUnitId)
		{
			Requests.Add(request);
			Host.OnNextFrame(() =>
			{
				loaded = !string.IsNullOrEmpty(adUnitId);
				if(loaded && OnAdLoaded != null)
				{
					OnAdLoaded(this, EventArgs.Empty);
				}
				else if(!loaded && OnAdFailedToLoad != null)
				{
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit" });
				}
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Plays a loaded video: opened, started, rewarded and closed, in that order. A shown video is no longer loaded.
		/// </summary>
		public void Show()
		{
			if(!loaded)
			{
				return;
			}
			loaded = false;
			Debug.Log("[RewardBasedVideoAd] Show");
			if(OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if(OnAdStarted != null)
			{
				OnAdStarted(this, EventArgs.Empty);
			}
			if(OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			}
			if(OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
