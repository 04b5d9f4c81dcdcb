/*
 * Toggles a loading spinner panel: it is hidden at Start and then shown or hidden on request, with
 * each change logged.
 */
using UnityEngine;

public class SpinnerManager : MonoBehaviour {

	public GameObject spinnerDisplayPanel;

	// Use this for initialization
	void Start () {
		spinnerDisplayPanel.SetActive (false);
	}

	public void showSpinner(){
		LoggingUtils.Log ("Show spinner");
		spinnerDisplayPanel.SetActive (true);
	}

	public void hideSpinner(){
		LoggingUtils.Log ("Hide spinner");
		spinnerDisplayPanel.SetActive (false);
	}
}
