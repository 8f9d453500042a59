// Stand-in for the Localytics SDK: TagEvent, which keeps and logs each event it is sent.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace LocalyticsUnity
{
	/// <summary>
	/// Localytics. Sent keeps each event as "name attributes-as-JSON".
	/// </summary>
	public static class Localytics
	{
		public static List<string> Sent = new List<string>();

		public static void TagEvent(string eventName, Dictionary<string, string> attributes = null)
		{
			string entry = eventName + " " + JsonSerializer.Serialize(attributes);
			Sent.Add(entry);
			Debug.Log("[Localytics] " + entry);
		}
	}
}
