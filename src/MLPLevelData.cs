using System;

/// <summary>
/// A level: its Id (levels are numbered across all adventures, from 1), the score of each star and
/// its boss.
/// </summary>
[Serializable]
public class MLPLevelData
{
	#region Fields
	public int Id;
	public float ScoreStar1;
	public float ScoreStar2;
	public float ScoreStar3;
	public string Boss_ID;
	#endregion
}
