using System;

/// <summary>
/// The ads section of the server config: how many ads a session shows, which are on, and the ad
/// units. VideosPerSession -1 means no limit.
/// </summary>
[Serializable]
public class MLPSmartAdsConfig
{
	#region Fields
	public int AdsPerSession;
	public int VideosPerSession;
	public bool ActivatedStartAd;
	public bool ActivatedGameAd;
	public bool EnableVideoReward;
	public bool EnableVideoContinue;
	public string AdUnit_Phone_Start;
	public string AdUnit_Tablet_Start;
	public string AdUnit_Phone_Game;
	public string AdUnit_Tablet_Game;
	public string AdUnit_VideoReward;
	public string Version_tag_android_phone;
	public string Version_tag_android_tablet;
	#endregion
}
