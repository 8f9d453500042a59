using UnityEngine;

/// <summary>
/// The game's achievements and leaderboard names, loaded from Resources/Achievements.
/// </summary>
public class MLPAchievementsSet : ScriptableObject
{
	#region Fields
	public MLPAchievementData[] achievements;

	public string LeaderboardName_IOS;
	public string LeaderboardName_Android;
	#endregion

	#region Public Methods
	/// <summary>
	/// The leaderboard scores are reported to: this build's, the Android one.
	/// </summary>
	public string GetLeaderboardName()
	{
		return LeaderboardName_Android;
	}
	#endregion
}
