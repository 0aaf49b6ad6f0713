/*
 * Plays the Map scene's user flows through a GameHost and checks what is on screen, which popups
 * are visible and what persists. Popups are judged through AnimationManager visibility or
 * activeSelf, and sprites and texts are read straight from the scene objects. Persistence is shown
 * by keeping PlayerPrefs.FilePath and building a new GameHost on the same file. The static helpers
 * are shared with MapRuleTests, which reads the cloud popup text and reward icons through them.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Map's jobs played through the host: the map screen, starting a level, settings, the gold
/// and heart shops, the daily reward, cloud saves, achievements, the developer popup, credits and
/// the map tutorial.
/// </summary>
public class MapTests
{
    /// <summary>
    /// Short handle on the scene's MapUIManager singleton, which is valid only after a host has
    /// loaded the Map.
    /// </summary>
    public static MapUIManager Ui => MapUIManager.Instance;

    /// <summary>
    /// Asks AnimationManager rather than activeSelf, so a popup that is active but animated out
    /// counts as hidden.
    /// </summary>
    public static bool Shown(GameObject popup) => AnimationManager.Instance.IsVisible(popup);

    public static string Sprite(GameObject go) => go.GetComponent<Image>().sprite.name;

    /// <summary>
    /// Reads the status line that the cloud save, load and sign-in calls write to.
    /// </summary>
    public static string CloudInfo() => Ui.cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text;

    [Fact]
    public void MapShowsStonesFlagsValuesAndRefillsHeartsBelowSeven()
    {
        GameHost host = new GameHost(CoreTests.TempPrefs());
        Game.Instance.Level = 12;
        Game.Instance.DailyRewardDay = 1;
        Game.Instance.LastDailyRewardTime = DateTime.Now;
        Game.Instance.Heart = 5;
        // 1900 seconds is one whole refill period plus 100 seconds, so 5 hearts become 6 and 1700
        // seconds (28:20) remain.
        Game.Instance.LastFreeHeartRewardTime = DateTime.Now.AddSeconds(-1900);
        host.Run("scene Map");

        // Stones are listed in map order, so index i is level i + 1.
        GameObject[] stones = Engine.Objects.Where(g => g.name == "Level").ToArray();
        Assert.Equal(500, stones.Length);
        // At level 12, level 11 is shown as completed, level 12 as the golden current stone and
        // level 13 as not yet reached.
        Assert.Equal("completed_level_stone", Sprite(stones[10]));
        Assert.Equal("GoldenLevelButton", Sprite(stones[11]));
        Assert.Equal("uncompleted_level_stone", Sprite(stones[12]));
        Assert.Equal("500", stones[499].GetComponentInChildren<TextMeshProUGUI>(true).text);
        // 500 stones carry 100 checkpoint flags, and level 10 has one of them.
        Assert.Equal(100, Engine.Objects.Count(g => g.name == "CheckPointFlag(Clone)"));
        Assert.NotNull(stones[9].transform.Find("CheckPointFlag(Clone)"));

        string screen = host.Run("show");
        Assert.Equal(6, Game.Instance.Heart);
        Assert.Contains("HeartText: 6", screen);
        Assert.Contains("HeartCountdownText: 28:", screen);
        Assert.Contains("GoldText: 50", screen);
        Assert.Contains("StarText: 0", screen);
        Assert.Contains("Number: 12", screen);
        Assert.DoesNotContain("Number: 45", screen);

        Transform maps = GameObject.Find("Maps").transform;
        // The map starts scrolled to the current level's position.
        Assert.Equal(-1840, maps.localPosition.y);
        maps.localPosition = new Vector3(0, 300, 0);
        host.Run("frames 1");
        // A position past the top is brought back to -10 within one frame.
        Assert.Equal(-10, maps.localPosition.y);
    }

    [Fact]
    public void GoldenStoneOpensTheGoalsAndPlayLoadsTheLevelOnlyWithHearts()
    {
        GameHost host = CoreTests.MapHost(12);
        // Level 11 is already completed, so tapping it opens no popup.
        host.Run("tap Level 11");
        Assert.False(Ui.anyPopupOpen);

        Game.Instance.Heart = 0;
        // The current level's popup opens even with no hearts; the hearts are checked only when
        // loading.
        host.Run("tap Level 12");
        Assert.True(Shown(Ui.levelPopup));
        Assert.Contains("HeaderText: Level 12", host.Run("show"));
        Assert.Equal(Level.Instance.RequiredItems.First().imageName, Sprite(Ui.levelPopup.transform.Find("RequiredImage1").gameObject));
        host.Run("call LevelGeneratorWithDifficulty.LoadLevelFromButton");
        // With 0 hearts the load is refused and the Map stays active.
        Assert.Equal("Map", Engine.ActiveSceneName);

        Game.Instance.Heart = 3;
        host.Run("call LevelGeneratorWithDifficulty.LoadLevelFromButton");
        Assert.Equal("Level", Engine.ActiveSceneName);
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndSaveThemOnClose()
    {
        GameHost host = CoreTests.MapHost();
        string prefs = PlayerPrefs.FilePath;
        host.Run("tap Level 5");
        host.Run("call MapUIManager.ShowSettingsPopup");
        // Settings will not open while the start level popup is open.
        Assert.False(Shown(Ui.settingsPopup));

        host.Run("call MapUIManager.HideStartLevelPopup");
        host.Run("call MapUIManager.ShowSettingsPopup");
        Assert.True(Shown(Ui.settingsPopup));
        Assert.Equal(1f, GameObject.Find("MusicOnOff").GetComponent<Scrollbar>().value);
        host.Run("call MapUIManager.MusicOnOffSwitch");
        Assert.False(Game.Instance.Music);
        Assert.Equal(0f, GameObject.Find("MusicOnOff").GetComponent<Scrollbar>().value);
        // The scrollbar is set by hand first; a value of 0.3 is read as off when SoundOnOff runs.
        GameObject.Find("SoundOnOff").GetComponent<Scrollbar>().value = 0.3f;
        host.Run("call MapUIManager.SoundOnOff SoundOnOff");
        Assert.False(Game.Instance.Sound);
        // Closing the popup is what saves the values, which the new host on the same prefs file
        // reads back.
        host.Run("call MapUIManager.HideSettingsPopup");

        new GameHost(prefs);
        Assert.False(Game.Instance.Music);
        Assert.False(Game.Instance.Sound);
    }

    [Fact]
    public void GoldShopCreditsOnlyPaidPurchasesAndNeedsTheNetwork()
    {
        GameHost host = CoreTests.MapHost();
        string prefs = PlayerPrefs.FilePath;
        host.Run("call MapUIManager.ShowGoldShop");
        // The purchase stub is not armed here, so the purchase pays nothing and gold stays at 50.
        host.Run("tap Option2Button");
        Assert.Equal(50, Game.Instance.Gold);

        UnityPurchasing.PayNextPurchase();
        // The starter pack adds 50 gold, marks itself sold, closes the shop and shows the info
        // popup.
        host.Run("tap BuyGoldenPack");
        Assert.Equal(100, Game.Instance.Gold);
        Assert.True(Game.Instance.StarterPackSold);
        Assert.False(Ui.goldShop.activeSelf);
        Assert.True(Shown(Ui.infoPopup));

        host = new GameHost(prefs);
        Assert.Equal(100, Game.Instance.Gold);
        Assert.Contains("PRODUCT_PACK_STARTER", Game.Instance.IAPLog);
        host.Run("scene Map");
        host.Run("call MapUIManager.ShowGoldShop");
        // A sold starter pack is hidden from the shop after a restart.
        Assert.False(Ui.goldShop.transform.Find("GoldShopScroll/ShopContent/GoldenPack").gameObject.activeSelf);

        host.Run("net off");
        // Offline, a purchase attempt closes the shop and shows the network popup instead.
        host.Run("tap Option1Button");
        Assert.False(Ui.goldShop.activeSelf);
        Assert.True(Shown(Ui.netConnectionPopup));
    }

    [Fact]
    public void HeartShopSellsHeartsForGoldOrOpensTheGoldShop()
    {
        GameHost host = CoreTests.MapHost();
        Game.Instance.Heart = 4;
        host.Run("call MapUIManager.ShowHeartShop");
        Assert.True(Shown(Ui.heartShop));
        // Filling 4 hearts to 7 takes gold from 50 to 39, and the shop closes.
        host.Run("call MapUIManager.BuyHeartWithGold");
        Assert.Equal(7, Game.Instance.Heart);
        Assert.Equal(39, Game.Instance.Gold);
        Assert.False(Shown(Ui.heartShop));

        Game.Instance.Heart = 2;
        Game.Instance.Gold = 5;
        host.Run("call MapUIManager.ShowHeartShop");
        // With 5 gold the sale fails: hearts stay at 2 and the gold shop opens.
        host.Run("call MapUIManager.BuyHeartWithGold");
        Assert.Equal(2, Game.Instance.Heart);
        Assert.True(Ui.goldShop.activeSelf);
    }

    [Fact]
    public void DailyRewardOpensWhenReadyWithTicksAndIsClaimedAndSaved()
    {
        GameHost host = new GameHost(CoreTests.TempPrefs());
        string prefs = PlayerPrefs.FilePath;
        Game.Instance.Level = 5;
        Game.Instance.DailyRewardDay = 2;
        // 25 hours since the last claim makes the reward ready, so the popup opens at map start.
        Game.Instance.LastDailyRewardTime = DateTime.Now.AddHours(-25);
        host.Run("scene Map");
        Assert.True(Shown(Ui.dailyRewardPopup));
        // Ticks are shown up to the current day only: day 2 has one and day 3 does not.
        Assert.True(Ui.dailyRewardPopup.transform.Find("Day2/Tick").gameObject.activeSelf);
        Assert.False(Ui.dailyRewardPopup.transform.Find("Day3/Tick").gameObject.activeSelf);

        host.Run("net off");
        // The ad for the doubled reward needs the network, so offline it shows the connection
        // popup.
        host.Run("call MapUIManager.ShowAdForDoubleDailyReward");
        Assert.True(Shown(Ui.netConnectionPopup));
        host.Run("net on");
        // One frame after the network comes back, the daily popup is shown again.
        host.Run("frames 1");
        Assert.True(Shown(Ui.dailyRewardPopup));

        // The undoubled day 2 reward gives one Booster3 (3 to 4), moves to day 3 and shows the
        // plus icon.
        host.Run("call MapUIManager.GiveDailyReward");
        Assert.Equal(4, Game.Instance.Booster3);
        Assert.Equal(3, Game.Instance.DailyRewardDay);
        Assert.True(Shown(Ui.boosterRewardPopup));
        Assert.True(Ui.rewardPlus.activeSelf);
        // Hiding the booster popup also closes the daily popup.
        host.Run("call MapUIManager.HideBoosterRewardPopup");
        Assert.False(Shown(Ui.dailyRewardPopup));

        new GameHost(prefs);
        Assert.Equal(3, Game.Instance.DailyRewardDay);
        Assert.Equal(4, Game.Instance.Booster3);
    }

    [Fact]
    public void CloudSaveThenLoadAppliesAHigherLevelAndIgnoresASecondRequest()
    {
        GameHost host = CoreTests.MapHost(8);
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        host.Run("call MapUIManager.ShowCloudPopup");
        host.Run("call MapUIManager.SaveToCloud");
        Assert.Equal("Saved", CloudInfo());

        // While cloudProcess is set, load and hide are both ignored, so the text and the popup
        // stay as they were.
        Ui.cloudProcess = true;
        host.Run("call MapUIManager.LoadFromCloud");
        host.Run("call MapUIManager.HideCloudPopup");
        Assert.Equal("Saved", CloudInfo());
        Assert.True(Shown(Ui.cloudPopup));
        Ui.cloudProcess = false;

        // The level is lowered so the cloud save at level 8 is higher and gets applied.
        Game.Instance.Level = 3;
        host.Run("call MapUIManager.LoadFromCloud");
        host.Run("frames 1");
        Assert.Equal(8, Game.Instance.Level);
        // After one frame the map is refreshed and level 8's stone (index 7) is golden.
        Assert.Equal("GoldenLevelButton", Sprite(Engine.Objects.Where(g => g.name == "Level").ElementAt(7)));
    }

    [Fact]
    public void AchievementsUnlockAtMapStartAndOpenOnlyOnline()
    {
        GameHost host = CoreTests.MapHost(45);
        IAchievement[] unlocked = null;
        Social.LoadAchievements(list => unlocked = list);
        // At level 45 the four milestones at or below that level are completed, in this order.
        Assert.Equal(new[] { "<achievement-id-fourthy>", "<achievement-id-thirty>", "<achievement-id-twenty>", "<achievement-id-ten>" },
            unlocked.Where(a => a.completed).Select(a => a.id));
        bool? fourthy = null, beginner = null;
        GPSManager.Instance.AchievementState("<achievement-id-fourthy>", state => fourthy = state);
        GPSManager.Instance.AchievementState("<achievement-id-beginner>", state => beginner = state);
        Assert.Equal((true, false), (fourthy, beginner));

        // Console output is captured to see the achievement and leaderboard screens open, and the
        // finally block restores it for later tests.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            host.Run("call MapUIManager.OpenAchievementUI");
            host.Run("call GPSManager.OnLeaderboardClick");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("achievements screen opened", log.ToString());
        Assert.Contains("leaderboard screen opened", log.ToString());

        host.Run("net off");
        // Offline, the achievement UI is not opened and the connection popup is shown.
        host.Run("call MapUIManager.OpenAchievementUI");
        Assert.True(Shown(Ui.netConnectionPopup));
    }

    [Fact]
    public void DeveloperPopupSavesValuesSwitchesLanguageDeletesAndResets()
    {
        GameHost host = CoreTests.MapHost();
        host.Run("call MapUIManager.ShowDeveloperPopup");
        // The popup is filled in from the current values; 5 is the level a default MapHost starts
        // at.
        Assert.Equal("5", Ui.developerPopup.transform.Find("LevelInput").GetComponent<InputField>().text);
        host.Run("type GoldInput 300");
        host.Run("type LevelInput 30");
        host.Run("type LanguageInput Spanish");
        Assert.DoesNotContain("script error", host.Run("call MapUIManager.SaveDeveloperOptions"));
        // The frame lets the new language reach the map title.
        host.Run("frames 1");
        Assert.Equal(300, Game.Instance.Gold);
        Assert.Equal(30, Game.Instance.Level);
        Assert.Equal("Mapa de la granja", GameObject.Find("Title").GetComponent<Text>().text);

        host.Run("call MapUIManager.ShowDeveloperPopup");
        // An unknown language name is ignored, and Spanish stays.
        host.Run("type LanguageInput Klingon");
        host.Run("call MapUIManager.SaveDeveloperOptions");
        host.Run("frames 1");
        Assert.Equal("Spanish", Localization.Instance.currentLanguage);

        host.Run("call MapUIManager.ShowDeveloperPopup");
        // Deleting clears the "General" pref and closes the popup.
        host.Run("call MapUIManager.DeleteLocalData");
        Assert.Equal("", PlayerPrefs.GetString("General"));
        Assert.False(Ui.developerPopup.activeSelf);

        host.Run("call MapUIManager.ResetAdTime");
        // Resetting puts the last reward video time about an hour back, within a minute either
        // way.
        Assert.InRange((DateTime.Now - Game.Instance.LastRewardVideoTime).TotalMinutes, 59, 61);
        host.Run("call MapUIManager.ResetDailyRewardDay");
        // Resetting the daily reward day opens its popup right away.
        Assert.True(Shown(Ui.dailyRewardPopup));
    }

    [Fact]
    public void CreditsOpenFromTheTopAndClose()
    {
        GameHost host = CoreTests.MapHost();
        Transform credits = Ui.creditsPopup.transform.Find("Scroll").GetChild(0);
        // The content is scrolled away first, to show that opening the credits puts it back at the
        // top (-1000).
        credits.localPosition = new Vector3(0, 800, 0);
        host.Run("call MapUIManager.ShowCreditsPopup");
        Assert.True(Ui.creditsPopup.activeSelf);
        Assert.Equal(-1000, credits.localPosition.y);
        host.Run("call MapUIManager.HideCreditsPopup");
        Assert.False(Ui.creditsPopup.activeSelf);
    }

    [Fact]
    public void TutorialShowsTheMascotAndOpensLevelOneOnlyAtLevelOne()
    {
        GameHost host = new GameHost(CoreTests.TempPrefs());
        // A fresh save starts the map tutorial: the mascot appears and level 1's popup opens
        // without an exit button, and the daily reward is held back.
        host.Run("scene Map");
        Assert.True(GameObject.Find("Mascot") && GameObject.Find("ChatBubble"));
        Assert.True(Shown(Ui.levelPopup));
        Assert.False(Ui.levelPopup.transform.Find("ExitButton").gameObject.activeSelf);
        Assert.False(Shown(Ui.dailyRewardPopup));

        // At level 2 there is no tutorial, so no mascot and no popup appear.
        CoreTests.MapHost(2);
        Assert.False(GameObject.Find("Mascot"));
        Assert.False(Ui.anyPopupOpen);
    }
}
