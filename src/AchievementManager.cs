using UnityEngine;

public class AchievementManager : MonoBehaviour
{

    //Singleton Pattern
    public static AchievementManager Instance { get; private set; }

    private void Start()
    {
        Instance = this;
        CheckLevelAchievements();
    }

    /// <summary>
    /// Runs once from Start. Nothing is unlocked unless the local user is authenticated.
    /// </summary>
    private void CheckLevelAchievements()
    {
        // Every milestone reached is unlocked, so milestones passed between two starts are not
        // skipped. Level 250 unlocks Ten to Above-Average, and a level below 10 unlocks nothing.
        // Complete The Game needs exactly 500.
        if (UnityEngine.Social.localUser.authenticated)
        {
            //Complete The Game
            if(Game.Instance.Level == 500)
                GPSManager.Instance.UnlockAchievement("<achievement-id-complete-the-game>");
            //Challenge Master : 400
            if(Game.Instance.Level >= 400)      
                GPSManager.Instance.UnlockAchievement("<achievement-id-challenge-master>");
            //Expert : 300
            if (Game.Instance.Level >= 300)
                GPSManager.Instance.UnlockAchievement("<achievement-id-expert>");
            //Above-Average : 200
            if (Game.Instance.Level >= 200)
                GPSManager.Instance.UnlockAchievement("<achievement-id-above-average>");
            //Beginner : 100
            if (Game.Instance.Level >= 100)
                GPSManager.Instance.UnlockAchievement("<achievement-id-beginner>");
            //Challenger : 50
            if (Game.Instance.Level >= 50)
                GPSManager.Instance.UnlockAchievement("<achievement-id-challenger>");
            //Fourthy : 40
            if (Game.Instance.Level >= 40)
                GPSManager.Instance.UnlockAchievement("<achievement-id-fourthy>");
            //Thirty : 30
            if (Game.Instance.Level >= 30)
                GPSManager.Instance.UnlockAchievement("<achievement-id-thirty>");
            //Twenty : 20
            if (Game.Instance.Level >= 20)
                GPSManager.Instance.UnlockAchievement("<achievement-id-twenty>");
            //Ten : 10
            if (Game.Instance.Level >= 10)
                GPSManager.Instance.UnlockAchievement("<achievement-id-ten>");
        }
    }

    public void AchievementUnlocked(string achievementID)
    {
    }
}
