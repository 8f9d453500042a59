using System.Collections.Generic;
using LocalyticsUnity;
using SimpleJSON;

/// <summary>
/// Sends the game's flow, level and store events to Localytics.
/// </summary>
public class MLPLocalyticsController : MLPAnalyticsController
{
	#region Protected Methods
	protected override void LoadData()
	{
		IsEnabled								= true;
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

	#region Public Methods
	/// <summary>
	/// Tags the event with its attributes in Localytics.
	/// </summary>
	public void TrackEvent(string eventName, Dictionary<string, string> eventParameters)
	{
		Localytics.TagEvent(eventName, eventParameters);
	}
	#endregion
}
