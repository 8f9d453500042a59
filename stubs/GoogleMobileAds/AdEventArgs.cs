// Stand-in for the Google Mobile Ads SDK: the event arguments of a failed load and of a reward.
using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Why an ad failed to load.
	/// </summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>
	/// What a reward video gave.
	/// </summary>
	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}
}
