/*
 * Starts a Flurry session with debug logging switched on for Android and iOS as soon as Init runs
 * LoadData. The tracking overrides do nothing, and GetEventString only builds colon-joined event
 * names.
 */
using UnityEngine;
using Analytics;
using SimpleJSON;

/// <summary>
/// Clase que regula la tracción de los eventos a Flurry.
/// </summary>
public class MLPFlurryController : MLPAnalyticsController
{
	
	const string 										IOS_ID												= "YOUR_FLURRY_IOS_API_KEY";
	const string 										ANDROID_ID											= "YOUR_FLURRY_ANDROID_API_KEY";
	
    #region Private Methods
	protected override void LoadData()
	{
		IsEnabled 								= true;

		FlurryAndroid.SetLogEnabled( true );
		FlurryIOS.SetDebugLogEnabled( true );
		MonoSingleton<Flurry>.Instance.StartSession( IOS_ID, ANDROID_ID );

	}

	public override void LoadRemoteData(JSONNode jsonData)
	{

	}

	public override void TrackInstall()
	{

	}

	public override void TrackEvent(string eventName, params string[] eventParameters)
	{

	}

	public override void TrackEvent(string eventName, float eventValue, params string[] eventParameters)
	{
		
	}

	#endregion
	
	#region Auxiliar methods
	/// <summary>
	/// The event name and parameters are joined with colons. For example, ("LEVEL", ["3","win"])
	/// gives "LEVEL:3:win". A null name returns null, and null or empty parameters return the name
	/// unchanged.
	/// </summary>
	protected string GetEventString( string eventName, string[] eventParameters )
	{
		string result = eventName;
		
		if(eventName != null && eventParameters != null && eventParameters.Length > 0)
		{
			for( int i = 0; i < eventParameters.Length; ++i )
			{
				result += ":" + eventParameters[i];
			}
		}

		return result;
	}

	#endregion	

}
