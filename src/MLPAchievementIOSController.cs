/*
 * Drives the Unity Social API for achievements and leaderboards and reports the login state back
 * to MLPAchievementManager. Init reads the iOS leaderboard name and calls Login only when the
 * manager's persisted auto-login state is Enabled. Login starts authentication, and
 * ProcessAuthentication handles the answer: it stores the auto-login state and IsLogged on the
 * manager and raises OnUserLogged. Reporting, score submission and the native UIs each pass the
 * same auto-login check first. Achievement unlocks go through a native plugin function rather than
 * Social.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

using UnityEngine.SocialPlatforms;

public class MLPAchievementIOSController : MLPAchievementController
{

    #region Unity Callbacks

    public MLPAchievementIOSController()  
    {
    }
    
    #endregion

    #region DLLImport

    /// <summary>
    /// "__Internal" binds to a function linked statically into the iOS player, so this call only
    /// resolves in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ReportAchievement(string achievementID, float progress);

    #endregion

    #region MLPAchievementController Implementation

    public override void Init ()
    {
        base.Init ();
        // Assigns the same value base.Init has just set.
        leaderboardName = Singleton<MLPAchievementManager>.Instance.Set.LeaderboardName_IOS;
        
        bool canInit = Singleton<MLPAchievementManager>.Instance.IsEnabled();
        // On a first run AutoLogin is Undefined, so nothing logs in here; automatic login starts
        // only after an earlier authentication stored Enabled.
        if(canInit)
        {
            Debug.Log("[AchievementIOSController] ios controller was initialized previously. Trying to login");
            this.Login();
        }
        else
        {
            Debug.Log("[AchievementIOSController] ios controller not was initialized previously");
        }
    }


    /// <summary>
    /// Callback for Social.localUser.Authenticate. Success persists Enabled, so the next Init logs
    /// in by itself. Failure persists Disabled and raises no event.
    /// </summary>
    protected void ProcessAuthentication(bool success)
    {
        if(success) 
        {  
            Singleton<MLPAchievementManager>.Instance.AutoLogin = AutoLoginState.Enabled;
            // IsLogged is set before the event is raised below, so listeners already see the user
            // as logged in.
            Singleton<MLPAchievementManager>.Instance.IsLogged = true;
            
            Debug.Log("Authenticated, checking achievements");  
            // The descriptions are only logged; the result is not kept anywhere.
            Social.LoadAchievementDescriptions((descriptions) => {  
                if(descriptions.Length > 0) 
                {  
                    Debug.Log("Got " + descriptions.Length + " achievement descriptions");  
                    string txt = "Achievement Descriptions:\n";  
                    foreach(IAchievementDescription ad in descriptions) 
                    {  
                        txt += "\t" + ad.id + " " + ad.title + " " + ad.unachievedDescription + "\n";  
                    }  
                    Debug.Log(txt);  
                }  
                else 
                {  
                    Debug.Log("Failed to load achievement descriptions");  
                }  
            });  
            
            Social.LoadAchievements(ProcessLoadedAchievements);  
            // Raised right after the asynchronous loads start, not after their callbacks have run.
            Singleton<MLPAchievementManager>.Instance.RaiseOnUserLogged(true);
        }  
        else 
        {  
            Debug.Log("Failed to authenticate with Game Center.");
            Singleton<MLPAchievementManager>.Instance.AutoLogin = AutoLoginState.Disabled;
        }  

    }  
    
    protected void ProcessLoadedAchievements (IAchievement[] achievements) 
    {  
        if(achievements.Length == 0) 
        {  
            Debug.Log("Error: no achievements found");  
        }  
        else
        {
            Debug.Log("Got " + achievements.Length + " achievements");  
        }  
    }  

    /// <summary>
    /// Init Game Center.
    /// </summary>
    public override void Login()
    {
        base.Login();

        Debug.Log ("[MLPAchievementIOSController] Login");
        // ProcessAuthentication runs when the platform answers, possibly well after Login returns.
        Social.localUser.Authenticate (ProcessAuthentication);
    }

    /// <summary>
    /// Logout the game center.
    /// </summary>
    public override void Logout()
    {
        base.Logout();

        Debug.Log ("[MLPAchievementIOSController] Logout");
        // Logout clears only the stored auto-login state and IsLogged, then notifies listeners
        // with false.
        Singleton<MLPAchievementManager>.Instance.AutoLogin = AutoLoginState.Disabled;
        Singleton<MLPAchievementManager>.Instance.IsLogged = false;

        Singleton<MLPAchievementManager>.Instance.RaiseOnUserLogged(false);
    }

    /// <summary>
    /// Reports the achievement.
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    /// <param name="progress">Progress.</param>
    public override void ReportAchievement (MLPAchievementData achievement, double progress)
    {
        if(Singleton<MLPAchievementManager>.Instance.IsEnabled())
        {
            _ReportAchievement(achievement.ID_IOS, 100);
            Singleton<MLPAnalyticsManager>.Instance.TrackAchievement(achievement.ID_IOS);
        }
    }

    /// <summary>
    /// Reports the score.
    /// </summary>
    /// <param name="score">Score.</param>
    public override void ReportScore (long score)
    {
        Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardName);
        if(Singleton<MLPAchievementManager>.Instance.IsEnabled())
        {
            // The ID sent comes from Set.GetLeaderboardName(), which need not match the
            // leaderboardName field shown in the log above.
            string leaderboardValueToSend = Singleton<MLPAchievementManager>.Instance.Set.GetLeaderboardName();
        
            Social.ReportScore (score, leaderboardValueToSend, (bool success) => {
                Debug.Log(success ? "Reported score to leaderboard successfully" : "Failed to report score");
            });
        }
    }

    /// <summary>
    /// Shows Game Center Leaderboards.
    /// </summary>
    public override void ShowLeaderboards()
    {
        if(Singleton<MLPAchievementManager>.Instance.IsEnabled())
        {
            // The base implementation is empty.
            base.ShowLeaderboards();

            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Shows Game Center Achievements.
    /// </summary>
    public override void ShowAchievements()
    {
        if(Singleton<MLPAchievementManager>.Instance.IsEnabled())
        {
            base.ShowAchievements();

            Social.ShowAchievementsUI();
        }

    }

    #endregion

    #region Mehtods

    protected void DoLeaderboard ()
    {
        // m_Leaderboard is static, so every controller instance shares the last leaderboard
        // created here.
        m_Leaderboard = Social.CreateLeaderboard ();
        m_Leaderboard.id = leaderboardName;
        m_Leaderboard.LoadScores (result => DidLoadLeaderboard (result));
    }

    protected void DidLoadLeaderboard (bool result)
    {
        // Scores are logged whatever the load result was.
        Debug.Log ("Received " + m_Leaderboard.scores.Length + " scores");
        foreach (IScore score in m_Leaderboard.scores)
            Debug.Log (score);
    }

    #endregion

}
