using UnityEngine;

/// <summary>
/// The daily challenge. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPDailyChallengeManager : Singleton<MLPDailyChallengeManager>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPDailyChallengeManager] Init");
	}
	#endregion
}
