/*
 * Drives the tutorial in two scenes through flags kept in GameStateManager's game data:
 * isTutorialActivityComplete, isTutorialActivityReplay, nextTutorialActivityNumber,
 * currentMatchActivityTutorialStep and skillTutorialActivityGO. In the "Tutorial" scene, Update
 * plays tutorialSequence in order. Each step clears the complete flag, and the next step starts
 * only after other code sets it again; the replay flag steps the index back. After the last step
 * it loads WelcomeScreen. In "SkillActivity" entered from UserInfoScreen, SetSkillActivity starts
 * skill activities 1, 16 and 31 in turn. It then calls UpdateMyTeamAfterCompletionOfTutorial,
 * which may change the team score before returning to WelcomeScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class MatchActivityTutorialManager : MonoBehaviour {
	 
	/// <summary>
	/// This class only ever sets it to true, after a step has been shown.
	/// </summary>
	public bool isTutorialDisplayed;
	/// <summary>
	/// Steps indexed by nextTutorialActivityNumber in the "Tutorial" scene. In "SkillActivity" they
	/// are searched by their tutorialActivity object.
	/// </summary>
	public MatchActivityTutorialStep[] tutorialSequence;
	public GameObject activitiesScriptObject;
	public GameObject bgImage;
	/// <summary>
	/// The tap-hand hint is positioned relative to this ball. When it is null, the hand is left
	/// where it is.
	/// </summary>
	public GameObject trajectoryBall;
    public GameObject startTutorialTextPanel;
    private bool isWaiting;
	/// <summary>
	/// Set once the last step has run, so Update stops calling tutorialScene while the scene switch
	/// is under way.
	/// </summary>
	private bool matchTutorialComplete;

	void Awake () {
		// Starting with the complete flag set lets the first Update frame launch step 0 at once.
		GameStateManager.instance.getGameData().isTutorialActivityComplete = true;
		GameStateManager.instance.getGameData().isTutorialActivityReplay = false;

        if (SceneManager.GetActiveScene ().name.Equals ("Tutorial")) {
			GameStateManager.instance.getGameData().nextTutorialActivityNumber = 0;
			matchTutorialComplete = false;
		} else if (SceneManager.GetActiveScene ().name.Equals ("SkillActivity")
			&& GameStateManager.instance.getLastLoadedLevel().Equals("UserInfoScreen")) {
			
			GameStateManager.instance.getGameData().nextTutorialActivityNumber = 0;
			// Builds match data from the next league match only when none exists yet.
			// UpdateMyTeamAfterCompletionOfTutorial later reads myTeam and league from it.
			if(GameStateManager.instance.getGameData().MyMatchData==null) {
				GameStateManager.instance.getGameData().MyMatchData = new MyMatchData(LeagueMatch.getMyNextLeagueMatch(
                    League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId)));
			}
            startTutorialTextPanel.SetActive(true);
		}
	}

    public void SetSkillActivity() {
        // Maps the count of skill tutorials already shown to a skill activity id: 0 gives 1, 1
        // gives 16, 2 gives 31. Any other count ends the skill tutorial. skillActivityTutorial
        // increments the count each time one is shown.
        int skillId = GameStateManager.instance.getGameData().nextTutorialActivityNumber == 0 ? 1
            : GameStateManager.instance.getGameData().nextTutorialActivityNumber == 1 ? 16
            : GameStateManager.instance.getGameData().nextTutorialActivityNumber == 2 ? 31
            : -1;
        if (skillId == -1) {
            UpdateMyTeamAfterCompletionOfTutorial();
        }
        else {
            PlayerSkillActivity skillActivity = PlayerSkillActivity.loadPlayerSkillActivity(GameStateManager.instance.getGameData().Player.
                PlayerId, skillId);
            Player currentPlayer = GameStateManager.instance.getGameData().Player;
            // Marks the skill as trained in the player's current game week and year before the
            // activity is stored and restarted.
            currentPlayer.PlayerSkills[skillActivity.SkillActivity.Skill.SkillId].updatelastTrainedTime(currentPlayer.GameTime.Week, currentPlayer.GameTime.Year);
            GameStateManager.instance.getGameData().setPlayerSkillActivity(skillActivity);
            GameObject.Find("Activities").GetComponent<GameActivitiesManager>().activtyStartup();
            this.startTutorialTextPanel.SetActive(false);
        }
    }

    public static void UpdateMyTeamAfterCompletionOfTutorial() {
        // Clearing the object stops skillScene from matching any further step.
        GameStateManager.instance.getGameData().skillTutorialActivityGO = null;
		GCSceneManager.initDialogFromResources ("LoadingPanel",true);
        int formerTeamId = GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamId;
        List<LeagueTeam> leagueTeams = LeagueTeam.getAllLeagueTeamsSortedWithTeamScore(GameStateManager.instance.getGameData().MyMatchData.league);
        // Team adjustment happens only when SkillRating - 1 exceeds 3, that is, for a SkillRating
        // of 5 or more.
        int playerSkillRating = GameStateManager.instance.getGameData().Player.SkillRating - 1;
        //Replace Team
        if (playerSkillRating > 3) {
            // The team's index is searched from the end of the sorted list. If the team is absent,
            // the last index is used.
            int formerTeamPosition = leagueTeams.Count - 1;
            for (int i = leagueTeams.Count; i > 0; i--) {
                if (leagueTeams[i-1].Team.TeamId == formerTeamId) {
                    formerTeamPosition = i-1;
                    break;
                }
            }
            // Integer arithmetic. Example: position 4 and rating 6 give (4 × 6) / 6 + (12 − 8) / 2
            // = 4 + 2 = 6. The result must be at least 1 and below the list size, because the next
            // line also reads the entry before it.
            int teamIndex = ((8 - formerTeamPosition) * playerSkillRating) / 6 + (3 * formerTeamPosition - 8) / 2;
            int midTeamScore = (int)(leagueTeams[teamIndex].Team.TeamScore + leagueTeams[teamIndex - 1].Team.TeamScore) / 2;
            // The new score is drawn between the score of the team at teamIndex and the midpoint
            // of that team and its neighbour. It is then written to the player's former team and
            // the game state is saved.
            int newTeamScore = CommonUtils.getNextRandomInt(leagueTeams[teamIndex].Team.TeamScore, midTeamScore);
            GameStateManager.instance.getGameData().MyMatchData.myTeam.updateTeamScore(newTeamScore, formerTeamId);
            GameStateManager.instance.saveGameState();
        }
		// Reached with or without the team change.
		GCSceneManager.switchSceneStatic ("WelcomeScreen");
	}

	void Update () {
        if (SceneManager.GetActiveScene ().name.Equals ("Tutorial") && !this.matchTutorialComplete) {
			tutorialScene ();
		} else if(SceneManager.GetActiveScene ().name.Equals ("SkillActivity")) {
			skillScene ();
		}
	}

	/// <summary>
	/// A ready flag with steps left wins over replay. A replay steps the index back to the step
	/// just shown: after step 2 the index is 3, so replay shows step 2 again and restores 3. When
	/// neither flag is set, the frame does nothing while the running activity plays.
	/// </summary>
	void tutorialScene () {
		if (GameStateManager.instance.getGameData().isTutorialActivityComplete &&
			GameStateManager.instance.getGameData().nextTutorialActivityNumber < this.tutorialSequence.Length) {
			// The analytics event carries the index of the step being started.
			GameAnalytics.NewDesignEvent ("Tutorial-"+GameStateManager.instance.getGameData().nextTutorialActivityNumber);
			LoggingUtils.Log ("Tutorial Activity " + GameStateManager.instance.getGameData().nextTutorialActivityNumber);
			nextTutorialStep (this.tutorialSequence [GameStateManager.instance.getGameData().nextTutorialActivityNumber]);
		} else if (GameStateManager.instance.getGameData().isTutorialActivityReplay) {
			GameStateManager.instance.getGameData().nextTutorialActivityNumber--;
			nextTutorialStep (this.tutorialSequence [GameStateManager.instance.getGameData().nextTutorialActivityNumber]);
		} else if (GameStateManager.instance.getGameData().isTutorialActivityComplete &&
			GameStateManager.instance.getGameData().nextTutorialActivityNumber >= this.tutorialSequence.Length) {
			matchTutorialComplete = true;
			if(this.bgImage != null){this.bgImage.SetActive (true);}
			GameStateManager.instance.getGameData().currentMatchActivityTutorialStep = null;
			GCSceneManager.initDialogFromResources ("LoadingPanel",true);
			GCSceneManager.switchSceneStatic ("WelcomeScreen");
		}
	}

    void skillScene() {
        // Runs every frame in SkillActivity, but only after the complete flag is set and an
        // activity object has been registered. Only the first step whose template equals that
        // object is shown.
        if (GameStateManager.instance.getGameData().isTutorialActivityComplete && GameStateManager.instance.getGameData().skillTutorialActivityGO != null) {

            for (int i = 0; i < this.tutorialSequence.Length; i++) {
                if (this.tutorialSequence[i].tutorialActivity != null && this.tutorialSequence[i].tutorialActivity.Equals(GameStateManager.instance.getGameData().skillTutorialActivityGO)) {
                    skillActivityTutorial(this.tutorialSequence[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Keeps isWaiting true for one second of scaled game time.
    /// </summary>
    IEnumerator TutorialEndWait() {
		this.isWaiting = true;
		yield return new WaitForSeconds (1);
		this.isWaiting = false;
	}

	/// <summary>
	/// Clearing the complete flag blocks further steps until the activity finishes. The index is
	/// advanced here, which replay later undoes.
	/// </summary>
	void nextTutorialStep(MatchActivityTutorialStep tutorialStep) {
		GameStateManager.instance.getGameData().isTutorialActivityComplete = false;
		GameStateManager.instance.getGameData().isTutorialActivityReplay = false;
		GameStateManager.instance.getGameData().nextTutorialActivityNumber += 1;
		GameStateManager.instance.getGameData().currentMatchActivityTutorialStep = tutorialStep;
		tutorialStep.setTextTutorial ();
		// The step's activity is cloned under the template's parent, so the template stays
		// untouched and can be cloned again on replay.
		GameObject tutorialActivity = Instantiate (tutorialStep.tutorialActivity);
		tutorialActivity.transform.SetParent (tutorialStep.tutorialActivity.transform.parent);
		tutorialActivity.SetActive (true);
		if (tutorialStep.tutorialActivityHelp != null) {
			if(tutorialStep.tutorialActivityHelp.transform.FindChild ("ArrowImage") != null) {
				// The arrow is placed at the ball's screen position as seen by the clone's own
				// activity camera.
				Vector3 ballPosition = tutorialActivity.GetComponent<ActivityManager>().activityCam.GetComponent<Camera>().WorldToScreenPoint(tutorialActivity.GetComponent<ActivityManager>().ball.transform.position);
				RectTransform arrowImageRectTransform = tutorialStep.tutorialActivityHelp.transform.FindChild ("ArrowImage").GetComponent<RectTransform> ();
				arrowImageRectTransform.position = ballPosition;
			}
			if (tutorialStep.tutorialBallHelp != null && trajectoryBall!=null) {
				setTapHandPosition (tutorialStep);
			}
			tutorialStep.tutorialActivityHelp.SetActive (true);
            
			tutorialStep.tutorialActivityHelp.GetComponent<Animator> ().SetTrigger ("start");
            
		}
		// The clone, not the template, is handed to GameActivitiesManager.
		activitiesScriptObject.GetComponent<GameActivitiesManager> ().initializeTutorialActivity (tutorialActivity);
		isTutorialDisplayed = true;
	}

	/// <summary>
	/// Same bookkeeping as nextTutorialStep, but the step's activity object is used in place
	/// without cloning, and the animator trigger is "tutorialStart".
	/// </summary>
	void skillActivityTutorial(MatchActivityTutorialStep tutorialStep) {
		GameStateManager.instance.getGameData().isTutorialActivityComplete = false;
		GameStateManager.instance.getGameData().isTutorialActivityReplay = false;
        GameStateManager.instance.getGameData().nextTutorialActivityNumber += 1;
		GameStateManager.instance.getGameData().currentMatchActivityTutorialStep = tutorialStep;
		tutorialStep.setTextTutorial ();
		if (tutorialStep.tutorialActivityHelp != null) {
			if(tutorialStep.tutorialActivityHelp.transform.FindChild ("ArrowImage") != null) {
				// Uses the child "Main Camera" unless cameraName is set, in which case the child
				// with that name is used. The arrow moves only when both the camera and a "Ball"
				// child are found.
				Transform cameraTransform = tutorialStep.tutorialActivity.transform.FindChild ("Main Camera");
				if(!tutorialStep.cameraName.Equals(string.Empty)) {
					cameraTransform = tutorialStep.tutorialActivity.transform.FindChild (
						tutorialStep.cameraName);
				}
				Transform ballTransform = tutorialStep.tutorialActivity.transform.FindChild ("Ball");
				if(cameraTransform!=null && ballTransform!=null) {
					Vector3 ballPosition = cameraTransform
						.GetComponent<Camera>().WorldToScreenPoint(
							ballTransform.position);
				RectTransform arrowImageRectTransform = tutorialStep.tutorialActivityHelp.transform.FindChild ("ArrowImage").GetComponent<RectTransform> ();
				arrowImageRectTransform.position = ballPosition;
			}
		}
			// Despite the indentation, these lines sit inside the tutorialActivityHelp null check,
			// so a step without that help object shows no hint.
			if (tutorialStep.tutorialBallHelp != null && trajectoryBall!=null) {
				setTapHandPosition (tutorialStep);
			}
			tutorialStep.tutorialActivityHelp.SetActive (true);
			tutorialStep.tutorialActivityHelp.GetComponent<Animator> ().SetTrigger ("tutorialStart");
		}
		isTutorialDisplayed = true;
	}

	void setTapHandPosition(MatchActivityTutorialStep tutorialStep) {
		if (tutorialStep.tutorialBallHelp.transform.FindChild ("HandImage") != null) {
			// Every branch below overwrites this value. The hand is placed relative to
			// trajectoryBall as seen from Camera.main.
			Vector3 tapHandPosition = Camera.main.WorldToScreenPoint(trajectoryBall.transform.position);
			switch(tutorialStep.tapHandPosition) {
			case MatchActivityTutorialStep.TapHandPosition.RIGHT:
				// The offset is a quarter of the ball collider's radius: right and down here, only
				// down for BOTTOM, left and down for LEFT, and up for TOP. With a radius of 0.4,
				// the offset is 0.1 world units.
				tapHandPosition = Camera.main.WorldToScreenPoint(
					new Vector3(trajectoryBall.transform.position.x+trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.y-trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.z));
				break;
			case MatchActivityTutorialStep.TapHandPosition.BOTTOM:
				tapHandPosition = Camera.main.WorldToScreenPoint(
					new Vector3(trajectoryBall.transform.position.x, 
						trajectoryBall.transform.position.y-trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.z));
				break;
			case MatchActivityTutorialStep.TapHandPosition.LEFT:
				tapHandPosition = Camera.main.WorldToScreenPoint(
					new Vector3(trajectoryBall.transform.position.x-trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.y-trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.z));	
				break;
			case MatchActivityTutorialStep.TapHandPosition.TOP:
				tapHandPosition = Camera.main.WorldToScreenPoint(
					new Vector3(trajectoryBall.transform.position.x, 
						trajectoryBall.transform.position.y+trajectoryBall.GetComponent<CircleCollider2D>().radius/4, 
						trajectoryBall.transform.position.z));
				break;
			default: 
				tapHandPosition = Camera.main.WorldToScreenPoint(trajectoryBall.transform.position);
				break;
			}
			RectTransform handImageRectTransform = tutorialStep.tutorialBallHelp.transform.FindChild ("HandImage").GetComponent<RectTransform> ();
			handImageRectTransform.position = tapHandPosition;
		}
	}

	/// <summary>
	/// Fires "start" on the countdown panel's animator, and does nothing when the activities object
	/// or the panel is missing.
	/// </summary>
	public void defendingTutorialAnimTrigger() {
		if (activitiesScriptObject != null && activitiesScriptObject.GetComponent<GameActivitiesManager> ().countDownPanel != null) {
			activitiesScriptObject.GetComponent<GameActivitiesManager> ().countDownPanel.GetComponent<Animator>().SetTrigger("start");
		}
	}
}
