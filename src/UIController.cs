/*
 * Runs the in-level interface. Start sets the static Instance, fills the basket, heart and move
 * counters, hides the effect templates, loads the empty-star sprites, restarts music and picks a
 * background. Most popup Show methods set anyPopupOpen and GameMechanicController's gamePaused,
 * switch on the black backdrop, play a slide sound and start an animation; the matching Hide
 * clears those flags and the backdrop. Visual effects are clones of hidden template objects,
 * parented to the foreground canvas and destroyed after a fixed delay. Music and sound settings
 * live on Game and are mirrored on two scrollbars.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Parent for every effect clone, so halos, booms and grass effects draw on this canvas.
    /// </summary>
    public GameObject foregroundCanvas;
    public GameObject levelFailedPopup;
    public GameObject levelCompletedPopup;
    /// <summary>
    /// Template only: Start deactivates it, and ShowHalo and ShowHaloForEnemy clone it and activate
    /// the clone.
    /// </summary>
    public GameObject halo;
    public GameObject haloParticle;
    public GameObject cartoonBoomEffect;
    public GameObject leftStar;
    public GameObject middleStar;
    public GameObject rightStar;
    public GameObject offerPopup;
    public GameObject settingsPopup;
    public GameObject blackImage;
    public GameObject exitQuestionPopup;
    public GameObject grassEffect;
    public GameObject lightEffect;
    public GameObject fireworks;
    /// <summary>
    /// Handed to AnimationManager with the end-of-level animations; Start hides it first.
    /// </summary>
    public GameObject continueOnLevelCompleted;
    public GameObject booster1Shop;
    public GameObject booster2Shop;
    public GameObject booster3Shop;
    public GameObject booster4Shop;
    public GameObject goldShop;
    /// <summary>
    /// Its first child is the scrolled content whose y position Update clamps.
    /// </summary>
    public GameObject goldShopScroll;
    public GameObject goldAmountInShop;
    public GameObject infoPopup;
    public GameObject netConnectionPopup;

    public GameObject moveCount;
    public GameObject timer;
    public GameObject levelLoadingScreen;
    public GameObject currentBackgroundImage;

    /// <summary>
    /// Only read in mode 1, where RandomBackgroundImage picks one entry.
    /// </summary>
    public Sprite[] backgroundImages;

    /// <summary>
    /// Loaded once in Start from Resources; ShowLevelCompleted swaps them in for stars that were
    /// not earned.
    /// </summary>
    private Sprite emptyLeftStarImage;
    private Sprite emptyMiddleStarImage;
    private Sprite emptyRightStarImage;

    /// <summary>
    /// Guards the settings and booster shops against opening over another popup; Show methods set
    /// it and Hide methods clear it.
    /// </summary>
    private bool anyPopupOpen = false;

    private bool countdownState = false;

    /// <summary>
    /// Null until this component's Start runs, so other scripts must not use it before then.
    /// </summary>
    public static UIController Instance { get; private set; }

    private void Start()
    {
        // Set first, because the calls below and other scripts reach this object through Instance.
        Instance = this;

        // True here is the only call that hides unused baskets; later refreshes pass false and
        // only rewrite counts.
        LoadBasket(true);
        LoadHeart();

        halo.SetActive(false);
        haloParticle.SetActive(false);

        cartoonBoomEffect.SetActive(false);
        blackImage.SetActive(false);

        grassEffect.SetActive(false);
        lightEffect.SetActive(false);
        fireworks.SetActive(false);

        continueOnLevelCompleted.SetActive(false);

        goldShop.SetActive(false);

        // The loading screen is hidden only in mode 1; in other modes it keeps its scene state.
        if (Level.Instance.Mode == 1)
        {
            levelLoadingScreen.SetActive(false);
        }

        emptyLeftStarImage = Resources.Load<Sprite>("Sprites/UI/empty_star_left_small");
        emptyMiddleStarImage = Resources.Load<Sprite>("Sprites/UI/empty_star_big");
        emptyRightStarImage = Resources.Load<Sprite>("Sprites/UI/empty_star_right_small");

        SoundController.Instance.StopAllSounds();
        SoundController.Instance.PlayBackgroundMusic();

        // Move counters are filled only for modes 1 and 2.
        if (Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
        {
            LoadMoves();
        }

        RandomBackgroundImage();
    }

    /// <summary>
    /// While the gold shop is open, keeps its scroll content inside a vertical range and lets the
    /// back key close it.
    /// </summary>
    private void Update()
    {
        if (goldShop.activeSelf && goldShop != null && goldShopScroll!=null)
        {
            // The position is read from the object named ShopContent, but the clamp below writes
            // to the first child of goldShopScroll.
            float currentPosition = GameObject.Find("ShopContent").GetComponent<RectTransform>().anchoredPosition.y;
            // The lower bound rises from 40 to 600 once the starter pack is sold. For example, y =
            // 10 snaps to 40 before a sale and to 600 after it. Above 2500 the content is held at
            // 2500, so y = 3000 becomes 2500.
            if (currentPosition < 40f && !Game.Instance.StarterPackSold)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 40f, 0f);
            }
            else if (currentPosition < 600f && Game.Instance.StarterPackSold)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 600f, 0f);
            }
            else if (currentPosition > 2500f)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 2500f, 0f);
            }

            // The back key closes the shop.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HideGoldShop();
            }
        }
    }

    public void LoadMoves()
    {
        // Writes to the first object with the "move" tag, not to the moveCount field.
        GameObject.FindGameObjectWithTag("move").GetComponent<Text>().text = Level.Instance.Moves.ToString();
    }

    public void LoadCountdown()
    {
        // For a floating time, Convert.ToInt32 rounds to the nearest whole number with halves to
        // even, so 9.6 shows 10 and 8.5 shows 8.
        timer.GetComponent<Text>().text = Convert.ToInt32(Level.Instance.Time).ToString();
    }

    public void LoadHeart()
    {
        GameObject.Find("HeartAmount").GetComponent<Text>().text = Level.Instance.Hearts.ToString();
    }

    /// <summary>
    /// Merges the level's required items by name, then writes one basket image and one picked/total
    /// count per distinct item. Baskets are matched to items by position after sorting them by
    /// name.
    /// </summary>
    public void LoadBasket(bool firstRun)
    {
        GameObject[] basketArray = GameObject.FindGameObjectsWithTag("Basket");

        // Sorting by object name gives a stable order, so basket 0 always takes the first distinct
        // item.
        List<GameObject> baskets = basketArray.OrderBy(go => go.name).ToList();

        List<CollectableItem> collectableItems = new List<CollectableItem>();

        foreach (CollectableItem reqItem in Level.Instance.RequiredItems)
        {
            //basket'taki tum itemlari tek basket'a toplama
            //shadowtrap haric!
            if (reqItem.tagName == "CollectableItem")
            {
                // Names in collectableItems are already unique, so at most one entry matches.
                bool found = false;

                foreach (CollectableItem col in collectableItems)
                {
                    if (reqItem.itemName == col.itemName)
                    {
                        found = true;
                        // Duplicates add up. Entries of one item at 1/3 and 2/4 become a single
                        // 3/7.
                        col.pickedAmount += reqItem.pickedAmount;
                        col.totalAmount += reqItem.totalAmount;
                    }
                }

                if (!found)
                {
                    // The first occurrence is copied, so the sums above change the copy and not
                    // the level's own RequiredItems entry.
                    CollectableItem newCol = new CollectableItem(reqItem.itemName, reqItem.imageName, reqItem.tagName, reqItem.pickedAmount, reqItem.totalAmount, reqItem.minDistance);
                    collectableItems.Add(newCol);
                }
            }
        }

        if (firstRun)
        {
            // With two distinct items only basket 2 is hidden; with none, all three are. A count
            // of three leaves every basket visible.
            switch (collectableItems.Count)
            {
                case 3:
                    break;
                case 2:
                    baskets[2].SetActive(false);
                    break;
                case 1:
                    baskets[2].SetActive(false);
                    baskets[1].SetActive(false);
                    break;
                case 0:
                    baskets[2].SetActive(false);
                    baskets[1].SetActive(false);
                    baskets[0].SetActive(false);
                    break;
            }
        }

        for (int i = 0; i < collectableItems.Count; i++)
        {
            // Only the first three children are scanned, and the scan stops once ItemAmount is
            // written.
            for (int j = 0; j < 3; j++)
            {
                if (baskets[i].transform.GetChild(j).name == "BasketImage")
                {
                    // Two characters starting at index 6 of the image name choose the basket
                    // sprite. A name with "07" there loads "basket07".
                    string objectNumber = collectableItems[i].imageName.Substring(6, 2);
                    baskets[i].transform.GetChild(j).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Baskets/basket" + objectNumber);
                }
                else if (baskets[i].transform.GetChild(j).name == "ItemAmount")
                {
                    baskets[i].transform.GetChild(j).GetComponent<Text>().text = collectableItems[i].pickedAmount + "/" + collectableItems[i].totalAmount;
                    break;
                }
            }
        }
    }

    public void ShowLevelFailed()
    {
        FadeInBackground();

        // Localized strings hold a literal backslash-n, which Replace turns into a real line break
        // before the level number is added.
        levelFailedPopup.transform.Find("LevelText").GetComponent<Text>().text = Localization.Instance.languageStrings["LEVEL_POPUP_HEADER"].Replace("\\n", "\n") + " " + Level.Instance.LevelID.ToString();
        levelFailedPopup.transform.Find("ScoreText").GetComponent<Text>().text = Localization.Instance.languageStrings["LEVEL_SCORE"].Replace("\\n", "\n") + " " + Level.Instance.Score.ToString();

        // Music stops before the failure sound, so the sound plays alone.
        SoundController.Instance.StopBackgroundMusic();
        SoundController.Instance.PlaySound(SoundController.Instance.levelFailed);

        Animator anim = levelFailedPopup.GetComponent<Animator>();

        AnimationManager.Instance.StartLevelFailedPopup(anim);
    }

    public void ShowLevelCompleted()
    {
        levelCompletedPopup.transform.Find("LevelText").GetComponent<Text>().text = Localization.Instance.languageStrings["LEVEL_POPUP_HEADER"].Replace("\\n", "\n") + " " + Level.Instance.LevelID.ToString();
        levelCompletedPopup.transform.Find("ScoreText").GetComponent<Text>().text = Localization.Instance.languageStrings["LEVEL_SCORE"].Replace("\\n", "\n") + " " + Level.Instance.Score.ToString();

        SoundController.Instance.StopBackgroundMusic();
        SoundController.Instance.PlaySound(SoundController.Instance.levelSuccess);

        Animator anim = levelCompletedPopup.GetComponent<Animator>();
        Animator leftStarAnim = leftStar.GetComponent<Animator>();
        Animator middleStarAnim = middleStar.GetComponent<Animator>();
        Animator rightStarAnim = rightStar.GetComponent<Animator>();

        // Stars that were not earned get empty sprites, counted from the right. One star empties
        // middle and right; two empties only right. Three or more leave the scene's sprites
        // unchanged.
        switch (Level.Instance.Stars)
        {
            case 0:
                leftStar.GetComponent<Image>().sprite = emptyLeftStarImage;
                middleStar.GetComponent<Image>().sprite = emptyMiddleStarImage;
                rightStar.GetComponent<Image>().sprite = emptyRightStarImage;
                break;
            case 1:
                middleStar.GetComponent<Image>().sprite = emptyMiddleStarImage;
                rightStar.GetComponent<Image>().sprite = emptyRightStarImage;
                break;
            case 2:
                rightStar.GetComponent<Image>().sprite = emptyRightStarImage;
                break;
            default:
                break;
        }

        AnimationManager.Instance.StartEndOfLevelAnimations(anim, leftStarAnim, middleStarAnim, rightStarAnim, lightEffect, fireworks, continueOnLevelCompleted);
    }

    /// <summary>
    /// Spawns a halo and a particle burst at pos. The halo lives 3 seconds and the particles 2.
    /// </summary>
    public void ShowHalo(Vector3 pos)
    {
        GameObject instantiatedHalo = Instantiate(halo, foregroundCanvas.transform);
        // Translate moves the clone relative to where the template sits, not to an absolute point.
        // The halo is lifted 0.1 above the particles.
        instantiatedHalo.transform.Translate(new Vector3(pos.x, pos.y + 0.1f, 0f));
        instantiatedHalo.SetActive(true);
        Destroy(instantiatedHalo, 3);

        GameObject instantiatedHaloParticle = Instantiate(haloParticle, foregroundCanvas.transform);
        instantiatedHaloParticle.transform.Translate(new Vector3(pos.x, pos.y, 0f));
        instantiatedHaloParticle.SetActive(true);
        Destroy(instantiatedHaloParticle, 2);

        SoundController.Instance.PlaySound(SoundController.Instance.itemAppeared);

        // The fade starts on the clone, which Destroy removes after 3 seconds whether or not the
        // fade has finished.
        AnimationManager.Instance.StartImageFadeAnimation(instantiatedHalo);
    }

    public void ShowHaloForEnemy(Vector3 pos)
    {
        GameObject instantiatedHalo = Instantiate(halo, foregroundCanvas.transform);
        instantiatedHalo.transform.Translate(new Vector3(pos.x, pos.y + 0.1f, 0f));
        // Same as ShowHalo, except the halo is tinted and a different sound plays.
        instantiatedHalo.GetComponent<Image>().color = new Color32(50, 40, 140, 255);
        instantiatedHalo.SetActive(true);
        Destroy(instantiatedHalo, 3);

        GameObject instantiatedHaloParticle = Instantiate(haloParticle, foregroundCanvas.transform);
        instantiatedHaloParticle.transform.Translate(new Vector3(pos.x, pos.y, 0f));
        instantiatedHaloParticle.SetActive(true);
        Destroy(instantiatedHaloParticle, 2);

        SoundController.Instance.PlaySound(SoundController.Instance.enemyAppeared);

        AnimationManager.Instance.StartImageFadeAnimation(instantiatedHalo);
    }

    public void ShowGrassEffect(Vector3 pos)
    {
        GameObject instantiatedGrassEffect = Instantiate(grassEffect, foregroundCanvas.transform);
        instantiatedGrassEffect.transform.Translate(new Vector3(pos.x, pos.y, 0f));

        instantiatedGrassEffect.SetActive(true);
        // The grass clone is removed after 0.3 seconds, much sooner than the other effects.
        Destroy(instantiatedGrassEffect, 0.3f);
    }

    public void ShowBoomEffect(Vector3 pos)
    {
        GameObject instantiatedCartoonBoomEffect = Instantiate(cartoonBoomEffect, foregroundCanvas.transform);
        instantiatedCartoonBoomEffect.transform.Translate(new Vector3(pos.x, pos.y + 0.1f, 0f));
        instantiatedCartoonBoomEffect.SetActive(true);
        Destroy(instantiatedCartoonBoomEffect, 3);
    }

    public void ShowOfferPopup(GameOverReason reason, int offerAmount, int offerPrice)
    {
        FadeInBackground();

        // Only MOVE and HEART fill the texts; any other reason still slides the popup in, showing
        // whatever text it already holds.
        if (reason == GameOverReason.MOVE)
        {
            offerPopup.transform.Find("InfoText").GetComponent<Text>().text = Localization.Instance.languageStrings["GAME_OVER_DESC_MOVE"].Replace("\\n", "\n");
            offerPopup.transform.Find("OfferText").GetComponent<Text>().text = "x" + offerAmount.ToString() + " " + Localization.Instance.languageStrings["GAME_OVER_OFFER_MOVE"].Replace("\\n", "\n");
            offerPopup.transform.Find("ContinueButton").Find("OfferPriceText").GetComponent<Text>().text = offerPrice.ToString();
        }
        else if (reason == GameOverReason.HEART)
        {
            offerPopup.transform.Find("InfoText").GetComponent<Text>().text = Localization.Instance.languageStrings["GAME_OVER_DESC_HEART"].Replace("\\n", "\n");
            offerPopup.transform.Find("OfferText").GetComponent<Text>().text = "x" + offerAmount.ToString() + " " + Localization.Instance.languageStrings["GAME_OVER_OFFER_HEART"].Replace("\\n", "\n");
            offerPopup.transform.Find("ContinueButton").Find("OfferPriceText").GetComponent<Text>().text = offerPrice.ToString();
        }

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

        // Show passes 255 and HideOfferPopup passes 0 to the same animation call.
        AnimationManager.Instance.StartPopupAnimation(offerPopup, 255);
    }

    /// <summary>
    /// Does not touch anyPopupOpen or gamePaused; only the backdrop and the animation change.
    /// </summary>
    public void HideOfferPopup()
    {
        FadeOutBackground();

        AnimationManager.Instance.StartPopupAnimation(offerPopup, 0);
    }

    public void ShowSettingsPopup()
    {
        // Opens only when no other guarded popup is up and the game has neither been won nor
        // ended.
        if (!anyPopupOpen && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd)
        {
            anyPopupOpen = true;

            GameMechanicController.Instance.gamePaused = true;

            FadeInBackground();

            Scrollbar musicOnOffScrollbar = GameObject.Find("MusicOnOff").GetComponent<Scrollbar>();

            // The scrollbars are set to the ends, 1 for on and 0 for off, to match the stored
            // settings.
            if (Game.Instance.Music)
            {
                musicOnOffScrollbar.value = 1f;
            }
            else
            {
                musicOnOffScrollbar.value = 0f;
            }

            Scrollbar soundOnOffScrollbar = GameObject.Find("SoundOnOff").GetComponent<Scrollbar>();

            if (Game.Instance.Sound)
            {
                soundOnOffScrollbar.value = 1f;
            }
            else
            {
                soundOnOffScrollbar.value = 0f;
            }

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

            Animator popupAnim = settingsPopup.GetComponent<Animator>();
            popupAnim.SetTrigger("SlideInTrigger");
        }
    }

    public void HideSettingsPopup()
    {
        Animator popupAnim = settingsPopup.GetComponent<Animator>();
        // Fires the same trigger name that ShowSettingsPopup uses.
        popupAnim.SetTrigger("SlideInTrigger");

        anyPopupOpen = false;

        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();

        // Settings are written to local storage on close, so toggles made while the popup is open
        // persist only when it closes.
        DataSaveManager.Instance.WriteLocal(WriteDataType.Setting);
    }

    public void FadeInBackground()
    {
        blackImage.SetActive(true);
    }

    public void FadeOutBackground()
    {
        blackImage.SetActive(false);
    }

    /// <summary>
    /// Pauses the game but neither checks nor sets anyPopupOpen, so it can open while another popup
    /// is showing.
    /// </summary>
    public void ShowExitQuestion()
    {
        GameMechanicController.Instance.gamePaused = true;

        FadeInBackground();

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

        Animator panelAnim = exitQuestionPopup.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");
    }

    public void HideExitQuestion()
    {
        Animator panelAnim = exitQuestionPopup.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");

        FadeOutBackground();

        GameMechanicController.Instance.gamePaused = false;
    }

    public void ShowBooster1Shop()
    {
        if (!anyPopupOpen && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd)
        {
            anyPopupOpen = true;
            GameMechanicController.Instance.gamePaused = true;

            FadeInBackground();

            // Shows the player's current gold from Game, not a booster price.
            booster1Shop.transform.Find("Price").Find("Text").GetComponent<Text>().text = Game.Instance.Gold.ToString();

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

            Animator panelAnim = booster1Shop.GetComponent<Animator>();
            panelAnim.SetTrigger("SlideInTrigger");
        }
    }

    /// <summary>
    /// Each booster Hide plays a click, fires the same trigger as its Show, and clears both flags
    /// before removing the backdrop.
    /// </summary>
    public void HideBooster1Shop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Animator panelAnim = booster1Shop.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    public void ShowBooster2Shop()
    {
        if (!anyPopupOpen && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd)
        {
            anyPopupOpen = true;
            GameMechanicController.Instance.gamePaused = true;

            FadeInBackground();

            booster2Shop.transform.Find("Price").Find("Text").GetComponent<Text>().text = Game.Instance.Gold.ToString();

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

            Animator panelAnim = booster2Shop.GetComponent<Animator>();
            panelAnim.SetTrigger("SlideInTrigger");
        }
    }

    public void HideBooster2Shop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Animator panelAnim = booster2Shop.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    public void ShowBooster3Shop()
    {
        if (!anyPopupOpen && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd)
        {
            anyPopupOpen = true;
            GameMechanicController.Instance.gamePaused = true;

            FadeInBackground();

            booster3Shop.transform.Find("Price").Find("Text").GetComponent<Text>().text = Game.Instance.Gold.ToString();

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

            Animator panelAnim = booster3Shop.GetComponent<Animator>();
            panelAnim.SetTrigger("SlideInTrigger");
        }
    }

    public void HideBooster3Shop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Animator panelAnim = booster3Shop.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    public void ShowBooster4Shop()
    {
        if (!anyPopupOpen && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd)
        {
            anyPopupOpen = true;
            GameMechanicController.Instance.gamePaused = true;

            FadeInBackground();

            booster4Shop.transform.Find("Price").Find("Text").GetComponent<Text>().text = Game.Instance.Gold.ToString();

            SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

            Animator panelAnim = booster4Shop.GetComponent<Animator>();
            panelAnim.SetTrigger("SlideInTrigger");
        }
    }

    public void HideBooster4Shop()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Animator panelAnim = booster4Shop.GetComponent<Animator>();
        panelAnim.SetTrigger("SlideInTrigger");

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    /// <summary>
    /// Opens without the anyPopupOpen check the booster shops use, and switches the shop on
    /// directly rather than through an animation.
    /// </summary>
    public void ShowGoldShop()
    {
        anyPopupOpen = true;
        GameMechanicController.Instance.gamePaused = true;

        goldAmountInShop.GetComponent<Text>().text = Game.Instance.Gold.ToString();

        goldShop.SetActive(true);

        if (Game.Instance.StarterPackSold)
        {
            // GameObject.Find returns only active objects, so after the pack has been hidden once
            // it returns null, and the null check covers that.
            GameObject packObject = GameObject.Find("GoldenPack");

            if (packObject != null)
            {
                packObject.SetActive(false);
            }
        }
    }

    public void HideGoldShop()
    {
        goldShop.SetActive(false);

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        // When the shop was opened after the game ended, closing it brings the offer popup back
        // for the selected booster, using that booster's amount and price.
        if (GameMechanicController.Instance.gameEnd)
        {
            if (GameMechanicController.Instance.selectedBooster == GameOverReason.MOVE)
            {
                ShowOfferPopup(GameMechanicController.Instance.selectedBooster, Boosters.Instance.moveOfferAmount, Boosters.Instance.moveOfferPrice);
            }
            else if (GameMechanicController.Instance.selectedBooster == GameOverReason.HEART)
            {
                ShowOfferPopup(GameMechanicController.Instance.selectedBooster, Boosters.Instance.heartOfferAmount, Boosters.Instance.heartOfferPrice);
            }
        }
    }

    public void ShowPurchaseCompletedPopup()
    {
        anyPopupOpen = true;
        GameMechanicController.Instance.gamePaused = true;

        // Closing the gold shop here also runs its end-of-game offer logic and resets both flags.
        if (goldShop.activeSelf)
        {
            HideGoldShop();
        }

        FadeInBackground();

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);
        AnimationManager.Instance.StartPopupAnimation(infoPopup, 255);

        // Booster counts are refreshed after the purchase so the displayed amounts match.
        Boosters.Instance.LoadBoostersAmount();
    }

    public void HidePurchaseCompletedPopup()
    {
        // Uses the same 0/255 animation values as the offer popup's Hide and Show.
        AnimationManager.Instance.StartPopupAnimation(infoPopup, 0);

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    public void ShowNetConnectionPopup()
    {
        anyPopupOpen = true;
        GameMechanicController.Instance.gamePaused = true;

        FadeInBackground();

        SoundController.Instance.PlaySound(SoundController.Instance.popupSlide);

        AnimationManager.Instance.StartPopupAnimation(netConnectionPopup, 255);
    }

    public void HideNetConnectionPopup()
    {
        AnimationManager.Instance.StartPopupAnimation(netConnectionPopup, 0);

        anyPopupOpen = false;
        GameMechanicController.Instance.gamePaused = false;

        FadeOutBackground();
    }

    /// <summary>
    /// Slider handler: a value of 0.49 or less means off. For example, 0.49 turns music off and 0.5
    /// turns it on, starting or stopping playback at once.
    /// </summary>
    public void MusicOnOff(GameObject obj)
    {
        Scrollbar musicOnOff = obj.GetComponent<Scrollbar>();

        if (musicOnOff.value <= 0.49f)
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
    /// Same 0.49 threshold as MusicOnOff, but it only stores the flag and plays or stops nothing.
    /// </summary>
    public void SoundOnOff(GameObject obj)
    {
        Scrollbar soundOnOff = obj.GetComponent<Scrollbar>();

        if (soundOnOff.value <= 0.49f)
        {
            Game.Instance.Sound = false;
        }
        else
        {
            Game.Instance.Sound = true;
        }
    }

    /// <summary>
    /// Button toggle: flips the stored flag and snaps the scrollbar to 0 or 1 to match, then starts
    /// or stops the music.
    /// </summary>
    public void MusicOnOffSwitch()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Scrollbar musicOnOffScrollbar = GameObject.Find("MusicOnOff").GetComponent<Scrollbar>();

        if (Game.Instance.Music)
        {
            Game.Instance.Music = false;
            musicOnOffScrollbar.value = 0f;

            SoundController.Instance.StopBackgroundMusic();
        }
        else
        {
            Game.Instance.Music = true;
            musicOnOffScrollbar.value = 1f;

            SoundController.Instance.PlayBackgroundMusic();
        }
    }

    /// <summary>
    /// Same toggle for sound effects. The click plays before the flag flips, so it is heard even
    /// when sound is being turned off.
    /// </summary>
    public void SoundOnOffSwitch()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

        Scrollbar soundOnOffScrollbar = GameObject.Find("SoundOnOff").GetComponent<Scrollbar>();

        if (Game.Instance.Sound)
        {
            Game.Instance.Sound = false;
            soundOnOffScrollbar.value = 0f;
        }
        else
        {
            Game.Instance.Sound = true;
            soundOnOffScrollbar.value = 1f;
        }
    }

    public void RandomBackgroundImage()
    {
        if (Level.Instance.Mode == 1)
        {
            // UnityEngine.Random.Range with integers excludes the upper bound, so the index runs
            // from 0 to Length - 1.
            currentBackgroundImage.GetComponent<Image>().sprite = backgroundImages[UnityEngine.Random.Range(0, backgroundImages.Length)];
        }
    }
}
