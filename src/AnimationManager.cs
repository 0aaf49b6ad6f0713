using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the UI animations: popups fade in and out (they stay active, so objects inside them can
/// still be found while hidden), halos fade out, hint texts fade in, and the level end popups are
/// triggered on their Animators.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    public RuntimeAnimatorController shakeAnimator;
    public float fadeSeconds = 0.3f;
    public float continueButtonDelay = 1.5f;

    private readonly List<GameObject> visiblePopups = new List<GameObject>();

    //Singleton Pattern
    public static AnimationManager Instance { get; private set; }

    private void Start()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// An alpha of 255 shows the popup and 0 hides it. Every Image and Text in it fades to that alpha.
    /// </summary>
    public void StartPopupAnimation(GameObject popup, int alpha)
    {
        visiblePopups.Remove(popup);
        if (alpha > 0)
        {
            visiblePopups.Add(popup);
        }
        StartCoroutine(Fade(popup, alpha / 255f));
    }

    public bool IsVisible(GameObject popup)
    {
        return visiblePopups.Contains(popup);
    }

    public void StartImageFadeAnimation(GameObject obj)
    {
        StartCoroutine(Fade(obj, 0f));
    }

    public void StartTextFadeAnimation(GameObject obj)
    {
        StartCoroutine(Fade(obj, 1f));
    }

    public void StartLevelFailedPopup(Animator anim)
    {
        anim.SetTrigger("SlideInTrigger");
    }

    public void StartEndOfLevelAnimations(Animator anim, Animator leftStar, Animator middleStar, Animator rightStar, GameObject lightEffect, GameObject fireworks, GameObject continueButton)
    {
        anim.SetTrigger("SlideInTrigger");
        leftStar.SetTrigger("StarTrigger");
        middleStar.SetTrigger("StarTrigger");
        rightStar.SetTrigger("StarTrigger");
        lightEffect.SetActive(true);
        fireworks.SetActive(true);
        StartCoroutine(ShowAfterDelay(continueButton));
    }

    IEnumerator ShowAfterDelay(GameObject obj)
    {
        yield return new WaitForSeconds(continueButtonDelay);
        obj.SetActive(true);
    }

    IEnumerator Fade(GameObject obj, float targetAlpha)
    {
        for (float passed = 0; passed < fadeSeconds && obj != null; passed += Time.deltaTime)
        {
            SetAlpha(obj, targetAlpha, Time.deltaTime / (fadeSeconds - passed));
            yield return null;
        }

        if (obj != null)
        {
            SetAlpha(obj, targetAlpha, 1f);
        }
    }

    /// <summary>
    /// Moves the alpha of every Image and Text in obj the given share of the way to the target.
    /// </summary>
    private void SetAlpha(GameObject obj, float targetAlpha, float share)
    {
        foreach (Graphic graphic in obj.GetComponentsInChildren<Graphic>(true))
        {
            if (graphic is Image || graphic is Text)
            {
                Color color = graphic.color;
                color.a += (targetAlpha - color.a) * Mathf.Min(share, 1f);
                graphic.color = color;
            }
        }
    }
}
