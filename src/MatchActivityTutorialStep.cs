/*
 * Holds one serializable tutorial step: the activity template, two alternative text boxes, and the
 * texts for them. setTextTutorial and setTextBall show one box with its text.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class MatchActivityTutorialStep
{
	#region Enumerations

	public GameObject tutorialActivity;
	public GameObject tutorialActivityHelp;
	public GameObject tutorialBallHelp;
	public GameObject tutorialTextBox;
	public GameObject tutorialBallTextBox;
	public string cameraName = string.Empty;
	public string extraText = string.Empty;
	public string tutorialText = string.Empty;
	public string tutorialTextBall = string.Empty;

	public enum TapHandPosition {LEFT,
		RIGHT,
		CENTRE,
		TOP,
		BOTTOM}

	public TapHandPosition tapHandPosition = TapHandPosition.CENTRE;

	/// <summary>
	/// The two boxes are exclusive: showing one hides the other, and empty text hides both. The box
	/// being shown must have a "TutorialText" child with a Text component.
	/// </summary>
	private void setText(string text, bool isBall){
		if (!text.Equals (string.Empty)) {
			if (isBall) {
				tutorialTextBox.SetActive(false);
				tutorialBallTextBox.SetActive (true);
				tutorialBallTextBox.transform.FindChild("TutorialText").GetComponent<Text> ().text = text;
			} else {
				tutorialBallTextBox.SetActive(false);
				tutorialTextBox.SetActive (true);	
				if((UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("SkillActivity") && GameStateManager.instance.getLastLoadedLevel().Equals("UserInfoScreen"))) {
					// Under these scene conditions extraText is shown above the text; the stored
					// tutorialText stays as it is, so repeated calls show it once.
					text = extraText  + "\n" + text;
				}
				tutorialTextBox.transform.FindChild("TutorialText").GetComponent<Text> ().text = text;

			}
		} else {
			tutorialTextBox.SetActive(false);
			tutorialBallTextBox.SetActive(false);
		}
	}

	public void setTextTutorial()
	{
		setText (tutorialText, false);
	}

	public void setTextBall()
	{
		setText (tutorialTextBall, true);
	}

	#endregion
}
