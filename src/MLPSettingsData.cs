using System;

/// <summary>
/// The player's settings. A new player has sound and music on.
/// </summary>
[Serializable]
public class MLPSettingsData
{
	#region Fields
	public bool SoundEnabled = true;
	public bool MusicEnabled = true;
	#endregion
}
