/*
 * Drives a fill-based Image bar and its change animation. updateStatusBarColor clamps the fill to
 * a small minimum and picks a red, yellow or green sprite. deactivateIfAnimated hides an animated
 * bar beforehand, and barValueChangeAnimation later reads previous, current and maximum values for
 * barType through UtilsGeneral.getBarValues and starts one of two coroutines. Those coroutines
 * need AnimationBarImage to carry an Animator with "start", "stop" and "showBar" triggers.
 * starRatingLevelText is only looked up in deactivateIfAnimated, so the star level text updates
 * during animation only if that method ran first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Controller to show a status bar showing a value between 0 and 1.
/// 
/// Note: You can have different color bars on the same canvas by creating copies of the status bar prefab.
/// </summary>
public class StatusBarController : MonoBehaviour
{
    /// <summary>
    /// The percentages in these tooltips are descriptive; updateStatusBarColor actually compares
    /// against Constants.Relationships.RED_THRESHOLD and YELLOW_THRESHOLD.
    /// </summary>
    [Tooltip("Status bar color when value is less than 30% (can be empty)")]
    public Sprite redStatusBarImage;
    [Tooltip("Status bar color when value is between 30% and 65% (can be empty)")]
    public Sprite yellowStatusBarImage;
    [Tooltip("Status bar color when value is greater than 65% (must be populated for animated status bars)")]
    public Sprite greenStatusBarImage;
    [Tooltip("Status bar target animation (must only be populated on animated status bars)")]
    public Image AnimationBarImage=null;
    [Tooltip("Barkey associated with each status bar, can be 'none'.")]
    public Constants.StatusKeys barType;
    [Tooltip("Specify if the bar contains star rating values.")]
    public bool isStarRatingBar=false;

    /// <summary>
    /// Assigned only by deactivateIfAnimated on a multi-level star change, then read by
    /// starRatingBarAnimation.
    /// </summary>
    private GameObject starRatingLevelText = null;
    /// <summary>
    /// Found and given its "start" trigger only when an increasing star animation moves on to the
    /// new level.
    /// </summary>
    private GameObject starRatingImage = null;

    void Start()
    {
        // Colors the bar from whatever fillAmount the Image already has in the scene.
        updateStatusBarColor();
    }

    /// <summary>
    /// Update the color of the status bar when the value of fillAmount changes.
    /// </summary>
    public void updateStatusBarColor()
    {
        float fillValue = gameObject.GetComponent<Image>().fillAmount;
        // Any fill at or below 0.06 is raised to 0.06 and written back, so an empty value still
        // shows a sliver; a coroutine that sets fill to 0 and then calls this ends with 0.06 on
        // screen.
        if (fillValue <= 0.06f) 
        {
            gameObject.GetComponent<Image>().fillAmount=fillValue=0.06f;
        }

        // Fill is a 0–1 fraction, so the thresholds act as fractions; red is tested first, then
        // yellow, otherwise green, and an empty sprite field is assigned as is.
        if (fillValue < Constants.Relationships.RED_THRESHOLD)
        {
            gameObject.GetComponent<Image>().sprite = redStatusBarImage;
        }
        else if (fillValue < Constants.Relationships.YELLOW_THRESHOLD)
        {
            gameObject.GetComponent<Image>().sprite = yellowStatusBarImage;
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = greenStatusBarImage;
        }
    }

    /// <summary>
    /// Deactivate the bar if it is animated and has valid bar values; for a multi-level star rating also show the previous star level.
    /// </summary>
    public void deactivateIfAnimated()
    {
        float maxVal, currVal, prevVal;
        // -1 marks values not supplied; getBarValues sets all three to -1 for keys it does not
        // handle, so such bars are never hidden.
        maxVal = currVal = prevVal = -1;
        bool multiLevelStarRating = false;

        UtilsGeneral.getBarValues(barType, out prevVal, out currVal, out maxVal, out multiLevelStarRating);

        if (AnimationBarImage !=null && maxVal != -1 && currVal != -1 && prevVal != -1)
        {
            // The bar stays hidden until barValueChangeAnimation reactivates it.
            gameObject.SetActive(false);
            if (multiLevelStarRating == true)
            {
                starRatingLevelText = GameObject.Find("StarRatingLevelText");
                if (starRatingLevelText != null)
                {
                    // The level text shows the stored previous rating's level before the
                    // animation; a previous value of 3.4 shows "3".
                    currVal= GameStateManager.instance.getGameData().getStatusBarsPreviousValue(barType);
                    int starLevel = 0;
                    float starBarVal = 0, starMaxVal = 1;
                    UtilsGeneral.getStarRatingLevelAndBarValue(currVal, out starLevel, out starBarVal, out starMaxVal);
                    starRatingLevelText.GetComponent<Text>().text = starLevel.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Execute the status bar animation
    /// </summary>
    public void barValueChangeAnimation(string scene = null)
    {
        float maxVal, currVal, prevVal;
        maxVal = currVal = prevVal = -1;
        bool multiLevelStarRating = false;
        bool increase = true;
        UtilsGeneral.getBarValues(barType, out prevVal, out currVal, out maxVal, out multiLevelStarRating);
        if (AnimationBarImage != null)
        {
            // The overlay's Animator is switched off even when the values are invalid and no
            // animation follows.
            AnimationBarImage.GetComponent<Animator>().enabled = false;
        }

        if (AnimationBarImage != null && maxVal != -1 && currVal != -1 && prevVal != -1)
        {
            // This undoes deactivateIfAnimated and stops the bar's own Animator before the
            // coroutine drives fillAmount.
            gameObject.GetComponent<Animator>().enabled = false;
            gameObject.SetActive(true);
            // Needs a direct child named BlackBarImage, which is hidden while animating.
            transform.FindChild("BlackBarImage").gameObject.SetActive(false);

            // Equal values count as an increase and get the green overlay.
            if (prevVal > currVal)
            {
                AnimationBarImage.sprite = redStatusBarImage;
                increase = false;
            }
            else
            {
                AnimationBarImage.sprite = greenStatusBarImage;
                increase = true;
            }

            // getBarValues sets this only for the star rating key when the whole-star level
            // changed; a change within one level uses the generic coroutine.
            if (multiLevelStarRating == true)
            {
                StartCoroutine(starRatingBarAnimation());
            }
            else
            {
                // Values are passed as fractions of the maximum: previous 40, current 70, maximum
                // 100 give from 0.4 and to 0.7.
                StartCoroutine(statusBarAnimation(prevVal / maxVal, currVal / maxVal, increase, scene));
            }
        }

    }

    /// <summary>
    /// Coroutine for all status bar but star rating status bar.
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <param name="increase">If set to <c>true</c> increase.</param>
    /// <param name="scene">Scene.</param>
    IEnumerator statusBarAnimation(float from, float to, bool increase, string scene = null)
    {
        AnimationBarImage.GetComponent<Animator>().enabled = true;
        AnimationBarImage.GetComponent<Animator>().SetTrigger("start");
        // On an increase the overlay shows the target and the bar grows up to it; on a decrease
        // the bar shows the new value and the overlay above it shrinks.
        AnimationBarImage.fillAmount = increase ? to : from;
        gameObject.GetComponent<Image>().fillAmount = increase ? from : to;

        // A gap under 0.1 is widened to 0.085 so some motion is visible; an increase from 0.50 to
        // 0.55 restarts the bar at 0.465.
        if (Math.Abs(AnimationBarImage.fillAmount - gameObject.GetComponent<Image>().fillAmount) < 0.1f)
        {
            float val;
            if (increase)
            {
                val = AnimationBarImage.fillAmount - 0.085f;
                gameObject.GetComponent<Image>().fillAmount = val;
                from = val;

            }
            else
            {
                val = gameObject.GetComponent<Image>().fillAmount + 0.085f;
                AnimationBarImage.fillAmount = val;
                from = val;

            }
        }
        updateStatusBarColor();

        // After one second the overlay gets "stop" on an increase or "showBar" on a decrease, then
        // one frame passes before the fill moves.
        yield return new WaitForSeconds(1.0f);
        if (increase)
        {
            AnimationBarImage.GetComponent<Animator>().SetTrigger("stop");
        }
       else
        {
            AnimationBarImage.GetComponent<Animator>().SetTrigger("showBar");
        }       

        yield return null;
        if (increase)
        {
            while (from < to)
            {
                // Steps 0.02 per frame, so 0.4 to 0.7 takes 15 frames; MoveTowards stops exactly
                // at the target, which ends the loop.
                from = Mathf.MoveTowards(from, to, 0.02f);
                gameObject.GetComponent<Image>().fillAmount = from;
                updateStatusBarColor();
                yield return null;
            }
        }
        else
        {
            // The overlay drains all the way to 0, since the bar beneath already shows the new
            // value.
            to = 0;
            while (from > to)
            {
                from = Mathf.MoveTowards(from, to, 0.02f);
                AnimationBarImage.fillAmount = from;
                yield return null;
            }
        }

        if (scene != null)
        {
            // The scene switch waits until the fill animation has finished.
            GCSceneManager.switchSceneStatic(scene);
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Coroutine for star rating status bar.
    /// </summary>
    IEnumerator starRatingBarAnimation()
    {
        bool increase = true;
        AnimationBarImage.GetComponent<Animator>().enabled = true;
        AnimationBarImage.GetComponent<Animator>().SetTrigger("start");

        // Raw ratings are read here rather than the per-level values getBarValues produced,
        // because both levels are needed.
        float prevVal = GameStateManager.instance.getGameData().getStatusBarsPreviousValue(barType);
        float currVal = GameStateManager.instance.getGameData().Player.StarRating;
        int prevStarLevel = 0, currStarLevel = 0;
        float prevStarBarVal = 0, starMaxBarVal = 1, currstarBarVal = 0;

        UtilsGeneral.getStarRatingLevelAndBarValue(prevVal, out prevStarLevel, out prevStarBarVal, out starMaxBarVal);
        UtilsGeneral.getStarRatingLevelAndBarValue(currVal, out currStarLevel, out currstarBarVal, out starMaxBarVal);

        // Direction is judged by level first, then by fraction: 2.8 to 3.1 is an increase, and 3.1
        // to 2.8 is a decrease.
        if ((prevStarLevel > currStarLevel) || (prevStarLevel == currStarLevel && prevStarBarVal > currstarBarVal))
        {
            increase = false;
        }

        AnimationBarImage.fillAmount = increase ? 1.0f : prevStarBarVal;
        gameObject.GetComponent<Image>().fillAmount = increase ? prevStarBarVal : 0.0f;

        updateStatusBarColor();

        yield return new WaitForSeconds(1.0f);
        AnimationBarImage.GetComponent<Animator>().SetTrigger("stop");

        yield return null;
        bool animEnd = false, secondIteration = false;
        float from = 0, to = 0;

        if (starRatingLevelText != null)
        {
            starRatingLevelText.GetComponent<Text>().text = prevStarLevel.ToString();
        }

        // Runs two passes, each step 0.02 every 0.1 seconds. From 2.8 to 3.1 the bar first fills
        // 0.8 to 1 in 10 steps, then the level text switches and the bar refills 0 to 0.1 in 5
        // steps. A jump across several levels still shows only these two passes.
        if (increase)
        {
            from = prevStarBarVal;
            to = 1;
            while (!animEnd)
            {
                from = Mathf.MoveTowards(from, to, 0.02f);
                gameObject.GetComponent<Image>().fillAmount = from;
                updateStatusBarColor();

                yield return new WaitForSeconds(0.1f);
                // Exact float equality works because MoveTowards returns the target itself once
                // within one step.
                if (from == to)
                {
                    if (secondIteration)
                    {
                        animEnd = true;
                    }
                    else
                    {
                        from = 0.0f;
                        to = currstarBarVal;

                        secondIteration = true;

                        gameObject.GetComponent<Image>().fillAmount = 0.0f;
                        updateStatusBarColor();

                        starRatingImage = GameObject.Find("StarRatingImage");
                        if (starRatingImage != null)
                        {
                            starRatingImage.GetComponent<Animator>().SetTrigger("start");
                        }

                        if (starRatingLevelText != null)
                        {
                            starRatingLevelText.GetComponent<Text>().text = currStarLevel.ToString();
                        }

                        yield return new WaitForSeconds(0.25f);
                    }
                }
            }
        }
        else
        {
            // Mirrors the increase path: from 3.1 to 2.8 the bar empties 0.1 to 0, jumps to full
            // with the new level shown, then drains 1 to 0.8.
            from = prevStarBarVal;
            to = 0;
            while (!animEnd)
            {
                from = Mathf.MoveTowards(from, to, 0.02f);
                gameObject.GetComponent<Image>().fillAmount = from;
                updateStatusBarColor();

                yield return new WaitForSeconds(0.1f);
                if (from == to)
                {
                    if (secondIteration)
                    {
                        animEnd = true;
                    }
                    else
                    {
                        from = 1f;
                        to = currstarBarVal;

                        secondIteration = true;

                        gameObject.GetComponent<Image>().fillAmount = 1.0f;
                        updateStatusBarColor();

                        if (starRatingLevelText != null)
                        {
                            starRatingLevelText.GetComponent<Text>().text = currStarLevel.ToString();
                        }

                        yield return new WaitForSeconds(0.25f);
                    }
                }
            }
        }
    }
}
