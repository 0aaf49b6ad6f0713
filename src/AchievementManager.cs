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
        // The else-if chain unlocks only the highest milestone reached per call. Level 250 unlocks
        // Above-Average alone, level 450 unlocks Challenge Master, and a level below 10 unlocks
        // nothing. Complete The Game needs exactly 500.
        if (UnityEngine.Social.localUser.authenticated)
        {
            //Complete The Game
            if(Game.Instance.Level == 500)
                GPSManager.Instance.UnlockAchievement("<achievement-id-complete-the-game>");
            //Challenge Master : 400
            else if(Game.Instance.Level >= 400)      
                GPSManager.Instance.UnlockAchievement("<achievement-id-challenge-master>");
            //Expert : 300
            else if (Game.Instance.Level >= 300)
                GPSManager.Instance.UnlockAchievement("<achievement-id-expert>");
            //Above-Average : 200
            else if (Game.Instance.Level >= 200)
                GPSManager.Instance.UnlockAchievement("<achievement-id-above-average>");
            //Beginner : 100
            else if (Game.Instance.Level >= 100)
                GPSManager.Instance.UnlockAchievement("<achievement-id-beginner>");
            //Challenger : 50
            else if (Game.Instance.Level >= 50)
                GPSManager.Instance.UnlockAchievement("<achievement-id-challenger>");
            //Fourthy : 40
            else if (Game.Instance.Level >= 40)
                GPSManager.Instance.UnlockAchievement("<achievement-id-fourthy>");
            //Thirty : 30
            else if (Game.Instance.Level >= 30)
                GPSManager.Instance.UnlockAchievement("<achievement-id-thirty>");
            //Twenty : 20
            else if (Game.Instance.Level >= 20)
                GPSManager.Instance.UnlockAchievement("<achievement-id-twenty>");
            //Ten : 10
            else if (Game.Instance.Level >= 10)
                GPSManager.Instance.UnlockAchievement("<achievement-id-ten>");
        }
    }

    public void AchievementUnlocked(string achievementID)
    {
    }
}
