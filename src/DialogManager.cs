/*
 * Drives one dialog instance: its button handlers, label and message texts, and an optional HUD
 * panel it borrows while open. With displayHUD set, init moves the scene's HUDPanelController
 * object into the dialog as its top child. Every close path calls resetHudParent first, so the HUD
 * returns before the dialog is hidden or destroyed. A button click sets its flag and then passes
 * this instance to dialogCallback before destruction, so the callback can read which button was
 * pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour {
	public Text firstBtnText;
	public Text secondBtnText;
	public Text thirdBtnText;
	public Text messageText;

	public bool firstBtn { set; get; }

	public bool secondBtn { set; get; }

	public bool thirdBtn { set; get; }

	public DialogCallback dialogCallback;

	public bool displayHUD = false;

	private Transform hudParent = null;
	private Transform hudPanel = null;
	private int hudSiblingIndex;

	public void init()
	{
		if (displayHUD) 
		{
			HUDPanelController hud = HUDPanelController.FindObjectOfType<HUDPanelController>();

			if(hud)
			{
				// The HUD's original parent and index are saved only on first use, so later init
				// calls keep its real home.
				if(hudPanel == null || hudParent == null)
				{
					hudPanel = hud.transform;
					hudParent = hudPanel.parent;
					hudSiblingIndex = hudPanel.GetSiblingIndex();
				}

				hudPanel.SetParent(transform);
				hudPanel.SetAsLastSibling();
			}
		}
	}

	void Start()
	{
		init();

		// The panel named LoadingPanel is never translated.
		if (!transform.name.Equals ("LoadingPanel")) 
		{
			StartCoroutine(setTextInCurrentLanguage());
		}
	}

	private IEnumerator setTextInCurrentLanguage()
	{
		// Translation waits one frame after Start.
		yield return 0;
		LanguageManager.instance.setLanguageOfAllTextChildrenForGivenObject(gameObject);
	}

	public void firstButtonClicked()
	{
		firstBtn = true;
		this.cleanup ();
	}

	public void secondButtonClicked()
	{
		secondBtn = true;
		this.cleanup ();
	}

	public void thirdButtonClicked()
	{
		thirdBtn = true;
		this.cleanup ();
	}

	void cleanup(){
		
		resetHudParent ();
		this.GetComponent<Animator> ().SetTrigger ("PopOut");

		if (dialogCallback != null) {
			dialogCallback (this);
		}

		Destroy (this.gameObject);
	}

	/// <summary>
	/// Returns the borrowed HUD to its saved place before the dialog is hidden or destroyed.
	/// </summary>
	private void resetHudParent()
	{
		if (displayHUD && hudPanel != null && hudParent != null) 
		{
			hudPanel.SetParent(hudParent);
			hudPanel.SetSiblingIndex(hudSiblingIndex);
		}
	}

	public void closeButtonClicked(){

		resetHudParent ();
		GCSceneManager.ShowDialog(this.gameObject, false);
	}

	public void destroyButtonClicked()
	{
		resetHudParent ();
		Destroy (gameObject);
	}
}
