/*
 * Sends Kochava events as JSON strings, only for players the age gate marks as adult. The
 * purchase, milestone and age-gate helpers all build string dictionaries and pass them through
 * TrackEvent. TrackEvent adds user_age, serializes the dictionary and fires it. The milestone
 * events share PlayerPrefs keys with the Facebook controller, so whichever controller runs first
 * sets each flag.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Clase que regula la tracción de los eventos a Kochava.
/// </summary>
public class MLPKochavaController : MLPAnalyticsController
{
	
	#region Constants
	protected const string USER_DATE = "user_date";
	protected const string USER_AGE = "user_age";
	#endregion

	public MLPKochavaController()
	{
		
	}

	#region Protected Methods
	/// <summary>
	/// Nothing in this class sets IsEnabled, so it stays at its default of false. The Facebook,
	/// Flurry and DFP controllers set it to true in their own LoadData.
	/// </summary>
	protected override void LoadData()
	{
	}

	/// <summary>
	/// Running LoadData directly gives the same result as base.Init, whose only step is LoadData.
	/// </summary>
	public override void Init()
	{
		LoadData();
	}

	public override void TrackInstall()
	{

	}

	public override void LoadRemoteData(JSONNode jsonData)
	{

	}

	public override void TrackEvent(string eventName, float eventValue, params string[] eventParameters)
	{
		
	}

	public override void TrackEvent(string eventName, params string[] eventParameters)
	{
		
	}

	/// <summary>
	/// Events from non-adults are dropped before serialization. For adults, user_age is always
	/// added, so a null dictionary still sends at least that one key.
	/// </summary>
	public void TrackEvent(string eventName, Dictionary<string, string> eventParameters)
	{
		MLPAgeGateManager ageGateManager = Singleton<MLPAgeGateManager>.Instance;

        if (ageGateManager.GetIsAdult())
        {
            string paramsString = string.Empty;

            if (eventParameters == null)
            {
                eventParameters = new Dictionary<string, string>();
            }

            AddDefaultParameters(eventParameters);

            // Llamada al SDK: trackeo del evento
            if (eventParameters != null)
            {
                // JsonFx turns the dictionary into a JSON object. For example,
                // TrackAgeGateComplete(false) sends is_underage as "False", together with
                // user_age.
                paramsString = JsonFx.Json.JsonWriter.Serialize(eventParameters);
            }

            Debug.Log("[MLPKochavaController] Tracking: " + eventName);
            Kochava.FireEvent(eventName, paramsString);
        }
    }

    public void TrackBuyEvent(string itemID, StoreTransactionData transactionData)
	{
		string eventName = "IAP_SUCCESS";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		MLPStoreItemData itemData = null;

		if(string.IsNullOrEmpty(itemID) == false)
		{
			itemData = Singleton<MLPStoreManager>.Instance.GetItem(itemID);
		}

		if(itemData != null)
		{
			string price = itemData.Price.Replace(".", string.Empty);
			Debug.Log( "[KOCHAVA BUY ITEM] price " + price);
			// The original price string, dots included, is what gets sent. The dot-stripped copy
			// above is only logged.
			eventParams.Add("sum", itemData.Price);
			
			// The age check runs inside TrackEvent, so purchases by non-adults are dropped there
			// rather than in this method.
			TrackEvent(eventName, eventParams);
		}
	}

	/// <summary>
	/// Track tutorial complete
	/// </summary>
	public void TrackTutorialComplete()
	{
		// The flag is set even when TrackEvent drops the event for a non-adult, and the Facebook
		// controller uses the same key. After the first run, neither controller sends this event
		// again.
		if( PlayerPrefs.GetInt("TutorialComplete", 0) == 0 )
		{
			string eventName = "TUTORIAL_COMPLETE";
			TrackEvent(eventName, (Dictionary<string, string>)null);
			PlayerPrefs.SetInt("TutorialComplete", 1);
		}
	}

	/// <summary>
	/// Track user underage
	/// </summary>
	public void TrackAgeGateComplete(bool isUnderAge)
	{
		string eventName = "AGE_GATE_COMPLETED";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("is_underage", isUnderAge.ToString());
		TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Track player engaged
	/// </summary>
	public void TrackPlayerEngaged()
	{
		if( PlayerPrefs.GetInt("UserEngaged", 0) == 0 )
		{
			string eventName = "PLAYER_ENGAGED";
			TrackEvent(eventName, (Dictionary<string, string>)null);
			PlayerPrefs.SetInt("UserEngaged", 1);
		}
	}

	/// <summary>
	/// This writes user_age into the caller's dictionary. A new dictionary created here for a null
	/// argument does not reach the caller, which is why TrackEvent swaps null for a real dictionary
	/// before calling it.
	/// </summary>
	public virtual void AddDefaultParameters(Dictionary<string, string> eventParemeters)
	{
		Dictionary<string, string> eventParams = eventParemeters;
		
		if (eventParams == null)
		{
			eventParams = new Dictionary<string, string>();
		}
		eventParams[USER_AGE] = GetUserAge();
		eventParemeters = eventParams;
	}
	#endregion

}
