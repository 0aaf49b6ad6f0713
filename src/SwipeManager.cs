/*
 * Lays out a vertical map built from stacked full-screen backgrounds and places it near the
 * player's level at start. Each frame it clamps the map, and the gold shop content while the shop
 * is open, to fixed ranges. Start sizes the canvas and map to the screen and stacks the
 * backgrounds one screen height apart. Update does the clamping, closes the shop on Escape, and
 * starts a coroutine that turns off backgrounds with no corner on screen, using the
 * corner-counting helpers at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class SwipeManager : MonoBehaviour {

    public GameObject backgroundCanvas;
    public GameObject maps;
    public GameObject[] backgroundList;
    public GameObject goldShop;
    public GameObject goldShopScroll;
    
    void Start ()
    {
        // Setting the reference resolution to the screen size makes one canvas unit equal one
        // pixel, so the Screen.height offsets below line up with the screen.
        backgroundCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);

        maps.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        for (int i = 0; i < backgroundList.Length; i++)
        {
            if (i == 0)
            {
                backgroundList[i].GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
                backgroundList[i].GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            }
            else
            {
                // Background i is moved up by i screen heights, with its bottom edge 2 units lower
                // than its top. For example, with a height of 1920 and i = 2, offsetMin.y is 3838
                // and offsetMax.y is 3840.
                backgroundList[i].GetComponent<RectTransform>().offsetMin = new Vector2(0f, Screen.height * i - 2);
                backgroundList[i].GetComponent<RectTransform>().offsetMax = new Vector2(0f, Screen.height * i);
            }
        }

        float y = 0;

        // Up to level 10 the map moves 80 units per level, so level 7 gives y = -560. Past that it
        // moves by pages of Level / 10: level 20 at a height of 1920 gives -2 * 1840 = -3680.
        if (Game.Instance.Level <= 10)
        {
            y = -1 * (Game.Instance.Level) * 80;
        }
        else
        {
            y = -1 * (Game.Instance.Level / 10) * (Screen.height - 80);
        }

        // Only the vertical position is changed; the existing x is kept.
        float x = maps.GetComponent<RectTransform>().localPosition.x;

        maps.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0);
    }
	
	void Update ()
    {
        float x = maps.GetComponent<RectTransform>().localPosition.x;
        float y = maps.GetComponent<RectTransform>().localPosition.y;

        // With 4 backgrounds and a height of 1920, the range is -5750 to -10. A start y of 0
        // (level 0) is pulled to -10 on the first frame.
        float lowerBound = -1 * (backgroundList.Length - 1) * Screen.height + 10;
        float upperBound = -10;

        if (y > upperBound)
        {
            maps.GetComponent<RectTransform>().localPosition = new Vector3(x, upperBound, 0);
        }
        else if (y < lowerBound)
        {
            maps.GetComponent<RectTransform>().localPosition = new Vector3(x, lowerBound, 0);
        }

        if (goldShop != null && goldShop.activeSelf && goldShopScroll != null)
        {
            // The position is read from the object named "ShopContent" but written to
            // goldShopScroll's first child.
            float shopY = GameObject.Find("ShopContent").GetComponent<RectTransform>().anchoredPosition.y;

            // The shop content is held between 40 before the starter pack is sold, or 600 after,
            // and 2500. For example, 300 becomes 600 once the pack is sold.
            if (shopY < 40 && !Game.Instance.StarterPackSold)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 40, 0);
            }
            else if (shopY < 600 && Game.Instance.StarterPackSold)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 600, 0);
            }
            else if (shopY > 2500)
            {
                goldShopScroll.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 2500, 0);
            }


            if (Input.GetKeyDown(KeyCode.Escape))
            {
                MapUIManager.Instance.HideGoldShop();
            }
        }
        
       // The coroutine does all its work before its single yield, so each run finishes in the
       // frame it starts.
       StartCoroutine("HideUnnecessaryBackgrounds");
    }

    IEnumerator HideUnnecessaryBackgrounds()
    {
        foreach (GameObject background in backgroundList)
        {
            if (IsVisibleFrom(background.GetComponent<RectTransform>(), Camera.main)) {
                background.SetActive(true);
            } else {
                background.SetActive(false);
            }
        }

        yield return null;
    }

    private static int CountCornersVisibleFrom(RectTransform rectTransform, Camera camera)
    {
        // Corners are projected with the given camera and tested against the pixel rectangle of
        // the screen. Rect.Contains uses only x and y, so depth is ignored.
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;

        foreach(Vector3 corner in objectCorners)
        {
            Vector3 screenPoint = camera.WorldToScreenPoint(corner);
            if (screenBounds.Contains(screenPoint))
            {
                visibleCorners++;
            }
        }

        return visibleCorners;
    }

    /// <summary>
    /// True only when all four corners fall on screen. IsVisibleFrom needs just one.
    /// </summary>
    public static bool IsFullyVisibleFrom(RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4;
    }

    public static bool IsVisibleFrom(RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0;
    }
}
