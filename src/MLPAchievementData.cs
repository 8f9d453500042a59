using System;
using System.Collections.Generic;

/// <summary>
/// One achievement: its ids on each platform, how it counts, the objects that count for it, and
/// the progress made.
/// </summary>
[Serializable]
public class MLPAchievementData
{
	#region Fields
	public string ID;
	public string ID_IOS;
	public string ID_Android;
	public string Name;

	public AchievementType Type;

	public int Current_Progress;
	public int Final_Progress;

	/// <summary>
	/// The names of the objects that count for this achievement.
	/// </summary>
	public List<string> GameObjectsNames = new List<string>();

	/// <summary>
	/// The names of the objects counted so far.
	/// </summary>
	public List<string> Current_GameObjectsNames = new List<string>();
	#endregion

	#region Constructors
	public MLPAchievementData()
	{
	}

	/// <summary>
	/// A copy with lists of its own, so progress on the copy leaves the original alone.
	/// </summary>
	public MLPAchievementData(MLPAchievementData other)
	{
		ID = other.ID;
		ID_IOS = other.ID_IOS;
		ID_Android = other.ID_Android;
		Name = other.Name;
		Type = other.Type;
		Current_Progress = other.Current_Progress;
		Final_Progress = other.Final_Progress;
		GameObjectsNames = new List<string>(other.GameObjectsNames);
		Current_GameObjectsNames = new List<string>(other.Current_GameObjectsNames);
	}
	#endregion
}
