/*
 * Runs the rules of one level of a grid game in which the player uncovers ivy-covered tiles to
 * find required items and enemies. A tile's column is the last character of its name and its row
 * the last character of its parent's name, and cells are tracked as row-then-column digit strings
 * such as "34". IsMovablePath tells whether a touched tile is reachable, and OpenThePath acts on
 * it: it reveals content, grows the reachable set, greys cells around visible enemies and frees
 * them when an enemy is killed or turned into an item. Score, moves, hearts and picks drive the
 * star slider and end in GameWin, GameOver or GameFailed, which update the shared Game and Level
 * singletons and save through DataSaveManager. Start has to run before any other member, because
 * it creates the lists and finds the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads child 2 of a tile as its ivy cover and child 3 as its content, which is tagged
/// CollectableItem, Enemy or neither. A tile is closed while the ivy is active and the content
/// hidden. It is open with something to act on while the ivy is hidden and the content shown.
/// Nearly every branch below tests these two flags.
/// </summary>
public class GameMechanicController : MonoBehaviour
{
    /// <summary>
    /// Star progress bar, found by the name StarSlider in Start. PrepareStarSlider sets its maximum
    /// and UpdateStarSlider sets its value.
    /// </summary>
    private Slider slider;

    /// <summary>
    /// Keys of cells the player may open next, each one row digit followed by one column digit.
    /// Entries are only ever added, and the same key can be added more than once. Lookups only test
    /// membership, so duplicates do not change any result.
    /// </summary>
    private ArrayList movablePathArray;
    /// <summary>
    /// Keys of cells greyed out because they touch a visible enemy. A cell next to two enemies can
    /// be added twice, and ArrayList.Remove takes out only the first copy.
    /// </summary>
    private ArrayList lockedPathArray;
    /// <summary>
    /// Three tallies rebuilt by UpdateItemValues: picked collectables, required collectables, and
    /// enemies listed among the level's required items.
    /// </summary>
    private int[] itemValues;

    /// <summary>
    /// Set by GameWin. Once it is true, GameOver does nothing, and UpdateStarSlider may award all
    /// three stars.
    /// </summary>
    public bool gameWin;
    /// <summary>
    /// Read only in Update: while it is true, the timed-mode countdown stops.
    /// </summary>
    public bool gamePaused;
    /// <summary>
    /// Set by GameOver. Together with gameWin, it stops DecreaseTime from counting further or
    /// calling GameOver again.
    /// </summary>
    public bool gameEnd;

    /// <summary>
    /// Named markers. GameOver adds "GiveUpButton" before calling GameFailed, and outside the
    /// tutorial GameFailed proceeds only when that marker is present.
    /// </summary>
    public List<string> progressLock;
    /// <summary>
    /// Moves at level start, recorded only in modes one and two. Otherwise it stays zero, so the
    /// three-star test in UpdateStarSlider passes on any win with a non-negative move count.
    /// </summary>
    private int initialMoves;

    /// <summary>
    /// Counts successful picks in PickTheItem. A pick whose sprite matches no open entry is not
    /// counted.
    /// </summary>
    public int pickedItem;
    public int foundEnemy;
    /// <summary>
    /// Incremented once per KillTheEnemy call, whether or not a booster paid for the kill.
    /// </summary>
    public int destroyedEnemy;

    /// <summary>
    /// Assigned in Start rather than Awake, so it is null for anything reading it before this
    /// component's first frame.
    /// </summary>
    public static GameMechanicController Instance { get; private set; }

    /// <summary>
    /// Reason behind the current offer popup, set by GameOver to MOVE or HEART.
    /// </summary>
    public GameOverReason selectedBooster;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        // The lists are created before the first AddMovablePaths call, which reads lockedPathArray
        // and writes movablePathArray.
        movablePathArray = new ArrayList();
        lockedPathArray = new ArrayList();
        progressLock = new List<string>();
        // Seeds the reachable set with the neighbours of the starting cell. For a start at row 3,
        // column 4 the candidates are "44", "24", "35" and "33", and each is kept only if
        // pathArray holds it and lockedPathArray does not.
        AddMovablePaths(Level.Instance.GetStartingPointValue(MatrixProperty.Row), Level.Instance.GetStartingPointValue(MatrixProperty.Column));
        ShowTheMovableObjects();
        // The slider has to be found before PrepareStarSlider, which writes its maxValue.
        slider = GameObject.Find("StarSlider").GetComponent<Slider>();
        PrepareStarSlider();
        SoundController.Instance.PlayBackgroundMusic();

        if(Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
        {
            // Modes one and two spend one global heart on entering a level and save at once;
            // GameWin hands that heart back. initialMoves is captured here for the three-star
            // rule.
            initialMoves = Level.Instance.Moves;
            Game.Instance.Heart--;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the timed mode counts down. A pause freezes it because DecreaseTime is simply not
        // called.
        if (Level.Instance.Mode == 3 && !gamePaused)
        {
            DecreaseTime();
        }
    }

    /// <summary>
    /// It is available for the timed mode (three). Decrease time of timer and game end when time is up.
    /// </summary>
    public void DecreaseTime()
    {
        // Once the level is won or ended, the timer stops. GameOver sets gameEnd, so GameOver is
        // reached from here at most once.
        if (!gameWin && !gameEnd)
        {
            // Subtracts the real duration of the frame, so the countdown runs in seconds whatever
            // the frame rate.
            Level.Instance.Time -= Time.deltaTime;
            UIController.Instance.LoadCountdown();
            // Uses <= because the time overshoots zero: with 0.01 left and a 0.016 s frame it
            // lands on -0.006, which still ends the game.
            if (Level.Instance.Time <= 0)
            {
                GameOver();
            }
        }
    }

    /// <summary>
    /// Add paths available for opening after clicked object (int row, int column)
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    public void AddMovablePaths(int row, int column)
    {
        // Each block builds one neighbour key by string concatenation and adds it if it is a path
        // cell that is not locked. No check is made against movablePathArray itself, so repeated
        // openings add repeated keys.
        if (LevelDesignController.Instance.pathArray.Contains((row + 1).ToString() + column.ToString()))
        {
            if (!lockedPathArray.Contains((row + 1).ToString() + column.ToString()))
            {
                movablePathArray.Add((row + 1).ToString() + column.ToString());
            }
        }
        if (LevelDesignController.Instance.pathArray.Contains((row - 1).ToString() + column.ToString()))
        {
            if (!lockedPathArray.Contains((row - 1).ToString() + column.ToString()))
            {
                movablePathArray.Add((row - 1).ToString() + column.ToString());
            }
        }
        if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column + 1).ToString()))
        {
            if (!lockedPathArray.Contains(row.ToString() + (column + 1).ToString()))
            {
                movablePathArray.Add(row.ToString() + (column + 1).ToString());
            }
        }
        if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column - 1).ToString()))
        {
            if (!lockedPathArray.Contains(row.ToString() + (column - 1).ToString()))
            {
                movablePathArray.Add(row.ToString() + (column - 1).ToString());
            }
        }
        // Refreshes the ivy tint of every reachable unlocked cell, not only the ones just added.
        ShowTheMovableObjects();
    }

    /// <summary>
    /// Is it clicked object on the movable paths?
    /// </summary>
    /// <param name="touchedGameObject"></param>
    /// <returns></returns>
    public bool IsMovablePath(GameObject touchedGameObject)
    {
        // Both values are single characters: the last of the tile's name and the last of its
        // parent's name. Convert.ToInt32 throws FormatException if that character is not a digit.
        int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
        int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));

        // Linear scan that splits each stored key back into its first and second characters, so it
        // works with one-digit rows and columns only.
        for (int i = 0; i < movablePathArray.Count; i++)
        {
            int movableListRow = System.Convert.ToInt32(movablePathArray[i].ToString().Substring(0, 1));
            int movableListColumn = System.Convert.ToInt32(movablePathArray[i].ToString().Substring(1, 1));
            if (movableListRow == row && movableListColumn == column)
                return true;
        }
        return false;
    }

    /// <summary>
    /// When path is clicked, it is opened and the available paths are increased
    /// </summary>
    /// <param name="touchedGameObject"></param>
    public void OpenThePath(GameObject touchedGameObject)
    { 
        // First branch: the tile is still closed (ivy shown, content hidden), so this click opens
        // it.
        if (touchedGameObject.transform.GetChild(2).gameObject.activeSelf && !touchedGameObject.transform.GetChild(3).gameObject.activeSelf)
        {
            // IvyPath is open
            UIController.Instance.ShowGrassEffect(touchedGameObject.transform.position);
            SoundController.Instance.PlaySound(SoundController.Instance.openPath);
            // Decrease moves if game mode is one or two
            if (Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
            {
                // If this spends the last move, GameOver runs now, yet the rest of the opening
                // still completes in this call.
                DecreaseMoves();
            }

            // Ivy is deactive. We need to open paths.
            touchedGameObject.transform.GetChild(2).gameObject.SetActive(false);
            // Row and column are read the same way as in IsMovablePath, and the cell's neighbours
            // then become reachable.
            int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));
            int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
            AddMovablePaths(row, column);
            // Jump booster open
            if (Boosters.Instance.booster2)
            {
                // While the jump booster is active, the opened cell's own key is also added to the
                // reachable set.
                movablePathArray.Add(row.ToString() + column.ToString());
            }
            // A collectable is uncovered but not picked here. It stays on the tile for a second
            // click, which the second branch below handles.
            if (touchedGameObject.transform.GetChild(3).tag == "CollectableItem")
            {
                touchedGameObject.transform.GetChild(3).gameObject.SetActive(true);
                // Values of 255 on all four channels show the content fully opaque.
                LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(3).gameObject, 255, 255, 255, 255);
                UIController.Instance.ShowHalo(touchedGameObject.transform.position);
                IncreaseScore(500);
                if (Level.Instance.Mode == 2 && TutorialController.Instance.tutorial && Game.Instance.Level == 2 && TutorialController.Instance.step == 6)
                {
                    TutorialController.Instance.MoveToAnotherStep();
                }
            }
            else if (touchedGameObject.transform.GetChild(3).tag == "Enemy")
            {
                touchedGameObject.transform.GetChild(3).gameObject.SetActive(true);
                LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(3).gameObject, 255, 255, 255, 255);
                // An uncovered enemy greys out qualifying neighbours through LockThePaths. The
                // enemy itself stays on the tile for a later click.
                LockThePaths(touchedGameObject);
                UIController.Instance.ShowHaloForEnemy(touchedGameObject.transform.position);
                if(Level.Instance.Mode == 2 && TutorialController.Instance.tutorial)
                {
                    if(Game.Instance.Level == 2 && TutorialController.Instance.step == 1)
                    {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                    else if (Game.Instance.Level == 11 && TutorialController.Instance.step == 3)
                    {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                    else if(Game.Instance.Level == 21 && TutorialController.Instance.step == 1 || Game.Instance.Level == 21 && TutorialController.Instance.step == 4 && Boosters.Instance.booster2)
                    {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                    else if(Game.Instance.Level == 41 && TutorialController.Instance.step == 1)
                    {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                }
            }
            else
            {
                LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(2).gameObject, 255,255,255,255);
                // An empty tile earns 50 points, and a hint object is generated from it.
                LevelDesignController.Instance.GenerateHint(touchedGameObject); // if it does not have any consumable item generate direction object for guiding player
                IncreaseScore(50);
            }

            // Tutorial progress tied to any opening, checked after the content-specific steps
            // above. On level one, steps 1 to 4 each advance by one per opened tile.
            if (Level.Instance.Mode == 2 && TutorialController.Instance.tutorial)
            {
                if(Game.Instance.Level == 1)
                {
                    if(TutorialController.Instance.step >= 1 && TutorialController.Instance.step <= 4)
                    {
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                }else if(Game.Instance.Level == 2 && TutorialController.Instance.step == 0)
                {
                    TutorialController.Instance.MoveToAnotherStep();
                }
            }
        }else if(!touchedGameObject.transform.GetChild(2).gameObject.activeSelf && touchedGameObject.transform.GetChild(3).gameObject.activeSelf)
        {
            //Time for picking the collectable item
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
            // On tutorial level 31 at steps 2 and 3 picking is blocked, and the click only plays
            // its sound.
            if (touchedGameObject.transform.GetChild(3).tag == "CollectableItem" && Level.Instance.Mode == 2 && TutorialController.Instance.tutorial && Game.Instance.Level == 31 && (TutorialController.Instance.step == 2 || TutorialController.Instance.step == 3))
            {
                //Cannot pick up
            }else if (touchedGameObject.transform.GetChild(3).tag == "CollectableItem")
            {
                // Score and PickTheItem come before DecreaseMoves. If this pick completes the
                // mission, GameWin sets gameWin first, so a GameOver raised by spending the last
                // move then does nothing.
                touchedGameObject.transform.GetChild(3).gameObject.SetActive(false);
                LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(3).gameObject, 255, 255, 255, 255);
                IncreaseScore(500);
                PickTheItem(touchedGameObject);
                if (Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
                {
                    DecreaseMoves();
                }
            }
            else if (touchedGameObject.transform.GetChild(3).tag == "Enemy")
            {
                // Booster4 turns the enemy into the first required collectable that still needs
                // picks, reusing the tile's content object with a new tag and sprite. The content
                // stays visible, so the next click picks it. If every collectable entry is already
                // full, nothing changes and the booster is not used.
                if (Boosters.Instance.booster4)
                {
                    foreach (CollectableItem collectableItem in Level.Instance.RequiredItems)
                    {
                        if (collectableItem.tagName == "CollectableItem" && collectableItem.pickedAmount < collectableItem.totalAmount)
                        {
                            // The retag happens before UnLockThePaths, so ReLockThePaths, which
                            // finds enemies by tag, no longer counts this one and does not lock
                            // its neighbours again.
                            touchedGameObject.transform.GetChild(3).tag = "CollectableItem";
                            // The sprite is loaded from Resources by the entry's imageName.
                            // PickTheItem later matches the sprite's name against imageName.
                            touchedGameObject.transform.GetChild(3).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/LevelScene/Objects/" + collectableItem.imageName);
                            UnLockThePaths(touchedGameObject);
                            // At tutorial step 3 the step advances instead of the booster being
                            // used up.
                            if (Level.Instance.Mode == 2 && TutorialController.Instance.tutorial && TutorialController.Instance.step == 3)
                            {
                                TutorialController.Instance.MoveToAnotherStep();
                            }else
                            {
                                Boosters.Instance.BoosterUsed(BoosterType.BOOSTER4);
                            }
                            break;
                        }
                    }                   
                }
                else if(Level.Instance.Mode == 2 && TutorialController.Instance.tutorial)
                {
                    // During the tutorial only these scripted steps may kill an enemy, and any
                    // other enemy click does nothing. The kill passes false, so a level heart is
                    // spent even when booster1 is set, and booster1 is not used up.
                    if(Game.Instance.Level == 2 && TutorialController.Instance.step == 5 || (Game.Instance.Level == 11 && TutorialController.Instance.step == 5 && Boosters.Instance.booster1))
                    {
                        touchedGameObject.transform.GetChild(3).gameObject.SetActive(false);
                        LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(3).gameObject, 255, 255, 255, 255);
                        KillTheEnemy(touchedGameObject, false);
                        SoundController.Instance.PlaySound(SoundController.Instance.boom);
                        UIController.Instance.ShowBoomEffect(touchedGameObject.transform.position);
                        IncreaseScore(500);
                        TutorialController.Instance.MoveToAnotherStep();
                    }
                }
                else
                {
                    touchedGameObject.transform.GetChild(3).gameObject.SetActive(false);
                    LevelDesignController.Instance.SetTransparencyGameObject(touchedGameObject.transform.GetChild(3).gameObject, 255, 255, 255, 255);
                    // Normal kill: booster1 pays for it instead of a heart and is used up. Without
                    // it, KillTheEnemy takes one level heart, which may end the game.
                    if (Boosters.Instance.booster1)
                    {
                        KillTheEnemy(touchedGameObject, true);
                        Boosters.Instance.BoosterUsed(BoosterType.BOOSTER1);
                    }
                    else
                    {
                        KillTheEnemy(touchedGameObject, false);
                    }
                    SoundController.Instance.PlaySound(SoundController.Instance.boom);
                    UIController.Instance.ShowBoomEffect(touchedGameObject.transform.position);
                    IncreaseScore(500);
                }
            }
        }
    }

    /// <summary>
    /// Visually try to show the clicked item locked. Because that item has an enemy.(You need kill enemy or pick a collectable item.)
    /// </summary>
    /// <param name="touchedGameObject"></param>
    private void LockThePaths(GameObject touchedGameObject)
    {
        // Row and column of the enemy tile, read as in IsMovablePath.
        int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
        int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));
        //Columns that is available when object is clicked
        GameObject lowerTile = LevelDesignController.Instance.GetGameObjectToColumn((row + 1), column);
        GameObject upperTile = LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column);
        GameObject rightTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1);
        GameObject leftTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1);
        
        // A neighbour is locked when it is still closed, or when it is open with visible content
        // that is not an enemy. Open empty tiles and tiles showing another enemy stay unlocked.
        // Locked tiles get 155 on the colour channels, and keys are added without a duplicate
        // check.
        if (LevelDesignController.Instance.pathArray.Contains((row + 1).ToString() + column.ToString()))
        {
            if ((lowerTile.transform.GetChild(2).gameObject.activeSelf && !lowerTile.transform.GetChild(3).gameObject.activeSelf) || (!lowerTile.transform.GetChild(2).gameObject.activeSelf && lowerTile.transform.GetChild(3).gameObject.activeSelf && !lowerTile.transform.GetChild(3).gameObject.tag.Equals("Enemy")))
            {
                lockedPathArray.Add((row + 1).ToString() + column.ToString());
                LevelDesignController.Instance.SetColorOfColumnChilds(lowerTile, 155, 155, 155, 255); 
            } 
        }
        if (LevelDesignController.Instance.pathArray.Contains((row - 1).ToString() + column.ToString()))
        {
            if ((upperTile.transform.GetChild(2).gameObject.activeSelf && !upperTile.transform.GetChild(3).gameObject.activeSelf) || (!upperTile.transform.GetChild(2).gameObject.activeSelf && upperTile.transform.GetChild(3).gameObject.activeSelf && !upperTile.transform.GetChild(3).gameObject.tag.Equals("Enemy")))
            {
                lockedPathArray.Add((row - 1).ToString() + column.ToString());
                LevelDesignController.Instance.SetColorOfColumnChilds(upperTile, 155, 155, 155, 255);
            }
        }
        if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column + 1).ToString()))
        {
            if ((rightTile.transform.GetChild(2).gameObject.activeSelf && !rightTile.transform.GetChild(3).gameObject.activeSelf) || (!rightTile.transform.GetChild(2).gameObject.activeSelf && rightTile.transform.GetChild(3).gameObject.activeSelf && !rightTile.transform.GetChild(3).gameObject.tag.Equals("Enemy")))
            {
                lockedPathArray.Add(row.ToString() + (column + 1).ToString());
                LevelDesignController.Instance.SetColorOfColumnChilds(rightTile, 155, 155, 155, 255);
            }
        }
        if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column - 1).ToString()))
        {
            if ((leftTile.transform.GetChild(2).gameObject.activeSelf && !leftTile.transform.GetChild(3).gameObject.activeSelf) || (!leftTile.transform.GetChild(2).gameObject.activeSelf && leftTile.transform.GetChild(3).gameObject.activeSelf && !leftTile.transform.GetChild(3).gameObject.tag.Equals("Enemy")))
            {
                lockedPathArray.Add(row.ToString() + (column - 1).ToString());
                LevelDesignController.Instance.SetColorOfColumnChilds(leftTile, 155, 155, 155, 255);
            }
        }
    }

    /// <summary>
    /// Change all lock column status after clicked one of them.
    /// </summary>
    public void ReLockThePaths()
    {
        // Recomputes locks around every visible enemy. FindGameObjectsWithTag returns only active
        // objects, so enemies still under ivy, hidden killed enemies and enemies retagged by
        // booster4 are skipped.
        foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // The enemy is the content child of a tile, so its column comes from its parent's name
            // and its row from its grandparent's name.
            int column = System.Convert.ToInt32(obj.transform.parent.name.Substring(obj.transform.parent.name.Length - 1, 1));
            int row = System.Convert.ToInt32(obj.transform.parent.parent.name.Substring(obj.transform.parent.parent.name.Length - 1, 1));

            //Columns that is available when object is clicked
            GameObject lowerTile = LevelDesignController.Instance.GetGameObjectToColumn((row + 1), column);
            GameObject upperTile = LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column);
            GameObject rightTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1);
            GameObject leftTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1);

            if (LevelDesignController.Instance.pathArray.Contains((row + 1).ToString() + column.ToString()))
            {
                // For an already locked neighbour, one that shows an enemy is released, since an
                // enemy never locks another enemy. Any other locked neighbour gets its grey tint
                // again.
                if (LockedPathArrayContains(lowerTile))
                {
                    if (lowerTile.transform.GetChild(3).gameObject.activeSelf && lowerTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Remove((row + 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(lowerTile, 255, 255, 255, 255);
                    }else if (lowerTile.transform.GetChild(3).gameObject.activeSelf && !lowerTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(lowerTile, 155, 155, 155, 255);
                    }
                    else if (!lowerTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(lowerTile, 155, 155, 155, 255);
                    }
                }
                else
                {
                    // For an unlocked neighbour, a lock is added when its content is visible and
                    // not an enemy, or when its content is hidden. Unlike LockThePaths, this test
                    // ignores the ivy, so an open empty neighbour is locked here as well.
                    if (lowerTile.transform.GetChild(3).gameObject.activeSelf && !lowerTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Add((row + 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row + 1, column), 155, 155, 155, 255);
                    }
                    else if (!lowerTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        lockedPathArray.Add((row + 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row + 1, column), 155, 155, 155, 255);
                    }
                }
            }
            // Same rules for the row - 1 neighbour; the two blocks after it cover column + 1 and
            // column - 1.
            if (LevelDesignController.Instance.pathArray.Contains((row - 1).ToString() + column.ToString()))
            {
                if (LockedPathArrayContains(upperTile))
                {
                    if (upperTile.transform.GetChild(3).gameObject.activeSelf && upperTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Remove((row - 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(upperTile, 255, 255, 255, 255);
                    }else if (upperTile.transform.GetChild(3).gameObject.activeSelf && !upperTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(upperTile, 155, 155, 155, 255);
                    }
                    else if (!upperTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(upperTile, 155, 155, 155, 255);
                    }
                }
                else
                {
                    if (upperTile.transform.GetChild(3).gameObject.activeSelf && !upperTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Add((row - 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column), 155, 155, 155, 255);
                    }
                    else if (!upperTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        lockedPathArray.Add((row - 1).ToString() + column.ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column), 155, 155, 155, 255);
                    }
                }
            }
            if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column + 1).ToString()))
            {
                if (LockedPathArrayContains(rightTile))
                {
                    if (rightTile.transform.GetChild(3).gameObject.activeSelf && rightTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Remove(row.ToString() + (column + 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(rightTile, 255, 255, 255, 255);
                    }else if(rightTile.transform.GetChild(3).gameObject.activeSelf && !rightTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(rightTile, 155, 155, 155, 255);
                    }
                    else if (!rightTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(rightTile, 155, 155, 155, 255);
                    }
                }
                else
                {
                    if (rightTile.transform.GetChild(3).gameObject.activeSelf && !rightTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Add(row.ToString() + (column + 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1), 155, 155, 155, 255);
                    }
                    else if (!rightTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        lockedPathArray.Add(row.ToString() + (column + 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1), 155, 155, 155, 255);
                    }
                }
            }
            if (LevelDesignController.Instance.pathArray.Contains(row.ToString() + (column - 1).ToString()))
            {
                if (LockedPathArrayContains(leftTile))
                {
                    if (leftTile.transform.GetChild(3).gameObject.activeSelf && leftTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Remove(row.ToString() + (column - 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(leftTile, 255, 255, 255, 255);
                    }else if (leftTile.transform.GetChild(3).gameObject.activeSelf && !leftTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(leftTile, 155, 155, 155, 255);
                    }
                    else if (!leftTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        LevelDesignController.Instance.SetColorOfColumnChilds(leftTile, 155, 155, 155, 255);
                    }
                }
                else
                {
                    if (leftTile.transform.GetChild(3).gameObject.activeSelf && !leftTile.transform.GetChild(3).gameObject.tag.Equals("Enemy"))
                    {
                        lockedPathArray.Add(row.ToString() + (column - 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1), 155, 155, 155, 255);
                    }
                    else if (!leftTile.transform.GetChild(3).gameObject.activeSelf)
                    {
                        lockedPathArray.Add(row.ToString() + (column - 1).ToString());
                        LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1), 155, 155, 155, 255);
                    }
                }
            }
        }
    }

    /// <summary>
    /// After kill the enemy or pick the item unlock the columns that is available.
    /// </summary>
    /// <param name="touchedGameObject"></param>
    private void UnLockThePaths(GameObject touchedGameObject)
    {
        // Frees the four neighbours of an enemy tile that was just killed or converted and
        // restores their full colour.
        int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
        int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));

        if (lockedPathArray.Contains((row + 1).ToString()+ column.ToString()))
        {
            // ArrayList.Remove drops only the first copy, so a key added twice is still listed
            // once afterwards.
            lockedPathArray.Remove((row + 1).ToString() + column.ToString());
            LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row + 1, column), 255, 255, 255,255);
        }
        if (lockedPathArray.Contains((row - 1).ToString() + column.ToString()))
        {
            lockedPathArray.Remove((row - 1).ToString() + column.ToString());
            LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column), 255, 255, 255, 255);
        }
        if (lockedPathArray.Contains(row.ToString() + (column + 1).ToString()))
        {
            lockedPathArray.Remove(row.ToString() + (column + 1).ToString());
            LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1), 255, 255, 255, 255);
        }
        if (lockedPathArray.Contains(row.ToString() + (column - 1).ToString()))
        {
            lockedPathArray.Remove(row.ToString() + (column - 1).ToString());
            LevelDesignController.Instance.SetColorOfColumnChilds(LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1), 255, 255, 255, 255);
        }
        // Runs last so that neighbours still touching another visible enemy are locked and greyed
        // again. Without it, a cell shared between two enemies would stay free after either one
        // went away.
        ReLockThePaths();
    }

    /// <summary>
    /// Tests whether a tile's own cell is locked, building its key from the tile name and the
    /// parent name.
    /// </summary>
    public bool LockedPathArrayContains(GameObject touchedGameObject)
    {
        int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
        int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));
        return lockedPathArray.Contains(row.ToString() + column.ToString());
    }

    /// <summary>
    /// After open collectable item visually try to show movable paths.
    /// </summary>
    public void ShowTheMovableObjects()
    {
        // Returns every reachable cell that is not locked to full colour. Locked cells keep the
        // grey set by the lock methods.
        for (int i = 0; i < movablePathArray.Count; i++)
        {
            int row = System.Convert.ToInt32(movablePathArray[i].ToString().Substring(0, 1));
            int column = System.Convert.ToInt32(movablePathArray[i].ToString().Substring(1, 1));
            // The key is rebuilt from the parsed digits so it has the same form as the keys in
            // lockedPathArray.
            if (!lockedPathArray.Contains(row.ToString() + column.ToString()))
            {
                for (int j = 0; j < 4; j++)
                {
                    LevelDesignController.Instance.SetIvyColor(LevelDesignController.Instance.GetGameObjectToColumn(row, column), 255, 255, 255, 255);
                }
            }
        }        
    }

    /// <summary>
    /// Removes the enemy's cell from filledPathArray, counts the kill, and charges a level heart
    /// unless a booster paid. It then frees the neighbours. DecreaseHeart may call GameOver before
    /// the unlock, and the unlock still runs.
    /// </summary>
    public void KillTheEnemy(GameObject obj, bool withBooster)
    {
        int column = System.Convert.ToInt32(obj.name.Substring(obj.name.Length - 1, 1));
        int row = System.Convert.ToInt32(obj.transform.parent.name.Substring(obj.transform.parent.name.Length - 1, 1));
        LevelDesignController.Instance.filledPathArray.Remove(row.ToString() + column.ToString());
        destroyedEnemy++;
        if (!withBooster)
        {
            DecreaseHeart();
        }
        UnLockThePaths(obj);
    }

    public void DecreaseHeart()
    {
        Level.Instance.Hearts -= 1;
        UIController.Instance.LoadHeart();
        // Tested with == 0, so GameOver is called by the decrement that reaches zero; going from 1
        // to 0 ends the level.
        if(Level.Instance.Hearts == 0)
        {
            GameOver();
        }
    }

    public void DecreaseMoves()
    {
        // Spends one move and redraws the counter. The decrement that reaches zero calls GameOver,
        // whose popup choice checks Moves for exactly zero.
        Level.Instance.Moves -= 1;
        UIController.Instance.LoadMoves();
        if(Level.Instance.Moves == 0)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Every score gain refreshes the slider, so the star thresholds are rechecked after each one.
    /// </summary>
    public void IncreaseScore(int value)
    {
        Level.Instance.Score += value;
        UpdateStarSlider();
    }

    /// <summary>
    /// Removes the picked cell from filledPathArray and credits the first required entry whose
    /// imageName equals the content sprite's name and that still has picks to go. It then redraws
    /// the basket and checks for a win.
    /// </summary>
    public void PickTheItem(GameObject obj)
    {
        int column = System.Convert.ToInt32(obj.name.Substring(obj.name.Length - 1, 1));
        int row = System.Convert.ToInt32(obj.transform.parent.name.Substring(obj.transform.parent.name.Length - 1, 1));
        LevelDesignController.Instance.filledPathArray.Remove(row.ToString() + column.ToString());

        // The content sprite read here may be one booster4 swapped in from a collectable entry.
        Image image = obj.transform.GetChild(3).GetComponent<Image>();

        foreach (CollectableItem coll in Level.Instance.RequiredItems)
        {
            // Only a required entry that still has copies to pick matches a sprite, so an entry
            // counts up to its totalAmount picks, and several entries with the same image fill in
            // turn.
            if (image.sprite.name.Equals(coll.imageName) && coll.pickedAmount < coll.totalAmount)
            {
                coll.pickedAmount++;
                pickedItem++;
                break;
            }
        }
        // The basket is redrawn even when no entry matched.
        UIController.Instance.LoadBasket(false);
        if (IsTheMissionCompleted())
        {
            GameWin();
        }
            
    }

    /// <summary>
    /// If game mode is three, calculate moves that is required to complete the level.
    /// </summary>
    public void CalculateMoves()
    {
        // Average distance per filled cell, times five, in integer arithmetic. Distances 3, 5 and
        // 5 with three filled cells give 13 / 3 = 4, so 20 moves. filledPathArray must not be
        // empty, since integer division by zero throws DivideByZeroException.
        int totalDistance = 0;
        
        foreach (object dist in LevelDesignController.Instance.distancesOfObject)
        {
            totalDistance += System.Convert.ToInt32(dist);
        }
        Level.Instance.Moves = (totalDistance / LevelDesignController.Instance.filledPathArray.Count) * 5;
        UIController.Instance.LoadMoves();
    }

    public void GameWin()
    {
        // gameWin is set before UpdateStarSlider so that its three-star branch can apply.
        gameWin = true;
        UpdateStarSlider();
        if (Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
        {
            // Hands back the global heart taken in Start and moves to the next level. Reaching a
            // multiple of five sets hearts to 7: finishing level 9 gives Level 10 and Heart 7.
            Game.Instance.Heart++;
            Game.Instance.Level++;
            if(Game.Instance.Level % 5 == 0)
            {
                Game.Instance.Heart = 7;
            }
        }
        // Adds this level's stars to the saved total after UpdateStarSlider has settled them.
        Game.Instance.Star = Game.Instance.Star + Level.Instance.Stars;
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        UIController.Instance.ShowLevelCompleted();
    }

    public void GameOver()
    {
        // A loss after a win is ignored.
        if (!gameWin)
        {
            // Also stops the timed countdown in DecreaseTime.
            gameEnd = true;
            UpdateStarSlider();
            if (!LevelDesignController.Instance.tutorial && Level.Instance.Mode != 3)
            {
                // Outside the tutorial and the timed level the level is not failed straight away.
                // An offer popup is shown instead. Moves are checked before hearts, so when both
                // reach zero the moves offer wins.
                if (Level.Instance.Moves == 0)
                {
                    selectedBooster = GameOverReason.MOVE;
                    UIController.Instance.ShowOfferPopup(selectedBooster, Boosters.Instance.moveOfferAmount, Boosters.Instance.moveOfferPrice);
                }
                else if (Level.Instance.Hearts == 0)
                {
                    // When neither Moves nor Hearts is zero, no popup appears, but gameEnd stays
                    // set.
                    selectedBooster = GameOverReason.HEART;
                    UIController.Instance.ShowOfferPopup(selectedBooster, Boosters.Instance.heartOfferAmount, Boosters.Instance.heartOfferPrice);
                }
            }
            else
            {
                // In the tutorial and the timed level there is no offer, and the level fails directly.
                progressLock.Add("GiveUpButton");
                // Outside the tutorial, GameFailed proceeds only when GiveUpButton is in
                // progressLock, so the marker is added just before this call.
                GameFailed();
            }
        }
    }

    /// <summary>
    /// If all required items are picked return true, else return false.
    /// </summary>
    /// <returns></returns>
    public bool IsTheMissionCompleted()
    {
        // Merges collectable entries that share an itemName into new CollectableItem objects,
        // summing picked and total counts, then checks each group. For example, apples at 2 of 3
        // and 1 of 1 merge into 3 of 4, so the mission is not complete. Enemy entries are skipped,
        // and a level with no collectable entries counts as complete.
        List<CollectableItem> requiredItems = new List<CollectableItem>();
        
        foreach (CollectableItem item in Level.Instance.RequiredItems)
        {
            if (item.tagName == "CollectableItem")
            {
                bool exist = false;
                
                foreach (CollectableItem req in requiredItems)
                {
                    if (item.itemName.Equals(req.itemName))
                    {
                        exist = true;
                        // The sums go into the merged objects built here, not into the level's
                        // entries.
                        req.pickedAmount += item.pickedAmount;
                        req.totalAmount += item.totalAmount;
                    }
                }
                if (!exist)
                {
                    CollectableItem collectableItem = new CollectableItem(item.itemName, item.imageName, item.tagName, item.pickedAmount, item.totalAmount, item.minDistance);
                    requiredItems.Add(collectableItem);
                }
            }
        }

        foreach (CollectableItem collectableItem in requiredItems)
        {
            // A group is unfinished only while picked is below total; a group picked beyond its
            // total counts as done.
            if (collectableItem.pickedAmount != collectableItem.totalAmount)
            {
                if (collectableItem.pickedAmount < collectableItem.totalAmount)
                    return false;
                else
                    continue;
            }
                
        }
        return true;
    }

    public void UpdateItemValues()
    {
        // A new array each call, so the tallies never accumulate across calls.
        itemValues = new int[3];
        foreach (CollectableItem item in Level.Instance.RequiredItems)
        {
            if (item.tagName == "CollectableItem")
            {
                itemValues[0] += item.pickedAmount;
                itemValues[1] += item.totalAmount;
            }
            else if (item.tagName == "Enemy")
            {
                // For enemies only totalAmount is summed; pickedAmount is not read.
                itemValues[2] += item.totalAmount;
            }
        }
    }

    /// <summary>
    /// Set sliders value
    /// </summary>
    public void PrepareStarSlider()
    {
        UpdateItemValues();
        // Maximum score: 1000 per required item, 50 per move and 500 per enemy. For example, 4
        // items, 20 moves and 2 enemies give 4000 + 1000 + 1000 = 6000. Moves is read when this
        // runs, so called from Start it uses the level's starting count.
        slider.maxValue = (itemValues[1] * 1000) + (Level.Instance.Moves * 50) + (itemValues[2] * 500);
    }

    /// <summary>
    /// When score increase, sliders value is increased
    /// </summary>
    public void UpdateStarSlider()
    {
        // On a win with at least 20 % of initialMoves left, all three stars fill and the bar jumps
        // to full. Otherwise the second star needs half of maxValue and the first needs a fifth.
        // Each branch requires the previous star count, so one jump from 0 to above half gives one
        // star now and the second on the next call. With maxValue 6000 the thresholds are 1200 and
        // 3000. With 20 initial moves, a three-star win needs 4 moves left.
        slider.value = Level.Instance.Score;
        if(Level.Instance.Moves >= (initialMoves * 0.2) && gameWin)
        {
            GameObject.Find("Star1").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/star_in_indicator");
            GameObject.Find("Star2").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/star_in_indicator");
            GameObject.Find("Star3").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/star_in_indicator");
            slider.value = slider.maxValue;
            Level.Instance.Stars = 3;
        }
        else if(slider.value >= (slider.maxValue * 0.5) && Level.Instance.Stars == 1)
        {
            GameObject.Find("Star2").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/star_in_indicator");
            Level.Instance.Stars = 2;
        }else if(slider.value >= (slider.maxValue * 0.2) && Level.Instance.Stars == 0)
        {
            GameObject.Find("Star1").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/star_in_indicator");
            Level.Instance.Stars = 1;
        }
    }

    /// <summary>
    /// Add move to level
    /// It is available only mode one and mode two
    /// </summary>
    /// <param name="value"></param>
    public void AddMoves(int value)
    {
        // Adds value to the level's moves and redraws the counter; nothing here clears gameEnd.
        Level.Instance.Moves += value;
        UIController.Instance.LoadMoves();
    }

    /// <summary>
    /// Add heart to level
    /// It is available only mode one and mode two
    /// </summary>
    /// <param name="value"></param>
    public void AddHearts(int value)
    {
        // Adds value to the level's hearts and redraws them; nothing here clears gameEnd.
        Level.Instance.Hearts += value;
        UIController.Instance.LoadHeart();
    }

    /// <summary>
    /// When give up button is clicked transfer panel controls to level failed
    /// </summary>
    public void GameFailed()
    {
        // Proceeds in the tutorial, or once GameOver has added the GiveUpButton marker; any other
        // call does nothing.
        if (progressLock.Contains("GiveUpButton") || LevelDesignController.Instance.tutorial)
        {
            // Counts the failure and saves before choosing which panel to show.
            Game.Instance.levelFailedNumber++;
            DataSaveManager.Instance.WriteLocal(WriteDataType.General);
            // The global heart was already taken in Start, so with none left the level exits
            // instead of showing the failed panel. Outside the tutorial the offer popup is hidden
            // first.
            if (Game.Instance.Heart > 0)
            {
                if(!LevelDesignController.Instance.tutorial)
                    UIController.Instance.HideOfferPopup();
                UIController.Instance.ShowLevelFailed();
            }
            else
            {
                ButtonEvents.Instance.ExitLevel();
            }
        }
    }

    /// <summary>
    /// Open the clicked path and available ones
    /// </summary>
    /// <param name="touchedObject"></param>
    public void OpenPathForJumpBooster(GameObject touchedObject)
    {
        // booster2 is still set while OpenThePath runs, so the opened cell's own key is added to
        // the reachable set before BoosterUsed is called.
        if (Boosters.Instance.booster2)
        {
            OpenThePath(touchedObject);
            Boosters.Instance.BoosterUsed(BoosterType.BOOSTER2);
        }
    }

    /// <summary>
    /// Open the clicked path, record that path and all records are remaining up, down, right and left
    /// </summary>
    /// <param name="touchedObject"></param>
    public void OpenPathsForPlusBooster(GameObject touchedObject)
    {
        // Acts only on a closed tile while booster3 is active, and one move is spent for the whole
        // plus-shaped opening.
        if (Boosters.Instance.booster3 && touchedObject.transform.GetChild(2).gameObject.activeSelf && !touchedObject.transform.GetChild(3).gameObject.activeSelf)
        {
            if (Level.Instance.Mode == 1 || Level.Instance.Mode == 2)
            {
                DecreaseMoves();
            }
            // Ivy is deactive. We need to open paths.
            touchedObject.transform.GetChild(2).gameObject.SetActive(false);
            int row = System.Convert.ToInt32(touchedObject.transform.parent.name.Substring(touchedObject.transform.parent.name.Length - 1, 1));
            int column = System.Convert.ToInt32(touchedObject.name.Substring(touchedObject.name.Length - 1, 1));
            AddMovablePaths(row, column);

            // Each neighbour below is used only when the lookup returned a tile.
            GameObject lowerTile = LevelDesignController.Instance.GetGameObjectToColumn(row + 1, column);
            GameObject upperTile = LevelDesignController.Instance.GetGameObjectToColumn(row - 1, column);
            GameObject rightTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column + 1);
            GameObject leftTile = LevelDesignController.Instance.GetGameObjectToColumn(row, column - 1);

            // The centre's content is handled as in a normal opening, but without the sound and
            // grass effect that OpenThePath plays.
            ClickThePath(touchedObject);

            // A neighbour still under ivy is opened without checking pathArray or locks. Its own
            // neighbours become reachable, and ClickThePath reveals its content. An enemy revealed
            // here locks its neighbours at once, even while other neighbours are still closed.
            if(lowerTile != null && lowerTile.transform.GetChild(2).gameObject.activeSelf)
            {
                lowerTile.transform.GetChild(2).gameObject.SetActive(false);
                int lowerRow = System.Convert.ToInt32(lowerTile.transform.parent.name.Substring(lowerTile.transform.parent.name.Length - 1, 1));
                int lowerColumn = System.Convert.ToInt32(lowerTile.name.Substring(lowerTile.name.Length - 1, 1));
                AddMovablePaths(lowerRow, lowerColumn);

                ClickThePath(lowerTile);
            }
            if (upperTile != null && upperTile.transform.GetChild(2).gameObject.activeSelf)
            {
                upperTile.transform.GetChild(2).gameObject.SetActive(false);
                int upperRow = System.Convert.ToInt32(upperTile.transform.parent.name.Substring(upperTile.transform.parent.name.Length - 1, 1));
                int upperColumn = System.Convert.ToInt32(upperTile.name.Substring(upperTile.name.Length - 1, 1));
                AddMovablePaths(upperRow, upperColumn);

                ClickThePath(upperTile);
            }
            if (rightTile != null && rightTile.transform.GetChild(2).gameObject.activeSelf)
            {
                rightTile.transform.GetChild(2).gameObject.SetActive(false);
                int rightRow = System.Convert.ToInt32(rightTile.transform.parent.name.Substring(rightTile.transform.parent.name.Length - 1, 1));
                int rightColumn = System.Convert.ToInt32(rightTile.name.Substring(rightTile.name.Length - 1, 1));
                AddMovablePaths(rightRow, rightColumn);

                ClickThePath(rightTile);
            }
            if (leftTile != null && leftTile.transform.GetChild(2).gameObject.activeSelf)
            {
                leftTile.transform.GetChild(2).gameObject.SetActive(false);
                int leftRow = System.Convert.ToInt32(leftTile.transform.parent.name.Substring(leftTile.transform.parent.name.Length - 1, 1));
                int leftColumn = System.Convert.ToInt32(leftTile.name.Substring(leftTile.name.Length - 1, 1));
                AddMovablePaths(leftRow, leftColumn);

                ClickThePath(leftTile);
            }

            // As with booster4, tutorial step 3 advances instead of using up the booster.
            if (Level.Instance.Mode == 2 && TutorialController.Instance.tutorial && TutorialController.Instance.step == 3)
            {
                TutorialController.Instance.MoveToAnotherStep();
            }
            else
            {
                Boosters.Instance.BoosterUsed(BoosterType.BOOSTER3);
            }
            // Settles locks after all five tiles have changed, because each LockThePaths call ran
            // while some neighbours were still closed or about to open.
            ReLockThePaths();
        }
        
    }

    /// <summary>
    /// check whether the item is collectable item enemy or nothing and perform the necessary actions
    /// This function is used for plus booster
    /// </summary>
    /// <param name="obj"></param>
    public void ClickThePath(GameObject obj)
    {
        // Same content handling as the first branch of OpenThePath, but without sounds, the enemy
        // halo, moves or tutorial steps. A collectable earns 500 and an empty tile 50, while an
        // enemy only locks its neighbours.
        if (obj.transform.GetChild(3).tag == "CollectableItem")
        {
            obj.transform.GetChild(3).gameObject.SetActive(true);
            LevelDesignController.Instance.SetTransparencyGameObject(obj.transform.GetChild(3).gameObject, 255, 255, 255, 255);
            UIController.Instance.ShowHalo(obj.transform.position);
            IncreaseScore(500);
        }
        else if (obj.transform.GetChild(3).tag == "Enemy")
        {
            obj.transform.GetChild(3).gameObject.SetActive(true);
            LevelDesignController.Instance.SetTransparencyGameObject(obj.transform.GetChild(3).gameObject, 255, 255, 255, 255);
            LockThePaths(obj);
        }
        else
        {
            LevelDesignController.Instance.SetTransparencyGameObject(obj.transform.GetChild(2).gameObject, 255, 255, 255, 255);
            LevelDesignController.Instance.GenerateHint(obj); // if it does not have any consumable item generate direction object for guiding player
            IncreaseScore(50);
        }
    }
}
