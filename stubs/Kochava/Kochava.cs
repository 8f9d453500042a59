// Stand-in for the Kochava SDK: the tracker component and FireEvent, which keeps and logs each event it is sent.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Kochava tracker. Sent keeps each event as "name payload".
/// </summary>
public class Kochava : MonoBehaviour
{
	public static List<string> Sent = new List<string>();

	public static void FireEvent(string eventName, string eventData)
	{
		string entry = eventName + " " + eventData;
		Sent.Add(entry);
		Debug.Log("[Kochava] " + entry);
	}
}
