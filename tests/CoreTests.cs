/*
 * Drives the game end to end through GameHost, which is built on a prefs file and fed text
 * commands such as wait, scene, call, tap and frames, and then checks the Game, Level and
 * controller singletons it leaves behind. A second GameHost on the same prefs path is how a later
 * run is tested: what the first host wrote must come back in Game.Instance. Each test that builds
 * a host gives it a fresh temp path, so those tests don't share saved data. LevelTests and
 * LevelRuleTests also use TempPrefs and MapHost to reach the Map and the levels.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Main's jobs (start, quit), the save format, the path distance, the timed level, web time,
/// LocaleText, the TextMesh Pro sample and sound.
/// </summary>
public class CoreTests
{
    /// <summary>
    /// Gives a new unique path under the temp folder on each call. The file is not created here, so
    /// a host on it starts with no saved data unless the test writes the file first, as the
    /// damaged-save test does.
    /// </summary>
    public static string TempPrefs()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        return path;
    }

    /// <summary>
    /// A Map with no popup open at its start: past level 1 (no tutorial popup) and today's daily
    /// reward claimed.
    /// </summary>
    public static GameHost MapHost(int level = 5)
    {
        GameHost host = new GameHost(TempPrefs());
        Game.Instance.Level = level;
        Game.Instance.DailyRewardDay = 1;
        Game.Instance.LastDailyRewardTime = DateTime.Now;
        // The level and today's claimed reward are set before the Map loads, so they are already
        // in place when the Map decides which popup to open.
        host.Run("scene Map");
        return host;
    }

    [Fact]
    public void FirstRunSavesDefaultsAndLaterRunsReadThemBack()
    {
        string prefs = TempPrefs();
        // Six seconds of waiting take a fresh host on to the Main scene. The values checked next
        // are the defaults a first run writes.
        new GameHost(prefs).Run("wait 6");
        Assert.Equal("Main", Engine.ActiveSceneName);
        Assert.Equal(1, Game.Instance.Level);
        Assert.Equal(50, Game.Instance.Gold);
        Assert.Equal(7, Game.Instance.Heart);
        Assert.True(Game.Instance.Music);

        Game.Instance.Level = 12;
        Game.Instance.Gold = 99;
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        // The written file must not hold this string as plain text.
        Assert.DoesNotContain("MP270418", File.ReadAllText(prefs));

        // Only the constructor runs here: building a host on the same file is enough to read Level
        // and Gold back.
        new GameHost(prefs);
        Assert.Equal(12, Game.Instance.Level);
        Assert.Equal(99, Game.Instance.Gold);
    }

    [Fact]
    public void QuitSavesEverythingForTheNextRunEvenInAnotherCulture()
    {
        string prefs = TempPrefs();
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // German formats use a comma for decimals. If the save followed the current culture, a
            // value written as 0,025 would read back as 25 under en-US, so saving in de-DE and
            // loading in en-US checks that it doesn't.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            GameHost host = new GameHost(prefs);
            Game.Instance.Sound = false;
            Game.Instance.IAPLog = "||log";
            Game.Instance.DailyRewardDay = 3;
            // A day past 12 means a swapped day and month can't go unnoticed when the date is read
            // back. The assignment's value is kept to compare with later.
            DateTime claimed = Game.Instance.LastDailyRewardTime = new DateTime(2026, 12, 13, 20, 15, 0);
            // Ninety seconds of play give the TotalPlayTime checked below, and quit has to write
            // every value set above.
            host.Run("wait 90");
            host.Run("quit");

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            new GameHost(prefs);
            Assert.False(Game.Instance.Sound);
            Assert.Equal("||log", Game.Instance.IAPLog);
            Assert.Equal(3, Game.Instance.DailyRewardDay);
            Assert.Equal(claimed, Game.Instance.LastDailyRewardTime);
            // Play time is kept in hours: 90 / 3600 = 0.025, with a narrow band for frame steps.
            Assert.InRange(Game.Instance.TotalPlayTime, 0.024f, 0.026f);
        }
        finally
        {
            // Restores the thread's culture so that later tests on this thread don't run under
            // en-US.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ShortestPathFollowsThePathNotAcrossIt()
    {
        Engine.Reset();
        LevelDesignController design = new GameObject("Design").AddComponent<LevelDesignController>();
        // A U: 11-12-13 down to 33-32-31. Tile 21 is not a path, so 11 to 31 takes six steps.
        design.pathArray = new ArrayList { "11", "12", "13", "23", "33", "32", "31" };
        Assert.Equal(6, design.FindShortestPath(1, 1, 3, 1));
        // Along the top arm, 11-12-13, the distance is two steps.
        Assert.Equal(2, design.FindShortestPath(1, 1, 1, 3));
    }

    [Fact]
    public void TimedLevelShowsItsGoalsStartsOnceADayAndEndsWhenTimeIsUp()
    {
        GameHost host = MapHost();
        // Two days since the last timed level makes it ready. Writing that old time to the save
        // means the fresh time checked at the end can only come from starting the level.
        Game.Instance.LastDailyCountdownLevelTime = DateTime.Now.AddDays(-2);
        DataSaveManager.Instance.WriteLocal(WriteDataType.Gameplay);
        host.Run("tap Level 5");
        // Closing the numbered level's start popup leaves a level with moves. The zero moves below
        // therefore show that the countdown popup built its own level.
        host.Run("call MapUIManager.HideStartLevelPopup");
        Assert.True(Level.Instance.Moves > 0);
        string popup = host.Run("call MapUIManager.ShowCountdownLevelPopup") + host.Run("frames 5") + host.Run("show");
        // Mode 3 is the timed level: no moves, and five goals, three of them fruit.
        Assert.Equal(3, Level.Instance.Mode);
        Assert.Equal(0, Level.Instance.Moves);
        Assert.Equal(5, Level.Instance.RequiredItems.Count);
        Assert.Equal(3, Level.Instance.RequiredItems.Count(i => i.tagName == "CollectableItem"));
        Assert.Contains("StartGameButton", popup);
        // The countdown is hidden because the level is ready to start.
        Assert.False(MapUIManager.Instance.countdownLevelPopup.transform.Find("Countdown").gameObject.activeSelf);

        host.Run("call MapUIManager.StartCountdownLevel");
        host.Run("frames 3");
        Assert.Equal("Level", Engine.ActiveSceneName);
        // The timed level lasts 90 seconds. The three frames since the start have already taken a
        // little off, so the timer reads 89 or 90.
        Assert.True(Level.Instance.Time < 90);
        string timer = UIController.Instance.timer.GetComponent<Text>().text;
        Assert.True(int.Parse(timer) <= 90 && int.Parse(timer) >= 89);
        Assert.False(GameMechanicController.Instance.gameEnd);

        // Ninety-one seconds pass the limit. The level ends with no offer popup, goes straight to
        // Retry, and leaves the gold at the default 50.
        host.Run("wait 91");
        Assert.True(GameMechanicController.Instance.gameEnd);
        Assert.False(AnimationManager.Instance.IsVisible(UIController.Instance.offerPopup));
        Assert.Contains("Label: Retry", host.Run("show"));
        Assert.Equal(50, Game.Instance.Gold);

        // Retrying a timed level goes back to the Map instead of reloading the level.
        host.Run("call ButtonEvents.ReLoadLevel");
        host.Run("frames 1");
        Assert.Equal("Map", Engine.ActiveSceneName);
        host.Run("call MapUIManager.ShowCountdownLevelPopup");
        Transform countdown = MapUIManager.Instance.countdownLevelPopup.transform;
        // The level was started today, so the button is hidden and the countdown shows almost a
        // full day: 23:59:59 less the seconds used, 23 : 5x.
        Assert.False(countdown.Find("StartGameButton").gameObject.activeSelf);
        Assert.StartsWith("23 : 5", countdown.Find("Countdown").GetChild(0).GetComponent<Text>().text);
        // Starting again on the same day stays on the Map.
        host.Run("call MapUIManager.StartCountdownLevel");
        Assert.Equal("Map", Engine.ActiveSceneName);

        // A new host reads the saved start time, which must be within a minute of now.
        new GameHost(PlayerPrefs.FilePath);
        Assert.InRange((DateTime.Now - Game.Instance.LastDailyCountdownLevelTime).TotalMinutes, 0, 1);
    }

    [Fact]
    public void APausedTimedLevelKeepsItsTime()
    {
        GameHost host = MapHost();
        Game.Instance.LastDailyCountdownLevelTime = DateTime.Now.AddDays(-2);
        host.Run("call MapUIManager.ShowCountdownLevelPopup");
        host.Run("call MapUIManager.StartCountdownLevel");
        host.Run("frames 3");
        // Opening settings pauses the level, so five seconds leave Time unchanged. After closing,
        // one second lowers it.
        host.Run("call ButtonEvents.Settings");
        float time = Level.Instance.Time;
        host.Run("wait 5");
        Assert.Equal(time, Level.Instance.Time);

        host.Run("call ButtonEvents.CloseSettings");
        host.Run("wait 1");
        Assert.True(Level.Instance.Time < time);
    }

    [Fact]
    public void DamagedSavesStartOnTheDefaultsAndADamagedCloudSaveSaysDamagedData()
    {
        string prefs = TempPrefs();
        // A General entry that can't be read as saved data.
        File.WriteAllText(prefs, "{\"General\":\"damaged\"}");
        GameHost host = new GameHost(prefs);
        Game game = Game.Instance;
        // The host falls back to the defaults: level 1, 50 gold, 7 hearts and 3 of each booster.
        Assert.Equal(new[] { 1, 50, 7, 3, 3, 3, 3 }, new[] { game.Level, game.Gold, game.Heart, game.Booster1, game.Booster2, game.Booster3, game.Booster4 });

        host.Run("scene Map");
        host.Run("call MapUIManager.SaveToCloud");
        host.Run("call MapUIManager.LoadFromCloud");
        // The cloud copy of the damaged save fails to load with this message, and cloudProcess is
        // cleared even so.
        Assert.Equal("Damaged data", MapTests.CloudInfo());
        Assert.False(MapUIManager.Instance.cloudProcess);
    }

    [Fact]
    public void CountdownReadinessAndTimeLeftCountFrom235959()
    {
        GameHost host = MapHost();
        // One hour after the start the level isn't ready, and 23:59:59 less an hour leaves 22 : 59
        // : 59.
        Game.Instance.LastDailyCountdownLevelTime = DateTime.Now.AddSeconds(-3600);
        Assert.False(AwardManager.Instance.ReadyCountdownLevel());
        Assert.Equal("22 : 59 : 59", MapUIManager.Instance.GetCountdownLevelTime());
        // 86399 seconds is 23:59:59, the point at which the level is ready again.
        Game.Instance.LastDailyCountdownLevelTime = DateTime.Now.AddSeconds(-86399);
        Assert.True(AwardManager.Instance.ReadyCountdownLevel());
    }

    [Fact]
    public void CountdownAndStartPopupsMergeGoalsWithoutChangingTheLevelsItemsAndReopenWithTheirSlots()
    {
        // Level 14 draws two fruits, of one kind or two.
        GameHost host = MapHost(14);
        // Counts the distinct fruit names among the goals, leaving enemies out.
        int Kinds() => Level.Instance.RequiredItems.Where(i => i.tagName == "CollectableItem").Select(i => i.itemName).Distinct().Count();
        // Tries seeds 1, 2, 3 and so on, regenerating each time, until the goals hold the wanted
        // number of fruit kinds, and returns that seed. The test then reseeds with it so that the
        // next generation draws the same goals.
        int Seed(System.Action generate, int kinds)
        {
            int seed = 0;
            do
            {
                UnityEngine.Random.InitState(++seed);
                generate();
            }
            while (Kinds() != kinds);
            return seed;
        }
        void Timed() => CountdownLevelGenerator.Instance.LoadLevel(LoadLevelType.CREATE);
        void Numbered()
        {
            // Mode is left at 3, the timed value, so the later check for Mode 1 shows that the
            // start popup reset it.
            Level.Instance.Mode = 3;
            LevelGeneratorWithDifficulty.Instance.LoadLevel(LoadLevelType.CREATE);
        }

        UnityEngine.Random.InitState(Seed(Timed, 2));
        host.Run("call MapUIManager.ShowCountdownLevelPopup");
        // Every goal still totals 1. The popup shows a repeated fruit as one slot reading 2 but
        // leaves the items as they are.
        Assert.All(Level.Instance.RequiredItems, item => Assert.Equal(1, item.totalAmount));
        Transform popup = MapUIManager.Instance.countdownLevelPopup.transform;
        // Two kinds fill two slots and leave the third hidden. The button is hidden because the
        // timed level isn't ready yet.
        Assert.False(popup.Find("RequiredImage3").gameObject.activeSelf);
        Assert.False(popup.Find("StartGameButton").gameObject.activeSelf);
        string[] amounts = new[] { "RequiredImage1", "RequiredImage2" }
            .Select(n => popup.Find(n + "/AmountBackgroundImage").GetChild(0).GetComponent<Text>().text).ToArray();
        Assert.Contains("2", amounts);

        // Reopened with three kinds once the timed level is ready.
        host.Run("call MapUIManager.HideCountdownLevelPopup");
        Game.Instance.LastDailyCountdownLevelTime = DateTime.Now.AddDays(-2);
        UnityEngine.Random.InitState(Seed(Timed, 3));
        host.Run("call MapUIManager.ShowCountdownLevelPopup");
        // The level is ready now and has three kinds: the third slot and the button show, and the
        // countdown is hidden.
        Assert.True(popup.Find("RequiredImage3").gameObject.activeSelf);
        Assert.True(popup.Find("StartGameButton").gameObject.activeSelf);
        Assert.False(popup.Find("Countdown").gameObject.activeSelf);

        // Opening the start popup over the timed level builds the numbered level again.
        int twoKinds = Seed(Numbered, 2);
        UnityEngine.Random.InitState(Seed(Numbered, 1));
        Numbered();
        host.Run("call MapUIManager.HideCountdownLevelPopup");
        host.Run("call MapUIManager.ShowStartLevelPopup");
        // The one-kind numbered level fills one slot only.
        Assert.False(MapUIManager.Instance.levelPopup.transform.Find("RequiredImage2").gameObject.activeSelf);
        host.Run("call MapUIManager.HideStartLevelPopup");
        host.Run("call MapUIManager.ShowCountdownLevelPopup");
        host.Run("call MapUIManager.HideCountdownLevelPopup");
        UnityEngine.Random.InitState(twoKinds);
        // After reseeding for two kinds, the start popup must show a second slot and Mode 1. That
        // means it built the numbered level again instead of keeping the timed one opened just
        // before.
        host.Run("call MapUIManager.ShowStartLevelPopup");
        Assert.Equal(1, Level.Instance.Mode);
        Assert.True(MapUIManager.Instance.levelPopup.transform.Find("RequiredImage2").gameObject.activeSelf);
    }

    [Fact]
    public void WebTimeComesFromTheTimeServerAndASetBackClockResetsHearts()
    {
        new GameHost(TempPrefs());
        TimeManager.Instance.GetTimeFromWeb();
        // Steps frames for at most 500 × 10 ms, five seconds, until the web time arrives.
        for (int i = 0; i < 500 && TimeManager.Instance.webTime == default; i++)
        {
            Thread.Sleep(10);
            Engine.Frame();
        }
        // The server's time must be within a minute of the local clock, or up to a second ahead of
        // it.
        Assert.InRange((DateTime.Now - TimeManager.Instance.webTime).TotalSeconds, -1, 60);

        Game.Instance.LastFreeHeartRewardTime = DateTime.Now.AddSeconds(-100);
        // A hundred seconds since the last free heart gives 100, or 101 if a second ticks over.
        Assert.InRange(TimeManager.Instance.GetThePassingTime(), 100, 101);
        Game.Instance.LastFreeHeartRewardTime = DateTime.Now.AddHours(1);
        // A last free heart dated in the future means the clock was set back: the passing time is
        // 0 and the hearts drop to 0.
        Assert.Equal(0, TimeManager.Instance.GetThePassingTime());
        Assert.Equal(0, Game.Instance.Heart);
    }

    [Fact]
    public void LocaleTextShowsItsKeyInTheLoadedLanguageAndLogsAMissingKey()
    {
        GameHost host = MapHost();
        LocaleText locale = UnityEngine.Object.FindObjectOfType<LocaleText>();
        Assert.Equal(Localization.Instance.languageStrings["MAP_TITLE"], locale.GetComponent<Text>().text);
        Assert.NotEmpty(locale.GetComponent<Text>().text);

        // Console output is captured so the log can be read. The finally block puts the real
        // console back even if the frame throws.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            LocaleText missing = new GameObject("Missing").AddComponent<LocaleText>();
            // The Text is added before the frame, so the LocaleText has one when the frame runs.
            missing.gameObject.AddComponent<Text>();
            missing.localizationKey = "NO_SUCH_KEY";
            Engine.Frame();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("NO_SUCH_KEY is not loaded! Missing", log.ToString());
    }

    [Fact]
    public void Benchmark03SpawnsTextMeshProOrTextMeshObjects()
    {
        Engine.Reset();
        Scenes.Benchmark();
        Engine.Frame();
        TextMeshPro[] spawned = Engine.Objects.Select(g => g.GetComponent<TextMeshPro>()).Where(t => t != null).ToArray();
        // By default the sample spawns 12 TextMesh Pro objects, each showing @.
        Assert.Equal(12, spawned.Length);
        Assert.All(spawned, t => Assert.Equal("@", t.text));

        Engine.Reset();
        Scenes.Benchmark();
        Benchmark03 benchmark = UnityEngine.Object.FindObjectOfType<Benchmark03>();
        // These are set before the first frame so the spawn uses them: three TextMesh objects, all
        // sharing the font's material.
        benchmark.SpawnType = 1;
        benchmark.NumberOfNPC = 3;
        Engine.Frame();
        TextMesh[] meshes = Engine.Objects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
        Assert.Equal(3, meshes.Length);
        Assert.All(meshes, t => Assert.Same(benchmark.TheFont.material, t.GetComponent<Renderer>().sharedMaterial));
    }

    [Fact]
    public void SoundPlaysEachScenesMusicAndEffectsOnlyWhileSoundIsOn()
    {
        GameHost host = new GameHost(TempPrefs());
        SoundController sound = SoundController.Instance;
        // The first AudioSource carries the music, and each played effect adds one more source.
        AudioSource music = sound.GetComponents<AudioSource>()[0];
        Assert.Equal("intro", music.clip.name);
        Assert.True(music.isPlaying);

        Game.Instance.Level = 5;
        Game.Instance.DailyRewardDay = 1;
        Game.Instance.LastDailyRewardTime = DateTime.Now;
        host.Run("scene Map");
        Assert.Equal("mapBackground", music.clip.name);

        // With sound off, playing an effect adds no source.
        Game.Instance.Sound = false;
        sound.PlaySound(sound.menuClick);
        Assert.Single(sound.GetComponents<AudioSource>());

        Game.Instance.Sound = true;
        sound.PlaySound(sound.menuClick);
        sound.PlaySound(sound.boom, 0.5f);
        Assert.Equal(3, sound.GetComponents<AudioSource>().Length);
        // Stopping all sounds and running one frame remove the effect sources. The music source
        // stays but is stopped.
        sound.StopAllSounds();
        host.Run("frames 1");
        Assert.Same(music, sound.GetComponents<AudioSource>().Single());
        Assert.False(music.isPlaying);

        sound.PlaySound(sound.menuClick);
        // An effect's source is gone 1.5 seconds after it plays.
        host.Run("wait 1.5");
        Assert.Single(sound.GetComponents<AudioSource>());
    }
}
