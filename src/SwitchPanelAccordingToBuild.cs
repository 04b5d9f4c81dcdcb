/*
 * On start it hides the first panel and shows the simple-build panel in its place.
 */
using UnityEngine;

public class SwitchPanelAccordingToBuild : MonoBehaviour {

	public GameObject panelForIranBuild;
  public GameObject panelForSimpleBuild;

	// Use this for initialization
	void Start () {
    panelForIranBuild.SetActive(false);
    panelForSimpleBuild.SetActive(true);
	}
}
