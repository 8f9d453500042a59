/*
 * Decides when to ask the player to rate the app and keeps the outcome across sessions in
 * PlayerPrefs. Awake publishes the component as the shared instance and loads the saved counter
 * and rated flag. Then MustShowOnLevel is asked once per level, and SetAppRated stops every later
 * prompt.
 */
using UnityEngine;
using System;
using SmartLocalization;
using JsonFx.Json;

public class MLPRateAppManager : MonoBehaviour
{
	protected static MLPRateAppManager instance;

	public static MLPRateAppManager Instance
	{
		get { return instance; }
	}

	public string APP_IOS_PATH = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
	public string APP_ANDROID_PATH = "market://details?id=YOUR_APP_ID";

	public int MinLevelToShow = 8;
	public int TimesBetweenTries = 3;

	private const string ALREADY_SHOWED_KEY = "RATE_APP_SHOWED";
	private const string ALREADY_RATED_KEY = "APP_RATED";
	private const string RATE_APP_COUNTER_KEY = "RATE_APP_COUNTER";

	public int counter;

	public event Action OnUserRepliedToConversation;

	protected bool wasRated;

	#region MonoBehaviour Methods
	
	void Awake()
	{
		instance = this;

		this.counter = PlayerPrefs.GetInt(RATE_APP_COUNTER_KEY, 0);
		this.wasRated = PlayerPrefs.GetInt(ALREADY_RATED_KEY, 0) != 0;
	}
	#endregion

	public void SetAppRated()
	{
		this.wasRated = true;
		PlayerPrefs.SetInt(ALREADY_RATED_KEY, 1);
	}

	/// <summary>
	/// Example with MinLevelToShow 8 and TimesBetweenTries 3: level 8 shows once, then levels 9, 10
	/// and 11 raise the counter to 3 and level 12 shows again. Every call that does not show raises
	/// and saves the counter, including calls for levels below the minimum.
	/// </summary>
	public bool MustShowOnLevel(int levelID)
	{
		if (wasRated) {
			return false;
		}

		bool isNotShowedYet;
		isNotShowedYet = PlayerPrefs.GetInt (ALREADY_SHOWED_KEY, 0) == 0;
		if ((levelID == MinLevelToShow && isNotShowedYet) || (levelID > MinLevelToShow && this.counter >= this.TimesBetweenTries))
		{
			if(isNotShowedYet){
				PlayerPrefs.SetInt(ALREADY_SHOWED_KEY, 1);
			}
			this.counter = 0;
			PlayerPrefs.SetInt (RATE_APP_COUNTER_KEY, this.counter);
			return true;
		}
		else
		{
			this.counter++;
			PlayerPrefs.SetInt(RATE_APP_COUNTER_KEY, this.counter);
		}
		
		return false;
	}

	public void userRepliedToConversation(string newMessage){

		if (OnUserRepliedToConversation != null) {
			OnUserRepliedToConversation();
		}
	}

}
