using System;
using UnityEngine;

/// <summary>
/// The age the player gives at the age gate, kept in PlayerPrefs. From ADULT_AGE on the player is
/// an adult; before any age is given the game stays in child mode.
/// </summary>
public class MLPAgeGateManager : Singleton<MLPAgeGateManager>
{
	#region Constants
	public const string PREF_AGE	= "pref_age_gate_age";
	public const int ADULT_AGE		= 13;
	#endregion

	#region Fields
	/// <summary>
	/// An age has been given, in this launch or an earlier one.
	/// </summary>
	public bool IsShowed;

	public bool IsAdult;

	/// <summary>
	/// An age has been given in this launch.
	/// </summary>
	public bool IsFirstSubmitted;

	protected int age = -1;
	#endregion

	#region Events
	/// <summary>
	/// Raised when child mode turns on or off; the argument is true for child mode.
	/// </summary>
	public static event Action<bool> OnChildModeChanged;
	#endregion

	#region Public Methods
	/// <summary>
	/// Loads the age given in an earlier launch.
	/// </summary>
	public void Init()
	{
		age = PlayerPrefs.GetInt(PREF_AGE, -1);
		IsShowed = age >= 0;
		IsAdult = age >= ADULT_AGE;
	}

	/// <summary>
	/// Keeps the age the player gave.
	/// </summary>
	public void SubmitAge(int age)
	{
		bool wasAdult = IsAdult;

		this.age = age;
		PlayerPrefs.SetInt(PREF_AGE, age);
		IsShowed = true;
		IsAdult = age >= ADULT_AGE;
		IsFirstSubmitted = true;

		if (IsAdult != wasAdult && OnChildModeChanged != null)
		{
			OnChildModeChanged(!IsAdult);
		}
	}

	/// <summary>
	/// The age given, or -1 when none was.
	/// </summary>
	public int GetAge()
	{
		return age;
	}

	public bool GetIsAdult()
	{
		return IsAdult;
	}
	#endregion
}
