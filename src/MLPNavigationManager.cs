using UnityEngine;

/// <summary>
/// The game's navigation between screens. The splash only starts it, so Init just logs the start.
/// </summary>
public class MLPNavigationManager : Singleton<MLPNavigationManager>
{
	#region Public Methods
	public void Init()
	{
		Debug.Log("[MLPNavigationManager] Init");
	}
	#endregion
}
