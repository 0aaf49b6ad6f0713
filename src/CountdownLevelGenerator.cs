/*
 * Builds or starts the timed countdown level. With CREATE, LoadLevel collects names, image names
 * and tags from LevelGeneratorWithDifficulty into CollectableItems and passes them to
 * Level.Instance.CreateCountdownMode. With LOAD, it first asks AwardManager whether a countdown
 * level is ready, then records the time, saves and switches scenes. Instance is only set in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CountdownLevelGenerator : MonoBehaviour
{

    //Singleton Pattern
    public static CountdownLevelGenerator Instance { get; private set; }

    private void Start()
    {
        Instance = this;
    }

    public void LoadLevel(LoadLevelType type)
    {
        if (type == LoadLevelType.CREATE)
        {
            // Three items and two enemies, one of each entry, on a 30 path board with 90 seconds
            // and 3 hearts. The timed level has no moves.
            List<CollectableItem> items = new List<CollectableItem>();
            foreach (string _object in LevelGeneratorWithDifficulty.Instance.SelectObjects(3, 2))
            {
                // Integer Random.Range excludes its upper bound, so each item's count is 2 to 6.
                items.Add(new CollectableItem(_object, LevelGeneratorWithDifficulty.Instance.GetImageNameOfTheObject(_object), LevelGeneratorWithDifficulty.Instance.GetTagNameOfTheObject(_object), 1, UnityEngine.Random.Range(2, 7)));
            }
            Level.Instance.CreateCountdownMode(30, 90, 3, 3, 9, 7, items);
            Level.Instance.Moves = 0;
        }
        else if (type == LoadLevelType.LOAD && AwardManager.Instance.ReadyCountdownLevel())
        {
            // The time is stamped and saved before the scene change, so the new
            // LastDailyCountdownLevelTime is already stored when the Level scene opens.
            Game.Instance.LastDailyCountdownLevelTime = DateTime.Now;
            DataSaveManager.Instance.WriteLocal(WriteDataType.Gameplay);
            MapUIManager.Instance.levelLoadingScreen.SetActive(true);
            SceneManager.LoadScene("Level");
        }
    }

    public string[] SelectObjects(int itemNumber, int enemyNumber)
    {
        return new string[itemNumber + enemyNumber];
    }
}
