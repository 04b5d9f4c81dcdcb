/*
 * Polls each frame for a positive font size, taken from the reference Text's best-fit size or else
 * the shared GCSceneManager.fontSizes table. It caps this Text's best-fit maximum with that size,
 * then disables itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FontAdjustmentPerReference : MonoBehaviour 
{
	public Text reference;
	public FontSize fontSize;

	void Update () 
	{
		if (reference != null) 
		{
			adjustFontAndDisable(reference.cachedTextGenerator.fontSizeUsedForBestFit);
		} 
		else if (GCSceneManager.fontSizes.ContainsKey(fontSize)) 
		{
			adjustFontAndDisable(GCSceneManager.fontSizes[fontSize]);
		}
	}

	private void adjustFontAndDisable(Int32 newFontSize)
	{
		if (newFontSize > 0) 
		{
			gameObject.GetComponent<Text> ().resizeTextMaxSize = newFontSize;
			gameObject.GetComponent<FontAdjustmentPerReference> ().enabled = false;
		}
	}
}
