using System;

/// <summary>
/// The map reward section of the server config: the reward data, as the tweak manager reads it.
/// </summary>
[Serializable]
public class MLPMapRewardConfig
{
	#region Fields
	public string RewardData;
	#endregion
}
