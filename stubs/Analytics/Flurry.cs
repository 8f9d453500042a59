// Stand-in for the Flurry SDK: the session start, which keeps both keys and logs it.
using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// Flurry. StartSession keeps the keys it was given and marks the session started.
	/// </summary>
	public class Flurry : MonoSingleton<Flurry>
	{
		public string IOSApiKey;
		public string AndroidApiKey;
		public bool SessionStarted;

		public void StartSession(string iOSApiKey, string androidApiKey)
		{
			IOSApiKey = iOSApiKey;
			AndroidApiKey = androidApiKey;
			SessionStarted = true;
			Debug.Log("[Flurry] StartSession " + iOSApiKey + " " + androidApiKey);
		}
	}
}
