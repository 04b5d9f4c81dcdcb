/*
 * Cycles a button through parallel arrays of sprites and labels, showing the entry at currentVal
 * on the child Icon image and child Text label. Labels pass through LanguageManager formatting.
 * Start clamps defaultVal, toggleForward wraps around, setCustom ignores out-of-range states, and
 * getCurrentValue reports the index.
 */
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.UI;

public class toggleBehaviour : MonoBehaviour {
    public Sprite[] toggleSprites;
    public string[] toggleText;
    public int defaultVal = 0;
    private int currentVal = 0;

	// Use this for initialization
	void Start () {
        // Bounds are checked against toggleSprites only, so toggleText must have at least as many
        // entries.
        if (defaultVal < 0 || defaultVal >= toggleSprites.Length)
            defaultVal = 0;
        currentVal = defaultVal;
        transform.FindChild("Icon").GetComponent<Image>().sprite = toggleSprites[currentVal];
        transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(toggleText[currentVal]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void toggleForward()
    {
        // Wraps around: with 3 sprites, index 2 goes back to 0.
        currentVal = ( currentVal + 1 ) % toggleSprites.Length;
        transform.FindChild("Icon").GetComponent<Image>().sprite = toggleSprites[currentVal];
        transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(toggleText[currentVal]);
    }

    public void setDefault()
    {
        // Relies on Start having already clamped defaultVal into range.
        currentVal = defaultVal;
        transform.FindChild("Icon").GetComponent<Image>().sprite = toggleSprites[currentVal];
        transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(toggleText[currentVal]);
    }

    public void setCustom(int toggleState)
    {
        // Any value outside 0..length-1 leaves both the state and the display unchanged.
        if (toggleState > -1 && toggleState < toggleSprites.Length)
        {
            currentVal = toggleState;
            transform.FindChild("Icon").GetComponent<Image>().sprite = toggleSprites[currentVal];
            transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(toggleText[currentVal]);
        }
    }


    public int getCurrentValue()
    {
        return currentVal;
    }
}
