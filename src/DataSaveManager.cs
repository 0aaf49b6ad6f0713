/*
 * Loads and stores the player's progress as five enciphered PlayerPrefs records: general,
 * gameplay, level, purchases and settings. At start-up it copies them into Game.Instance and then
 * hands off to GameInitiator to load the map. Each record is a field list joined with a fixed
 * separator and passed through Cipher under its own key name; a record that is missing or has the
 * wrong part count falls back to defaults. Writes read the current values from Game.Instance and
 * are skipped while its Level is 0. Cloud save and load use Play Games saved games, move only the
 * general record and report progress in the map popup's CloudInfo text.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;
using System.Globalization;

public class DataSaveManager : MonoBehaviour
{
    public Text mainText;

    /// <summary>
    /// Set by SaveToCloud and LoadFromCloud before the saved game is opened, so SaveGameOpened
    /// knows whether to commit or to read; a second request started before the first callback would
    /// change which branch the first one takes.
    /// </summary>
    private bool isSaving;

    /// <summary>
    /// Assigned in Start; other components reach WriteLocal, DeleteLocal and the cloud methods
    /// through it.
    /// </summary>
    public static DataSaveManager Instance { get; private set; }

    private void Start()
    {
        DataSaveManager.Instance = this;
        RunDataSaveManager();
    }

    /// <summary>
    /// Public entry that re-reads every local record and starts map loading again; Start calls it
    /// once.
    /// </summary>
    public void RunDataSaveManager()
    {
        ReadLocal();
    }

    /// <summary>
    /// Decodes each record in turn, keeping defaults for any record that is absent or malformed,
    /// then pushes all 25 values into Game.Instance in one UpdateValues call and asks GameInitiator
    /// to load the map.
    /// </summary>
    private void ReadLocal()
    {
        #region General
        // PlayerPrefs.GetString returns an empty string for a missing key, which DecryptData turns
        // into null, sending this record to the defaults branch.
        string[] generalData = DecryptData(PlayerPrefs.GetString("General"), "GENERAL_DATA_KEY");
        DateTime firstPlayTime;
        float totalPlayTime;
        int level;
        int gold;
        int heart;
        int star;
        int score;
        int booster1;
        int booster2;
        int booster3;
        int booster4;
        // Thirteen parts: index 0 is the version tag and index 1 the write time, and neither is
        // read back; indices 2 to 12 hold the values in WriteGeneral's order. int.Parse and
        // DateTime.Parse throw on malformed text, which would end ReadLocal before Game is
        // updated.
        if (generalData != null && generalData.Length == 13)
        {
            // Stored in the ISO 8601 round-trip "o" format, which DateTime.Parse accepts.
            firstPlayTime=DateTime.Parse(generalData[2]);
            // Invariant culture matches WriteGeneral, so a decimal point survives on a device
            // whose culture uses a comma.
            totalPlayTime= float.Parse(generalData[3], CultureInfo.InvariantCulture);
            level = int.Parse(generalData[4]);
            gold = int.Parse(generalData[5]);
            heart = int.Parse(generalData[6]);
            star = int.Parse(generalData[7]);
            score = int.Parse(generalData[8]);
            booster1 = int.Parse(generalData[9]);
            booster2 = int.Parse(generalData[10]);
            booster3 = int.Parse(generalData[11]);
            booster4 = int.Parse(generalData[12]);
        }
        else
        {
            //default values
            firstPlayTime = DateTime.Now;
            totalPlayTime = 0;
            level = 1;
            gold = 50;
            // The Game.Heart setter caps hearts, so this default of 10 ends up stored as 7.
            heart = 10;
            star = 0;
            score=0;
            booster1 = 3;
            booster2 = 3;
            booster3 = 3;
            booster4 = 3;
            // WriteLocal reads from Game.Instance, not from these locals, and writes nothing while
            // Game.Instance.Level is 0.
            WriteLocal(WriteDataType.General);
        }
        #endregion
        #region Gameplay
        string[] gameplayData = DecryptData(PlayerPrefs.GetString("Gameplay"), "GAMEPLAY_DATA_KEY");
        DateTime lastPlayTime;
        DateTime lastFreeHeartRewardTime;
        DateTime lastRewardVideoTime;
        DateTime lastDailyRewardTime;
        int dailyRewardDay;
        DateTime lastDailyCountdownLevelTime;
        // Eight parts: version, write time, four dates, the daily reward day and one more date,
        // all in WriteGameplay's order.
        if (gameplayData != null && gameplayData.Length == 8)
        {

            lastPlayTime= DateTime.Parse(gameplayData[2]);
            lastFreeHeartRewardTime = DateTime.Parse(gameplayData[3]);
            lastRewardVideoTime = DateTime.Parse(gameplayData[4]);
            lastDailyRewardTime = DateTime.Parse(gameplayData[5]);
            dailyRewardDay = int.Parse(gameplayData[6]);
            lastDailyCountdownLevelTime = DateTime.Parse(gameplayData[7]);
        }
        else
        {
            //default values
            lastPlayTime=DateTime.Now;
            lastFreeHeartRewardTime= DateTime.Now;
            lastRewardVideoTime = DateTime.Now;
            lastDailyRewardTime = DateTime.Now;
            dailyRewardDay = 0;
            lastDailyCountdownLevelTime=DateTime.Now;
            WriteLocal(WriteDataType.Gameplay);
        }
        #endregion
        #region Level
        string[] levelData = DecryptData(PlayerPrefs.GetString("Level"), "LEVEL_DATA_KEY");
        string levelLog;
        // Three parts, so the log is everything after the second separator; a log that itself
        // contains the separator yields more parts and falls back to an empty log.
        if (levelData != null && levelData.Length == 3)
        {
            levelLog = levelData[2];
        }
        else
        {
            levelLog = string.Empty;
            WriteLocal(WriteDataType.Level);
        }
        #endregion
        #region Inapp Purchase
        string[] iapData = DecryptData(PlayerPrefs.GetString("IAP"), "IAP_DATA_KEY");
        bool starterPackSold;
        string iapLog;
        // Four parts: version, time, the starter pack flag as "True" or "False" text, and the
        // purchase log.
        if (iapData != null && iapData.Length == 4)
        {
            starterPackSold = bool.Parse(iapData[2]);
            iapLog = iapData[3];
        }
        else
        {
            starterPackSold = false;
            iapLog = string.Empty;
            WriteLocal(WriteDataType.IAP);
        }
        #endregion
        #region Settings
        string[] settingData = DecryptData(PlayerPrefs.GetString("Setting"), "SETTING_DATA_KEY");
        string language;
        string country;
        bool music;
        bool sound;
        bool feedback;
        // Seven parts: version, time, language, country, and the music, sound and feedback flags.
        if (settingData != null && settingData.Length == 7)
        {
            language = settingData[2];
            country = settingData[3];
            music = bool.Parse(settingData[4]);
            sound = bool.Parse(settingData[5]);
            feedback = bool.Parse(settingData[6]);
        }
        else
        {
            //default values
            language = string.Empty;
            country = string.Empty;
            music = true;
            sound = true;
            feedback = false;
            WriteLocal(WriteDataType.Setting);
        }
        #endregion
        //set values to game
        Game.Instance.UpdateValues(firstPlayTime,totalPlayTime,level, gold, heart, star, score, booster1,booster2,booster3,booster4, lastPlayTime,lastFreeHeartRewardTime, lastRewardVideoTime, lastDailyRewardTime, dailyRewardDay,lastDailyCountdownLevelTime,levelLog, starterPackSold, iapLog, language, country, music, sound, feedback);
        //start initializing the game
        GameInitiator.Instance.LoadMap();
    }

    /// <summary>
    /// Writes one record, or all five for All, from the current Game.Instance values. Every branch
    /// requires Game.Instance.Level to be non-zero, so nothing is stored until a level has been
    /// loaded into Game. For example, a call made while Game.Level is still its initial 0 returns
    /// without writing.
    /// </summary>
    public void WriteLocal(WriteDataType type)
    {
        if(type == WriteDataType.General && Game.Instance.Level != 0)
        {
            WriteGeneral();
        }
        else if (type == WriteDataType.Gameplay && Game.Instance.Level != 0)
        {
            WriteGameplay();
        }
        else if (type == WriteDataType.Level && Game.Instance.Level != 0)
        {
            WriteLevel();
        }
        else if (type == WriteDataType.IAP && Game.Instance.Level != 0)
        {
            WriteIAP();
        }
        else if (type == WriteDataType.Setting && Game.Instance.Level != 0)
        {
            WriteSetting();
        }
        else if (type == WriteDataType.All && Game.Instance.Level != 0)
        {
            // Each record is its own PlayerPrefs key, so the order here only sets the order of the
            // writes.
            WriteGeneral();
            WriteGameplay();
            WriteLevel();
            WriteIAP();
            WriteSetting();
        }
    }

    private void WriteGeneral()
    {
        // This field order defines the indices both readers parse: 2 first play time, 3 total play
        // time, 4 level, 5 gold, 6 heart, 7 star, 8 score, and 9 to 12 the boosters. Adding a
        // field means changing the 13-part check in ReadLocal and ReadDataFromCloud.
        string[] data = new string[] { "v1", DateTime.Now.ToString(), Game.Instance.FirstPlayTime.ToString("o"), Game.Instance.TotalPlayTime.ToString(CultureInfo.InvariantCulture), Game.Instance.Level.ToString(), Game.Instance.Gold.ToString(), Game.Instance.Heart.ToString(), Game.Instance.Star.ToString(), Game.Instance.Score.ToString(), Game.Instance.Booster1.ToString(), Game.Instance.Booster2.ToString(), Game.Instance.Booster3.ToString(), Game.Instance.Booster4.ToString() };
        PlayerPrefs.SetString("General", EncryptData(data, "GENERAL_DATA_KEY"));
    }

    private void WriteGameplay()
    {
        // Dates use the round-trip "o" format; index 1 uses the device culture but is never
        // parsed.
        string[] data = new string[] { "v1", DateTime.Now.ToString(), Game.Instance.LastPlayTime.ToString("o"), Game.Instance.LastFreeHeartRewardTime.ToString("o"), Game.Instance.LastRewardVideoTime.ToString("o"), Game.Instance.LastDailyRewardTime.ToString("o"), Game.Instance.DailyRewardDay.ToString(), Game.Instance.LastDailyCountdownLevelTime.ToString("o") };
        PlayerPrefs.SetString("Gameplay", EncryptData(data, "GAMEPLAY_DATA_KEY"));
    }

    private void WriteLevel()
    {
        // The whole level log is one field, matching the three-part check in ReadLocal.
        string[] data = new string[] { "v1", DateTime.Now.ToString(), Game.Instance.LevelLog };
        PlayerPrefs.SetString("Level", EncryptData(data, "LEVEL_DATA_KEY"));
    }

    private void WriteIAP()
    {
        // StarterPackSold.ToString() gives "True" or "False", which bool.Parse reads back.
        string[] data = new string[] { "v1", DateTime.Now.ToString(), Game.Instance.StarterPackSold.ToString(), Game.Instance.IAPLog };
        PlayerPrefs.SetString("IAP", EncryptData(data, "IAP_DATA_KEY"));
    }

    private void WriteSetting()
    {
        // Index order must match the seven-part parse in ReadLocal.
        string[] data = new string[] { "v1", DateTime.Now.ToString(), Game.Instance.Language.ToString(), Game.Instance.Country.ToString(), Game.Instance.Music.ToString(), Game.Instance.Sound.ToString(), Game.Instance.Feedback.ToString() };
        PlayerPrefs.SetString("Setting", EncryptData(data, "SETTING_DATA_KEY"));
    }

    /// <summary>
    /// Joins the fields with the fixed separator, with none before the first field, then enciphers
    /// the whole string with Cipher under the given key name. For example, {"v1","t","log"} becomes
    /// "v1", separator, "t", separator, "log" before enciphering.
    /// </summary>
    private string EncryptData(string[] data,string key)
    {
        string localData = data[0];
        for (int i = 1; i< data.Length; i++)
        {
            localData += ("MP270418"+data[i]);
        }
        return Cipher.Encrypt(localData,key);
    }

    /// <summary>
    /// Inverse of EncryptData: it deciphers with the same key name and splits on the separator
    /// without dropping empty parts, so empty fields keep their positions and the part count
    /// matches what was written. An empty input returns null, which every caller treats as missing
    /// data.
    /// </summary>
    private string[] DecryptData(string data,string key)
    {
        if (data != string.Empty)
        {
            return Cipher.Decrypt(data,key).Split(new string[] { "MP270418" },StringSplitOptions.None);
        }
        return null;
    }

    /// <summary>
    /// Removes every PlayerPrefs key, including keys not written by this class; values held in Game
    /// stay in memory.
    /// </summary>
    public void DeleteLocal()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Treats a cloud payload as a general record only. The other values passed to UpdateValues are
    /// Game's current ones, so gameplay, level, purchase and setting data stay untouched. The cloud
    /// copy is applied only when its level is above the local one.
    /// </summary>
    private void ReadDataFromCloud(string cloudData)
    {
        #region General
        string[] generalData = DecryptData(cloudData, "GENERAL_DATA_KEY");
        DateTime firstPlayTime;
        float totalPlayTime;
        int level;
        int gold;
        int heart;
        int star;
        int score;
        int booster1;
        int booster2;
        int booster3;
        int booster4;
        if (generalData != null && generalData.Length == 13)
        {
            firstPlayTime = DateTime.Parse(generalData[2]);
            totalPlayTime = float.Parse(generalData[3], CultureInfo.InvariantCulture);
            level = int.Parse(generalData[4]);
            gold = int.Parse(generalData[5]);
            heart = int.Parse(generalData[6]);
            star = int.Parse(generalData[7]);
            score = int.Parse(generalData[8]);
            booster1 = int.Parse(generalData[9]);
            booster2 = int.Parse(generalData[10]);
            booster3 = int.Parse(generalData[11]);
            booster4 = int.Parse(generalData[12]);
            // Example: cloud level 12 against local level 9 applies the cloud copy, while cloud
            // level 9 against local level 9 shows "Low level".
            if (level != 0 && level>Game.Instance.Level)
            {
                //set values to game
                Game.Instance.UpdateValues(firstPlayTime, totalPlayTime, level, gold, heart, star, score, booster1, booster2,booster3,booster4, Game.Instance.LastPlayTime, Game.Instance.LastFreeHeartRewardTime, Game.Instance.LastRewardVideoTime, Game.Instance.LastDailyRewardTime, Game.Instance.DailyRewardDay,Game.Instance.LastDailyCountdownLevelTime, Game.Instance.LevelLog, Game.Instance.StarterPackSold, Game.Instance.IAPLog, Game.Instance.Language, Game.Instance.Country, Game.Instance.Music, Game.Instance.Sound, Game.Instance.Feedback);
                // Stores the adopted values in all local records, then reloads the Map scene so it
                // is rebuilt from them.
                WriteLocal(WriteDataType.All);
                SceneManager.LoadScene("Map");
            }
            else
            {
                // Each failure path clears cloudProcess; the success path reloads the scene
                // instead.
                MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Low level";
                MapUIManager.Instance.cloudProcess = false;
            }
        }
        else
        {
            // Reached when the payload is empty or does not split into 13 parts.
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Damaged data";
            MapUIManager.Instance.cloudProcess = false;
        }
        #endregion

    }

    #region ICloud
    /// <summary>
    /// Requires a signed-in user. It opens the fixed saved game with isSaving false so
    /// SaveGameOpened reads it, and conflicts resolve to the copy with the longest playtime.
    /// </summary>
    public void LoadFromCloud()
    {
        if (Social.localUser.authenticated)
        {
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Loading... Please wait";
            // Must be set before the open call, because SaveGameOpened reads it in the callback.
            isSaving = false;

            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("MinedPlantsFarm", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SaveGameOpened);
        }
        else
        {
            // The AUTH_FAILED text holds line breaks as a literal backslash-n, which is replaced
            // here with a real newline.
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = Localization.Instance.languageStrings["AUTH_FAILED"].Replace("\\n", "\n");
            MapUIManager.Instance.cloudProcess = false;
        }
    }

    /// <summary>
    /// Uses the same open call as LoadFromCloud but with isSaving true, so the callback commits the
    /// local general record.
    /// </summary>
    public void SaveToCloud()
    {
        if (Social.localUser.authenticated)
        {
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Loading... Please wait";
            isSaving = true;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("MinedPlantsFarm", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SaveGameOpened);
        }
        else
        {
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = Localization.Instance.languageStrings["AUTH_FAILED"].Replace("\\n", "\n");
            MapUIManager.Instance.cloudProcess = false;
        }
    }

    /// <summary>
    /// Shared callback for both directions, with isSaving choosing between commit and read; any
    /// non-success open status ends the request with a failure message.
    /// </summary>
    private void SaveGameOpened(SavedGameRequestStatus status, ISavedGameMetadata meta)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (isSaving == true)
            {
                // Uploads the general record as it is stored, enciphered, in PlayerPrefs, as ASCII
                // bytes; values not yet stored by WriteLocal are not included.
                byte[] savedData = Encoding.ASCII.GetBytes(PlayerPrefs.GetString("General"));
                // Sets only the save description, stamped with the current time.
                SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved at " + DateTime.Now.ToString()).Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(meta, updatedMetadata, savedData, SaveUpdate);
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(meta, SaveRead);
            }
        }
        else
        {
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Transfer failed";
            MapUIManager.Instance.cloudProcess = false;
        }
    }

    private void SaveRead(SavedGameRequestStatus status, byte[] data)
    {

        if (status == SavedGameRequestStatus.Success)
        {
            // ASCII mirrors the encoding used when committing, turning the bytes back into the
            // enciphered string for DecryptData.
            string cloudData = Encoding.ASCII.GetString(data);
            ReadDataFromCloud(cloudData);
        }
        else
        {
            MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = "Transfer failed";
            MapUIManager.Instance.cloudProcess = false;
        }
    }

    /// <summary>
    /// Last callback of a cloud save; it shows the outcome and clears cloudProcess in both cases.
    /// </summary>
    private void SaveUpdate(SavedGameRequestStatus status, ISavedGameMetadata meta)
    {
        MapUIManager.Instance.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = status == SavedGameRequestStatus.Success ? "Saved" : "Transfer failed";
        MapUIManager.Instance.cloudProcess = false;
    }
    #endregion
}
