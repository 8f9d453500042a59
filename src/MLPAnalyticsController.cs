/*
 * Defines the shared contract every analytics back end follows: Init loads the subclass's settings
 * through LoadData, callers then send installs and events through the abstract tracking methods,
 * and subclasses add the player's age to event parameters through GetUserAge.
 */
using UnityEngine;
using System;
using SimpleJSON;

#pragma warning disable 0618

public abstract class MLPAnalyticsController
{
	public MLPAnalyticsControllerType				Type;
	public bool										IsEnabled;


	#region Public Methods
	/// <summary>
	/// The base Init's only step is LoadData, so an override that skips base.Init has to call
	/// LoadData itself.
	/// </summary>
	public virtual void Init( )
	{   
		LoadData();
	}

	public abstract void LoadRemoteData(JSONNode jsonData);

	protected abstract void LoadData( );

	public abstract void TrackInstall( );
	public abstract void TrackEvent( string eventName, params string[] eventParameters );
	public abstract void TrackEvent( string eventName, float eventValue, params string[] eventParameters );
	#endregion

	#region Unity methods
	protected virtual void Awake()
	{
		
	}
	
	protected virtual void OnDestroy()
	{
		
	}
	#endregion

	protected string GetUserAge( )
	{
		// The age comes from MLPAgeGateManager.GetAge and is turned into text so it can go
		// straight into string-valued parameter dictionaries.
		string age = Singleton<MLPAgeGateManager>.Instance.GetAge( ).ToString( );
		return age;		
	}
}
