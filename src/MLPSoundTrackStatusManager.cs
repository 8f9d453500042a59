using System;

/// <summary>
/// An adventure's soundtrack settings.
/// </summary>
[Serializable]
public class MLPSoundTrackStatusManager
{
}
