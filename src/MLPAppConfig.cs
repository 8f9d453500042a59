using System;

/// <summary>
/// The app section of the server config: the newest version of the game and the switches.
/// </summary>
[Serializable]
public class MLPAppConfig
{
	#region Fields
	/// <summary>
	/// The newest version released, e.g. "1.4.2".
	/// </summary>
	public string CurrentVersion;
	public bool AchievementsEnabled;
	#endregion
}
