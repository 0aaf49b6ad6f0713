/*
 * Holds the player's saved state in memory as a scene singleton: progress, currencies and
 * boosters, reward timestamps, logs, the purchase flag and settings. DataSaveManager fills it
 * through UpdateValues and writes it back field by field, so most properties match one stored
 * field. Counter setters clamp their input: gold, star, score and boosters floor at 0, and hearts
 * stay within 0 to 7. Level 0 is treated elsewhere as not yet loaded.
 */
using System;
using UnityEngine;

public class Game : MonoBehaviour
{
    /// <summary>
    /// These three fields are not among the values DataSaveManager stores.
    /// </summary>
    [HideInInspector]
    public bool givedCountdownLevelReward;
    [HideInInspector]
    public BoosterType givedBoosterForCountdownLevel;
    [HideInInspector]
    public int levelFailedNumber;

    #region General
    private DateTime firstPlayTime;
    public DateTime FirstPlayTime { get => firstPlayTime; set => firstPlayTime = value; }
    /// <summary>
    /// Total play time in hours; GameInitiator adds each session's length on quit.
    /// </summary>
    private float totalPlayTime;
    public float TotalPlayTime { get => totalPlayTime; set => totalPlayTime = value; }
    /// <summary>
    /// Stays 0 until UpdateValues runs, and both WriteLocal and LoadNewScene key off that.
    /// </summary>
    private int level;
    public int Level { get => level; set => level = value; }
    private int gold;
    /// <summary>
    /// Zero or negative input stores 0, so spending more than the balance leaves 0 rather than a
    /// negative amount; for example, setting 3 - 5 stores 0.
    /// </summary>
    public int Gold
    {
        get
        {
            return gold;
        }
        set
        {
            if (value > 0)
            {
                gold = value;
            }
            else
            {
                gold = 0;
            }
        }
    }
    private int heart;
    /// <summary>
    /// Clamped to the range 0 to 7; for example, 10 is stored as 7 and -2 as 0.
    /// </summary>
    public int Heart
    {
        get
        {
            return heart;
        }
        set
        {
            if (value > 7)
            {
                heart = 7;
            }
            else if (value >= 0 && value <= 7)
            {
                heart = value;
            }
            else
            {
                heart = 0;
            }
        }
    }
    private int star;
    /// <summary>
    /// Floors at 0 like Gold, with no upper limit.
    /// </summary>
    public int Star
    {
        get
        {
            return star;
        }
        set
        {
            if (value > 0)
            {
                star = value;
            }
            else
            {
                star = 0;
            }
        }
    }
    private int score;
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            if (value > 0)
            {
                score = value;
            }
            else
            {
                score = 0;
            }
        }
    }
    /// <summary>
    /// Each of the four booster counters floors at 0 like Gold, with no upper limit.
    /// </summary>
    private int booster1;
    public int Booster1
    {
        get
        {
            return booster1;
        }
        set
        {
            if (value > 0)
            {
                booster1 = value;
            }
            else
            {
                booster1 = 0;
            }
        }
    }
    private int booster2;
    public int Booster2
    {
        get
        {
            return booster2;
        }
        set
        {
            if (value > 0)
            {
                booster2 = value;
            }
            else
            {
                booster2 = 0;
            }
        }
    }
    private int booster3;
    public int Booster3
    {
        get
        {
            return booster3;
        }
        set
        {
            if (value > 0)
            {
                booster3 = value;
            }
            else
            {
                booster3 = 0;
            }
        }
    }
    private int booster4;
    public int Booster4
    {
        get
        {
            return booster4;
        }
        set
        {
            if (value > 0)
            {
                booster4 = value;
            }
            else
            {
                booster4 = 0;
            }
        }
    }
    #endregion
    #region Gameplay
    private DateTime lastPlayTime;
    public DateTime LastPlayTime { get => lastPlayTime; set => lastPlayTime = value; }
    private DateTime lastFreeHeartRewardTime;
    public DateTime LastFreeHeartRewardTime { get => lastFreeHeartRewardTime; set => lastFreeHeartRewardTime = value; }
    private DateTime lastRewardVideoTime;
    public DateTime LastRewardVideoTime { get => lastRewardVideoTime; set => lastRewardVideoTime = value; }
    private DateTime lastDailyRewardTime;
    public DateTime LastDailyRewardTime { get => lastDailyRewardTime; set => lastDailyRewardTime = value; }
    /// <summary>
    /// Read back with int.Parse; no range is enforced here.
    /// </summary>
    private int dailyRewardDay;
    public int DailyRewardDay { get => dailyRewardDay; set => dailyRewardDay = value; }
    private DateTime lastDailyCountdownLevelTime;
    public DateTime LastDailyCountdownLevelTime { get => lastDailyCountdownLevelTime; set => lastDailyCountdownLevelTime = value; }
    #endregion
    #region Level
    /// <summary>
    /// Free-form text kept as one stored field; it must not contain DataSaveManager's field
    /// separator.
    /// </summary>
    private string levelLog;
    public string LevelLog { get => levelLog; set => levelLog = value; }
    #endregion
    #region IAPacks
    private bool starterPackSold;
    public bool StarterPackSold { get => starterPackSold; set => starterPackSold = value; }
    private string iapLog;
    public string IAPLog { get => iapLog; set => iapLog = value; }
    #endregion
    #region Setting
    private string language;
    public string Language { get => language; set => language = value; }
    private string country;
    public string Country { get => country; set => country = value; }
    private bool music;
    public bool Music { get => music; set => music = value; }
    private bool sound;
    public bool Sound { get => sound; set => sound = value; }
    private bool feedback;
    public bool Feedback { get => feedback; set => feedback = value; }
    #endregion

    public static Game Instance { get; private set; }

    private void Start()
    {
        // Any Start that uses Game.Instance depends on this having run first.
        Game.Instance = this;
    }

    /// <summary>
    /// Assigns all 25 values through the properties rather than the fields, so the clamping setters
    /// also apply to loaded and cloud data. ReadDataFromCloud passes the current values back in for
    /// everything outside the general group.
    /// </summary>
    public void UpdateValues(DateTime firstPlayTime,float totalPlayTime, int level, int gold, int heart, int star, int score,int booster1,int booster2,int booster3,int booster4, DateTime lastPlayTime, DateTime lastFreeHeartRewardTime, DateTime lastRewardVideoTime, DateTime lastDailyRewardTime, int dailyRewardDay, DateTime lastDailyCountdownLevelTime,string levelLog, bool starterPackSold,string iapLog, string language, string country, bool music, bool sound, bool feedback)
    {
        FirstPlayTime = firstPlayTime;
        TotalPlayTime = totalPlayTime;
        Level = level;
        Gold = gold;
        Heart = heart;
        Star = star;
        Score = score;
        Booster1 = booster1;
        Booster2 = booster2;
        Booster3 = booster3;
        Booster4 = booster4;

        LastPlayTime = lastPlayTime;
        LastFreeHeartRewardTime = lastFreeHeartRewardTime;
        LastRewardVideoTime = lastRewardVideoTime;
        LastDailyRewardTime = lastDailyRewardTime;
        DailyRewardDay = dailyRewardDay;
        LastDailyCountdownLevelTime = lastDailyCountdownLevelTime;

        LevelLog = levelLog;

        StarterPackSold = starterPackSold;
        IAPLog = iapLog;

        Language = language;
        Country = country;
        Music = music;
        Sound = sound;
        Feedback = feedback;
    }
}
