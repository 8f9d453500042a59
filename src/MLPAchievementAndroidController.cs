/*
 * Achievement controller that keeps the Game Center login, score and UI flow it inherits and
 * switches the Unity Social API to Google Play Games. Init activates Play Games and logs in only
 * when the stored auto-login state is Enabled. ReportAchievement sends progress through Social
 * with the Android achievement ID and tracks the unlock in analytics.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class MLPAchievementAndroidController : MLPAchievementIOSController
{

    #region Unity Callbacks

    public MLPAchievementAndroidController()  
    {
    }
    
    #endregion

    #region MLPAchievementController Implementation

    public override void Init ()
    {
        // base.Init is not called, so the iOS leaderboard name is never assigned here.
        leaderboardName = Singleton<MLPAchievementManager>.Instance.Set.LeaderboardName_Android;

        bool canInit = Singleton<MLPAchievementManager>.Instance.IsEnabled();
        if(canInit)
        {
            Debug.Log("[AchievementAndroidController] ios controller was initialized previously. Trying to login");

            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            // InitializeInstance comes before Activate, and Login comes after it, so the inherited
            // Social calls reach Play Games.
            PlayGamesPlatform.Activate();
            Login();
        }
        else
        {
            Debug.Log("[AchievementAndroidController] ios controller not was initialized previously");
        }
    }

    public override void ReportAchievement (MLPAchievementData achievement, double progress)
    {
        if(Singleton<MLPAchievementManager>.Instance.IsEnabled())
        {
            Social.ReportProgress(achievement.ID_Android, progress, (result) => {
                if(result) 
                {  
                    Debug.Log(string.Format("Successfully reported achievement {0}", achievement.ID_Android));
                }
                else 
                {
                    Debug.Log(string.Format("Failed to report achievement {0}", achievement.ID_Android));
                }
            });

            // Analytics is tracked as soon as the request is sent, before the callback reports
            // whether it succeeded.
            Singleton<MLPAnalyticsManager>.Instance.TrackAchievement(achievement.ID_Android);
        }
    }


    #endregion

    
}
