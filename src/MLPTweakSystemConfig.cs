using System;

/// <summary>
/// The tweak section of the server config: the tweak data, as the tweak manager reads it.
/// </summary>
[Serializable]
public class MLPTweakSystemConfig
{
	#region Fields
	public string TweakData;
	#endregion
}
