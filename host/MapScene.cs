/*
 * Builds the Map scene: a camera, a scrolling container of backgrounds carrying level stones, a
 * top bar, buttons and popups on the UI canvas. It then fills MapUIManager, SwipeManager and the
 * other managers' fields with those objects. GoldShop and Popup are shared with the level scenes,
 * so a change there affects both. Names matter throughout, because the host's tap, type and show
 * commands find objects by name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Map scene as scene-inventory.md §2 lists it: the scrolling map of 50 backgrounds with 500
/// level stones, the top bar, the popups, and the managers in their Start order.
/// </summary>
public static partial class Scenes
{
    public static void Map()
    {
        Build.Object("Main Camera").At(540, 960).Tagged("MainCamera").AddComponent<Camera>();

        // The map: Background1..50 stacked one screen high each inside the scrolling container,
        // ten stones on each (SwipeManager sets the same offsets again in its Start).
        GameObject backgroundCanvas = Build.Object("BackgroundCanvas").At(540, 960, 1080, 1920);
        backgroundCanvas.AddComponent<CanvasScaler>();
        // Maps is the container the host's scroll command moves; SwipeManager also receives it
        // below.
        GameObject maps = Build.Object("Maps", backgroundCanvas).At(0, 0, 1080, 1920);
        GameObject[] backgrounds = new GameObject[50];
        // Stone x positions for one background, zigzagging left to right and back.
        float[] stoneX = { -300, -100, 100, 300, 100, -100, -300, -100, 100, 300 };
        for (int i = 0; i < 50; i++)
        {
            // Every background after the first is centred at 1920 i - 1 and is 1922 tall.
            // Background2 spans 958 to 2880 while Background1 spans -960 to 960, so neighbours
            // overlap by two units.
            backgrounds[i] = Build.Image("Background" + (i + 1), maps).At(0, i == 0 ? 0 : 1920 * i - 1, 1080, i == 0 ? 1920 : 1922);
            for (int j = 0; j < 10; j++)
            {
                // Stones climb 190 apart, from y -850 to 860. All 500 are named "Level", so in
                // build order the n-th is on Background((n - 1) / 10 + 1) at index (n - 1) % 10.
                // Level 23 is Background3's third stone, at (100, -470).
                GameObject stone = Build.Image("Level", backgrounds[i]).At(stoneX[j], -850 + 190 * j, 160, 160);
                stone.AddComponent<LevelButtonManager>();
                // Each stone carries a TMP Number text, which show prints whenever it is visible.
                Build.Tmp("Number", stone);
            }
        }
        // The flag MapUIManager copies onto every fifth stone; it waits below the first screen.
        Build.Image("CheckPointFlag", maps).At(0, -2000, 60, 90).GetComponent<Image>().sprite = new Sprite { name = "flag" };

        GameObject ui = Build.Object("UICanvas").At(540, 960, 1080, 1920);
        Build.Text("Title", ui).At(0, 900, 600, 80).AddComponent<LocaleText>().localizationKey = "MAP_TITLE";
        GameObject heartBar = Build.Image("HeartBar", ui).At(-380, 820, 280, 90);
        GameObject heartText = Build.Text("HeartText", heartBar).At(-90, 0, 80, 80);
        GameObject heartFullText = Build.Text("HeartFullText", heartBar).At(50, 0, 160, 80);
        heartFullText.AddComponent<LocaleText>().localizationKey = "HEART_BAR_FULL";
        // HeartFullText and HeartCountdownText occupy the same spot in the heart bar.
        GameObject heartCountdownText = Build.Text("HeartCountdownText", heartBar).At(50, 0, 160, 80);
        GameObject heartPlusButton = Build.Button("HeartPlusButton", heartBar).At(130, 0, 60, 60);
        GameObject goldBar = Build.Image("GoldBar", ui).At(0, 820, 280, 90);
        GameObject goldText = Build.Text("GoldText", goldBar);
        Build.Button("GoldPlusButton", goldBar).At(130, 0, 60, 60);
        GameObject starBar = Build.Image("StarBar", ui).At(380, 820, 280, 90);
        GameObject starText = Build.Text("StarText", starBar);
        Build.Button("SettingsButton", ui).At(-440, -860, 120, 120);
        Build.Button("CountdownLevelButton", ui).At(440, -860, 120, 120);
        Build.Button("DeveloperButton", ui).At(440, 700, 80, 80);
        // Only the leaderboard button gets MapButtonSounds.
        Build.Button("LeaderboardButton", ui).At(-440, -720, 120, 120).AddComponent<MapButtonSounds>();
        GameObject mascot = Build.Image("Mascot", ui).At(-300, -600, 300, 300);
        GameObject chatBubble = Build.Image("ChatBubble", ui).At(100, -450, 500, 200);
        Build.Text("ChatText", chatBubble, "Tap the golden stone to play!");

        GameObject settingsPopup = Build.Image("SettingsPopup", ui).At(0, 0, 800, 900);
        Build.Text("SettingsTitle", settingsPopup, "Settings").At(0, 380);
        // Each switch is a Scrollbar with a Label child.
        Build.Text("Label", Build.Scrollbar("MusicOnOff", settingsPopup).At(100, 200, 200, 60), "Music");
        Build.Text("Label", Build.Scrollbar("SoundOnOff", settingsPopup).At(100, 80, 200, 60), "Sound");
        Build.Button("CloudButton", settingsPopup, "Cloud").At(0, -60, 400, 90);
        Build.Button("AchievementsButton", settingsPopup, "Achievements").At(0, -170, 400, 90);
        Build.Button("CreditsButton", settingsPopup, "Credits").At(0, -280, 400, 90);
        Build.Button("SettingsCloseButton", settingsPopup).At(360, 410, 80, 80);
        // Build.Hide at the end of each popup's block leaves that popup transparent, so show skips
        // it until a script reveals it.
        Build.Hide(settingsPopup);

        GameObject goldShop = GoldShop(ui, out GameObject goldAmountInShop, out GameObject goldShopScroll);

        GameObject heartShop = Build.Image("HeartShop", ui).At(0, 0, 800, 900);
        Build.Text("GoldAmount", Build.Image("GoldAmountInfo", heartShop).At(0, 350, 300, 80));
        Build.Button("BuyOption1", Build.Image("Option1", heartShop).At(0, 100, 600, 200), "Watch ad");
        // BuyOption2 starts with empty text.
        Build.Button("BuyOption2", Build.Image("Option2", heartShop).At(0, -150, 600, 200), "");
        Build.Button("HeartShopCloseButton", heartShop).At(360, 410, 80, 80);
        Build.Hide(heartShop);

        GameObject developerPopup = Build.Image("DeveloperPopup", ui).At(0, 0, 1000, 1700);
        // These names are what the host's type command looks up. The fields stack 110 apart, from
        // SeedInput at y 700 down to LanguageInput at y -180.
        string[] inputs = { "SeedInput", "GoldInput", "LevelInput", "StarInput", "Booster1Input", "Booster2Input", "Booster3Input", "Booster4Input", "LanguageInput" };
        for (int i = 0; i < inputs.Length; i++)
        {
            Build.Input(inputs[i], developerPopup).At(0, 700 - 110 * i, 600, 90);
        }
        Build.Text("DebugText", developerPopup).At(0, -380, 900, 160);
        Build.Text("CloudSaveText", developerPopup).At(0, -560, 900, 160);
        Build.Button("SaveDeveloperButton", developerPopup, "Save").At(-300, -750, 250, 90);
        Build.Button("DeleteDataButton", developerPopup, "Delete data").At(0, -750, 250, 90);
        Build.Button("DeveloperCloseButton", developerPopup, "Close").At(300, -750, 250, 90);

        GameObject levelPopup = Build.Image("LevelPopup", ui).At(0, 0, 800, 900);
        Build.Text("HeaderText", levelPopup).At(0, 350, 600, 100);
        RequiredImages(levelPopup);
        Build.Button("PlayButton", levelPopup, "Play").At(0, -300, 400, 120);
        Build.Button("ExitButton", levelPopup).At(360, 410, 80, 80);
        Build.Hide(levelPopup);

        GameObject infoPopup = Popup(ui, "InfoPopup", "Purchase completed");
        GameObject netConnectionPopup = Popup(ui, "NetConnectionPopup", "No internet connection");
        GameObject heartRewardPopup = Popup(ui, "HeartRewardPopup", "You got a heart");
        GameObject rewardVideoPopup = Popup(ui, "RewardVideoPopup", "Watch a video for a reward");

        GameObject boosterRewardPopup = Build.Image("BoosterRewardPopup", ui).At(0, 0, 700, 700);
        Build.Text("AmountText", boosterRewardPopup).At(0, -150, 300, 100);
        // Order matters: indices 0 to 5 become rewardHammer to rewardCoin on MapUIManager below.
        string[] rewards = { "RewardHammer", "RewardJump", "RewardPlus", "RewardSwap", "RewardHeart", "RewardCoin" };
        GameObject[] rewardIcons = new GameObject[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            rewardIcons[i] = Build.Image(rewards[i], boosterRewardPopup, null, false).At(0, 50, 200, 200);
            // Substring(6) strips "Reward", so RewardHammer is labelled "Hammer".
            Build.Text("Label", rewardIcons[i], rewards[i].Substring(6));
        }
        Build.Button("BoosterRewardOkButton", boosterRewardPopup, "OK").At(0, -280, 300, 100);
        Build.Hide(boosterRewardPopup);

        GameObject dailyRewardPopup = Build.Image("DailyRewardPopup", ui).At(0, 0, 900, 800);
        string[] dayRewards = { "Hammer", "Jump", "Plus", "Gold" };
        for (int i = 1; i <= 4; i++)
        {
            // Days sit at x -330, -110, 110 and 330; each has a Tick reading "claimed" that starts
            // inactive.
            GameObject day = Build.Image("Day" + i, dailyRewardPopup).At(-330 + 220 * (i - 1), 100, 200, 260);
            Build.Text("DayLabel", day, "Day " + i + ": " + dayRewards[i - 1]);
            Build.Text("TickText", Build.Image("Tick", day, null, false), "claimed");
        }
        Build.Button("ClaimButton", dailyRewardPopup, "Claim").At(-180, -250, 300, 110);
        Build.Button("DoubleRewardButton", dailyRewardPopup, "Double (ad)").At(180, -250, 300, 110);
        Build.Hide(dailyRewardPopup);

        GameObject countdownLevelPopup = Build.Image("CountdownLevelPopup", ui).At(0, 0, 800, 900);
        Build.Text("CountdownTitle", countdownLevelPopup, "Timed level").At(0, 350, 600, 100);
        RequiredImages(countdownLevelPopup);
        // The Countdown time display and StartGameButton share the spot (0, -300).
        Build.Text("Time", Build.Image("Countdown", countdownLevelPopup).At(0, -300, 400, 120));
        Build.Button("StartGameButton", countdownLevelPopup, "Start").At(0, -300, 400, 120);
        Build.Button("CountdownCloseButton", countdownLevelPopup).At(360, 410, 80, 80);
        Build.Hide(countdownLevelPopup);

        GameObject cloudPopup = Build.Image("CloudPopup", ui).At(0, 0, 800, 700);
        Build.Text("CloudInfo", cloudPopup).At(0, 150, 700, 200);
        Build.Button("CloudSaveButton", cloudPopup, "Save").At(-180, -150, 300, 110);
        Build.Button("CloudLoadButton", cloudPopup, "Load").At(180, -150, 300, 110);
        Build.Button("CloudCloseButton", cloudPopup).At(360, 310, 80, 80);
        Build.Hide(cloudPopup);

        GameObject levelLoadingScreen = Build.Image("LevelLoadingScreen", ui).At(0, 0, 1080, 1920);
        Build.Text("LoadingText", levelLoadingScreen, "Loading...");

        GameObject creditsPopup = Build.Image("CreditsPopup", ui).At(0, 0, 1080, 1920);
        // CreditsText is 3000 tall inside a 1700-tall Scroll, centred 1000 below the Scroll's
        // centre.
        Build.Text("CreditsText", Build.Object("Scroll", creditsPopup).At(0, 0, 1000, 1700), "Credits").At(0, -1000, 900, 3000);
        Build.Button("CreditsCloseButton", creditsPopup).At(470, 850, 80, 80);

        // Buttons wear a plain button picture, so the screen lists each by name.
        Sprite buttonSprite = new Sprite { name = "button" };
        // Including inactive children reaches buttons inside hidden popups. The loop must stay
        // after every popup is built, or buttons added later would miss the sprite.
        foreach (Button button in ui.GetComponentsInChildren<Button>(true))
        {
            button.GetComponent<Image>().sprite = buttonSprite;
        }

        // The managers, in the Start order the inventory gives (§2.1).
        GameObject generator = Build.Object("LevelGenerator");
        // Level and LevelGeneratorWithDifficulty share the LevelGenerator object.
        generator.AddComponent<Level>();
        generator.AddComponent<LevelGeneratorWithDifficulty>();

        // Every field gets one of the objects built above; the reward fields follow the rewards
        // array order.
        MapUIManager manager = Build.Object("MapUIManager").AddComponent<MapUIManager>();
        manager.uiCanvas = ui;
        manager.heartText = heartText;
        manager.heartFullText = heartFullText;
        manager.heartCountdownText = heartCountdownText;
        manager.goldText = goldText;
        manager.starText = starText;
        manager.goldAmountInShop = goldAmountInShop;
        manager.settingsPopup = settingsPopup;
        manager.goldShop = goldShop;
        manager.heartShop = heartShop;
        manager.developerPopup = developerPopup;
        manager.levelPopup = levelPopup;
        manager.infoPopup = infoPopup;
        manager.heartPlusButton = heartPlusButton;
        manager.netConnectionPopup = netConnectionPopup;
        manager.heartRewardPopup = heartRewardPopup;
        manager.rewardVideoPopup = rewardVideoPopup;
        manager.boosterRewardPopup = boosterRewardPopup;
        manager.dailyRewardPopup = dailyRewardPopup;
        manager.countdownLevelPopup = countdownLevelPopup;
        manager.cloudPopup = cloudPopup;
        manager.levelLoadingScreen = levelLoadingScreen;
        manager.rewardHammer = rewardIcons[0];
        manager.rewardJump = rewardIcons[1];
        manager.rewardPlus = rewardIcons[2];
        manager.rewardSwap = rewardIcons[3];
        manager.rewardHeart = rewardIcons[4];
        manager.rewardCoin = rewardIcons[5];
        manager.creditsPopup = creditsPopup;

        // SwipeManager also holds the gold shop and its scroll, both returned by GoldShop.
        SwipeManager swipe = Build.Object("SwipeManager").AddComponent<SwipeManager>();
        swipe.backgroundCanvas = backgroundCanvas;
        swipe.maps = maps;
        swipe.backgroundList = backgrounds;
        swipe.goldShop = goldShop;
        swipe.goldShopScroll = goldShopScroll;

        Build.Object("AchievementManager").AddComponent<AchievementManager>();
        Build.Object("CountdownLevelGenerator").AddComponent<CountdownLevelGenerator>();

        TutorialController tutorial = Build.Object("TutorialController").AddComponent<TutorialController>();
        tutorial.mascot = mascot;
        tutorial.chatBubble = chatBubble;
        // Empty arrays: the Map scene's tutorial has a mascot and bubble but no step texts or
        // arrows.
        tutorial.texts = new GameObject[0];
        tutorial.arrows = new GameObject[0];
    }

    /// <summary>
    /// The gold shop of the Map and the level scenes: ShopContent is GoldShopScroll's first child,
    /// and the buy buttons carry ShopButtonManager under the names it knows.
    /// </summary>
    private static GameObject GoldShop(GameObject parent, out GameObject goldAmountInShop, out GameObject goldShopScroll)
    {
        // The shop fills the 1080 by 1920 screen under whichever canvas the scene passes in.
        GameObject goldShop = Build.Image("GoldShop", parent).At(0, 0, 1080, 1920);
        goldAmountInShop = Build.Text("GoldAmountInShop", goldShop).At(0, 850, 300, 80);
        Build.Button("GoldShopCloseButton", goldShop).At(470, 850, 80, 80);
        goldShopScroll = Build.Object("GoldShopScroll", goldShop).At(0, -100, 1000, 1600);
        // ShopContent is 3200 tall at y 40, so it spans -1560 to 1640. That holds everything
        // below, from GoldenPack (1200 to 1600) down to Option6Button (-1390 to -1210).
        GameObject shopContent = Build.Object("ShopContent", goldShopScroll).At(0, 40, 1000, 3200);
        GameObject goldenPack = Build.Image("GoldenPack", shopContent).At(0, 1400, 900, 400);
        Build.Text("GoldenPackText", goldenPack, "Starter pack: 50 gold, 5 of each booster");
        Build.Button("BuyGoldenPack", goldenPack, "Buy").At(0, -120, 300, 100).AddComponent<ShopButtonManager>();
        string[] packs = { "60 gold, 1 of each booster", "100 gold, 3 of each booster", "250 gold, 5 of each booster", "500 gold, 10 of each booster" };
        string[] golds = { "15", "50", "100", "250", "500", "1000" };
        for (int i = 1; i <= 4; i++)
        {
            // BuyPack1 to BuyPack4 sit at y 850, 600, 350 and 100, labelled from packs.
            Build.Button("BuyPack" + i, shopContent, packs[i - 1]).At(0, 1100 - 250 * i, 900, 220).AddComponent<ShopButtonManager>();
        }
        for (int i = 1; i <= 6; i++)
        {
            // Option1Button to Option6Button sit 200 apart from y -300 down to -1300, labelled
            // from golds: Option3Button reads "100 gold".
            Build.Button("Option" + i + "Button", shopContent, golds[i - 1] + " gold").At(0, -100 - 200 * i, 900, 180).AddComponent<ShopButtonManager>();
        }
        return goldShop;
    }

    /// <summary>
    /// The three goal slots of the level and timed level popups: an image with its amount below.
    /// </summary>
    private static void RequiredImages(GameObject popup)
    {
        for (int i = 1; i <= 3; i++)
        {
            // Slots sit at x -220, 0 and 220; each Amount text sits on a small background at the
            // slot's lower right.
            GameObject slot = Build.Image("RequiredImage" + i, popup).At(-220 + 220 * (i - 1), 60, 160, 160);
            Build.Text("Amount", Build.Image("AmountBackgroundImage", slot).At(50, -60, 70, 50));
        }
    }

    /// <summary>
    /// A message popup with one close button, faded in and out by AnimationManager.
    /// </summary>
    private static GameObject Popup(GameObject parent, string name, string message)
    {
        GameObject popup = Build.Image(name, parent).At(0, 0, 700, 500);
        Build.Text("Message", popup, message).At(0, 80, 600, 200);
        // The OK button's name is derived from the popup's: InfoPopup gives InfoOkButton, and
        // NetConnectionPopup gives NetConnectionOkButton.
        Build.Button(name.Replace("Popup", "OkButton"), popup, "OK").At(0, -150, 300, 100);
        Build.Hide(popup);
        return popup;
    }
}
