/*
 * Builds a list of match-activity tutorial steps and plays them in order, driven by flags in the
 * shared GameStateManager game data. Update polls isTutorialActivityComplete and
 * isTutorialActivityReplay every frame. When either is set in the "Tutorial1" scene,
 * testingActivityScene either clones the next activity template and hands it to
 * GameActivitiesManager, or replays the previous step. Once the stored index passes the end of the
 * list, it switches to the "Careers" scene. Other code must set one of the flags again after each
 * step, or the sequence stalls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

[Serializable]
public class MatchActivityTestingManager: MonoBehaviour
{
	public GameObject activities;
	public GameObject tutorialTextBox;
	public GameObject tutorialBallTextBox;
	public GameObject tutorialTextBox_ActivityName;
	private MatchActivityTutorialStep[] activitiesToTest = null;
	public MatchActivityTutorialStep[] testingActivitiesSequence;
	private List<MatchActivityTutorialStep> testingActivityList;
	public GameObject activitiesScriptObject;
	public GameObject bgImage;
	public GameObject trajectoryBall;

	public bool isTutorialDisplayed;

	private bool matchTutorialComplete = false;
	private int nextStepLoaded = -1;
	#region MonoBehaviour

	float shootScale;
	float powerSkill;

	private void Awake()
	{
		SetAcitivityTask();
	}



	public void SetAcitivityTask(){

		// The first call builds the steps from the scene hierarchy. A later call keeps the built
		// array and only relabels each step with its three-level path plus the player's current
		// power skill.
		if (activitiesToTest == null || activitiesToTest.Length == 0) {
			// Passing true also collects inactive activity objects, in hierarchy order, which
			// becomes the step order.
			ActivityManager[] activityManagers = activities.gameObject.GetComponentsInChildren<ActivityManager> (true);
			LoggingUtils.Log ("Total Acitivities : " + activityManagers.Length);
			testingActivityList = new List<MatchActivityTutorialStep> ();
			foreach (ActivityManager activity in activityManagers) {
				MatchActivityTutorialStep activityStep = new MatchActivityTutorialStep ();
				activityStep.tutorialActivity = activity.transform.gameObject;

				// Collecting stops at the first activity whose name contains "DRIB", so that
				// activity and every one after it are left out of the steps.
				if (activityStep.tutorialActivity.name.Contains ("DRIB")) {
					break;
				}
				activityStep.tutorialTextBox = tutorialTextBox;
				activityStep.tutorialBallTextBox = tutorialBallTextBox;

				// The label is the grandparent's name and the activity's name joined by "-", for
				// example "Attack-Shot1".
				activityStep.tutorialText = activity.transform.parent.parent.name + "-" + activity.gameObject.transform.name;
				testingActivityList.Add (activityStep);
			}
			activitiesToTest = testingActivityList.ToArray ();
		} else {
			foreach (MatchActivityTutorialStep stepActivity in activitiesToTest) {
				stepActivity.tutorialText = stepActivity.tutorialActivity.transform.parent.parent.name + "-" + stepActivity.tutorialActivity.transform.parent.name + "-" + stepActivity.tutorialActivity.transform.name;
				stepActivity.tutorialText += "\n POWER: " + GameStateManager.instance.getGameData ().Player.PlayerSkills [Constants.DB.Skills.POWER_SKILL_ID].SkillValue;
				powerSkill = GameStateManager.instance.getGameData ().Player.PlayerSkills [Constants.DB.Skills.POWER_SKILL_ID].SkillValue;
			}
		}


		// Marking the step as complete here lets the first Update start step 0 straight away.
		GameStateManager.instance.getGameData ().isTutorialActivityComplete = true;
		GameStateManager.instance.getGameData ().isTutorialActivityReplay = false;
		// The index is reset to 0 only in the "Tutorial1" scene. Elsewhere the stored index stays
		// as it is, and nextStepLoaded keeps -1.
		if (SceneManager.GetActiveScene ().name.Equals ("Tutorial1")) {
			GameStateManager.instance.getGameData ().nextTutorialActivityNumber = 0;
			nextStepLoaded = GameStateManager.instance.getGameData ().nextTutorialActivityNumber;
			matchTutorialComplete = false;
		}
	}

	private void Update()
	{

		// Both flags are read, and either one means the current step is over.
		bool tutorialStepOver = GameStateManager.instance.getGameData().isTutorialActivityComplete | GameStateManager.instance.getGameData ().isTutorialActivityReplay;
		if (SceneManager.GetActiveScene ().name.Equals ("Tutorial1") && !matchTutorialComplete && tutorialStepOver) {
			testingActivityScene ();
		} else if(!tutorialStepOver) {
			shootScale = activitiesScriptObject.GetComponent<GameActivitiesManager>().getShootScale();
		}
	}

	private void testingActivityScene()
	{
		// Branch order matters: a completed step with steps left advances first. A replay steps
		// the index back by one, because nextTutorialStep has already moved it past the current
		// step. For example, after step 2 the index is 3; a replay sets it to 2, replays step 2
		// and moves it back to 3.
		if (GameStateManager.instance.getGameData ().isTutorialActivityComplete && GameStateManager.instance.getGameData ().nextTutorialActivityNumber < activitiesToTest.Length) {
			LoggingUtils.Log ("Tutorial Activity "+GameStateManager.instance.getGameData ().nextTutorialActivityNumber);
			nextTutorialStep(activitiesToTest[GameStateManager.instance.getGameData ().nextTutorialActivityNumber]);
		} else if (GameStateManager.instance.getGameData ().isTutorialActivityReplay) {

			GameStateManager.instance.getGameData ().nextTutorialActivityNumber--;
			nextTutorialStep(activitiesToTest[GameStateManager.instance.getGameData ().nextTutorialActivityNumber]);

		} else if(GameStateManager.instance.getGameData ().isTutorialActivityComplete && GameStateManager.instance.getGameData().nextTutorialActivityNumber >= activitiesToTest.Length)
		{
			// Setting this before the scene switch stops Update from entering this path again.
			matchTutorialComplete = true;
			if (bgImage != null) {
				bgImage.SetActive (true);
			}
			GameStateManager.instance.getGameData ().currentMatchActivityTutorialStep = null;
			GCSceneManager.initDialogFromResources ("LoadingPanel", true);
			GCSceneManager.switchSceneStatic ("Careers");
		}
	}

	private void nextTutorialStep(MatchActivityTutorialStep tutorialStep)
	{
		// Clearing both flags keeps Update from starting another step until other code sets one of
		// them.
		GameStateManager.instance.getGameData ().isTutorialActivityComplete = false;
		GameStateManager.instance.getGameData ().isTutorialActivityReplay = false;
		GameStateManager.instance.getGameData ().nextTutorialActivityNumber++;
		GameStateManager.instance.getGameData ().currentMatchActivityTutorialStep = tutorialStep;
		tutorialStep.setTextTutorial ();
		// A clone is played, not the template, so the template stays untouched for replays. The
		// clone sits under the template's own parent.
		GameObject tutorialActivity = UnityEngine.Object.Instantiate(tutorialStep.tutorialActivity);
		tutorialActivity.transform.SetParent(tutorialStep.tutorialActivity.transform.parent);
		tutorialActivity.SetActive (true); 
		activitiesScriptObject.GetComponent<GameActivitiesManager> ().initializeTutorialActivity (tutorialActivity);
		isTutorialDisplayed = true;

	}
	/// <summary>
	/// Does the same index and flag bookkeeping as nextTutorialStep and shows the step text, but
	/// clones no activity and calls no GameActivitiesManager method.
	/// </summary>
	private void skillActivityTutorial(MatchActivityTutorialStep tutorialStep)
	{
		GameStateManager.instance.getGameData ().isTutorialActivityComplete = false;
		GameStateManager.instance.getGameData ().isTutorialActivityReplay = false;
		GameStateManager.instance.getGameData ().nextTutorialActivityNumber++;
		GameStateManager.instance.getGameData ().currentMatchActivityTutorialStep = tutorialStep;
		tutorialStep.setTextTutorial ();
		isTutorialDisplayed = true;

	}

	public void defendingTutorialAnimTrigger(){
		// The "start" trigger fires only when both the manager object and its countdown panel
		// exist.
		if (activitiesScriptObject != null && activitiesScriptObject.GetComponent<GameActivitiesManager> ().countDownPanel != null) {
			activitiesScriptObject.GetComponent<GameActivitiesManager> ().countDownPanel.GetComponent<Animator> ().SetTrigger ("start");
		}
	}


	#endregion
}
