using UnityEngine;

/// <summary>
/// The game's time keeping. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPGameTimeManager : Singleton<MLPGameTimeManager>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPGameTimeManager] Init");
	}
	#endregion
}
