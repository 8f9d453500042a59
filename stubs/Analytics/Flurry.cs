// Stand-in for the Flurry SDK: the session start, which keeps the Android key and logs both.
using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// Flurry. StartSession keeps the Android key it was given and marks the session started.
	/// </summary>
	public class Flurry : MonoSingleton<Flurry>
	{
		public string AndroidApiKey;
		public bool SessionStarted;

		public void StartSession(string iOSApiKey, string androidApiKey)
		{
			AndroidApiKey = androidApiKey;
			SessionStarted = true;
			Debug.Log("[Flurry] StartSession " + iOSApiKey + " " + androidApiKey);
		}
	}
}
