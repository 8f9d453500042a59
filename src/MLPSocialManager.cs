/*
 * Starts Facebook and, once the SDK reports ready, raises OnNetworkInitialized and logs in only
 * when the autologin pref is 1. A successful login asks the Graph API for "me/friends", and the
 * answer replaces the cached Facebook list and is raised through OnFriendsRetrieved. A failed
 * login or fetch raises its own event and ends the chain there. GetFriends only reads the cache.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Starts Facebook and, when the player chose to log in automatically, logs in and fetches the
/// player's friends.
/// </summary>
public class MLPSocialManager : Singleton<MLPSocialManager>
{
	#region Constants
	/// <summary>
	/// 1 when the player logs in to Facebook automatically.
	/// </summary>
	public const string PREF_AUTOLOGIN = "pref_autologin";
	#endregion

	#region Fields
	/// <summary>
	/// One list per network; each successful fetch replaces that network's list as a whole.
	/// </summary>
	protected Dictionary<MLPSocialNetwork, List<MLPSocialPlayer>> friends = new Dictionary<MLPSocialNetwork, List<MLPSocialPlayer>>();
	#endregion

	#region Events
	public static event Action<MLPSocialNetwork> OnNetworkInitialized;
	public static event Action<MLPSocialNetwork, string> OnLoginFailed;
	public static event Action<MLPSocialNetwork, List<MLPSocialPlayer>> OnFriendsRetrieved;
	public static event Action<MLPSocialNetwork, string> OnGetFriendsFailed;
	#endregion

	#region Public Methods
	public void Init()
	{
		FB.Init(HandleOnFacebookInitialized);
	}

	/// <summary>
	/// The friends last fetched from that network; empty when none were.
	/// </summary>
	public List<MLPSocialPlayer> GetFriends(MLPSocialNetwork network)
	{
		List<MLPSocialPlayer> networkFriends;
		if (!friends.TryGetValue(network, out networkFriends))
		{
			// A fresh list that is not stored, so callers adding to it change no cache.
			networkFriends = new List<MLPSocialPlayer>();
		}
		return networkFriends;
	}

	public void SyncPlayer(MLPSocialNetwork network)
	{
		Debug.Log("[MLPSocialManager] Syncing player with " + network);
	}
	#endregion

	#region Facebook Handlers
	protected void HandleOnFacebookInitialized()
	{
		// The init callback can come back with the SDK not ready; then no event fires and no login
		// is tried.
		if (!FB.IsInitialized)
		{
			return;
		}

		if (OnNetworkInitialized != null)
		{
			OnNetworkInitialized(MLPSocialNetwork.Facebook);
		}

		// A missing pref reads as 0, so autologin is off until something sets it to 1.
		if (PlayerPrefs.GetInt(PREF_AUTOLOGIN, 0) == 1)
		{
			FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, HandleOnFacebookLogin);
		}
	}

	protected void HandleOnFacebookLogin(ILoginResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
		{
			if (OnLoginFailed != null)
			{
				// A cancelled login reports "Cancelled" rather than the result's Error.
				OnLoginFailed(MLPSocialNetwork.Facebook, result.Cancelled ? "Cancelled" : result.Error);
			}
			return;
		}

		FB.API("me/friends", HttpMethod.GET, HandleOnFacebookFriends);
	}

	/// <summary>
	/// Reads the friends from the answer's "data": a list of { "id", "name" }.
	/// </summary>
	protected void HandleOnFacebookFriends(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			if (OnGetFriendsFailed != null)
			{
				OnGetFriendsFailed(MLPSocialNetwork.Facebook, result.Error);
			}
			return;
		}

		List<MLPSocialPlayer> facebookFriends = new List<MLPSocialPlayer>();
		foreach (object entry in (List<object>)result.ResultDictionary["data"])
		{
			Dictionary<string, object> friend = (Dictionary<string, object>)entry;
			MLPSocialPlayer player = new MLPSocialPlayer();
			player.Id = (string)friend["id"];
			player.Name = (string)friend["name"];
			facebookFriends.Add(player);
		}
		// The cache changes only after every entry has been read into the new list.
		friends[MLPSocialNetwork.Facebook] = facebookFriends;

		if (OnFriendsRetrieved != null)
		{
			OnFriendsRetrieved(MLPSocialNetwork.Facebook, facebookFriends);
		}
	}
	#endregion
}
