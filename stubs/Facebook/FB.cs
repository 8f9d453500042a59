// Stand-in for the Facebook SDK for Unity: FB's init, app events, purchase, login and friends calls; keeps and logs what it is sent.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Facebook. Sent keeps each call as "name payload". The local player signs in when asked; Friends are the player's friends.
	/// </summary>
	public static class FB
	{
		public static List<string> Sent = new List<string>();
		public static List<KeyValuePair<string, string>> Friends = new List<KeyValuePair<string, string>>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		#region Public Methods
		/// <summary>
		/// Initializes; the callback comes on the next frame.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null)
		{
			Send("Init", string.Empty);
			Host.OnNextFrame(() =>
			{
				IsInitialized = true;
				if(onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		public static void ActivateApp()
		{
			Send("ActivateApp", string.Empty);
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Send(logEvent, JsonSerializer.Serialize(new Dictionary<string, object> { { "valueToSum", valueToSum }, { "parameters", parameters } }));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Send("LogPurchase", JsonSerializer.Serialize(new Dictionary<string, object> { { "amount", logPurchase }, { "currency", currency }, { "parameters", parameters } }));
		}

		/// <summary>
		/// The local player signs in; the callback comes on the next frame.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Send("LogInWithReadPermissions", JsonSerializer.Serialize(permissions));
			Host.OnNextFrame(() =>
			{
				IsLoggedIn = true;
				if(callback != null)
				{
					callback(new FBResult { ResultDictionary = new Dictionary<string, object>() });
				}
			});
		}

		/// <summary>
		/// Graph call; answers "me/friends" with Friends when logged in, an error otherwise. The callback comes on the next frame.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Send("API", method + " " + query);
			Host.OnNextFrame(() =>
			{
				FBResult result = new FBResult { ResultDictionary = new Dictionary<string, object>() };
				if(!IsLoggedIn)
				{
					result.Error = "Not logged in";
				}
				else if(query.StartsWith("me/friends"))
				{
					List<object> data = new List<object>();
					foreach(KeyValuePair<string, string> friend in Friends)
					{
						data.Add(new Dictionary<string, object> { { "id", friend.Key }, { "name", friend.Value } });
					}
					result.ResultDictionary["data"] = data;
				}
				else
				{
					result.Error = "Unknown query: " + query;
				}
				if(callback != null)
				{
					callback(result);
				}
			});
		}
		#endregion

		#region Private Methods
		private static void Send(string name, string payload)
		{
			string entry = string.IsNullOrEmpty(payload) ? name : name + " " + payload;
			Sent.Add(entry);
			Debug.Log("[FB] " + entry);
		}
		#endregion
	}
}
