using UnityEngine;

/// <summary>
/// The game's notifications. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPNotificationManager : Singleton<MLPNotificationManager>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPNotificationManager] Init");
	}
	#endregion
}
