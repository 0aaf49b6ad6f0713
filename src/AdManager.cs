/*
 * Keeps one component reachable through the static Instance, which is null until Start runs. Start
 * sets it and then requests a reward video. The closed handler requests again, so a new request
 * follows each time a video closes.
 */
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public string awardType;
    public bool adLoaded;

    public static AdManager Instance { get; private set; }

    private void Start()
    {
        Instance = this;

        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
    }

    public void ShowRewardBasedAd()
    {
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
}
