/*
 * Drives the map scene's interface. It collects the level buttons laid out under numbered
 * background objects, paints each one by comparing it with the current level, and keeps the heart,
 * gold and star readouts current every frame. Most other methods open and close popups, either
 * through AnimationManager animations or by direct activation, while reading and writing the
 * shared Game state and saving it through DataSaveManager. One anyPopupOpen flag stops guarded
 * popups from stacking, and the cloudProcess and dailyRewardProcess flags block repeated cloud
 * requests and repeated daily reward prompts.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// A MonoBehaviour that other scripts reach through the static Instance property; its scene objects
/// are assigned through the public fields below.
/// </summary>
public class MapUIManager : MonoBehaviour
{
    public GameObject uiCanvas;
    /// <summary>
    /// heartText shows the heart number. heartFullText and heartCountdownText are switched against
    /// it by UpdateValues and Countdown, depending on whether hearts are below seven.
    /// </summary>
    public GameObject heartText;
    public GameObject heartFullText;
    public GameObject heartCountdownText;
    public GameObject goldText;
    public GameObject starText;
    /// <summary>
    /// Filled with the current gold each time ShowGoldShop opens the shop.
    /// </summary>
    public GameObject goldAmountInShop;
    /// <summary>
    /// Most of these popups are opened and closed through AnimationManager.StartPopupAnimation,
    /// called with 255 to show and 0 to hide. goldShop, developerPopup and creditsPopup are
    /// switched with SetActive instead.
    /// </summary>
    public GameObject settingsPopup;
    public GameObject goldShop;
    public GameObject heartShop;
    public GameObject developerPopup;
    public GameObject levelPopup;
    public GameObject infoPopup;
    public GameObject heartPlusButton;
    public GameObject netConnectionPopup;
    public GameObject heartRewardPopup;
    public GameObject rewardVideoPopup;
    public GameObject rewardVideoButton;
    public GameObject boosterRewardPopup;
    public GameObject dailyRewardPopup;
    public GameObject countdownLevelPopup;
    public GameObject cloudPopup;
    public GameObject levelLoadingScreen;

    /// <summary>
    /// Six reward icons inside boosterRewardPopup. Both ShowBoosterRewardPopup overloads hide all
    /// of them and then show at most one.
    /// </summary>
    public GameObject rewardHammer;
    public GameObject rewardJump;
    public GameObject rewardPlus;
    public GameObject rewardSwap;
    public GameObject rewardHeart;
    public GameObject rewardCoin;

    public GameObject creditsPopup;
    /// <summary>
    /// Level button objects in map order, where index i stands for level i + 1. FindLevelButtons
    /// fills it from index 0, and UpdateLevelPoints walks its full fixed length of 500.
    /// </summary>
    GameObject[] levelPoints = new GameObject[500];
    /// <summary>
    /// Update sets this every frame to whether hearts are below seven. Countdown writes nothing
    /// unless it is true.
    /// </summary>
    public bool counter = false;
    /// <summary>
    /// Shared guard for the popups that check it. Their Show methods return without doing anything
    /// while it is set, and their Hide methods clear it. The connection, purchase-info,
    /// reward-video and heart-reward popups neither check nor set it.
    /// </summary>
    public bool anyPopupOpen = false;
    /// <summary>
    /// Raised when a cloud load or save starts. While it is true, further cloud requests are
    /// ignored and HideCloudPopup leaves the cloud popup open.
    /// </summary>
    public bool cloudProcess = false;
    /// <summary>
    /// While this is true, Update does not raise the daily reward popup even if a reward is ready.
    /// It is set when a reward path is chosen and cleared by HideBoosterRewardPopup, or by the ad
    /// path when there is no connection.
    /// </summary>
    public bool dailyRewardProcess = false;
    /// <summary>
    /// Assigned in Start rather than when the object loads, so it stays null for other scripts
    /// until this component's Start has run.
    /// </summary>
    public static MapUIManager Instance { get; private set; }


    /// <summary>
    /// The order here matters. Panels opened by SetActive are hidden first. FindLevelButtons then
    /// fills and paints levelPoints, and only after that does UpdateValues fill the readouts.
    /// Stopping all sounds before playing the background music leaves just that track running.
    /// </summary>
    private void Start()
    {
        Instance = this;

        goldShop.SetActive(false);
        developerPopup.SetActive(false);
        heartText.SetActive(false);
        heartPlusButton.SetActive(false);
        levelLoadingScreen.SetActive(false);
        creditsPopup.SetActive(false);

        FindLevelButtons();
        UpdateValues();

        SoundController.Instance.StopAllSounds();
        SoundController.Instance.PlayBackgroundMusic();
    }


    // Update is called once per frame
    void Update()
    {
        // Below seven hearts the refill timer is redrawn every frame, and at seven or more
        // UpdateValues redraws the full bar every frame. In the below-seven branch, gold and star
        // texts change only when UpdateValues is called explicitly. Example: six hearts with 125
        // seconds left shows 6 and 02:05.
        if (Game.Instance.Heart < 7)
        {
            Instance.counter = true;
            Countdown();
        }
        else if (Game.Instance.Heart >= 7)
        {
            Instance.counter = false;
            UpdateValues();
        }

        // A ready reward, or a day count of 0, raises the popup. Because this runs every frame,
        // two checks stop it from reopening: the dailyRewardProcess check here, and the
        // anyPopupOpen check inside ShowDailyRewardPopup.
        if (AwardManager.Instance.ReadyDailyReward() || Game.Instance.DailyRewardDay == 0)
        {
            if (!dailyRewardProcess)
            {
                ShowDailyRewardPopup();
            }
        }
    }

    /// <summary>
    /// Buttons are found by name. Background1 through Background50 are searched in turn, and every
    /// direct child named Level is appended, so level order follows background number and then
    /// child order. GameObject.Find returns only active objects. If CheckPointFlag is not found, no
    /// button is collected at all.
    /// </summary>
    public void FindLevelButtons()
    {
        int levelPointCounter = 0;
        GameObject checkPointFlag = GameObject.Find("CheckPointFlag");
     
        for (int i = 1; i <= 50; i++)
        {
            GameObject localBackground = GameObject.Find("Background" + i);
            if (localBackground != null && checkPointFlag != null)
            {
                for (int j = 0; j < localBackground.transform.childCount; j++)
                {
                    if (localBackground.transform.GetChild(j).name == "Level")
                    {
                        levelPoints[levelPointCounter] = localBackground.transform.GetChild(j).gameObject;
                        
                        // Every fifth level gets a copy of the flag: counter values 4, 9 and 14
                        // are levels 5, 10 and 15. The copy is placed 0.31 units above the button
                        // and parented to it.
                        if ((levelPointCounter + 1) % 5 == 0)
                        {
                            Vector3 pos = new Vector3(localBackground.transform.GetChild(j).position.x, 
                                localBackground.transform.GetChild(j).position.y + 0.31f, 
                                localBackground.transform.GetChild(j).position.z);
                            Instantiate(checkPointFlag, pos, Quaternion.identity, localBackground.transform.GetChild(j));
                        }
                        levelPointCounter++;
                    }
                }
            }
        }
        // Length here is the array's fixed size of 500, not the number of buttons found.
        Debug.Log("levelPoints:" + levelPoints.Length);
        // Painting has to follow collection, because UpdateLevelPoints reads levelPoints by index.
        UpdateLevelPoints();
    }

    /// <summary>
    /// Update HeartBar with countdown.
    /// Called from Update while the countdown counter is triggered.
    /// </summary>
    public void Countdown()
    {
        if (counter == true)
        {
            // RemainingTime is in seconds and is split into zero-padded minutes and seconds. For
            // example, 125 gives 2 and 5, shown as 02:05. Times of an hour or more keep counting
            // in minutes, so 3725 shows as 62:05.
            int remainingSecondTime = AwardManager.Instance.RemainingTime();
            string minutes = Mathf.Floor(remainingSecondTime / 60).ToString("00");
            string seconds = (remainingSecondTime % 60).ToString("00");

            //Set timer to text in format 00:00
            string timeText = minutes + ":" + seconds;

            // The heart number and timer are shown and the full-bar label is hidden. Update
            // re-applies this on every frame while hearts are below seven.
            heartText.SetActive(true);
            heartFullText.SetActive(false);
            heartCountdownText.SetActive(true);
            heartText.GetComponent<Text>().text = "" + Game.Instance.Heart;
            heartCountdownText.GetComponent<Text>().text = timeText;
        }
    }

    /// <summary>
    /// Updates main values in the game such as remaining heart,
    /// current gold and star amounts.
    /// </summary>
    public void UpdateValues()
    {
        // At seven or more hearts, the full-bar label shows the HEART_BAR_FULL localized string.
        // Any literal backslash-n in that string becomes a real line break.
        if (Game.Instance.Heart >= 7)
        {
            heartText.SetActive(true);
            heartFullText.SetActive(true);
            heartCountdownText.SetActive(false);

            heartText.GetComponent<Text>().text = "" + Game.Instance.Heart;
            heartFullText.GetComponent<Text>().text = ""
                + Localization.Instance.languageStrings["HEART_BAR_FULL"].Replace(@"\n", "\n");
        }
        else if (Game.Instance.Heart < 7)
        {
            // Below seven, heartText is hidden and the heart number goes into heartCountdownText.
            // The next Countdown call from Update shows heartText again and replaces that text
            // with the timer.
            heartText.SetActive(false);
            heartCountdownText.SetActive(true);
            heartCountdownText.GetComponent<Text>().text = "" + Game.Instance.Heart;
        }

        // Gold and star are refreshed on every call, whatever the heart count.
        goldText.GetComponent<Text>().text = "" + Game.Instance.Gold;
        starText.GetComponent<Text>().text = "" + Game.Instance.Star;
    }

    /// <summary>
    /// Compares each slot's level number, i + 1, with Game.Instance.Level. Earlier levels get the
    /// completed stone, the current level gets the golden button and the shake animation, and later
    /// levels get the uncompleted stone at opaque white. With Level 3, slots 0 and 1 are completed,
    /// slot 2 is golden and slot 3 onward are uncompleted.
    /// </summary>
    void UpdateLevelPoints()
    {
        for (int i = 0; i < levelPoints.Length; i++)
        {
            if (i + 1 < Game.Instance.Level)
            {
                levelPoints[i].GetComponent<Image>().sprite
                    = Resources.Load<Sprite>("Sprites/MapScene/Objects/completed_level_stone");
            }

            else if (i + 1 == Game.Instance.Level)
            {
                levelPoints[i].GetComponent<Image>().sprite
                    = Resources.Load<Sprite>("Sprites/MapScene/Objects/GoldenLevelButton");

                // An Animator already on the button is reused, instead of a new component being
                // added each time this runs.
                if (levelPoints[i].GetComponent<Animator>())
                {
                    levelPoints[i].GetComponent<Animator>().runtimeAnimatorController = AnimationManager.Instance.shakeAnimator;

                }
                else
                {
                    levelPoints[i].AddComponent<Animator>().runtimeAnimatorController = AnimationManager.Instance.shakeAnimator;

                }
            }

            else
            {
                levelPoints[i].GetComponent<Image>().sprite
                    = Resources.Load<Sprite>("Sprites/MapScene/Objects/uncompleted_level_stone");
                Color32 color = new Color32(255, 255, 255, 255);
                levelPoints[i].GetComponent<Image>().color = color;
            }

            // The number is written to the first TextMeshPro text under the button. Passing true
            // includes inactive children in the search.
            levelPoints[i].transform.GetComponentInChildren<TextMeshProUGUI>(true).SetText("" + (i + 1));
        }
    }

    /// <summary>
    /// Opens only when no guarded popup is open. The two switches are looked up by name with
    /// GameObject.Find, which sees only active objects, so MusicOnOff and SoundOnOff must be active
    /// when this runs. Each switch is set to 1 or 0 from the saved flag before the popup is
    /// animated in.
    /// </summary>
    public void ShowSettingsPopup()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

            Scrollbar musicOnOffButton = GameObject.Find("MusicOnOff").GetComponent<Scrollbar>();
            if (Game.Instance.Music)
            {
                musicOnOffButton.value = 1.0f;
            }
            else
            {
                musicOnOffButton.value = 0.0f;
            }

            Scrollbar soundOnOffButton = GameObject.Find("SoundOnOff").GetComponent<Scrollbar>();
            if (Game.Instance.Sound)
            {
                soundOnOffButton.value = 1.0f;
            }
            else
            {
                soundOnOffButton.value = 0.0f;
            }

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
            AnimationManager.Instance.StartPopupAnimation(settingsPopup, 255);
        }
    }


    /// <summary>
    /// Saves only the setting data locally, which is where choices made with the switches get
    /// stored. Clearing the flag lets other popups open. ShowCloudPopup and ShowCreditsPopup also
    /// call this.
    /// </summary>
    public void HideSettingsPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(settingsPopup, 0);
        anyPopupOpen = false;
        DataSaveManager.Instance.WriteLocal(WriteDataType.Setting);
    }

    /// <summary>
    /// Reads a Scrollbar used as a switch. A value of 0.49 or below counts as off and anything
    /// above counts as on, so 0.5 turns music on. Nothing is saved here; HideSettingsPopup does
    /// that.
    /// </summary>
    public void MusicOnOff(GameObject obj)
    {
        Scrollbar scrollbar = obj.GetComponent<Scrollbar>();
        if (scrollbar.value <= 0.49f)
        {
            Game.Instance.Music = false;
            SoundController.Instance.StopBackgroundMusic();
        }
        else
        {
            Game.Instance.Music = true;
            SoundController.Instance.PlayBackgroundMusic();
        }
    }

    /// <summary>
    /// Uses the same threshold as MusicOnOff. Only the flag changes; no sound is started or
    /// stopped.
    /// </summary>
    public void SoundOnOff(GameObject obj)
    {
        Scrollbar scrollbar = obj.GetComponent<Scrollbar>();
        if (scrollbar.value <= 0.49f)
        {
            Game.Instance.Sound = false;
        }
        else
        {
            Game.Instance.Sound = true;

        }
    }


    /// <summary>
    /// Changes choice of music between off and on by button click.
    /// Updates value of scrollbar by input.
    /// </summary>
    public void MusicOnOffSwitch()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        // Flips the flag and moves the scrollbar to the matching end, 0 or 1, so the switch and
        // the saved setting agree.
        Scrollbar scrollbar = GameObject.Find("MusicOnOff").GetComponent<Scrollbar>();
        if (Game.Instance.Music == true)
        {
            Game.Instance.Music = false;
            scrollbar.value = 0.0f;
            SoundController.Instance.StopBackgroundMusic();
        }
        else
        {
            Game.Instance.Music = true;
            scrollbar.value = 1.0f;
            SoundController.Instance.PlayBackgroundMusic();
            
        }
    }

    /// <summary>
    /// Changes choice of sound between off and on by button click.
    /// Updates value of scrollbar by input.
    /// </summary>
    public void SoundOnOffSwitch()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        Scrollbar scrollbar = GameObject.Find("SoundOnOff").GetComponent<Scrollbar>();
        if (Game.Instance.Sound == true)
        {
            Game.Instance.Sound = false;
            scrollbar.value = 0.0f;
        }
        else
        {
            Game.Instance.Sound = true;
            scrollbar.value = 1.0f;
        }
    }

    public void ShowGoldShop()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
            goldAmountInShop.GetComponent<Text>().text = "" + Game.Instance.Gold;
            // The shop is activated before GoldenPack is searched for, because GameObject.Find
            // ignores inactive objects. Once the starter pack is sold, that pack is hidden every
            // time the shop opens.
            goldShop.SetActive(true);

            if (Game.Instance.StarterPackSold)
            {
                GameObject goldenPack = GameObject.Find("GoldenPack");
                if (goldenPack != null)
                {
                    goldenPack.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hide purchase menu for gold.
    /// </summary>
    public void HideGoldShop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        // ShowPurchaseCompletedPopup and ShowNetConnectionPopup also call this, so they clear
        // anyPopupOpen as a side effect.
        goldShop.SetActive(false);
        anyPopupOpen = false;
    }

    public void ShowHeartShop()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
            // Children are found by fixed names. Renaming GoldAmountInfo, GoldAmount, Option1,
            // Option2 or their buttons makes Find return null here.
            GameObject goldAmountObject = heartShop.transform.Find("GoldAmountInfo").Find("GoldAmount").gameObject;
            goldAmountObject.GetComponent<Text>().text = "" + Game.Instance.Gold;

            // The gold price shown for the refill is 15 minus the current hearts; for example, 4
            // hearts shows 11. BuyHeartWithGold charges this same amount.
            int heartNeededForFull = 15 - Game.Instance.Heart;
            GameObject option2ButtonObject = heartShop.transform.Find("Option2").Find("BuyOption2").GetChild(0).gameObject;
            option2ButtonObject.GetComponent<Text>().text = "" + heartNeededForFull;

            // The ad option can be clicked only if an ad has already loaded when the shop opens.
            // It is not updated while the shop stays up.
            if (AdManager.Instance.adLoaded)
            {
                heartShop.transform.Find("Option1").Find("BuyOption1").GetComponent<Button>().interactable = true;
            }
            else
            {
                heartShop.transform.Find("Option1").Find("BuyOption1").GetComponent<Button>().interactable = false;
            }

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
            AnimationManager.Instance.StartPopupAnimation(heartShop, 255);
        }
    }

    public void HideHeartShop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(heartShop, 0);
        anyPopupOpen = false;
    }

    public void ShowDeveloperPopup()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            // SeedInput holds the heart count. Every input is filled from the current Game values,
            // so fields left untouched are written back unchanged by SaveDeveloperOptions. The
            // debug text shows the last daily reward time and the daily reward day.
            developerPopup.transform.Find("SeedInput").GetComponent<InputField>().text = "" + Game.Instance.Heart;
            developerPopup.transform.Find("GoldInput").GetComponent<InputField>().text = "" + Game.Instance.Gold;
            developerPopup.transform.Find("LevelInput").GetComponent<InputField>().text = "" + Game.Instance.Level;
            developerPopup.transform.Find("StarInput").GetComponent<InputField>().text = "" + Game.Instance.Star;
            developerPopup.transform.Find("Booster1Input").GetComponent<InputField>().text = "" + Game.Instance.Booster1;
            developerPopup.transform.Find("Booster2Input").GetComponent<InputField>().text = "" + Game.Instance.Booster2;
            developerPopup.transform.Find("Booster3Input").GetComponent<InputField>().text = "" + Game.Instance.Booster3;
            developerPopup.transform.Find("Booster4Input").GetComponent<InputField>().text = "" + Game.Instance.Booster4;
            developerPopup.transform.Find("DebugText").GetComponent<Text>().text = "Daily Reward: " + Game.Instance.LastDailyRewardTime;
            developerPopup.transform.Find("DebugText").GetComponent<Text>().text += "\n" + "Daily Reward Day: " + Game.Instance.DailyRewardDay;
            developerPopup.transform.Find("LanguageInput").GetComponent<InputField>().text = Localization.Instance.currentLanguage;
            developerPopup.SetActive(true);
            Debug.Log(Game.Instance.IAPLog);
        }
    }

    public void HideDeveloperPopup()
    {
        developerPopup.SetActive(false);
        anyPopupOpen = false;
    }

    public void SaveDeveloperOptions()
    {
        // Each field is read with int.Parse, which throws on empty or non-numeric text. A failure
        // stops the method part-way: fields before it have already been assigned to Game, and
        // nothing has been saved.
        Game.Instance.Heart = int.Parse(developerPopup.transform.Find("SeedInput").GetComponent<InputField>().text);
        Game.Instance.Gold = int.Parse(developerPopup.transform.Find("GoldInput").GetComponent<InputField>().text);
        Game.Instance.Level = int.Parse(developerPopup.transform.Find("LevelInput").GetComponent<InputField>().text);
        Game.Instance.Star = int.Parse(developerPopup.transform.Find("StarInput").GetComponent<InputField>().text);
        Game.Instance.Booster1 = int.Parse(developerPopup.transform.Find("Booster1Input").GetComponent<InputField>().text);
        Game.Instance.Booster2 = int.Parse(developerPopup.transform.Find("Booster2Input").GetComponent<InputField>().text);
        Game.Instance.Booster3 = int.Parse(developerPopup.transform.Find("Booster3Input").GetComponent<InputField>().text);
        Game.Instance.Booster4 = int.Parse(developerPopup.transform.Find("Booster4Input").GetComponent<InputField>().text);

        // Only a non-empty language field leads to a language load, save and scene reload. A name
        // outside the twelve listed still causes the save and reload, but no language is loaded.
        string targetLanguage = developerPopup.transform.Find("LanguageInput").GetComponent<InputField>().text;
        if (targetLanguage.Length > 0)
        {
            if (targetLanguage == "English")
            {
                Localization.Instance.GetLocalizationText("English");
            }

            else if (targetLanguage == "Spanish")
            {
                Localization.Instance.GetLocalizationText("Spanish");
            }

            else if (targetLanguage == "French")
            {
                Localization.Instance.GetLocalizationText("French");
            }

            else if (targetLanguage == "German")
            {
                Localization.Instance.GetLocalizationText("German");
            }

            else if (targetLanguage == "Portuguese")
            {
                Localization.Instance.GetLocalizationText("Portuguese");
            }

            else if (targetLanguage == "Italian")
            {
                Localization.Instance.GetLocalizationText("Italian");
            }

            else if (targetLanguage == "Russian")
            {
                Localization.Instance.GetLocalizationText("Russian");
            }

            else if (targetLanguage == "Korean")
            {
                Localization.Instance.GetLocalizationText("Korean");
            }

            else if (targetLanguage == "Turkish")
            {
                Localization.Instance.GetLocalizationText("Turkish");
            }

            else if (targetLanguage == "Chinese")
            {
                Localization.Instance.GetLocalizationText("Chinese");
            }

            else if (targetLanguage == "Greek")
            {
                Localization.Instance.GetLocalizationText("Greek");
            }

            else if (targetLanguage == "Polish")
            {
                Localization.Instance.GetLocalizationText("Polish");
            }

            // Data is written before LoadScene so that the reloaded Map scene reads the new
            // values. LoadScene completes in the next frame, so the lines after this block still
            // run.
            DataSaveManager.Instance.WriteLocal(WriteDataType.All);

            SceneManager.LoadScene("Map");
        }

        // Saves again, refreshes the readouts and level buttons from the new values, then closes
        // the popup.
        DataSaveManager.Instance.WriteLocal(WriteDataType.All);
        UpdateValues();
        UpdateLevelPoints();
        HideDeveloperPopup();
    }

    public void ShowStartLevelPopup()
    {
        if (!anyPopupOpen)
        {
            // The level is generated before anything is shown. If that leaves RequiredItems null,
            // the popup stays closed and anyPopupOpen stays false.
            LevelGeneratorWithDifficulty.Instance.LoadLevel(LoadLevelType.CREATE);
            if (Level.Instance.RequiredItems != null)
            {
                anyPopupOpen = true;
                // The header is the localized LEVEL_POPUP_HEADER, with backslash-n turned into
                // line breaks, followed by the current level number.
                levelPopup.transform.Find("HeaderText").GetComponent<Text>().text
                    = Localization.Instance.languageStrings["LEVEL_POPUP_HEADER"].Replace(@"\n", "\n") + " " + Game.Instance.Level;

                GameObject requiredImage1 = levelPopup.transform.Find("RequiredImage1").gameObject;
                GameObject requiredImage2 = levelPopup.transform.Find("RequiredImage2").gameObject;
                GameObject requiredImage3 = levelPopup.transform.Find("RequiredImage3").gameObject;

                // Only entries tagged CollectableItem are counted, and entries with the same
                // itemName are merged by summing totalAmount. For example, A 3, B 2, A 4 becomes A
                // 7 and B 2, which fills two slots. The first occurrence is added as a Clone, and
                // later duplicates add into that list entry.
                List<CollectableItem> requiredItems = new List<CollectableItem>();
                foreach (CollectableItem requiredItem in Level.Instance.RequiredItems)
                {
                    if (requiredItem.tagName == "CollectableItem")
                    {
                        bool isFound = false;
                        foreach (CollectableItem item in requiredItems)
                        {
                            if (requiredItem.itemName == item.itemName)
                            {
                                isFound = true;
                                item.totalAmount += requiredItem.totalAmount;
                            }
                        }
                        
                        if (!isFound)
                        {
                            requiredItems.Add((CollectableItem)requiredItem.Clone());
                        }
                    }
                }

                // There are three slots. All are shown again, then unused slots are deactivated
                // from the last one backwards. A count above three leaves all three shown.
                requiredImage1.SetActive(true);
                requiredImage2.SetActive(true);
                requiredImage3.SetActive(true);
                switch (requiredItems.Count)
                {
                    case 3:
                        requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[0].imageName);
                        requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[0].totalAmount.ToString();
                        
                        requiredImage2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[1].imageName);
                        requiredImage2.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[1].totalAmount.ToString();
                        
                        requiredImage3.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[2].imageName);
                        requiredImage3.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[2].totalAmount.ToString();
                        break;
                    
                    case 2:
                        requiredImage3.SetActive(false);
                        
                        requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[0].imageName);
                        requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[0].totalAmount.ToString();
                        
                        requiredImage2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[1].imageName);
                        requiredImage2.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[1].totalAmount.ToString();
                        break;

                    case 1:
                        requiredImage2.SetActive(false);
                        requiredImage3.SetActive(false);
                        
                        requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" 
                            + requiredItems[0].imageName);
                        requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text 
                            = requiredItems[0].totalAmount.ToString();
                        break;

                    case 0:
                        requiredImage1.SetActive(false);
                        requiredImage2.SetActive(false);
                        requiredImage3.SetActive(false);
                        break;
                }

                // On level 1 the exit button of this popup is deactivated.
                if (Game.Instance.Level == 1)
                {
                    levelPopup.transform.Find("ExitButton").gameObject.SetActive(false);
                }

                SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
                AnimationManager.Instance.StartPopupAnimation(levelPopup, 255);
            }
        }
    }

    public void HideStartLevelPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(levelPopup, 0);
        anyPopupOpen = false;
    }


    public void OpenAchievementUI()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        // When offline, the connection popup is shown instead. When online, an authenticated user
        // gets the achievements view; otherwise GPSManager is only asked to connect.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNetConnectionPopup();
        }

        else
        {
            if (Social.localUser.authenticated)
            {
                GPSManager.Instance.OnAchievementClick();
            }
            else
            {
                GPSManager.Instance.ConnectOnly();
            }
        }
    }

    public void DeleteLocalData()
    {
        // Clears the locally saved data and closes the developer popup. The values currently held
        // in Game are not changed here.
        DataSaveManager.Instance.DeleteLocal();
        HideDeveloperPopup();
    }

    /// <summary>
    /// Show IAP transaction completed popup.
    /// </summary>
    public void ShowPurchaseCompletedPopup()
    {
        // An open gold shop is closed first, which also clears anyPopupOpen. This popup itself
        // does not set the flag.
        if (goldShop.activeSelf)
        {
            HideGoldShop();
        }

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
        AnimationManager.Instance.StartPopupAnimation(infoPopup, 255);
    }
    
    /// <summary>
    /// Hide IAP transaction completed popup.
    /// </summary>
    public void HidePurchaseCompletedPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(infoPopup, 0);
    }

    /// <summary>
    /// Load data from cloud.
    /// </summary>
    public void LoadFromCloud()
    {
        // The flag stays set after the request is handed to DataSaveManager. Further load or save
        // taps are ignored, and the cloud popup cannot close, until it is cleared.
        if (!cloudProcess)
        {
            cloudProcess = true;
            DataSaveManager.Instance.LoadFromCloud();
        }
    }

    /// <summary>
    /// Save data to cloud.
    /// </summary>
    public void SaveToCloud()
    {
        if (!cloudProcess)
        {
            cloudProcess = true;
            DataSaveManager.Instance.SaveToCloud();
        }
    }

    public void ClearDebugLog()
    {
        developerPopup.transform.Find("CloudSaveText").GetComponent<Text>().text = "";
    }

    public void ShowAdForHeart()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        // Any open heart shop or reward video popup is closed first. When online, the award type
        // "heart" is stored on AdManager before the ad is requested, so it is already in place
        // when ShowRewardBasedAd runs.
        if (AnimationManager.Instance.IsVisible(heartShop))
        {
            HideHeartShop();
        }

        if (AnimationManager.Instance.IsVisible(rewardVideoPopup))
        {
            HideRewardVideoPopup();
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNetConnectionPopup();
        }

        else
        {
            AdManager.Instance.awardType = "heart";
            AdManager.Instance.ShowRewardBasedAd();
        }
    }

    public void BuyHeartWithGold()
    {
        // The shop closes whatever happens next, and a connection is required before any gold is
        // spent.
        HideHeartShop();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNetConnectionPopup();
        }

        else
        {
            // The cost is 15 minus current hearts, and success sets hearts to 10. For example,
            // with 4 hearts and 20 gold, 11 gold is spent and 9 remain. With too little gold, the
            // gold shop opens instead. A successful purchase saves the general data and refreshes
            // the readouts.
            int neededHeart = 15 - Game.Instance.Heart;
            if (Game.Instance.Gold >= neededHeart)
            {
                Game.Instance.Heart = 10;
                Game.Instance.Gold = Game.Instance.Gold - neededHeart;
                DataSaveManager.Instance.WriteLocal(WriteDataType.General);
                UpdateValues();
            }

            else
            {
                ShowGoldShop();
            }
        }
    }

    /// <summary>
    /// Neither checks nor sets anyPopupOpen, so it can appear over other popups. An open gold shop
    /// is closed first.
    /// </summary>
    public void ShowNetConnectionPopup()
    {
        if (goldShop.activeSelf)
        {
            HideGoldShop();
        }

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
        AnimationManager.Instance.StartPopupAnimation(netConnectionPopup, 255);
    }

    public void HideNetConnectionPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(netConnectionPopup, 0);
    }

    public void ShowHeartRewardPopup()
    {
        // Animated in with no sound and no anyPopupOpen check.
        AnimationManager.Instance.StartPopupAnimation(heartRewardPopup, 255);
    }

    public void HideHeartRewardPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(heartRewardPopup, 0);
    }

    public void ShowRewardVideoPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
        AnimationManager.Instance.StartPopupAnimation(rewardVideoPopup, 255);
    }

    public void HideRewardVideoPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AnimationManager.Instance.StartPopupAnimation(rewardVideoPopup, 0);
    }

    public void ResetAdTime()
    {
        // Moves the last reward video time one hour into the past.
        Game.Instance.LastRewardVideoTime = DateTime.Now.AddHours(-1);
    }

    public void ResetDailyRewardDay()
    {
        // Day 0 makes Update raise the daily reward popup on the next frame, as long as no guarded
        // popup is open and no reward is in progress.
        Game.Instance.DailyRewardDay = 0;
    }

    public void CheckRewardVideo()
    {
        
    }

    /// <summary>
    /// All six icons are hidden, then only the one matching the booster type is shown: BOOSTER1
    /// hammer, BOOSTER2 jump, BOOSTER3 plus, BOOSTER4 swap. Any other type leaves every icon
    /// hidden. The amount text reads like x3.
    /// </summary>
    public void ShowBoosterRewardPopup(BoosterType type, int amount)
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            boosterRewardPopup.transform.Find("AmountText").GetComponent<Text>().text = "x" + amount;

            rewardHammer.SetActive(false);
            rewardJump.SetActive(false);
            rewardPlus.SetActive(false);
            rewardSwap.SetActive(false);
            rewardHeart.SetActive(false);
            rewardCoin.SetActive(false);

            if (type == BoosterType.BOOSTER1)
            {
                rewardHammer.SetActive(true);
            }

            else if (type == BoosterType.BOOSTER2)
            {
                rewardJump.SetActive(true);
            }

            else if (type == BoosterType.BOOSTER3)
            {
                rewardPlus.SetActive(true);
            }

            else if (type == BoosterType.BOOSTER4)
            {
                rewardSwap.SetActive(true);
            }

            AnimationManager.Instance.StartPopupAnimation(boosterRewardPopup, 255);
        }
    }

    /// <summary>
    /// Coin version: the same popup, with only the coin icon shown next to the amount.
    /// </summary>
    public void ShowBoosterRewardPopup(int amount)
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            boosterRewardPopup.transform.Find("AmountText").GetComponent<Text>().text = "x" + amount;

            rewardHammer.SetActive(false);
            rewardJump.SetActive(false);
            rewardPlus.SetActive(false);
            rewardSwap.SetActive(false);
            rewardHeart.SetActive(false);
            rewardCoin.SetActive(true);

            AnimationManager.Instance.StartPopupAnimation(boosterRewardPopup, 255);
        }
    }

    /// <summary>
    /// Clears both flags. Clearing dailyRewardProcess lets Update prompt again once AwardManager
    /// reports the next reward as ready.
    /// </summary>
    public void HideBoosterRewardPopup()
    {
        anyPopupOpen = false;
        dailyRewardProcess = false;
        AnimationManager.Instance.StartPopupAnimation(boosterRewardPopup, 0);
    }

    public void ShowDailyRewardPopup()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            // Each of the four Day slots has a Tick. All ticks are cleared first, then the first
            // DailyRewardDay of them are shown; for example, day 2 ticks Day1 and Day2.
            // DailyRewardDay must be between 0 and 4, because the loop indexes this four-element
            // array.
            GameObject[] tickObjects = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                tickObjects[i] = dailyRewardPopup.transform.Find("Day" + (i + 1)).Find("Tick").gameObject;
                tickObjects[i].SetActive(false);
            }

            for (int i = 0; i < Game.Instance.DailyRewardDay; i++)
            {
                tickObjects[i].SetActive(true);
            }

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
            AnimationManager.Instance.StartPopupAnimation(dailyRewardPopup, 255);
        }
    }

    public void HideDailyRewardPopup()
    {
        anyPopupOpen = false;
        AnimationManager.Instance.StartPopupAnimation(dailyRewardPopup, 0);
    }

    public void ShowAdForDoubleDailyReward()
    {
        // The process flag is raised before the popup is hidden. Hiding clears anyPopupOpen, so
        // without the flag Update would show the daily popup again on the next frame. When
        // offline, the flag is cleared so the popup can return.
        dailyRewardProcess = true;
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        HideDailyRewardPopup();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            dailyRewardProcess = false;
            ShowNetConnectionPopup();
        }

        else
        {
            AdManager.Instance.awardType = "double_daily";
            AdManager.Instance.ShowRewardBasedAd();
        }
    }

    public void GiveDailyReward()
    {
        HideDailyRewardPopup();
        // Same guard as the ad path. Both lines run within one call and Update runs separately, so
        // the order of hide and flag does not matter here.
        dailyRewardProcess = true;
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        AwardManager.Instance.GiveDailyReward(false);
    }

    /// <summary>
    /// anyPopupOpen is set before the timed level is created. RequiredItems is then iterated
    /// without a null check, so the generator must leave it non-null. Items are merged by itemName
    /// just as in ShowStartLevelPopup.
    /// </summary>
    public void ShowCountdownLevelPopup()
    {
        if (!anyPopupOpen)
        {
            anyPopupOpen = true;
            CountdownLevelGenerator.Instance.LoadLevel(LoadLevelType.CREATE);

            GameObject requiredImage1 = countdownLevelPopup.transform.Find("RequiredImage1").gameObject;
            GameObject requiredImage2 = countdownLevelPopup.transform.Find("RequiredImage2").gameObject;
            GameObject requiredImage3 = countdownLevelPopup.transform.Find("RequiredImage3").gameObject;

            List<CollectableItem> requiredItems = new List<CollectableItem>();
            foreach (CollectableItem requiredItem in Level.Instance.RequiredItems)
            {
                if (requiredItem.tagName == "CollectableItem")
                {
                    bool isFound = false;
                    foreach (CollectableItem item in requiredItems)
                    {
                        if (requiredItem.itemName == item.itemName)
                        {
                            isFound = true;
                            item.totalAmount += requiredItem.totalAmount;
                        }
                    }

                    if (!isFound)
                    {
                        requiredItems.Add((CollectableItem)requiredItem.Clone());
                    }
                }
            }

            requiredImage1.SetActive(true);
            requiredImage2.SetActive(true);
            requiredImage3.SetActive(true);
            switch (requiredItems.Count)
            {
                case 3:
                    requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[0].imageName);
                    requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[0].totalAmount.ToString();

                    requiredImage2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[1].imageName);
                    requiredImage2.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[1].totalAmount.ToString();

                    requiredImage3.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[2].imageName);
                    requiredImage3.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[2].totalAmount.ToString();
                    break;

                case 2:
                    requiredImage3.SetActive(false);

                    requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[0].imageName);
                    requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[0].totalAmount.ToString();

                    requiredImage2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[1].imageName);
                    requiredImage2.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[1].totalAmount.ToString();
                    break;

                case 1:
                    requiredImage2.SetActive(false);
                    requiredImage3.SetActive(false);

                    requiredImage1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/"
                        + requiredItems[0].imageName);
                    requiredImage1.transform.Find("AmountBackgroundImage").GetChild(0).GetComponent<Text>().text
                        = requiredItems[0].totalAmount.ToString();
                    break;

                case 0:
                    requiredImage1.SetActive(false);
                    requiredImage2.SetActive(false);
                    requiredImage3.SetActive(false);
                    break;
            }

            // When the timed level is ready, the countdown is hidden and the start button shown.
            // Otherwise the start button is hidden and the remaining time is shown.
            if (AwardManager.Instance.ReadyCountdownLevel())
            {
                countdownLevelPopup.transform.Find("Countdown").gameObject.SetActive(false);
                countdownLevelPopup.transform.Find("StartGameButton").gameObject.SetActive(true);
            }
            else
            {
                countdownLevelPopup.transform.Find("StartGameButton").gameObject.SetActive(false);
                countdownLevelPopup.transform.Find("Countdown").gameObject.SetActive(true);
                // The time is written once, when the popup opens, and does not tick while the
                // popup stays up.
                countdownLevelPopup.transform.Find("Countdown").GetChild(0).GetComponent<Text>().text = GetCountdownLevelTime();
            }

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
            AnimationManager.Instance.StartPopupAnimation(countdownLevelPopup, 255);
        }
    }

    public void HideCountdownLevelPopup()
    {
        AnimationManager.Instance.StartPopupAnimation(countdownLevelPopup, 0);
        anyPopupOpen = false;
    }

    public string GetCountdownLevelTime()
    {
        // Only the time of day of the parsed constant is used: 23:59:59, or 86399 seconds. The
        // result is the absolute gap between that and the seconds since
        // LastDailyCountdownLevelTime. One hour elapsed gives 82799 seconds, shown as 22 : 59 :
        // 59. 90000 seconds elapsed gives 3601, shown as 01 : 00 : 01.
        TimeSpan diff = DateTime.Now.Subtract(Game.Instance.LastDailyCountdownLevelTime);
        DateTime targetTime = DateTime.ParseExact("01/01/2000 23:59:59", "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        float remainingSecond = (float)(targetTime.TimeOfDay.TotalSeconds - Math.Abs(diff.TotalSeconds));
        remainingSecond = Math.Abs(remainingSecond);

        TimeSpan time = TimeSpan.FromSeconds(remainingSecond);

        return string.Format("{0:D2} : {1:D2} : {2:D2}", time.Hours,time.Minutes,time.Seconds);
    }

    public void StartCountdownLevel()
    {
        // Uses the LOAD mode, whereas opening the popup used CREATE.
        CountdownLevelGenerator.Instance.LoadLevel(LoadLevelType.LOAD);
    }

    public void ShowCloudPopup()
    {
        // HideSettingsPopup saves settings and clears anyPopupOpen, so the flag is raised again
        // right after to mark the cloud popup as open. The status text is emptied on every
        // opening.
        HideSettingsPopup();
        anyPopupOpen = true;
        cloudPopup.transform.Find("CloudInfo").GetComponent<Text>().text = string.Empty;
        AnimationManager.Instance.StartPopupAnimation(cloudPopup, 255);
    }

    public void HideCloudPopup()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        // While a cloud load or save is running, the tap only plays the click and the popup stays
        // open.
        if (!cloudProcess)
        {
            AnimationManager.Instance.StartPopupAnimation(cloudPopup, 0);
            anyPopupOpen = false;
        }
    }

    public void ShowCreditsPopup()
    {
        HideSettingsPopup();
        // The credits text is moved back to a local y of -1000 each time, keeping its x and z, so
        // the scroll starts from the same place. This popup is switched with SetActive and leaves
        // anyPopupOpen cleared after HideSettingsPopup.
        GameObject textObject = creditsPopup.transform.Find("Scroll").GetChild(0).gameObject;

        float localX = textObject.GetComponent<RectTransform>().localPosition.x;
        float localZ = textObject.GetComponent<RectTransform>().localPosition.z;

        textObject.GetComponent<RectTransform>().localPosition = new Vector3(localX, -1000, localZ);
        creditsPopup.SetActive(true);
    }

    public void HideCreditsPopup()
    {
        creditsPopup.SetActive(false);
    }
}
