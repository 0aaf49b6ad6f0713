using System;
using UnityEngine;

/// <summary>
/// Gives the time based rewards: a free heart every refill period, the four-day daily reward and
/// the daily opening of the timed level.
/// </summary>
public class AwardManager : MonoBehaviour
{
    public int heartRefillSeconds = 1800;
    public int dailyBoosterAmount = 1;
    public int dailyGoldAmount = 50;

    //Singleton Pattern
    public static AwardManager Instance { get; private set; }

    private void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// While the heart bar is full the refill clock stays at now, so a heart spent from a full bar
    /// comes back after a whole refill period.
    /// </summary>
    private void Update()
    {
        if (Game.Instance.Heart >= 7)
        {
            Game.Instance.LastFreeHeartRewardTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Gives a heart for each whole refill period since LastFreeHeartRewardTime and moves that time
    /// on by the periods given. Returns the seconds left to the next free heart.
    /// </summary>
    public int RemainingTime()
    {
        int passingTime = TimeManager.Instance.GetThePassingTime();
        int periods = passingTime / heartRefillSeconds;

        if (periods > 0)
        {
            Game.Instance.Heart += periods;
            Game.Instance.LastFreeHeartRewardTime = Game.Instance.LastFreeHeartRewardTime.AddSeconds((double)periods * heartRefillSeconds);
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            DataSaveManager.Instance.WriteLocal(WriteDataType.Gameplay);
        }

        return heartRefillSeconds - passingTime % heartRefillSeconds;
    }

    public bool ReadyDailyReward()
    {
        return DateTime.Now.Subtract(Game.Instance.LastDailyRewardTime).TotalDays >= 1;
    }

    /// <summary>
    /// Days 1 to 3 give boosters 1 to 3 and day 4 gives gold; the cycle then starts again at day 1.
    /// </summary>
    public void GiveDailyReward(bool doubled)
    {
        int day = Game.Instance.DailyRewardDay % 4 + 1;
        int multiplier = doubled ? 2 : 1;

        Game.Instance.DailyRewardDay = day;
        Game.Instance.LastDailyRewardTime = DateTime.Now;

        if (day == 1)
        {
            Game.Instance.Booster1 += dailyBoosterAmount * multiplier;
        }
        else if (day == 2)
        {
            Game.Instance.Booster2 += dailyBoosterAmount * multiplier;
        }
        else if (day == 3)
        {
            Game.Instance.Booster3 += dailyBoosterAmount * multiplier;
        }
        else
        {
            Game.Instance.Gold += dailyGoldAmount * multiplier;
        }

        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        DataSaveManager.Instance.WriteLocal(WriteDataType.Gameplay);
        MapUIManager.Instance.UpdateValues();

        if (day == 4)
        {
            MapUIManager.Instance.ShowBoosterRewardPopup(dailyGoldAmount * multiplier);
        }
        else
        {
            MapUIManager.Instance.ShowBoosterRewardPopup((BoosterType)(day - 1), dailyBoosterAmount * multiplier);
        }
    }

    /// <summary>
    /// The timed level opens again once 23:59:59 has passed since it was last started.
    /// </summary>
    public bool ReadyCountdownLevel()
    {
        return DateTime.Now.Subtract(Game.Instance.LastDailyCountdownLevelTime).TotalSeconds >= 86399;
    }
}
