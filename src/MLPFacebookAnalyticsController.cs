/*
 * Sends Facebook app events for age-gated players. Init enables the controller and subscribes to
 * MLPSocialManager's network-initialized event. When Facebook reports itself initialized, the
 * install is activated. Generic, purchase and milestone events all pass through the age check and
 * get the user_age parameter added before logging. The tutorial and engagement milestones are sent
 * only once per device, because a PlayerPrefs flag records them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;

/// <summary>
/// Clase que regula la tracción de los eventos a facebook.
/// </summary>
public class MLPFacebookAnalyticsController : MLPAnalyticsController
{

	#region Constants
	protected const string				USER_DATE											= "user_date";
	protected const string				USER_AGE											= "user_age";
	#endregion
	
	public MLPFacebookAnalyticsController()
	{
		 
	}

	#region Public Methods
	/// <summary>
	/// Awake is called by hand here, so the subscription is made when Init runs. Each call to Init
	/// adds another subscription, and OnDestroy removes one.
	/// </summary>
	public override void Init( )
	{
		base.Init( );
		Awake( );
	}
	#endregion

	#region Unity methods
	protected override void Awake()
	{
		base.Awake( );
		MLPSocialManager.OnNetworkInitialized += HandleOnNetworkInitialized;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy( );
		MLPSocialManager.OnNetworkInitialized -= HandleOnNetworkInitialized;
	}
	#endregion

	#region Protected Methods
	protected override void LoadData()
	{
		IsEnabled 								= true;
	}

	public override void LoadRemoteData(JSONNode jsonData)
	{

	}	

	/// <summary>
	/// ActivateApp runs only if the Facebook SDK reports it is initialized. Any exception it throws
	/// is logged, so it never reaches the caller.
	/// </summary>
	public override void TrackInstall()
	{
		// Primero chequeo que FB está inicializado.
		if (FB.IsInitialized) 
		{
			try 
			{
				FB.ActivateApp();
			} 
			catch (System.Exception e) 
			{
				Debug.LogException(e);
			}
		}
	}

	public override void TrackEvent(string eventName, params string[] eventParameters)
	{

	}

	public override void TrackEvent(string eventName, float eventValue, params string[] eventParameters)
	{
		
	}

	/// <summary>
	/// Events are dropped entirely for non-adults. A null dictionary is replaced so the age
	/// parameter always has somewhere to go. Every event is logged with a value of 1.
	/// </summary>
	public void TrackEvent(string eventName, Dictionary<string, object> eventParameters)
	{
        MLPAgeGateManager ageGateManager = Singleton<MLPAgeGateManager>.Instance;

        if (ageGateManager.GetIsAdult())
        {
            if (eventParameters == null)
            {
                eventParameters = new Dictionary<string, object>();
            }

            AddDefaultParameters(eventParameters);

            Debug.Log("[MLPFacebookAnalyticsManager] Tracking: " + eventName);
            FB.LogAppEvent(eventName, 1, eventParameters);
        }
    }

    /// <summary>
    /// The price string is parsed with the invariant culture, so "1.99" becomes 1.99f no matter
    /// what locale the device uses. A price that is not a valid number makes float.Parse throw. The
    /// currency is sent as an empty string.
    /// </summary>
    public void TrackBuyEvent(string itemID, StoreTransactionData transactionData)
	{
		string eventName = "IAP_SUCCESS";
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		MLPStoreItemData itemData = null;
		
		if(string.IsNullOrEmpty(itemID) == false)
		{
			itemData = Singleton<MLPStoreManager>.Instance.GetItem(itemID);
		}
		
		if(itemData != null)
		{
			string price = itemData.Price.Replace(".", string.Empty);			
			Debug.Log( "[FACEBOOK BUY ITEM] price " + price);
			eventParams.Add("sum", itemData.Price);

            MLPAgeGateManager ageGateManager = Singleton<MLPAgeGateManager>.Instance;

            if (ageGateManager.GetIsAdult())
            {
                AddDefaultParameters(eventParams);

                Debug.Log("[MLPFacebookAnalyticsManager] Tracking: " + eventName);
                FB.LogPurchase(float.Parse(itemData.Price, System.Globalization.CultureInfo.InvariantCulture), string.Empty, eventParams);
            }
		}
	}

	/// <summary>
	/// Track tutorial complete
	/// </summary>
	public void TrackTutorialComplete()
	{
		// The flag is set even when the player is not an adult and TrackEvent drops the event, so
		// the event is never sent later. The Kochava controller reads and writes the same
		// PlayerPrefs key.
		if( PlayerPrefs.GetInt("TutorialComplete", 0) == 0 )
		{
			string eventName = "TUTORIAL_COMPLETE";
			TrackEvent(eventName, (Dictionary<string, object>)null);
			PlayerPrefs.SetInt("TutorialComplete", 1);
		}
	}

	/// <summary>
	/// Track user underage
	/// </summary>
	public void TrackAgeGateComplete(bool isUnderAge)
	{
		string eventName = "AGE_GATE_COMPLETED";
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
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
			TrackEvent(eventName, (Dictionary<string, object>)null);
			PlayerPrefs.SetInt("UserEngaged", 1);
		}
	}

	/// <summary>
	/// This writes user_age into the caller's dictionary. When null is passed, the new dictionary
	/// stays local and the caller gets nothing back, so callers here always pass a non-null
	/// dictionary.
	/// </summary>
	public virtual void AddDefaultParameters(Dictionary<string, object> eventParemeters)
	{
		Dictionary<string, object> eventParams = eventParemeters;
		
		if(eventParams == null)
		{
			eventParams = new Dictionary<string, object>();
		}
		eventParams[USER_AGE] = GetUserAge();
		eventParemeters = eventParams;
	}

    #endregion

    #region Auxiliar Methods
    /// <summary>
    /// Other networks are ignored. Only a Facebook initialization triggers TrackInstall.
    /// </summary>
    protected void HandleOnNetworkInitialized(MLPSocialNetwork network)
    {
        if (network == MLPSocialNetwork.Facebook)
        {
            TrackInstall();
        }
    }
	#endregion

}
