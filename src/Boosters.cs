/*
 * Runs the four booster buttons of the level screen. It arms one booster at a time, shows each
 * booster's count or a buy button, and sells booster packs for currency. The counts live in
 * Game.Instance as Booster1 to Booster4, and this component copies them into the UI through
 * LoadBoostersAmount, which ends with ChangeBoostersColor to grey out locked boosters. An armed
 * booster is cleared here either by tapping its button again or by BoosterUsed, which takes one
 * from the count, saves and refreshes the UI. Each purchase hides the booster shop and calls
 * PaymentService.Pay. On success it adds the pack, saves and refreshes; otherwise it opens the
 * gold shop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Boosters : MonoBehaviour
{

    /// <summary>
    /// activeBooster is true while any booster is armed, and the numbered flags tell which one.
    /// SetBoosterN will not arm while activeBooster is set, so through these methods at most one
    /// numbered flag is true at a time.
    /// </summary>
    public bool activeBooster, booster1, booster2, booster3, booster4;

    /// <summary>
    /// Must hold four entries, where index N-1 is booster N. Each entry needs an Image component
    /// and children named CounterImage, AddBooster and BoosterParticle.
    /// </summary>
    public GameObject[] boosters;

    /// <summary>
    /// Counts boosters consumed through BoosterUsed. They are only incremented, never reset, in
    /// this class.
    /// </summary>
    public int usedBooster1;
    public int usedBooster2;
    public int usedBooster3;
    public int usedBooster4;

    public int moveOfferAmount = 5, heartOfferAmount = 2;
    public int moveOfferPrice = 20, heartOfferPrice = 20;

    /// <summary>
    /// Filled by PrepareBoosterChilds and indexed the same way as boosters. They must be filled
    /// before LoadBoostersAmount or ChangeBoostersColor runs.
    /// </summary>
    private GameObject[] counters = new GameObject[4];
    private GameObject[] addButtons = new GameObject[4];

    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static Boosters Instance { get; private set; }

    void Start()
    {
        // Assigned first because PlayBoosterAnimation reads the booster flags through Instance.
        Instance = this;
        // Must come before LoadBoostersAmount, which reads the counters and addButtons arrays that
        // this call fills.
        PrepareBoosterChilds();
        LoadBoostersAmount();
        ChangeBoostersColor();
    }

    /// <summary>
    /// Has three exclusive paths. If no Booster1 is left, Mode is 1 and the level is past 11, it
    /// opens the shop. Past level 11 otherwise, it arms or disarms. On level 11 at tutorial step 4,
    /// it arms as a tutorial action. At levels below 11 nothing happens. Example: at level 15 in
    /// Mode 2 with zero held, the shop path fails on Mode, and the toggle path cannot arm because
    /// the count is 0, so the tap does nothing unless booster 1 is already armed.
    /// </summary>
    public void SetBooster1()
    {
        if (Game.Instance.Booster1 <= 0 && Level.Instance.Mode == 1 && Game.Instance.Level > 11)
        {
            UIController.Instance.ShowBooster1Shop();
        }
        else if (Game.Instance.Level > 11)
        {
            // Arming needs the game to be running (not paused, won or ended), no booster already
            // armed and a positive count. A tap while a different booster is armed does nothing.
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster1 &&
                Game.Instance.Booster1 > 0)
            {
                activeBooster = true;
                booster1 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
            }
            else if (activeBooster && booster1)
            {
                // A second tap on the armed booster disarms it. The count is unchanged, because
                // only BoosterUsed decrements it.
                activeBooster = false;
                booster1 = false;
                StopBoosterAnimation(BoosterType.BOOSTER1);
            }
        }
        else if (Game.Instance.Level == 11 && TutorialController.Instance.step == 4)
        {
            // The tutorial path skips the count check, so it arms even with zero held. It has no
            // disarm branch, so a second tap during the tutorial does nothing.
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster1)
            {
                activeBooster = true;
                booster1 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
                // The tutorial moves on only when the booster was actually armed.
                TutorialController.Instance.MoveToAnotherStep();
            }
        }

    }
    /// <summary>
    /// Same three paths as SetBooster1, with unlock level 21 and tutorial step 3.
    /// </summary>
    public void SetBooster2()
    {
        if (Game.Instance.Booster2 <= 0 && Level.Instance.Mode == 1 && Game.Instance.Level > 21)
        {
            UIController.Instance.ShowBooster2Shop();
        }
        else if (Game.Instance.Level > 21)
        {
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster2 &&
                Game.Instance.Booster2 > 0)
            {
                activeBooster = true;
                booster2 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
            }
            else if (activeBooster && booster2)
            {
                activeBooster = false;
                booster2 = false;
                StopBoosterAnimation(BoosterType.BOOSTER2);
            }
        }
        else if (Game.Instance.Level == 21 && TutorialController.Instance.step == 3)
        {
            // Tutorial arming on level 21 ignores the held count, just as on level 11.
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster2)
            {
                activeBooster = true;
                booster2 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
                TutorialController.Instance.MoveToAnotherStep();
            }
        }
    }
    /// <summary>
    /// Same three paths as SetBooster1, with unlock level 31 and tutorial step 2.
    /// </summary>
    public void SetBooster3()
    {
        if (Game.Instance.Booster3 <= 0 && Level.Instance.Mode == 1 && Game.Instance.Level > 31)
        {
            UIController.Instance.ShowBooster3Shop();
        }
        else if (Game.Instance.Level > 31)
        {
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster3 &&
                Game.Instance.Booster3 > 0)
            {
                activeBooster = true;
                booster3 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
            }
            else if (activeBooster && booster3)
            {
                activeBooster = false;
                booster3 = false;
                StopBoosterAnimation(BoosterType.BOOSTER3);
            }
        }
        else if (Game.Instance.Level == 31 && TutorialController.Instance.step == 2)
        {
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster3)
            {
                activeBooster = true;
                booster3 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
                TutorialController.Instance.MoveToAnotherStep();
            }
        }
    }
    /// <summary>
    /// Same three paths as SetBooster1, with unlock level 41 and tutorial step 2.
    /// </summary>
    public void SetBooster4()
    {
        if (Game.Instance.Booster4 <= 0 && Level.Instance.Mode == 1 && Game.Instance.Level > 41)
        {
            UIController.Instance.ShowBooster4Shop();
        }
        else if (Game.Instance.Level > 41)
        {
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster4 &&
                Game.Instance.Booster4 > 0)
            {
                activeBooster = true;
                booster4 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
            }
            else if (activeBooster && booster4)
            {
                activeBooster = false;
                booster4 = false;
                StopBoosterAnimation(BoosterType.BOOSTER4);
            }
        }
        else if (Game.Instance.Level == 41 && TutorialController.Instance.step == 2)
        {
            if (!GameMechanicController.Instance.gamePaused &&
                !GameMechanicController.Instance.gameWin &&
                !GameMechanicController.Instance.gameEnd &&
                !activeBooster &&
                !booster4)
            {
                activeBooster = true;
                booster4 = true;
                SoundController.Instance.PlaySound(SoundController.Instance.activateBooster);
                PlayBoosterAnimation();
                TutorialController.Instance.MoveToAnotherStep();
            }
        }

    }

    /// <summary>
    /// Caches each booster's counter and add-button child. If a child name is missing,
    /// Transform.Find returns null and the .gameObject access throws.
    /// </summary>
    public void PrepareBoosterChilds()
    {
        counters[0] = boosters[0].transform.Find("CounterImage").gameObject;
        addButtons[0] = boosters[0].transform.Find("AddBooster").gameObject;

        counters[1] = boosters[1].transform.Find("CounterImage").gameObject;
        addButtons[1] = boosters[1].transform.Find("AddBooster").gameObject;

        counters[2] = boosters[2].transform.Find("CounterImage").gameObject;
        addButtons[2] = boosters[2].transform.Find("AddBooster").gameObject;

        counters[3] = boosters[3].transform.Find("CounterImage").gameObject;
        addButtons[3] = boosters[3].transform.Find("AddBooster").gameObject;
    }

    /// <summary>
    /// For each booster past its unlock level with a count below 1, it shows the add button in
    /// place of the counter. Otherwise it shows the counter with the number. Locked boosters first
    /// get a counter in the else branch and are then hidden again by ChangeBoostersColor at the
    /// end. Example: at level 15 with Booster3 = 0, 15 &gt; 31 is false, so counter 3 shows "0",
    /// and then ChangeBoostersColor hides it because 15 &lt;= 30.
    /// </summary>
    public void LoadBoostersAmount()
    {

        // Uses the strict "> 11", so on level 11 itself a zero count falls to the counter branch.
        // The block below then hides it anyway.
        if (Game.Instance.Booster1 < 1 && Game.Instance.Level > 11)
        {
            counters[0].SetActive(false);
            addButtons[0].SetActive(true);
        }
        else
        {
            addButtons[0].SetActive(false);
            counters[0].SetActive(true);
            counters[0].GetComponentInChildren<Text>().text = Game.Instance.Booster1.ToString();
        }
        if (Game.Instance.Booster2 < 1 && Game.Instance.Level > 21)
        {
            counters[1].SetActive(false);
            addButtons[1].SetActive(true);
        }
        else
        {
            addButtons[1].SetActive(false);
            counters[1].SetActive(true);
            counters[1].GetComponentInChildren<Text>().text = Game.Instance.Booster2.ToString();
        }
        if (Game.Instance.Booster3 < 1 && Game.Instance.Level > 31)
        {
            counters[2].SetActive(false);
            addButtons[2].SetActive(true);
        }
        else
        {
            addButtons[2].SetActive(false);
            counters[2].SetActive(true);
            counters[2].GetComponentInChildren<Text>().text = Game.Instance.Booster3.ToString();
        }
        if (Game.Instance.Booster4 < 1 && Game.Instance.Level > 41)
        {
            counters[3].SetActive(false);
            addButtons[3].SetActive(true);
        }
        else
        {
            addButtons[3].SetActive(false);
            counters[3].SetActive(true);
            counters[3].GetComponentInChildren<Text>().text = Game.Instance.Booster4.ToString();
        }
        // On the four tutorial levels, every counter and add button is hidden, including those of
        // boosters unlocked earlier. ChangeBoostersColor only hides controls, so they stay hidden.
        if (Game.Instance.Level == 11 || Game.Instance.Level == 21 || Game.Instance.Level == 31 || Game.Instance.Level == 41)
        {
            counters[0].SetActive(false);
            addButtons[0].SetActive(false);
            counters[1].SetActive(false);
            addButtons[1].SetActive(false);
            counters[2].SetActive(false);
            addButtons[2].SetActive(false);
            counters[3].SetActive(false);
            addButtons[3].SetActive(false);
        }
        // Run last so that locked boosters are hidden again after the branches above may have
        // shown their counters.
        ChangeBoostersColor();
    }

    /// <summary>
    /// Turns on the particle of whichever booster flag is set, checking booster 1 through 4 in
    /// order. The caller must set the flag first. With no flag set, animationParent stays null and
    /// the Find call at the end throws.
    /// </summary>
    public void PlayBoosterAnimation()
    {
        GameObject animationParent = null;
        if (Instance.booster1)
        {
            animationParent = boosters[0];
        }
        else if (Instance.booster2)
        {
            animationParent = boosters[1];

        }
        else if (Instance.booster3)
        {
            animationParent = boosters[2];

        }
        else if (Instance.booster4)
        {
            animationParent = boosters[3];

        }
       animationParent.transform.Find("BoosterParticle").gameObject.SetActive(true);

    }
    /// <summary>
    /// Turns off only the given booster's particle. Any other value of type changes nothing.
    /// </summary>
    public void StopBoosterAnimation(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.BOOSTER1:
                boosters[0].transform.Find("BoosterParticle").gameObject.SetActive(false);
                break;
            case BoosterType.BOOSTER2:
                boosters[1].transform.Find("BoosterParticle").gameObject.SetActive(false);
                break;
            case BoosterType.BOOSTER3:
                boosters[2].transform.Find("BoosterParticle").gameObject.SetActive(false);
                break;
            case BoosterType.BOOSTER4:
                boosters[3].transform.Find("BoosterParticle").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Consumes one of the given booster: it decrements the count in Game, clears the flag, raises
    /// the usage tally and, for boosters 2 to 4, plays a sound. It then saves, stops the particle
    /// and refreshes the counters. activeBooster is cleared last, which lets the next SetBoosterN
    /// call arm again. The default case changes no count but still saves, refreshes and clears
    /// activeBooster.
    /// </summary>
    public void BoosterUsed(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.BOOSTER1:
                // Booster 1 plays no sound when used, unlike the other three.
                Game.Instance.Booster1--;

                
                booster1 = false;
                usedBooster1++;
                break;

            case BoosterType.BOOSTER2:
                Game.Instance.Booster2--;
                    booster2 = false;
                    usedBooster2++;
                    SoundController.Instance.PlaySound(SoundController.Instance.jumpBooster);
               
                break;

            case BoosterType.BOOSTER3:
                Game.Instance.Booster3--;

                
                    booster3 = false;
                    usedBooster3++;
                SoundController.Instance.PlaySound(SoundController.Instance.plusBooster);
                break;

            case BoosterType.BOOSTER4:
                Game.Instance.Booster4--;

                
                    booster4 = false;
                    usedBooster4++;
                SoundController.Instance.PlaySound(SoundController.Instance.swapBooster);
                break;

            default:
                break;
        }

        // Saves the lowered count before the UI refresh, under the General write type.
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        StopBoosterAnimation(type);
        // Refreshes the counters, so a count that has just reached 0 past the unlock level
        // switches its counter to the add button.
        LoadBoostersAmount();
        activeBooster = false;
    }
    /// <summary>
    /// Pack of 3 for 29. The shop is hidden before paying, so when Pay returns false the gold shop
    /// opens in its place.
    /// </summary>
    public void BuyBooster1Option1()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster1Shop();
        if (PaymentService.Pay(29))
        {
            Game.Instance.Booster1 += 3;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            UIController.Instance.HideBooster1Shop();
            LoadBoostersAmount();
        }
        else
        {
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 6 for 56, with the same hide, pay, then save-or-gold-shop flow as the first option.
    /// </summary>
    public void BuyBooster1Option2()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster1Shop();
        if (PaymentService.Pay(56))
        {
            Game.Instance.Booster1 += 6;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {     
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 9 for 79.
    /// </summary>
    public void BuyBooster1Option3()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster1Shop();
        if (PaymentService.Pay(79))
        {
            Game.Instance.Booster1 += 9;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Booster 2 packs cost 44, 82 and 116 for 3, 6 and 9. Booster 3 uses the same prices.
    /// </summary>
    public void BuyBooster2Option1()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster2Shop();
        if (PaymentService.Pay(44))
        {
            Game.Instance.Booster2 += 3;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
           
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 6 for 82.
    /// </summary>
    public void BuyBooster2Option2()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster2Shop();
        if (PaymentService.Pay(82))
        {
            Game.Instance.Booster2 += 6;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
          
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 9 for 116.
    /// </summary>
    public void BuyBooster2Option3()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster2Shop();
        if (PaymentService.Pay(116))
        {
            Game.Instance.Booster2 += 9;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
          
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 3 for 44.
    /// </summary>
    public void BuyBooster3Option1()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster3Shop();
        if (PaymentService.Pay(44))
        {
            Game.Instance.Booster3 += 3;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
         
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 6 for 82.
    /// </summary>
    public void BuyBooster3Option2()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster3Shop();
        if (PaymentService.Pay(82))
        {
            Game.Instance.Booster3 += 6;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
          
            UIController.Instance.ShowGoldShop();
        }
    }
    /// <summary>
    /// Pack of 9 for 116.
    /// </summary>
    public void BuyBooster3Option3()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster3Shop();
        if (PaymentService.Pay(116))
        {
            Game.Instance.Booster3 += 9;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
          
            UIController.Instance.ShowGoldShop();
        }
    }

    /// <summary>
    /// Booster 4 has one offer: a single booster for 24.
    /// </summary>
    public void BuyBooster4Option1()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
        UIController.Instance.HideBooster4Shop();
        if (PaymentService.Pay(24))
        {
            // Adds exactly one, unlike the other packs, which add 3, 6 or 9.
            Game.Instance.Booster4++;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            LoadBoostersAmount();
        }
        else
        {
            UIController.Instance.ShowGoldShop();
        }
    }

    /// <summary>
    /// Greys out and hides the controls of boosters not yet reached. Booster N unlocks at level
    /// 10*N+1, so at level 25 boosters 3 and 4 are greyed out. LoadBoostersAmount ends with this,
    /// so a refresh of the counters does not re-show the hidden controls.
    /// </summary>
    public void ChangeBoostersColor()
    {
        // Each check uses "<=" on the level before the unlock, so level 41 passes every check and
        // leaves all four enabled.
        if (Game.Instance.Level <= 40)
        {
            // An alpha of 200 out of 255 gives a partly transparent grey. This method only sets
            // the grey tint and never restores the original colour.
            boosters[3].GetComponent<Image>().color = new Color32(88, 88, 88, 200);
            counters[3].SetActive(false);
            addButtons[3].SetActive(false);
        }
        if (Game.Instance.Level <= 30)
        {
            boosters[2].GetComponent<Image>().color = new Color32(88, 88, 88, 200);
            counters[2].SetActive(false);
            addButtons[2].SetActive(false);
        }
        if (Game.Instance.Level <= 20)
        {
            boosters[1].GetComponent<Image>().color = new Color32(88, 88, 88, 200);
            counters[1].SetActive(false);
            addButtons[1].SetActive(false);
        }
        if (Game.Instance.Level <= 10)
        {
            boosters[0].GetComponent<Image>().color = new Color32(88, 88, 88, 200);
            counters[0].SetActive(false);
            addButtons[0].SetActive(false);
        }
    }

}
