using UnityEngine;

/// <summary>
/// The daily rewards. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPDailyRewardManager : Singleton<MLPDailyRewardManager>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPDailyRewardManager] Init");
	}
	#endregion
}
