/*
 * Plays a staged intro of UI animations once this component starts, by running one coroutine that
 * fires Animator "start" triggers on the configured groups in a fixed order and waits a per-group
 * offset between items. Status bars are first told to deactivate if already animated, then come
 * the HUD, the left-sliding and right-sliding groups, the remaining animations (with an optional
 * sound), the random-order list, the bar value changes, and finally lastItem. The offsets are
 * public fields read at each wait, so fastForwardRemainingAnimations can shorten later steps of a
 * sequence already running. Static helpers stagger row animations of a league table on their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// Seconds waited after each left-sliding item. Changing any offset mid-sequence only affects
    /// waits that have not begun yet.
    /// </summary>
    public float slidingFromLeftTimeOffset = 0.1f; //Default value is 0.1
    public float slidingFromRightTimeOffset = 0.1f;
    public float RandomAnimationTimeOffset = 0.75f;
    public float RandomFadeInAnimationTimeOffset = 0.1f;
    public float BarAnimationTimeOffset = 1.3f;

    public GameObject[] slidingFromLeft;
    public GameObject[] slidingFromRight;
    public GameObject[] remainingAnimations;
    public List<GameObject> remainingRandomAnimations;
    public GameObject[] barAnimations;
    public GameObject hudPanel;
    public GameObject lastItem;

    public string soundForEachRandomAnimation;

    private void Start()
    {
        // The coroutine spreads the whole sequence over many frames, so Start returns at once.
        StartCoroutine(animate());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator animate()
    {
        //Make all bars false with deactivateIfAnimated so that they do not animate again
        for (int i = 0; barAnimations != null && i < barAnimations.Length; i++)
        {
            // Null entries and entries without a StatusBarController are skipped here and again in
            // the bar step below.
            if (barAnimations[i] != null && barAnimations[i].GetComponent<StatusBarController>() != null)
            {
                barAnimations[i].GetComponent<StatusBarController>().deactivateIfAnimated();
            }
        }

        //Animate HUD
        if (hudPanel != null)
        {
            hudPanel.GetComponent<Animator>().SetTrigger("start");
            yield return new WaitForSeconds(0.05f);
        }

        //Sliding From Left
        for (int i = 0; i < slidingFromLeft.Length; i++)
        {
            // Each entry must be non-null with an Animator. Only the first child also gets
            // "startZoom", and only if it has an Animator.
            slidingFromLeft[i].GetComponent<Animator>().SetTrigger("start");
            if (slidingFromLeft[i].transform.childCount > 0 && slidingFromLeft[i].transform.GetChild(0).GetComponent<Animator>() != null)
            {
                slidingFromLeft[i].transform.GetChild(0).GetComponent<Animator>().SetTrigger("startZoom");
            }

            yield return new WaitForSeconds(slidingFromLeftTimeOffset);
        }

        //Sliding From Right
        for (int i = 0; i < slidingFromRight.Length; i++)
        {
            slidingFromRight[i].GetComponent<Animator>().SetTrigger("start");
            if (slidingFromRight[i].transform.childCount > 0 && slidingFromRight[i].transform.GetChild(0).GetComponent<Animator>() != null)
            {
                slidingFromRight[i].transform.GetChild(0).GetComponent<Animator>().SetTrigger("startZoom");
            }

            yield return new WaitForSeconds(slidingFromRightTimeOffset);
        }

        //Remaining Animations together in a sequence (Fade, Zoom etc)
        for (int i = 0; i < remainingAnimations.Length; i++)
        {
            if (remainingAnimations[i] != null && remainingAnimations[i].GetComponent<Animator>() != null)
            {
                remainingAnimations[i].GetComponent<Animator>().SetTrigger("start");
                if (soundForEachRandomAnimation != null && remainingAnimations[i].GetComponent<SoundPlayer>() != null)
                {
                    remainingAnimations[i].GetComponent<SoundPlayer>().playSound(soundForEachRandomAnimation);
                }
            }
            // The wait runs even for skipped entries, so four entries at 0.75 take 3 seconds.
            yield return new WaitForSeconds(RandomAnimationTimeOffset);
        }

        //Random Fade In animation off All the remaining objects in the game
        while (remainingRandomAnimations.Count > 0)
        {
            // Each triggered entry is removed, so every object fires once and the loop ends when
            // the list is empty; the list stays empty afterwards.
            int indexToAnimate = CommonUtils.getNextRandomInt(0, remainingRandomAnimations.Count);
            remainingRandomAnimations[indexToAnimate].GetComponent<Animator>().SetTrigger("start");
            remainingRandomAnimations.RemoveAt(indexToAnimate);
            yield return new WaitForSeconds(RandomFadeInAnimationTimeOffset);
        }

        //Animate Bars (Change Bar Values)
        if (barAnimations != null && barAnimations.Length > 0)
        {
            for (int i = 0; i < barAnimations.Length; i++)
            {
                if (barAnimations[i] != null && barAnimations[i].GetComponent<StatusBarController>() != null)
                {
                    barAnimations[i].GetComponent<StatusBarController>().barValueChangeAnimation(null);
                    // Only bars that actually animate add a wait.
                    yield return new WaitForSeconds(BarAnimationTimeOffset);
                }
            }


            //Clear all previous values in the bar because they have been animated already
            GameStateManager.instance.getGameData().clearStatusBarsPreviousValues();
        }

        if (lastItem != null)
        {
            lastItem.GetComponent<Animator>().SetTrigger("start");
        }
    }

    /// <summary>
    /// Only the remaining-animation and bar offsets shrink. The sliding and fade-in offsets keep
    /// their values, and a wait already in progress finishes at its old length.
    /// </summary>
    public void fastForwardRemainingAnimations()
    {
        RandomAnimationTimeOffset = 0.001f;
        BarAnimationTimeOffset = 0.001f;
        LoggingUtils.Log("Fast Forwarded");
    }

    private static void slideAnimationOfTableRow(GameObject tableRow)
    {
        try
        {
            // A missing "AnimationPanel" or "Flare" child makes this throw. The catch logs it, so
            // one malformed row does not stop animateLeagueTable.
            GameObject animationPanelChild = tableRow.transform.FindChild("AnimationPanel").GetChild(0).gameObject;
            GameObject flareChild = tableRow.transform.FindChild("Flare").gameObject;

            flareChild.GetComponent<Animator>().SetTrigger("start");

            animationPanelChild.GetComponent<Animator>().SetTrigger("start");
            if (animationPanelChild.transform.childCount > 0)
            {
                animationPanelChild.transform.GetChild(0).GetComponent<Animator>().SetTrigger("startZoom");
            }
        }
        catch (Exception exception)
        {
            LoggingUtils.LogException(exception);
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. The wait comes before each row, so with 5 rows the first
    /// starts after 0.1 s and the last after 0.5 s.
    /// </summary>
    public static IEnumerator animateLeagueTable(GameObject tableContainer)
    {
        for (int i = 0; i < tableContainer.transform.childCount; i++)
        {
            yield return new WaitForSeconds(0.1f);

            slideAnimationOfTableRow(tableContainer.transform.GetChild(i).gameObject);
        }
    }

    public void animateHUD()
    {
        hudPanel.GetComponent<Animator>().SetTrigger("start");
    }
}
