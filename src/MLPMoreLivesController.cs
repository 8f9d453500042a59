/// <summary>
/// Keeps whether the player bought the more-lives upgrade, which is sold once.
/// </summary>
public static class MLPMoreLivesController
{
	#region Public Methods
	/// <summary>
	/// A bought upgrade unlocks more lives for the player.
	/// </summary>
	public static void SetMoreLivesBought(bool bought)
	{
		if (bought)
		{
			Singleton<MLPPlayerManager>.Instance.UnlockMoreLives();
		}
	}
	#endregion
}
