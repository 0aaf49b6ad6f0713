/*
 * Turns each frame's left mouse press into a 2D hit test and passes the object it hits to the path
 * logic of the shared game controller. Update polls input every frame and calls TouchManager.
 * TouchManager first lets a fresh press advance the tutorial step held by TutorialController. It
 * then sends the object to a path-opening action, a booster action or the locked sound. No path
 * action fires while the pause, win or end flag is set.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

    /// <summary>
    /// Object under this frame's press, or null when no press hit a collider; it is rewritten on
    /// every TouchManager call, so nothing carries over between frames.
    /// </summary>
    private GameObject hittedObject;
    /// <summary>
    /// World-space point of the press, reset to zero right after each raycast.
    /// </summary>
    private Vector2 touchedPoint;
    private float holdBeganTime;
    private float holdEndTime;
    private float holdTime = 0.01f;

	void Awake () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Only the mouse source is polled; by default Unity also reports a single screen touch as
        // mouse button 0, so taps reach this path too.
        TouchManager("MouseClick");

        // GetKeyDown is true only on the frame Escape goes down, so holding the key opens the
        // prompt once; on Android the back button reports as Escape.
        if (!GameMechanicController.Instance.gamePaused && !GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd && Input.GetKeyDown(KeyCode.Escape)) {
				UIController.Instance.ShowExitQuestion();
		}
	}

    /// <summary>
    /// Reads one tap and resolves the object under it. It first lets the tap advance the tutorial,
    /// then routes it to a path action. Both stages read the same hittedObject, unless the level 21
    /// tutorial opened it already, which clears it so the tap is not routed twice.
    /// </summary>
    void TouchManager(string touchType)
    {
        if (touchType == "MouseClick") {
            hittedObject = MouseClickControl();
        } else if (touchType == "TouchClick") {
            hittedObject = TouchClickControl();
        } else if (touchType == "TouchHold") {
            hittedObject = TouchHoldControl();
        } else {
            hittedObject = null;
        }

        // Runs only in mode 2 with the tutorial flag set. The press check does not look at
        // hittedObject, so a tap on empty space still advances the step.
        if (Level.Instance.Mode == 2 && TutorialController.Instance.tutorial) {
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
                // Each level lists the steps a tap may finish; at any other step the tap does
                // nothing here and only goes on to routing. For example, on level 1 a tap at step
                // 0 moves to step 1, while a tap at step 1 leaves the step alone.
                if (Game.Instance.Level == 1) {
                    if (TutorialController.Instance.step == 0 ||
                        TutorialController.Instance.step == 3) {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                } else if (Game.Instance.Level == 2) {
                    if (TutorialController.Instance.step == 2 ||
                        TutorialController.Instance.step == 3 ||
                        TutorialController.Instance.step == 4) {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                } else if (Game.Instance.Level == 11) {
                    if (TutorialController.Instance.step == 0 ||
                        TutorialController.Instance.step == 1 ||
                        TutorialController.Instance.step == 2) {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                } else if (Game.Instance.Level == 21) {
                    if (TutorialController.Instance.step == 0 ||
                        TutorialController.Instance.step == 2 ||
                        TutorialController.Instance.step == 5) {
                        TutorialController.Instance.MoveToAnotherStep();
                    } else if(TutorialController.Instance.step == 4 &&
                              hittedObject != null && 
                              !GameMechanicController.Instance.LockedPathArrayContains(hittedObject)) {
                        // The object is opened without advancing the step, and without the
                        // movability check that the routing below applies.
                        GameMechanicController.Instance.OpenThePath(hittedObject);
                        hittedObject = null;
                    }
                } else if (Game.Instance.Level == 31) {
                    if (TutorialController.Instance.step == 0 ||
                        TutorialController.Instance.step == 1) {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                } else if (Game.Instance.Level == 41) {
                    if (TutorialController.Instance.step == 0) {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                }
            }
        }

        // Routing has three exclusive cases, and each needs an object and no pause, win or end
        // state. A movable, unlocked object opens paths. An unlocked object that is not movable
        // goes to the jump booster. A movable, locked object plays the locked sound. An object
        // that is both locked and not movable gets no action.
        if (hittedObject != null &&
            GameMechanicController.Instance.IsMovablePath (hittedObject) &&
            !GameMechanicController.Instance.LockedPathArrayContains(hittedObject) &&
            !GameMechanicController.Instance.gamePaused &&
            !GameMechanicController.Instance.gameWin &&
            !GameMechanicController.Instance.gameEnd) {
            // The plus booster takes precedence over the plain open. On level 31 the plain open
            // waits until step 4, so before that a tap opens nothing: a tap at step 0 only moves
            // the tutorial to step 1.
            if (Boosters.Instance.booster3) {
                GameMechanicController.Instance.OpenPathsForPlusBooster(hittedObject);
            } else if (Game.Instance.Level == 31 && TutorialController.Instance.step >= 4) {
                GameMechanicController.Instance.OpenThePath(hittedObject);
            } else if (Game.Instance.Level != 31) {
                GameMechanicController.Instance.OpenThePath(hittedObject);
            }
        } else if (hittedObject != null &&
            !GameMechanicController.Instance.IsMovablePath(hittedObject) &&
            !GameMechanicController.Instance.LockedPathArrayContains(hittedObject) &&
            !GameMechanicController.Instance.gamePaused &&
            !GameMechanicController.Instance.gameWin &&
            !GameMechanicController.Instance.gameEnd) {
            // Called for every unlocked hit that is not a movable path; no booster flag is checked
            // here.
            GameMechanicController.Instance.OpenPathForJumpBooster(hittedObject);
        } else if (hittedObject != null &&
            GameMechanicController.Instance.IsMovablePath (hittedObject) &&
            GameMechanicController.Instance.LockedPathArrayContains(hittedObject) &&
            !GameMechanicController.Instance.gamePaused &&
            !GameMechanicController.Instance.gameWin &&
            !GameMechanicController.Instance.gameEnd) {
            SoundController.Instance.PlaySound(SoundController.Instance.lockedPath);
        }
    }

    /// <summary>
    /// Returns the object whose 2D collider lies under the cursor on the frame the left button goes
    /// down, and null on every other frame or on a miss.
    /// </summary>
    GameObject MouseClickControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The cast to Vector2 drops the depth coordinate, leaving an x, y world point for the
            // 2D physics query.
            touchedPoint = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction turns the raycast into a point test that reports a collider
            // overlapping touchedPoint, if there is one.
            RaycastHit2D hit = Physics2D.Raycast(touchedPoint, Vector2.zero);
            touchedPoint = new Vector2();

            if (hit.collider != null)
            {
                return hit.collider.gameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    GameObject TouchClickControl()
    {
        if (Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchedPoint = (Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                RaycastHit2D hit = Physics2D.Raycast(touchedPoint, Vector2.zero);
                touchedPoint = new Vector2();


                if (hit.collider != null)
                {
                    return hit.collider.gameObject;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    GameObject TouchHoldControl()
    {
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                holdBeganTime = Time.time;
                touchedPoint = (Vector2) Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
        }

        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                holdEndTime = Time.time;
            }
        }

        if (holdEndTime - holdBeganTime >= holdTime) {
            holdBeganTime = 0.0f;
            holdEndTime = 0.0f;

            RaycastHit2D hit = Physics2D.Raycast(touchedPoint, Vector2.zero);
            touchedPoint = new Vector2();

            if (hit.collider != null) {
                return hit.collider.gameObject;
            } else {
                return null;
            }
        } else {
            return null;
        }
    }
}
