using UnityEngine;

/// <summary>
/// Checks the device's orientation lock. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPOrientationLockChecker : Singleton<MLPOrientationLockChecker>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPOrientationLockChecker] Init");
	}
	#endregion
}
