// Stand-in for the Google Play Games plugin: the platform's set-up calls; Activate routes nothing, so Social stays the platform.
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
	/// <summary>
	/// The Play Games platform.
	/// </summary>
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			Debug.Log("[PlayGamesPlatform] InitializeInstance");
		}

		/// <summary>
		/// Makes the platform; Social.localUser stays the engine's own.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			if(instance == null)
			{
				instance = new PlayGamesPlatform();
			}
			Debug.Log("[PlayGamesPlatform] Activate");
			return instance;
		}
	}
}
