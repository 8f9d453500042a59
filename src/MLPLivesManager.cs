using System;
using System.Globalization;

using UnityEngine;

/// <summary>
/// The player's lives and the end of the free (infinite) lives time, both kept in PlayerPrefs.
/// </summary>
public class MLPLivesManager : Singleton<MLPLivesManager>
{
	#region Constants
	/// <summary>
	/// The lives a new player starts with.
	/// </summary>
	public const int MAX_LIVES = 5;

	protected const string PREF_LIVES = "pref_lives";
	protected const string PREF_INFINITE_LIVES_END = "pref_infinite_lives_end";
	#endregion

	#region Properties
	public int Lives
	{
		get
		{
			return PlayerPrefs.GetInt(PREF_LIVES, MAX_LIVES);
		}
	}

	/// <summary>
	/// When the free lives time ends (UTC); DateTime.MinValue when the player never had it.
	/// </summary>
	public DateTime InfiniteLivesEndTime
	{
		get
		{
			string endTime = PlayerPrefs.GetString(PREF_INFINITE_LIVES_END, string.Empty);
			return string.IsNullOrEmpty(endTime) ? DateTime.MinValue : DateTime.Parse(endTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// A first start keeps the full lives.
	/// </summary>
	public void Init()
	{
		Debug.Log("[MLPLivesManager] Init");
		if (!PlayerPrefs.HasKey(PREF_LIVES))
		{
			PlayerPrefs.SetInt(PREF_LIVES, MAX_LIVES);
		}
	}

	public void AddLives(int lives)
	{
		PlayerPrefs.SetInt(PREF_LIVES, Lives + lives);
	}

	/// <summary>
	/// Adds the hours to the free lives time, from now or from its end when it is still running.
	/// </summary>
	public void AddInfiniteLives(int hours)
	{
		DateTime start = DateTime.UtcNow;
		if (InfiniteLivesEndTime > start)
		{
			start = InfiniteLivesEndTime;
		}
		PlayerPrefs.SetString(PREF_INFINITE_LIVES_END, start.AddHours(hours).ToString("o", CultureInfo.InvariantCulture));
	}
	#endregion
}
