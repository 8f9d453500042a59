using UnityEngine;

/// <summary>
/// Puts the player in a group of each A/B test. The group is drawn once and kept in PlayerPrefs.
/// </summary>
public class MLPABTestManager : Singleton<MLPABTestManager>
{
	#region Constants
	protected const string PREF_AB_TEST = "pref_ab_test_";

	/// <summary>
	/// The control group.
	/// </summary>
	protected const string DEFAULT_VALUE = "A";
	#endregion

	#region Fields
	/// <summary>
	/// The group of USER_199 that is shown the 1.99 coin pack.
	/// </summary>
	public string USER_PRICE_199_VALUE = "B";
	#endregion

	#region Public Methods
	/// <summary>
	/// The player's group in the test: DEFAULT_VALUE or the test's value, each drawn with even odds.
	/// </summary>
	public string GetValueForABTest(MLPABTest test)
	{
		string key = PREF_AB_TEST + test;
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetString(key, Random.Range(0, 2) == 0 ? DEFAULT_VALUE : USER_PRICE_199_VALUE);
		}
		return PlayerPrefs.GetString(key);
	}
	#endregion
}
