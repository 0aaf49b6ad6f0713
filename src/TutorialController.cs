/*
 * Runs the scripted tutorials of levels 1, 2, 11, 21, 31 and 41 as a per-level step counter that
 * switches a mascot, a chat bubble and indexed text and arrow objects on and off. Start publishes
 * the singleton, resets the step to 0 and shows the mascot only when the active scene name matches
 * the current level. Each MoveToAnotherStep call applies the current step's visual change and then
 * increments step. TouchController reads step and tutorial to decide which taps advance the
 * tutorial and which may open paths. Update ends the tutorial once a level is won or ended.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class TutorialController : MonoBehaviour {

    /// <summary>
    /// Set true in Start in every scene, including scenes without a tutorial; within this class
    /// only FinishTutorial clears it.
    /// </summary>
    public bool tutorial;
    /// <summary>
    /// Current tutorial step. Its meaning depends on Game.Instance.Level, and TouchController
    /// compares it directly against fixed values.
    /// </summary>
    public int step;

    public GameObject mascot;
    public GameObject chatBubble;
    /// <summary>
    /// Each level's branches use fixed indices, e.g. level 2 uses texts[0] to texts[5] and
    /// arrows[0] and arrows[1], so a shorter array throws when that step is reached.
    /// </summary>
    public GameObject[] texts;
    public GameObject[] arrows;

    public static TutorialController Instance { get; private set; }

    // Use this for initialization
    private void Start () {
        // Assigned in Start, so the instance is ready for other components' Update calls but not
        // for their Awake.
        Instance = this;

        tutorial = true;
        step = 0;

        // Each branch needs both the scene name and the saved level to match. On the map, only
        // level 1 shows the mascot, and it also opens the start-level popup. Any mismatch hides
        // both objects.
        if (SceneManager.GetActiveScene().name == "Map" && Game.Instance.Level == 1) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);
            MapUIManager.Instance.ShowStartLevelPopup();
        } else if (SceneManager.GetActiveScene().name == "Level1" && Game.Instance.Level == 1) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);
        } else if (SceneManager.GetActiveScene().name == "Level2" && Game.Instance.Level == 2) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);
        }  else if (SceneManager.GetActiveScene().name == "Level11" && Game.Instance.Level == 11) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);
        } else if (SceneManager.GetActiveScene().name == "Level21" && Game.Instance.Level == 21) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);
        } else if (SceneManager.GetActiveScene().name == "Level31" && Game.Instance.Level == 31) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);    
        } else if (SceneManager.GetActiveScene().name == "Level41" && Game.Instance.Level == 41) {
            mascot.SetActive(true);
            chatBubble.SetActive(true);        
        } else {
            mascot.SetActive(false);
            chatBubble.SetActive(false); 
        }           
	}

    void Update()
    {
        // Skipped on the Map scene. Elsewhere it calls FinishTutorial on every frame while the
        // game is won or ended, which only sets the same states again.
        if (SceneManager.GetActiveScene().name != "Map") {
            if (GameMechanicController.Instance.gameEnd || GameMechanicController.Instance.gameWin) {
                TutorialController.Instance.FinishTutorial();
            }
        }
    }

	/// <summary>
	/// Each call handles only the current step and ends by incrementing it. Once step passes a
	/// level's last branch, further calls change nothing, and levels other than the six listed are
	/// ignored.
	/// </summary>
	public void MoveToAnotherStep()
    {
        // level 1
        if (Game.Instance.Level == 1) {
            if (step == 0) {
                texts[0].SetActive(false);
                arrows[0].SetActive(false);

                texts[1].SetActive(true);
                arrows[1].SetActive(true);
                step++;
            }
            else if (step == 1) {
                texts[1].SetActive(false);
                arrows[1].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step >= 2 && step <= 4) {
                texts[step].SetActive(false);
                step++;
                texts[step].SetActive(true);
            }
        }
        // level 2
        else if (Game.Instance.Level == 2) {
            if (step == 0) {
                texts[0].SetActive(false);

                texts[1].SetActive(true);
                arrows[0].SetActive(true);
                step++;
            }
            else if (step == 1) {
                texts[1].SetActive(false);
                arrows[0].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step == 2) {
                texts[2].SetActive(false);

                texts[3].SetActive(true);
                arrows[1].SetActive(true);
                step++;
            }
            else if (step == 3) {
                texts[3].SetActive(false);
                arrows[1].SetActive(false);

                texts[4].SetActive(true);
                step++;
            }
            else if (step == 4) {
                // Advances with no visual change, so the next call is the one that hides texts[4]
                // and the mascot.
                step++;
            }
            else if (step == 5) {
                // Hides all tutorial UI; the following call at step 6 brings the mascot and bubble
                // back with texts[5].
                texts[4].SetActive(false);
                mascot.SetActive(false);
                chatBubble.SetActive(false);
                step++;
            }
            else if (step == 6) {
                mascot.SetActive(true);
                chatBubble.SetActive(true);
                texts[5].SetActive(true);
                step++;
            }
        }
        // level 11
        else if (Game.Instance.Level == 11) {
            if (step == 0) {
                texts[0].SetActive(false);

                texts[1].SetActive(true);
                arrows[0].SetActive(true);
                step++;
            }
            else if (step == 1) {
                texts[1].SetActive(false);
                arrows[0].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step == 2) {
                texts[2].SetActive(false);
                // Hides all tutorial UI; the call at step 3 restores it with arrows[1] and
                // texts[3].
                mascot.SetActive(false);
                chatBubble.SetActive(false);
                step++;
            }
            else if (step == 3) {
                mascot.SetActive(true);
                chatBubble.SetActive(true);
                arrows[1].SetActive(true);

                texts[3].SetActive(true);
                step++;
            }
            else if (step == 4) {
                texts[3].SetActive(false);
                arrows[1].SetActive(false);

                texts[4].SetActive(true);
                step++;
            }
            else if (step == 5) {
                texts[4].SetActive(false);
                mascot.SetActive(false);
                chatBubble.SetActive(false);
                step++;
            }
        }
        // level 21
        else if (Game.Instance.Level == 21) {
            if (step == 0) {
                // Level 21 opens by hiding the mascot and its first text; step 1 shows them again
                // with texts[1] and arrows[0].
                mascot.SetActive(false);
                chatBubble.SetActive(false);

                texts[0].SetActive(false);
                step++;
            }
            else if (step == 1) {
                mascot.SetActive(true);
                chatBubble.SetActive(true);

                texts[1].SetActive(true);
                arrows[0].SetActive(true);
                step++;
            }
            else if (step == 2) {
                texts[1].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step == 3)
            {
                texts[2].SetActive(false);
                arrows[0].SetActive(false);

                texts[3].SetActive(true);
                step++;
            }
            else if (step == 4) {
                texts[3].SetActive(false);

                texts[4].SetActive(true);
                // Leaving step 4 clears the active-booster flag and booster2 and stops that
                // booster's animation, so the booster is off when step 5 begins.
                Boosters.Instance.activeBooster = false;

                Boosters.Instance.booster2 = false;
                Boosters.Instance.StopBoosterAnimation(BoosterType.BOOSTER2);

                step++;
            }
            else if (step == 5) {
                mascot.SetActive(false);
                chatBubble.SetActive(false);

                texts[4].SetActive(false);
                step++;
            }
        }
        // level 31
        else if (Game.Instance.Level == 31) {
            if (step == 0) {
                texts[0].SetActive(false);

                texts[1].SetActive(true);
                arrows[0].SetActive(true);
                step++;
            }
            else if (step == 1) {
                texts[1].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step == 2) {
                texts[2].SetActive(false);
                arrows[0].SetActive(false);

                texts[3].SetActive(true);
                step++;
            }
            else if (step == 3) {
                texts[3].SetActive(false);
                mascot.SetActive(false);
                chatBubble.SetActive(false);

                // Clearing booster3 matters because TouchController checks it first when routing a
                // tap; from step 4 on, taps on level 31 use the plain path open instead.
                Boosters.Instance.activeBooster = false;
                Boosters.Instance.booster3 = false;
                Boosters.Instance.StopBoosterAnimation(BoosterType.BOOSTER3);

                step++;
            }
        }
        // level 41
        else if (Game.Instance.Level == 41) {
            if (step == 0) {
                texts[0].SetActive(false);

                texts[1].SetActive(true);
                arrows[0].SetActive(true);
                step++;
            }
            else if (step == 1) {
                texts[1].SetActive(false);

                texts[2].SetActive(true);
                step++;
            }
            else if (step == 2) {
                texts[2].SetActive(false);
                arrows[0].SetActive(false);

                texts[3].SetActive(true);
                step++;
            }
            else if (step == 3) {
                texts[3].SetActive(false);
                mascot.SetActive(false);
                chatBubble.SetActive(false);

                // Same ending as level 31, but for booster4.
                Boosters.Instance.activeBooster = false;
                Boosters.Instance.booster4 = false;
                Boosters.Instance.StopBoosterAnimation(BoosterType.BOOSTER4);

                step++;
            }
        }
    }

    public void FinishTutorial()
    {
        // Leaves texts and arrows as they are and does not reset step; clearing tutorial stops
        // TouchController from advancing steps.
        mascot.SetActive(false);
        chatBubble.SetActive(false);
        tutorial = false;
    }
}
