/*
 * Fixes a Text's best-fit font size once. Without a reference, it waits until best fit yields a
 * size, then locks that size and turns best fit off. With a reference, it copies the size the
 * reference used once the reference reports it has locked, then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneTimeFontAdjustment: MonoBehaviour
{

    Text selfText;
    bool referenceAdjusted = false;
    public Text referenceText;
    OneTimeFontAdjustment referenceScript;

    // Use this for initialization
    void Start()
    {
        selfText = this.GetComponent<Text>();
        if (referenceText != null)
            referenceScript = referenceText.gameObject.GetComponent<OneTimeFontAdjustment>();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (referenceText != null && referenceScript.isReferenceAdjusted())
        {
            selfText.fontSize = referenceText.cachedTextGenerator.fontSizeUsedForBestFit;
            base.gameObject.GetComponent<OneTimeFontAdjustment>().enabled = false;
        }
        else if (!referenceAdjusted)
        {
            var availableSize = selfText.cachedTextGenerator.fontSizeUsedForBestFit;
            // A size of zero or less means layout has not computed one yet, so the check runs
            // again next frame.
            if (availableSize <= 0)
                return;
            selfText.fontSize = availableSize;
            selfText.resizeTextForBestFit = false;
            referenceAdjusted = true;
        }
    }
    public bool isReferenceAdjusted()
    {
        return referenceAdjusted;
    }
}
