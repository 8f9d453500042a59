using UnityEngine;

/// <summary>
/// The mode of the level being played. It lives in the game scene, so Instance is null outside a
/// level.
/// </summary>
public class MLPGameConfig : MonoBehaviour
{
	#region Fields
	public MLPGameMode GameMode;
	#endregion

	#region Properties
	public static MLPGameConfig Instance { get; private set; }
	#endregion

	#region Unity Callbacks
	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
	#endregion

	#region Public Methods
	public bool IsAdventureMode()
	{
		return GameMode == MLPGameMode.Adventure;
	}

	public bool IsInfiniteMode()
	{
		return GameMode == MLPGameMode.Infinite;
	}
	#endregion
}
