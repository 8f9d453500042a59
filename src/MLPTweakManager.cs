/// <summary>
/// Keeps the tweak and map reward data the server config gave; null when it gave none.
/// </summary>
public class MLPTweakManager : Singleton<MLPTweakManager>
{
	#region Fields
	public string TweakData;
	public string MapRewardData;
	#endregion

	#region Public Methods
	public void Init(string tweakData, string mapRewardData)
	{
		TweakData = tweakData;
		MapRewardData = mapRewardData;
	}
	#endregion
}
