// Stand-in for the Google Mobile Ads SDK: an ad request and its builder, which keep the targeting extras.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// An ad request: the extras it was built with.
	/// </summary>
	public class AdRequest
	{
		public Dictionary<string, string> Extras = new Dictionary<string, string>();

		/// <summary>
		/// Gathers extras and builds the request.
		/// </summary>
		public class Builder
		{
			private Dictionary<string, string> extras = new Dictionary<string, string>();

			public Builder AddExtra(string key, string value)
			{
				extras[key] = value;
				return this;
			}

			public AdRequest Build()
			{
				AdRequest request = new AdRequest();
				request.Extras = new Dictionary<string, string>(extras);
				return request;
			}
		}
	}
}
