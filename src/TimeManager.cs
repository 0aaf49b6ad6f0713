/*
 * Measures elapsed time for free-heart rewards and fetches a reference time from a web server.
 * GetThePassingTime compares the local clock with Game.Instance.LastFreeHeartRewardTime.
 * GetTimeFromWeb runs a coroutine on this component that stores the parsed reply in webTime.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour
{
    public DateTime webTime;
    public string timeServerUrl = "http://services.example/t";
    private float nextActionTime = 0.0f;
    private float period = 60f;

    //Singleton Pattern
    public static TimeManager Instance { get; private set; }

    void Start()
    {
        Instance = this;
    }

    private void Update()
    {

    }

    /// <summary>
    /// Gets the passing time from Game.Instance.LastFreeHeartRewardTime to DateTime.Now.
    /// </summary>
    /// <returns>The passing time from stored time (Game.Instance.LastFreeHeartRewardTime).</returns>
    public int GetThePassingTime()
    {
        TimeSpan difference = DateTime.Now.Subtract(Game.Instance.LastFreeHeartRewardTime);

        // A stored time equal to or later than now, for example after the clock is set back, sets
        // Heart to 0, restarts the timer and returns 0. Convert.ToInt32 rounds, so 90.5 seconds
        // gives 90 and 91.5 gives 92.
        if (difference.TotalSeconds > 0)
        {
            return Convert.ToInt32(difference.TotalSeconds);
        }
        else
        {
            Game.Instance.Heart = 0;
            Game.Instance.LastFreeHeartRewardTime = DateTime.Now;
            return 0;
        }
    }

    public void GetTimeFromWeb() { StartCoroutine(Connect()); }

    IEnumerator Connect()
    {
        using (WWW www = new WWW(timeServerUrl))
        {
            yield return www;
            // Only the first 19 characters are read, as day/month/year and 24-hour time.
            webTime = DateTime.ParseExact(www.text.Substring(0, 19), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Debug.Log("Web Time is updated " + webTime);
        }
    }
}
