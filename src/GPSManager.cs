/*
 * Sets up Play Games sign-in with saved games enabled and wraps the Social API for achievements
 * and leaderboards. GPSauthenticated holds the last sign-in result. Start checks the current state
 * and, if the user is not signed in, starts an authentication attempt.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GPSManager : MonoBehaviour
{
    /// <summary>
    /// Written only from sign-in handling; AchievementState relies on it rather than on
    /// Social.localUser.
    /// </summary>
    public bool GPSauthenticated;

    public static GPSManager Instance { get; private set; }
    private void Start()
    {
        Instance = this;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .EnableSavedGames().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // Checks the state right after activation; a user who is not signed in triggers
        // ConnectOnly.
        OnConnectionResponse(PlayGamesPlatform.Instance.localUser.authenticated);
  }

    public void ConnectOnly()
    {
        Social.localUser.Authenticate((bool success) => { GPSauthenticated = success; });
    }

    /// <summary>
    /// On failure, OnConnectionResponse calls ConnectOnly, which tries once more and only records
    /// the result.
    /// </summary>
    public void OnConnectClick()
    {
        Social.localUser.Authenticate((bool success) => { OnConnectionResponse(success); });
    }

    void OnConnectionResponse(bool authenticated)
    {
        if (authenticated)
        {
            GPSauthenticated = true;
        }
        else
        {
            ConnectOnly();
        }
    }

    public void OnAchievementClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void UnlockAchievement(string achievementID)
    {
        // 100.0 reports the achievement as fully complete; the callback ignores the result.
        Social.ReportProgress(achievementID, 100.0, (bool success) => { });
    }

    /// <summary>
    /// Calls onState with true when the achievement is completed, and also when the user is not
    /// signed in or no achievements are returned. It reports false only when the list loads and the
    /// id is absent or incomplete. When signed in, the callback runs after LoadAchievements
    /// answers.
    /// </summary>
    public void AchievementState(string achievementID, System.Action<bool> onState)
    {
        bool state = false;
        if (GPSauthenticated)
        {
            Social.LoadAchievements((IAchievement[] achievements) => {
                if (achievements != null && achievements.Length > 0)
                {
                    foreach (IAchievement achievement in achievements)
                    {
                        if (achievement.id == achievementID && achievement.completed)
                        {
                            state = true;
                        }

                    }
                }
                else
                {
                    state = true;
                }
                onState(state);
            });
            

        }
        else
        {
            state = true;
            onState(state);
        }
    }

    public void OnLeaderboardClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void ReportSupport(long score)
    {
    }
}
