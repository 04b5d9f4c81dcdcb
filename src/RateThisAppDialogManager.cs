/*
 * Handles a rating prompt. Never and rate-now store 0 under show_rating_dialog, rate-now also
 * opens the store page, and every choice closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateThisAppDialogManager: MonoBehaviour
{
	public void neverRate()
	{
		PlayerPrefs.SetInt ("show_rating_dialog", 0);
		cleanup ();
	}

	public void rateNow()
	{
		PlayerPrefs.SetInt ("show_rating_dialog", 0);
		Application.OpenURL ("market://details?id=com.norvoro.supersoccerlegend");
		cleanup ();
	}

	public void askLater()
	{
		cleanup ();
	}

	void cleanup()
	{
		gameObject.GetComponent<Animator> ().SetTrigger ("PopOut");
		Destroy (this.gameObject);
	}
}
