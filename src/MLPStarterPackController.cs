/// <summary>
/// Keeps whether the player bought the starter pack, which is sold once.
/// </summary>
public static class MLPStarterPackController
{
	#region Public Methods
	/// <summary>
	/// A bought starter pack unlocks it for the player.
	/// </summary>
	public static void SetStarterPackBought(bool bought)
	{
		if (bought)
		{
			Singleton<MLPPlayerManager>.Instance.UnlockStarterPack();
		}
	}
	#endregion
}
