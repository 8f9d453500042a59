using System;

/// <summary>
/// A player of a social network: the local player's friend.
/// </summary>
[Serializable]
public class MLPSocialPlayer
{
	public string Id;
	public string Name;
}
