/*
 * Tracks whether a reward video is loaded and how many rewards were granted this session, requests
 * and shows videos through a Google DFP controller, and re-raises the ad events as static C#
 * events. A request needs the age gate to have been shown, and both requests and playback need an
 * adult user. A change of child mode triggers a new request. Playing mutes sound effects and
 * music, and the rewarded and closed handlers restore both from the player's settings. A closed
 * video clears the loaded flag until the next load event.
 */
using UnityEngine;
using System;


/// <summary>
/// MLP VideoRewardManager class to manage the showing vidoes.
/// This class takes care of requesting and playing reward videos and of raising their events.
/// </summary>
public class MLPVideoRewardManager :Singleton<MLPVideoRewardManager>
{
    #region DataMemebers

    /// <summary>
    /// Fetched on the first load or play and then cached. It stays null if the lookup returns no
    /// MLPGoogleDFPController, which makes both calls no-ops.
    /// </summary>
    protected MLPGoogleDFPController dfpController;

    public bool isVideoRewardAvailable;
    public bool hasVideoRewardComplete;
    public int videoRewardState;
    /// <summary>
    /// Counts rewarded videos only; a video closed without a reward does not add to it.
    /// </summary>
    public int adsShowedInSession;

    #endregion

    #region Life Cycle

    protected  MLPVideoRewardManager(){}

    #endregion

    #region Events

    public static event System.Action OnRewardBasedVideoLoaded;
    public static event System.Action<string> OnRewardBasedVideoFailedToLoad;
    public static event System.Action OnRewardBasedVideoOpened;
    public static event System.Action OnRewardBasedVideoStarted;
    public static event Action<string, double> OnRewardBasedVideoRewarded;
    public static event System.Action OnRewardBasedVideoClosed;
    public static event System.Action OnRewardBasedVideoLeftApplication;

    #endregion

    #region Unity Callbacks

    void OnEnable()
    {
        // Subscribed while enabled and removed on disable, so a disabled manager ignores child
        // mode changes.
        MLPAgeGateManager.OnChildModeChanged    += MLPAgeGateManager_OnChildModeChanged;
    }
    
    void OnDisable()
    {
        MLPAgeGateManager.OnChildModeChanged    -= MLPAgeGateManager_OnChildModeChanged;
    }

    #endregion

    #region AgeGateManager callbacks

    void MLPAgeGateManager_OnChildModeChanged(bool obj)
    {
        Debug.Log("[MLPVideoRewardManager] Child Mode Change");
        // A change in either direction requests again, and LoadRewardVideo then drops the request
        // for non-adults.
        LoadRewardVideo();
    }

    #endregion

    #region Methods

    private bool VideosAvailable()
    {
        bool result = false;
        // A VideosPerSession of -1 means no limit; any other value caps rewards per session.
        // Example: with a limit of 3, videos stay available while adsShowedInSession is 0, 1 or 2
        // and stop at 3. A limit of 0 never allows one.
        if((Singleton<MLPConfigManager>.Instance.SmartAds.VideosPerSession != -1 && adsShowedInSession < Singleton<MLPConfigManager>.Instance.SmartAds.VideosPerSession) || Singleton<MLPConfigManager>.Instance.SmartAds.VideosPerSession == -1)
        {
            result = true;
        }
        
        return result;
    }

    /// <summary>
    /// Determines whether this instance is reward video avaiable.
    /// </summary>
    /// <returns><c>true</c> if this instance is reward video avaiable; otherwise, <c>false</c>.</returns>
    public bool IsVideoRewardAvaiable()
    {
        // All four must hold: a video loaded and not yet closed, the reward feature enabled in
        // config, the session cap not reached, and an adult user.
        return isVideoRewardAvailable && Singleton<MLPConfigManager>.Instance.SmartAds.EnableVideoReward && VideosAvailable() && Singleton<MLPAgeGateManager>.Instance.GetIsAdult();
    }

    /// <summary>
    /// Determines whether this instance is reward video continue avaiable.
    /// </summary>
    /// <returns><c>true</c> if this instance is reward video continue avaiable; otherwise, <c>false</c>.</returns>
    public bool IsVideoRewardContinueAvaiable()
    {
        // Same checks as above, with the continue flag from config instead of the reward flag.
        return isVideoRewardAvailable && Singleton<MLPConfigManager>.Instance.SmartAds.EnableVideoContinue && VideosAvailable() && Singleton<MLPAgeGateManager>.Instance.GetIsAdult();
    }
    
    public void LoadRewardVideo()
    {
        // Nothing is requested before the age gate has been shown, whatever the user's age.
        if (!Singleton<MLPAgeGateManager>.Instance.IsShowed ) 
        {
            Debug.Log("[MLPVideoRewardManager] Trying to load video but NOT show AgeGate  ");
            return;
        }
        Debug.Log("[MLPVideoRewardManager] Trying to load video: Adult - " + Singleton<MLPAgeGateManager>.Instance.GetIsAdult());
        if(Singleton<MLPAgeGateManager>.Instance.GetIsAdult())
        {
            Debug.Log("[MLPVideoRewardManager] Video request " );
            if(dfpController == null)
            {
                dfpController = Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.DFP) as MLPGoogleDFPController;
            }
            
            if(dfpController != null)
            {
                dfpController.RequestRewardBasedVideo();
            }
        }
    }

    public void PlayRewardVideo()
    {
        Debug.Log("[MLPVideoRewardManager] Trying to load video: Adult - " + Singleton<MLPAgeGateManager>.Instance.IsAdult);
        if(Singleton<MLPAgeGateManager>.Instance.GetIsAdult())
        {
            Debug.Log("[MLPVideoRewardManager] Video play");
            if(dfpController == null)
            {
                dfpController = Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.DFP) as MLPGoogleDFPController;
            }
            
            if(dfpController != null)
            {
                // Audio is muted before the video shows and comes back only in the rewarded or
                // closed handlers, from the saved sound and music settings.
                Singleton<SoundManager>.Instance.SetVolumeEnabledForSoundEffects(false);
                Singleton<SoundManager>.Instance.SetVolumeEnabledForMusic(false);
                dfpController.ShowRewardVideo();
            }
        }
    }

    #endregion

    #region DFP Events


    public void RaiseOnRewardBasedVideoLoaded()
    {
        Debug.Log("[MLPVideoRewardManager] RaiseOnRewardBasedVideoLoaded");

        // Set before listeners run, so they see the video as available.
        isVideoRewardAvailable = true;
        if(OnRewardBasedVideoLoaded != null)
        {
            OnRewardBasedVideoLoaded();
        }
    }
    public void RaiseOnRewardBasedVideoFailedToLoad(string message)
    {
        Debug.Log("[MLPVideoRewardManager] RaiseOnRewardBasedVideoFailedToLoad");
        if(OnRewardBasedVideoFailedToLoad != null)
        {
            OnRewardBasedVideoFailedToLoad(message);
        }
    }
    public void RaiseOnRewardBasedVideoOpened()
    {
        if(OnRewardBasedVideoOpened != null)
        {
            OnRewardBasedVideoOpened();
        }
    }
    public void RaiseOnRewardBasedVideoStarted()
    {
        if(OnRewardBasedVideoStarted != null)
        {
            OnRewardBasedVideoStarted();
        }
    }
    public void RaiseOnRewardBasedVideoRewarded(string type, double amount)
    {
        if(OnRewardBasedVideoRewarded != null)
        {
            OnRewardBasedVideoRewarded(type, amount);
        }
        Singleton<SoundManager>.Instance.SetVolumeEnabledForSoundEffects(Singleton<MLPPlayerManager>.Instance.PlayerData.Settings.SoundEnabled);
        Singleton<SoundManager>.Instance.SetVolumeEnabledForMusic(Singleton<MLPPlayerManager>.Instance.PlayerData.Settings.MusicEnabled);


        // Incremented after listeners run, so they still see the count from before this reward.
        adsShowedInSession = adsShowedInSession + 1;
    }
    
    public void RaiseOnRewardBasedVideoClosed()
    {
        if(OnRewardBasedVideoClosed != null)
        {
            OnRewardBasedVideoClosed();
        }
        // A closed video is used up, whether or not anyone listens.
        isVideoRewardAvailable = false;
        Singleton<SoundManager>.Instance.SetVolumeEnabledForSoundEffects(Singleton<MLPPlayerManager>.Instance.PlayerData.Settings.SoundEnabled);
        Singleton<SoundManager>.Instance.SetVolumeEnabledForMusic(Singleton<MLPPlayerManager>.Instance.PlayerData.Settings.MusicEnabled);

    }
    
    public void RaiseOnRewardBasedVideoLeftApplication()
    {
        if(OnRewardBasedVideoLeftApplication != null)
        {
            OnRewardBasedVideoLeftApplication();
        }
    }

    
    #endregion
}
