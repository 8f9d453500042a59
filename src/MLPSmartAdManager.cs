/// <summary>
/// Decides whether the game's interstitials may show, from the SmartAds config.
/// </summary>
public class MLPSmartAdManager : Singleton<MLPSmartAdManager>
{
	#region Public Methods
	/// <summary>
	/// True when the config turns the game ad on.
	/// </summary>
	public bool MustShowInterstitials()
	{
		return Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedGameAd;
	}
	#endregion
}
