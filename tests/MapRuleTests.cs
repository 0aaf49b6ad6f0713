/*
 * Checks the numeric rules behind the Map by driving a GameHost with commands such as "call",
 * "tap" and "scene", or by calling managers such as AwardManager directly, then reading the
 * results off Game.Instance. The expected values rest on a fresh save holding 50 gold, 3 of each
 * booster and a 1800 second heart refill period. Most tests build a new host first, because that
 * host is what makes the Game and manager singletons the assertions read.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the Map's jobs rest on: what each purchase credits, the heart price, the time based
/// awards, the cloud load answers, the achievement milestones and the generated level tiers.
/// </summary>
public class MapRuleTests
{
    [Theory]
    [InlineData("BuyGold15", 15, 0, "PRODUCT_GOLD_15")]
    [InlineData("BuyGold50", 50, 0, "PRODUCT_GOLD_50")]
    [InlineData("BuyGold100", 100, 0, "PRODUCT_GOLD_100")]
    [InlineData("BuyGold250", 250, 0, "PRODUCT_GOLD_250")]
    [InlineData("BuyGold500", 500, 0, "PRODUCT_GOLD_500")]
    [InlineData("BuyGold1000", 1000, 0, "PRODUCT_GOLD_1000")]
    [InlineData("BuyPack1", 60, 1, "PRODUCT_PACK_1")]
    [InlineData("BuyPack2", 100, 3, "PRODUCT_PACK_2")]
    [InlineData("BuyPack3", 250, 5, "PRODUCT_PACK_3")]
    [InlineData("BuyPack4", 500, 10, "PRODUCT_PACK_4")]
    public void PaidPurchaseCreditsItsProduct(string method, int gold, int boosters, string log)
    {
        // A fresh save starts at 50 gold and 3 of each booster, so each expected value below adds
        // the product's credit to those bases.
        GameHost host = new GameHost(CoreTests.TempPrefs());
        // Arms the purchasing stub so the next purchase is paid; without it the gold shop test
        // shows that nothing is credited.
        UnityPurchasing.PayNextPurchase();
        host.Run("call IAPManager." + method);
        Assert.Equal(50 + gold, Game.Instance.Gold);
        Assert.Equal(3 + boosters, Game.Instance.Booster1);
        Assert.Equal(3 + boosters, Game.Instance.Booster4);
        // Each credited purchase appends a comma and its product name to IAPLog, so only the tail
        // is checked.
        Assert.EndsWith("," + log, Game.Instance.IAPLog);
    }

    [Fact]
    public void AHeartSpentAfterHoursAtFullComesBackOnlyAfterARefillPeriod()
    {
        GameHost host = CoreTests.MapHost(3);
        // With hearts full, an old reward time must not count: after one heart is spent the refill
        // countdown starts over from a full period.
        Game.Instance.LastFreeHeartRewardTime = DateTime.Now.AddHours(-2);
        host.Run("tap Level 3");
        host.Run("call LevelGeneratorWithDifficulty.LoadLevelFromButton");
        host.Run("scene Map");
        Assert.Equal(6, Game.Instance.Heart);
        // The alternation allows for a clock tick, so either 30:00 or a value starting 29:5
        // passes.
        Assert.Matches("HeartCountdownText: (30:00|29:5)", host.Run("show"));
    }

    [Fact]
    public void EachWholeRefillPeriodGivesAHeartUpToSeven()
    {
        new GameHost(CoreTests.TempPrefs());
        // 3700 seconds ago is two whole 1800 second periods plus 100 seconds, which should give 2
        // hearts (3 to 5) and move the stamp forward exactly 3600 seconds.
        DateTime last = DateTime.Now.AddSeconds(-(2 * 1800 + 100));
        Game.Instance.Heart = 3;
        Game.Instance.LastFreeHeartRewardTime = last;
        // RemainingTime applies the refill as a side effect; the rest of the period is 1800 - 100
        // = 1700 seconds, and the low bound allows for test time.
        Assert.InRange(AwardManager.Instance.RemainingTime(), 1695, 1700);
        Assert.Equal(5, Game.Instance.Heart);
        Assert.Equal(last.AddSeconds(3600), Game.Instance.LastFreeHeartRewardTime);

        // Five whole periods from 5 hearts would give 10, but the count stops at 7.
        Game.Instance.LastFreeHeartRewardTime = DateTime.Now.AddSeconds(-5 * 1800);
        AwardManager.Instance.RemainingTime();
        Assert.Equal(7, Game.Instance.Heart);
    }

    [Fact]
    public void DailyRewardCyclesFourDaysWithGoldOnDayFourAndDoubles()
    {
        CoreTests.MapHost();
        Game.Instance.DailyRewardDay = 3;
        // Day 3 advances to day 4, and with doubling the gold goes from 50 to 150, which matches
        // the x100 label.
        AwardManager.Instance.GiveDailyReward(true);
        Assert.Equal(4, Game.Instance.DailyRewardDay);
        Assert.Equal(150, Game.Instance.Gold);
        Assert.True(MapTests.Ui.rewardCoin.activeSelf);
        Assert.Equal("x100", MapTests.Ui.boosterRewardPopup.transform.Find("AmountText").GetComponent<Text>().text);

        MapTests.Ui.HideBoosterRewardPopup();
        // After day 4 the day wraps to 1, and the undoubled reward gives one Booster1 (3 to 4).
        AwardManager.Instance.GiveDailyReward(false);
        Assert.Equal(1, Game.Instance.DailyRewardDay);
        Assert.Equal(4, Game.Instance.Booster1);

        MapTests.Ui.HideBoosterRewardPopup();
        // Doubling day 1's reward gives two Booster2 (3 to 5) and shows the jump icon.
        AwardManager.Instance.GiveDailyReward(true);
        Assert.Equal(5, Game.Instance.Booster2);
        Assert.True(MapTests.Ui.rewardJump.activeSelf);
    }

    [Fact]
    public void DailyRewardWaitsADay()
    {
        new GameHost(CoreTests.TempPrefs());
        // Twenty-three hours is short of a day, so the reward is not ready yet.
        Game.Instance.LastDailyRewardTime = DateTime.Now.AddHours(-23);
        Assert.False(AwardManager.Instance.ReadyDailyReward());
    }

    [Fact]
    public void CloudLoadReportsDamagedDataLowLevelAndNoSignIn()
    {
        GameHost host = CoreTests.MapHost();
        // Nothing has been saved to the cloud yet, so a load reports damaged data.
        host.Run("call MapUIManager.LoadFromCloud");
        Assert.Equal("Damaged data", MapTests.CloudInfo());

        // The local data is written first so that the cloud save has something to upload; loading
        // it back at the same level reports "Low level".
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        host.Run("call MapUIManager.SaveToCloud");
        host.Run("call MapUIManager.LoadFromCloud");
        Assert.Equal("Low level", MapTests.CloudInfo());

        // Makes the next sign-in fail, so the following load shows the localized auth failure
        // text.
        PlayGamesPlatform.SignInFails = true;
        host.Run("call GPSManager.OnConnectClick");
        host.Run("call MapUIManager.LoadFromCloud");
        Assert.Equal(Localization.Instance.languageStrings["AUTH_FAILED"], MapTests.CloudInfo());
    }

    [Theory]
    [InlineData(9, 0)]
    [InlineData(500, 10)]
    public void MapStartUnlocksEveryMilestoneReached(int level, int count)
    {
        new GameHost(CoreTests.TempPrefs());
        Game.Instance.Level = level;
        new GameObject("Achievements").AddComponent<AchievementManager>();
        // One frame runs the component's start, which is where milestones are unlocked from
        // Game.Instance.Level.
        Engine.Frame();
        IAchievement[] unlocked = null;
        // The callback is expected to run before the call returns, which is what fills unlocked in
        // time for the assert.
        Social.LoadAchievements(list => unlocked = list);
        Assert.Equal(count, unlocked.Count(a => a.completed));
    }

    [Theory]
    [InlineData(5, 0, 15, 20, 2, 2)]
    [InlineData(14, 0, 24, 30, 5, 3)]
    [InlineData(14, 2, 15, 20, 2, 2)]
    [InlineData(53, 0, 55, 62, 17, 6)]
    public void GeneratedLevelsFollowTheTierOfTheirLevel(int level, int failed, int minPaths, int maxPaths, int items, int hearts)
    {
        new GameHost(CoreTests.TempPrefs());
        GameObject generator = new GameObject("Generator");
        generator.AddComponent<Level>();
        generator.AddComponent<LevelGeneratorWithDifficulty>();
        // The frame lets both components start before the level and failure count are set.
        Engine.Frame();
        Game.Instance.Level = level;
        Game.Instance.levelFailedNumber = failed;
        LevelGeneratorWithDifficulty.Instance.LoadLevel(LoadLevelType.CREATE);
        Assert.InRange(Level.Instance.Paths, minPaths, maxPaths);
        Assert.InRange(Level.Instance.Moves, 1, Level.Instance.Paths - 1);
        Assert.Equal(items, Level.Instance.RequiredItems.Count);
        Assert.Equal(hearts, Level.Instance.Hearts);
        // Creating a level resets the failure count, so the next level is built at its own tier.
        Assert.Equal(0, Game.Instance.levelFailedNumber);
    }
}
