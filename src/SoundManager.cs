/// <summary>
/// Whether sound effects and music play. There is no audio here, so the switches are kept as
/// state.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	#region Fields
	public bool SoundEffectsEnabled	= true;
	public bool MusicEnabled		= true;
	#endregion

	#region Public Methods
	public void SetVolumeEnabledForSoundEffects(bool enabled)
	{
		SoundEffectsEnabled = enabled;
	}

	public void SetVolumeEnabledForMusic(bool enabled)
	{
		MusicEnabled = enabled;
	}
	#endregion
}
