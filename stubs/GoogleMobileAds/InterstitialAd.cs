// Stand-in for the Google Mobile Ads SDK: an interstitial that fills on the next frame after a load and counts its shows.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// An interstitial ad. Created keeps every one made, so a host or test can see them.
	/// </summary>
	public class InterstitialAd
	{
		public static List<InterstitialAd> Created = new List<InterstitialAd>();

		public string AdUnitId;
		public AdRequest Request;
		public int Shows;

		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			AdUnitId = adUnitId;
			Created.Add(this);
		}

		/// <summary>
		/// Requests an ad; it is loaded from the next frame on.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			Request = request;
			Host.OnNextFrame(() => loaded = true);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Shows the ad; a shown ad is no longer loaded.
		/// </summary>
		public void Show()
		{
			Shows++;
			loaded = false;
			Debug.Log("[InterstitialAd] Show " + AdUnitId);
		}

		/// <summary>
		/// Releases the ad; it is no longer loaded.
		/// </summary>
		public void Destroy()
		{
			loaded = false;
		}
	}
}
