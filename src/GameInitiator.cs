/*
 * Persistent object that loads the Map scene after a fixed delay and, on quit, adds the session's
 * play time and saves every record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInitiator : MonoBehaviour
{
    public bool gps;

    public static GameInitiator Instance { get; private set; }

    private void Start()
    {
        GameInitiator.Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadMap()
    {
        // Map loading starts here only for store installs; other install modes skip it.
        if (Application.installMode == ApplicationInstallMode.Store)
        {
            StartCoroutine(LoadNewScene());
        }
    }

    IEnumerator LoadNewScene()
    {
        yield return new WaitForSeconds(4);
        AsyncOperation async = SceneManager.LoadSceneAsync("Map");

        // Yields once per frame until the load finishes or Game.Level becomes non-zero.
        while (!async.isDone && Game.Instance.Level == 0)
        {
            yield return null;
        }
    }

    private void OnApplicationQuit()
    {
        // Time.time counts seconds since start-up; for example, 5400 s adds 1.5 hours.
        TimeSpan time = TimeSpan.FromSeconds(Time.time);
        Game.Instance.TotalPlayTime += (float)time.TotalHours;
        Game.Instance.LastPlayTime = DateTime.Now;
        DataSaveManager.Instance.WriteLocal(WriteDataType.All);
    }
}
