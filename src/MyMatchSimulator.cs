using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the player's match from GameData.MyMatchData on the Match scene's commentary panel (and on
/// MatchSimulate). Every dice roll is one commentary step of game time: a team chance, or a chance
/// of the player, which is an interactive drill (GameActivitiesManager.init) whose result comes
/// back through onActivityContinueClick, or, with simulateMatch, is resolved here. Then half time,
/// the substitution, full time, and for a knockout leg extra time and a shoot-out. At the end it
/// stores what the match leaves behind and shows the match end panel (MatchEndManager).
/// </summary>
public class MyMatchSimulator : MonoBehaviour {

	/// <summary>
	/// Set when the player's team goes out of the cup; NewsItemManager.checkCupRelegated shows the
	/// news once and clears it.
	/// </summary>
	public static bool lostCup;

	public Text commentaryText;
	public Text scoreText;
	public Text timeText;
	public GameObject matchEndPanel;

	private const int COMMENTARY_LINES = 6;
	/// <summary>
	/// Step length of a simulated match: 0.4 s x 0.5 = 0.2 s, so even extra time and a long
	/// shoot-out (about 75 steps) stay near 300 frames of 0.05 s.
	/// </summary>
	private const float SIMULATED_STEP = Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY * Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY_SPEED_UP;
	private const float TEAM_GOAL_CHANCE = 0.07f;
	private const float PENALTY_SCORED = 0.75f;
	private const int SUDDEN_DEATH_ROUNDS = 10;
	private const int REST_DAY_ENERGY = 5;
	private const int PROPERTY_ENERGY = 5;
	/// <summary>
	/// Groups of chance prefabs under GameActivitiesManager, easiest first (VERYEASYINIT is chosen by
	/// GameActivitiesManager itself in the first weeks).
	/// </summary>
	private static readonly string[] ACTIVITY_LEVELS = { "VERYEASY", "EASY", "MEDIUM", "HARD" };

	private MyMatchData md;
	private bool matchStarted;
	private bool waitingForChance;
	private bool drillRunning;
	private bool drillsUnavailable;
	private MyMatchData.ActivityResult shootoutKick;
	private int levelIndex;
	private int minute;
	private float stepDelay;
	private float maxMatchPoints;
	private int priorMyGoals, priorOtherGoals;
	private List<string> commentary = new List<string>();

	public bool IsWaitingForChance {
		get { return waitingForChance; }
	}

	void Start () {
		// MatchSimulate starts at once; on Match the pre-match screen comes first (onPlayButtonClick).
		GameData gameData = GameStateManager.instance.getGameData();
		if (gameData != null && gameData.MyMatchData != null && gameData.MyMatchData.simulateMatch) {
			startMatch();
		}
	}

	public void onPlayButtonClick () {
		startMatch();
	}

	private void startMatch () {
		md = GameStateManager.instance.getGameData().MyMatchData;
		// isNewMatch is cleared at kick-off, so a match is never played twice.
		if (matchStarted || md == null || !md.isNewMatch) {
			LoggingUtils.Log("MyMatchSimulator: no new match to play");
			return;
		}
		matchStarted = true;
		md.isNewMatch = false;
		StartCoroutine(playMatch());
	}

	public void onChangeGameSpeedClick () {
		GameData gameData = GameStateManager.instance.getGameData();
		gameData.lastSelectedGameSpeed = (MyMatchData.GameSpeed)(((int)gameData.lastSelectedGameSpeed + 1) % 3);
		PlayerPrefs.SetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_GAME_SPEED + gameData.Player.PlayerId, (int)gameData.lastSelectedGameSpeed);
		GameStateManager.instance.saveGameState();
		if (md != null) {
			stepDelay = getStepDelay();
		}
	}

	public void onChangePlayingPositionClick () {
		GameData gameData = GameStateManager.instance.getGameData();
		gameData.lastSelectedPlayingPosition = (MyMatchData.PlayingPosition)(((int)gameData.lastSelectedPlayingPosition + 1) % 3);
		PlayerPrefs.SetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_PLAYING_POSITION + gameData.Player.PlayerId, (int)gameData.lastSelectedPlayingPosition);
		GameStateManager.instance.saveGameState();
	}

	/// <summary>
	/// Continue of the match end panel: the weekly earnings come next.
	/// </summary>
	public void onMatchEndContinueClick () {
		GCSceneManager.switchSceneStatic("EarningUpdate");
	}

	/// <summary>
	/// Result of the player's chance, from GameActivitiesManager.onContinueMatchButtonClicked (or
	/// from a host standing in for the drill).
	/// </summary>
	public void onActivityContinueClick (MyMatchData.ActivityType activityType, MyMatchData.ActivityResult activityResult) {
		if (!waitingForChance) {
			LoggingUtils.Log("MyMatchSimulator: no chance is waiting for a result");
			return;
		}
		waitingForChance = false;
		if (md.isShootout) {
			shootoutKick = activityResult;
		} else {
			applyChanceResult(activityType, activityResult);
		}
		updateScoreboard();
	}

	#region Match flow

	private IEnumerator playMatch () {
		stepDelay = getStepDelay();
		levelIndex = getLevelIndex();
		readPriorAggregate();
		addCommentary(text("Kick-off! {0} against {1}.", md.myTeam.TeamName, md.otherTeam.TeamName));
		updateScoreboard();
		yield return new WaitForSeconds(stepDelay);

		for (int roll = 1; roll <= md.numberOfDiceRollsMyMatches; roll++) {
			// The rolls are spread evenly over the 90 minutes (minutesPerChance apart, rounded).
			int rollMinute = roll * 90 / md.numberOfDiceRollsMyMatches;
			if (md.isFirstHalf && rollMinute > Constants.Simulation.MatchVariables.HALF_TIME) {
				minute = Constants.Simulation.MatchVariables.HALF_TIME;
				md.isHalfTime = true;
				addCommentary(text("Half time: {0}", scoreLine()));
				yield return new WaitForSeconds(stepDelay);
				md.isHalfTime = false;
				md.isFirstHalf = false;
			}
			// Players on the bench (low energy or poor form) come on at the substitution time.
			if (!md.isPlaying && !md.isSubUsed && isSubstitute() && rollMinute >= Constants.Simulation.MATCH_SUB_TIME) {
				minute = Constants.Simulation.MATCH_SUB_TIME;
				md.isSubUsed = true;
				addCommentary(text("Substitution: {0} comes on for {1}.", playerName(), md.myTeam.TeamName));
				yield return new WaitForSeconds(stepDelay);
			}
			md.currentDiceRoll = roll;
			minute = rollMinute;
			yield return StartCoroutine(playDiceRoll());
		}

		minute = Constants.Simulation.MatchVariables.FULL_TIME;
		addCommentary(text("Full time: {0}", scoreLine()));
		yield return new WaitForSeconds(stepDelay);

		if (md.isKOMatch && isTieLevel()) {
			md.isExtraTime = true;
			md.isETFirstHalf = true;
			addCommentary(text("The tie is level. Extra time!"));
			yield return new WaitForSeconds(stepDelay);
			int etRolls = (int)Math.Ceiling((float)(Constants.Simulation.MatchVariables.ET_FULL_TIME - Constants.Simulation.MatchVariables.FULL_TIME) / md.minutesPerChance);
			for (int roll = 1; roll <= etRolls; roll++) {
				int rollMinute = Math.Min(Constants.Simulation.MatchVariables.FULL_TIME + roll * md.minutesPerChance, Constants.Simulation.MatchVariables.ET_FULL_TIME);
				if (md.isETFirstHalf && rollMinute > Constants.Simulation.MatchVariables.ET_HALF_TIME) {
					minute = Constants.Simulation.MatchVariables.ET_HALF_TIME;
					md.isETFirstHalf = false;
					addCommentary(text("Half time in extra time: {0}", scoreLine()));
					yield return new WaitForSeconds(stepDelay);
				}
				minute = rollMinute;
				yield return StartCoroutine(playDiceRoll());
			}
			minute = Constants.Simulation.MatchVariables.ET_FULL_TIME;
			addCommentary(text("End of extra time: {0}", scoreLine()));
			yield return new WaitForSeconds(stepDelay);

			if (isTieLevel()) {
				yield return StartCoroutine(playShootout());
			}
		}

		finishMatch();
	}

	private IEnumerator playDiceRoll () {
		md.timeOfChance = minute;
		bool onPitch = isPlayerOnPitch();
		// A played match costs energy per chance while on the pitch; a simulated one was paid up front.
		if (onPitch && !md.simulateMatch) {
			Player player = GameStateManager.instance.getGameData().Player;
			player.Energy = Math.Max(0, player.Energy - md.energySpent);
		}

		if (onPitch && isPlayersChance()) {
			MyMatchData.ActivityType chanceType = pickChanceType();
			md.activityData = new MyMatchData.ActivityData();
			md.activityData.activityType = chanceType;
			md.lastCommentaryEvent = MyMatchData.CommentaryEvent.None;
			addCommentary(describeChance(chanceType));
			if (md.simulateMatch) {
				applyChanceResult(chanceType, resolveChance(chanceType));
			} else {
				startInteractiveChance(chanceType);
				while (waitingForChance) {
					yield return null;
				}
			}
		} else {
			playTeamChance();
			md.nextChanceBias = 0;
		}
		updateScoreboard();
		yield return new WaitForSeconds(stepDelay);
	}

	/// <summary>
	/// Best of five each, then sudden death (bounded; a coin decides after that). The player takes
	/// his team's first kick when on the pitch. The winner gets one goal on the stored score.
	/// </summary>
	private IEnumerator playShootout () {
		md.isShootout = true;
		addCommentary(text("Penalty shoot-out!"));
		yield return new WaitForSeconds(stepDelay);

		int my = 0, other = 0;
		for (int round = 1; ; round++) {
			bool myKickScored;
			if (round == 1 && isPlayerOnPitch()) {
				addCommentary(text("{0} steps up to take the first penalty.", playerName()));
				if (md.simulateMatch) {
					shootoutKick = resolveChance(MyMatchData.ActivityType.PEN);
				} else {
					startInteractiveChance(MyMatchData.ActivityType.PEN);
					while (waitingForChance) {
						yield return null;
					}
				}
				myKickScored = shootoutKick == MyMatchData.ActivityResult.GOAL;
			} else {
				myKickScored = CommonUtils.getNextRandomDouble() < PENALTY_SCORED;
			}
			bool otherKickScored = CommonUtils.getNextRandomDouble() < PENALTY_SCORED;
			my += myKickScored ? 1 : 0;
			other += otherKickScored ? 1 : 0;
			md.myTeamShootoutScore = my;
			md.otherTeamShootoutScore = other;
			addCommentary(text("{0} {1}, {2} {3}. Shoot-out {4} - {5}",
				md.myTeam.TeamNameAbbreviated, myKickScored ? "score" : "miss",
				md.otherTeam.TeamNameAbbreviated, otherKickScored ? "score" : "miss", my.ToString(), other.ToString()));
			updateScoreboard();
			yield return new WaitForSeconds(stepDelay);

			int left = Math.Max(0, 5 - round);
			if (my > other + left || other > my + left || (round >= 5 && my != other)) {
				break;
			}
			if (round >= 5 + SUDDEN_DEATH_ROUNDS) {
				if (CommonUtils.getNextRandomInt(2) == 0) {
					md.myTeamShootoutScore = ++my;
				} else {
					md.otherTeamShootoutScore = ++other;
				}
				break;
			}
		}

		if (my > other) {
			md.myTeamGoals++;
			addCommentary(text("{0} win the shoot-out!", md.myTeam.TeamName));
		} else {
			md.otherTeamGoals++;
			addCommentary(text("{0} win the shoot-out.", md.otherTeam.TeamName));
		}
		updateScoreboard();
		yield return new WaitForSeconds(stepDelay);
	}

	#endregion

	#region Chances

	/// <summary>
	/// Team strengths (TeamScore, raised by the work rate when simulating) decide who attacks and
	/// how often it ends in a goal.
	/// </summary>
	private void playTeamChance () {
		float myShare = (float)md.myTeam.TeamScore / Math.Max(1, md.myTeam.TeamScore + md.otherTeam.TeamScore);
		myShare = clamp(myShare + md.nextChanceBias * 0.1f, 0.2f, 0.8f);
		bool myAttack = CommonUtils.getNextRandomDouble() < myShare;
		Team attacker = myAttack ? md.myTeam : md.otherTeam;
		Team defender = myAttack ? md.otherTeam : md.myTeam;

		float strength = clamp((float)Math.Sqrt((float)attacker.TeamScore / Math.Max(1, defender.TeamScore)), 0.5f, 2f);
		if (CommonUtils.getNextRandomDouble() < TEAM_GOAL_CHANCE * strength) {
			teamGoal(myAttack);
			return;
		}
		int kind = CommonUtils.getNextRandomInt(3);
		if (kind == 0) {
			addCommentary(text("{0} attack down the wing, but the cross is cleared.", attacker.TeamName));
		} else if (kind == 1) {
			addCommentary(text("{0} keep the ball in midfield.", attacker.TeamName));
		} else {
			addCommentary(text("{0} defend well against {1}.", defender.TeamName, attacker.TeamName));
		}
	}

	private void teamGoal (bool myTeamScored) {
		if (myTeamScored) {
			md.myTeamGoals++;
			addCommentary(text("GOAL! {0} score. {1}", md.myTeam.TeamName, scoreLine()));
		} else {
			md.otherTeamGoals++;
			addCommentary(text("GOAL! {0} score. {1}", md.otherTeam.TeamName, scoreLine()));
		}
	}

	/// <summary>
	/// A dice of myChanceDiceRange; the player gets the chance under myChanceProbability, moved by
	/// the last chance's bias and by the team relationship (team-mates pass more to a friend).
	/// </summary>
	private bool isPlayersChance () {
		int threshold = md.myChanceProbability + md.nextChanceBias;
		int teamRelationship = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue;
		if (teamRelationship >= 75) {
			threshold++;
		} else if (teamRelationship < 25) {
			threshold--;
		}
		return CommonUtils.getNextRandomInt(md.myChanceDiceRange) < threshold;
	}

	/// <summary>
	/// The chosen playing position weighs attacking, midfield and defending chances; one attacking
	/// chance in twenty is a penalty.
	/// </summary>
	private MyMatchData.ActivityType pickChanceType () {
		int[] weights;
		switch (GameStateManager.instance.getGameData().lastSelectedPlayingPosition) {
		case MyMatchData.PlayingPosition.ATT: weights = new int[] { 5, 3, 2 }; break;
		case MyMatchData.PlayingPosition.DEF: weights = new int[] { 2, 3, 5 }; break;
		default: weights = new int[] { 3, 4, 3 }; break;
		}
		int roll = CommonUtils.getNextRandomInt(weights[0] + weights[1] + weights[2]);
		if (roll < weights[0]) {
			return CommonUtils.getNextRandomInt(20) == 0 ? MyMatchData.ActivityType.PEN : MyMatchData.ActivityType.ATT;
		}
		return roll < weights[0] + weights[1] ? MyMatchData.ActivityType.MID : MyMatchData.ActivityType.DEF;
	}

	/// <summary>
	/// Shows the drill for the chance; its result arrives in onActivityContinueClick. When the drill
	/// cannot be shown (no GameActivitiesManager, or it failed once) the match waits for the result all
	/// the same.
	/// </summary>
	private void startInteractiveChance (MyMatchData.ActivityType chanceType) {
		waitingForChance = true;
		drillRunning = false;
		md.nextChanceBias = 0;
		GameActivitiesManager activities = FindObjectOfType<GameActivitiesManager>();
		if (activities == null || drillsUnavailable) {
			return;
		}
		try {
			activities.isMatchActivity = true;
			activities.activityLevel = ACTIVITY_LEVELS[levelIndex];
			activities.activityType = chanceType.ToString();
			activities.matchActivityType = chanceType;
			activities.init();
			drillRunning = true;
		} catch (Exception e) {
			// A drill that failed would fail again (and may not be retried safely), so the rest of the
			// match waits for results without drills.
			drillsUnavailable = true;
			LoggingUtils.Log("MyMatchSimulator: the chance could not be shown: " + e.Message);
			try {
				GCSceneManager.ShowDialog(gameObject, true);
			} catch (Exception showError) {
				LoggingUtils.Log("MyMatchSimulator: the commentary could not be shown again: " + showError.Message);
			}
		}
	}

	/// <summary>
	/// Simulated outcome of the player's chance; q is the team's share of strength.
	/// </summary>
	private MyMatchData.ActivityResult resolveChance (MyMatchData.ActivityType chanceType) {
		float q = (float)md.myTeam.TeamScore / Math.Max(1, md.myTeam.TeamScore + md.otherTeam.TeamScore);
		double roll = CommonUtils.getNextRandomDouble();
		switch (chanceType) {
		case MyMatchData.ActivityType.PEN:
			return roll < 0.6f + 0.3f * q ? MyMatchData.ActivityResult.GOAL : MyMatchData.ActivityResult.FAILURE;
		case MyMatchData.ActivityType.ATT:
			if (roll < 0.15f + 0.2f * q) return MyMatchData.ActivityResult.GOAL;
			if (roll < 0.3f + 0.2f * q) return MyMatchData.ActivityResult.ASSIST;
			if (roll < 0.5f + 0.2f * q) return MyMatchData.ActivityResult.PASS;
			return MyMatchData.ActivityResult.FAILURE;
		case MyMatchData.ActivityType.MID:
			if (roll < 0.1f * q) return MyMatchData.ActivityResult.GOAL;
			if (roll < 0.2f * q) return MyMatchData.ActivityResult.ASSIST;
			if (roll < 0.3f + 0.4f * q) return roll < 0.5f ? MyMatchData.ActivityResult.GOOD_PASS : MyMatchData.ActivityResult.WEAK_PASS;
			return MyMatchData.ActivityResult.FAILURE;
		default:
			if (roll < 0.45f + 0.3f * q) return roll < 0.4f ? MyMatchData.ActivityResult.GOOD_PASS : MyMatchData.ActivityResult.WEAK_PASS;
			return MyMatchData.ActivityResult.FAILURE;
		}
	}

	/// <summary>
	/// Counts the chance, scores the goal it led to, adds the match, manager, team and fans points of
	/// its action (GameplayActivities/Actions) and writes the commentary.
	/// </summary>
	private void applyChanceResult (MyMatchData.ActivityType chanceType, MyMatchData.ActivityResult result) {
		bool isPass = result == MyMatchData.ActivityResult.PASS || result == MyMatchData.ActivityResult.GOOD_PASS || result == MyMatchData.ActivityResult.WEAK_PASS;
		bool weakPass = result == MyMatchData.ActivityResult.WEAK_PASS || (result == MyMatchData.ActivityResult.PASS && md.lastPassDifficulty == PassingDifficulty.EASY);
		bool attacking = chanceType == MyMatchData.ActivityType.ATT || chanceType == MyMatchData.ActivityType.PEN;
		bool difficult = levelIndex >= 2;
		bool dribble = md.lastCommentaryEvent == MyMatchData.CommentaryEvent.Dribble;

		md.totalActivities++;
		md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL]++;
		if (attacking) {
			md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL_ATT]++;
		}
		if (chanceType == MyMatchData.ActivityType.PEN) {
			md.penaltiesTaken++;
		}
		if (result != MyMatchData.ActivityResult.FAILURE) {
			md.successfulActivities++;
		}

		string category, action;
		MyMatchData.CommentaryEvent commentaryEvent;
		if (result == MyMatchData.ActivityResult.GOAL) {
			md.myTeamGoals++;
			md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS]++;
			category = Constants.Activity.ActivityType.ATTACK;
			action = attacking
				? (difficult ? Constants.Activity.Action.SHORT_GOAL_DIFFICULT : Constants.Activity.Action.SHORT_GOAL_SIMPLE)
				: (difficult ? Constants.Activity.Action.LONG_GOAL_DIFFICULT : Constants.Activity.Action.LONG_GOAL_SIMPLE);
			commentaryEvent = chanceType == MyMatchData.ActivityType.PEN ? MyMatchData.CommentaryEvent.PenGoal : MyMatchData.CommentaryEvent.Goal;
		} else if (result == MyMatchData.ActivityResult.ASSIST) {
			md.myTeamGoals++;
			md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS]++;
			category = Constants.Activity.ActivityType.ATTACK;
			action = Constants.Activity.ActionType.ASSIST;
			commentaryEvent = MyMatchData.CommentaryEvent.Assist;
		} else if (isPass) {
			md.myMatchActivities[Constants.Simulation.MatchActivities.PASSES]++;
			md.myMatchActivities[weakPass ? Constants.Simulation.MatchActivities.WEAK_PASSES : Constants.Simulation.MatchActivities.GOOD_PASSES]++;
			category = chanceType == MyMatchData.ActivityType.DEF ? Constants.Activity.ActivityType.DEFENCE : Constants.Activity.ActivityType.ATTACK;
			if (dribble && category == Constants.Activity.ActivityType.ATTACK) {
				action = Constants.Activity.Action.DRIBBLE;
			} else if (attacking) {
				action = weakPass ? Constants.Activity.Action.SHORT_PASS_SIMPLE : Constants.Activity.Action.SHORT_PASS_DIFFICULT;
			} else {
				action = weakPass ? Constants.Activity.Action.LONG_PASS_SIMPLE : Constants.Activity.Action.LONG_PASS_DIFFICULT;
			}
			commentaryEvent = md.activityData.assistFailed ? MyMatchData.CommentaryEvent.AssistFailed
				: (dribble ? MyMatchData.CommentaryEvent.Dribble : MyMatchData.CommentaryEvent.Pass);
		} else {
			category = Constants.Activity.ActivityType.FAILURE;
			action = Constants.Activity.Action.FAILURE;
			commentaryEvent = chanceType == MyMatchData.ActivityType.PEN ? MyMatchData.CommentaryEvent.PenFail : MyMatchData.CommentaryEvent.Fail;
		}

		// The drill refines the commentary (free kick, keeper, offside...); otherwise it follows the result.
		if (!drillRunning || md.lastCommentaryEvent == MyMatchData.CommentaryEvent.None) {
			md.lastCommentaryEvent = commentaryEvent;
		}
		// Without a drill the bias is set here as the drill would: build-up passes help the next chance.
		if (!drillRunning && !attacking) {
			md.nextChanceBias = isPass ? (weakPass ? 0 : 1) : (result == MyMatchData.ActivityResult.FAILURE ? -1 : 0);
		}
		drillRunning = false;

		md.activityData.activityType = chanceType;
		md.activityData.actionTaken = findAction(md.activities, category, action) ?? new ActionTaken(0, action, category);
		md.matchActivityRating += md.activityData.actionTaken.ActionPoints;
		maxMatchPoints += attacking ? Constants.Simulation.MATCH_RATING_PER_GOAL
			: (chanceType == MyMatchData.ActivityType.MID ? Constants.Simulation.MATCH_RATING_PER_ASSIST : Constants.Simulation.MATCH_RATING_PER_GOOD_PASS);
		md.managerRating += actionPoints(md.manager, category, action);
		md.teamRating += actionPoints(md.team, category, action);
		md.fansRating += actionPoints(md.fans, category, action);

		addCommentary(describeResult(md.lastCommentaryEvent));

		// A lost ball in defence often costs a goal, in midfield sometimes.
		if (result == MyMatchData.ActivityResult.FAILURE) {
			float concede = chanceType == MyMatchData.ActivityType.DEF ? 0.5f : (chanceType == MyMatchData.ActivityType.MID ? 0.1f : 0f);
			if (CommonUtils.getNextRandomDouble() < concede) {
				teamGoal(false);
			}
		}
	}

	#endregion

	#region End of the match

	/// <summary>
	/// What the match leaves behind, in this order: the result (and the rest of the game day), the
	/// player's stats, earnings, relationships and star rating, energy, store items, the bribe, the
	/// game time. MatchEndManager shows the report from MyMatchData and the bars from the previous
	/// values; WeeklyEarningManager shows the earnings.
	/// </summary>
	private void finishMatch () {
		GameData gameData = GameStateManager.instance.getGameData();
		Player player = gameData.Player;
		bool tookPart = md.isPlaying || md.isSubUsed;
		bool won = md.myTeamGoals > md.otherTeamGoals;
		bool lost = md.myTeamGoals < md.otherTeamGoals;
		addCommentary(text("Final score: {0}", scoreLine()));
		updateScoreboard();

		// Ratings: the match result counts with manager, team and fans once the player had chances.
		string resultAction = won ? Constants.Activity.Action.MATCH_WON : (lost ? Constants.Activity.Action.MATCH_LOST : Constants.Activity.Action.MATCH_DRAWN);
		if (tookPart && md.totalActivities > 0) {
			md.managerRating += actionPoints(md.manager, Constants.Activity.ActivityType.OTHER, resultAction);
			md.teamRating += actionPoints(md.team, Constants.Activity.ActivityType.OTHER, resultAction);
			md.fansRating += actionPoints(md.fans, Constants.Activity.ActivityType.OTHER, resultAction);
			md.matchRating = clamp(Constants.Simulation.MatchStartChecks.MAX_MATCH_RATING * md.matchActivityRating
				/ (Constants.Simulation.MAX_MATCH_RATING_ACHIEVED_AT_PERCENTAGE * maxMatchPoints), 0f, Constants.Simulation.MatchStartChecks.MAX_MATCH_RATING);
		} else {
			md.matchRating = 0;
		}
		float finalManagerRating = relationshipRating(md.managerRating, tookPart);
		float finalTeamRating = relationshipRating(md.teamRating, tookPart);
		float finalFansRating = relationshipRating(md.fansRating, tookPart);

		// The result: league table through updatePostMatch, a cup match on its own.
		Match match = md.getCurrentMatch();
		bool myTeamHome = match.HomeTeam.TeamId == md.myTeam.TeamId;
		match.HomeTeamGoals = myTeamHome ? md.myTeamGoals : md.otherTeamGoals;
		match.AwayTeamGoals = myTeamHome ? md.otherTeamGoals : md.myTeamGoals;
		if (md.isLeagueMatch) {
			md.leagueMatch.updatePostMatch();
		} else {
			match.IsCompleted = true;
			match.saveMatch();
			if (md.isKOMatch && priorMyGoals + md.myTeamGoals < priorOtherGoals + md.otherTeamGoals) {
				lostCup = true;
			}
		}
		simulateRestOfGameDay();

		if (tookPart) {
			new PlayerMatchStats(player, match,
				md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL],
				md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS],
				md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS],
				md.myMatchActivities[Constants.Simulation.MatchActivities.PASSES],
				(int)Math.Round(md.matchRating), (int)Math.Floor(finalManagerRating), (int)Math.Floor(finalTeamRating),
				(int)Math.Floor(finalFansRating), player.PlayerFitness).saveNewPlayerMatchStats();
		}

		payEarnings(player, won);

		// MatchEndManager previews the bars as stored value minus the floored rating, i.e. from before.
		if (tookPart) {
			player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue += (int)Math.Floor(finalManagerRating);
			player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue += (int)Math.Floor(finalTeamRating);
			player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue += (int)Math.Floor(finalFansRating);
			player.savePlayerRelationships();

			// A rating of 10 adds (10 - 3.5) x 0.0125 = 0.08 stars, below 3.5 the stars go down.
			md.starRating = (md.matchRating - Constants.Simulation.MatchStartChecks.STAR_RATING_CUT_OFF_MATCH_RATING)
				* Constants.Simulation.MatchStartChecks.STAR_RATING_PER_MATCH_RATING;
			player.StarRating = clamp(player.StarRating + md.starRating, 0f, Constants.MaxThreshold.Player.STAR_RATING);
		}

		recoverEnergy(player);

		// Hired agent and trainer and the boots last a number of matches; one that runs out is
		// offered again on Home.
		foreach (ItemCategories category in new ItemCategories[] { ItemCategories.agent, ItemCategories.trainer, ItemCategories.shoes }) {
			string expired = PlayerStoreItem.bumpMatchesRemaining(player.PlayerId, category, -1);
			if (expired != null) {
				HomeSceneController.expiredItem = expired;
			}
		}

		// One league round is one game week; a cup match is played in the week of its league round.
		if (md.isLeagueMatch) {
			player.GameTime.Week++;
		}
		// Saves the game time as well.
		player.savePlayer();

		RandomActivityManager.postMatchBribeCheck(lost);

		// Skill trainings are limited per match (LevelCellController).
		gameData.skillActivitiesCompletedBeforeMatch = 0;
		GameStateManager.instance.saveGameState();

		if (matchEndPanel != null) {
			matchEndPanel.SetActive(true);
			matchEndPanel.transform.SetAsLastSibling();
		} else {
			onMatchEndContinueClick();
		}
	}

	/// <summary>
	/// The same formula as MatchEndManager (integer share of successful chances included), so the
	/// stored change matches the report.
	/// </summary>
	private float relationshipRating (float points, bool tookPart) {
		if (!tookPart || md.totalActivities == 0) {
			return 0f;
		}
		return (points / (md.totalActivities * 10.0f) + (md.successfulActivities / md.totalActivities / 5.0f - 0.1f)) * 10.0f - 5;
	}

	/// <summary>
	/// The other matches of this game day (and the next cup round once a round's second legs are
	/// played, as ClubContract does after its catch-up days).
	/// </summary>
	private void simulateRestOfGameDay () {
		MatchEndSimulator matchEndSimulator = new MatchEndSimulator();
		int matchDay;
		Cup cup;
		if (md.isLeagueMatch) {
			matchDay = md.leagueMatch.MatchDay;
			matchEndSimulator.simulateLeagueMatchesOfCurrentGameDay(md.league, matchDay);
			cup = Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId);
		} else {
			matchDay = md.cupMatch.PreMatchDay;
			cup = md.cup;
		}
		if (cup != null) {
			matchEndSimulator.simulateCupMatchesOfCurrentGameDay(cup, matchDay);
			List<CupMatch> cupMatches = CupMatch.getCupMatchesOnMatchDayFromDB(cup, matchDay);
			if (cupMatches.Count > 0 && cupMatches[0].MatchLeg == 2) {
				cup.generateCupSchedule(cup.cupRoundWinningTeams(cupMatches[0].CupRound));
			}
		}
	}

	/// <summary>
	/// Fee and bonuses of the current contract, the agent's share (percentages of his item) and the
	/// sponsors, paid as bux into the Player row.
	/// </summary>
	private void payEarnings (Player player, bool won) {
		ClubContract contract = ClubContract.getCurrentContract(player.PlayerId);
		if (contract != null) {
			md.matchFee = contract.MatchFee;
			md.goalBonus = contract.GoalBonus * md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS];
			md.assistBonus = contract.AssistBonus * md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS];
			md.winBonus = won ? contract.WinBonus : 0;
		}
		PlayerStoreItem agent = PlayerStoreItem.playerBoughtItemByCategory(player.PlayerId, ItemCategories.agent);
		md.agentMatchFee = percentOf(md.matchFee, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.MATCH));
		md.agentGoalBonus = percentOf(md.goalBonus, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.GOAL));
		md.agentAssistBonus = percentOf(md.assistBonus, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.ASSIST));
		md.sponsorBonus = player.getNumberOfSponsors() * Constants.Relationships.Sponsor.COINS_EARNED_PER_SPONSOR;

		int total = md.matchFee + md.goalBonus + md.assistBonus + md.winBonus
			+ md.agentMatchFee + md.agentGoalBonus + md.agentAssistBonus + md.sponsorBonus;
		if (total > 0) {
			player.bumpSilverCoins(total, Constants.Analytics.ItemType.EARNING,
				string.Format("S{0}_W{1}", player.GameTime.Year, player.GameTime.Week));
		}
	}

	/// <summary>
	/// Rest days until the next match (a cup match is followed by its round's league match, a league
	/// match by next week's first match), properties held and the trainer give energy back.
	/// </summary>
	private void recoverEnergy (Player player) {
		if (!md.isLeagueMatch) {
			md.restDays = 2;
		} else {
			CupMatch nextCupMatch = CupMatch.getMyNotCompletedCupMatchFromDB(Cup.loadCurrentCup(player.PlayerId));
			md.restDays = nextCupMatch != null && nextCupMatch.PreMatchDay / 2 == md.leagueMatch.MatchDay / 2 + 1 ? 3 : 6;
		}
		md.energyRecovered = md.restDays * REST_DAY_ENERGY;

		md.noOfProperties = 0;
		foreach (PlayerShoppingItem property in PlayerShoppingItem.loadAllPlayerShoppingItemsByCategory(player.PlayerId, Constants.DB.ShoppingItem.Category.PROPERTY).Values) {
			if (property.ItemHealth > 0) {
				md.noOfProperties++;
			}
		}
		md.energyRecoveredDueToProperties = md.noOfProperties * PROPERTY_ENERGY;
		md.energyRecoveredDueToTrainer = itemProperty(PlayerStoreItem.playerBoughtItemByCategory(player.PlayerId, ItemCategories.trainer),
			Constants.DB.StoreItems.Properties.Trainer.MATCH);

		player.Energy = Math.Min(Constants.MaxThreshold.Player.ENERGY,
			player.Energy + md.energyRecovered + md.energyRecoveredDueToProperties + md.energyRecoveredDueToTrainer);
	}

	#endregion

	#region Helpers

	private float getStepDelay () {
		md.simulationActivityDelay = SIMULATED_STEP;
		if (!md.simulateMatch) {
			switch (GameStateManager.instance.getGameData().lastSelectedGameSpeed) {
			case MyMatchData.GameSpeed.FAST: md.simulationActivityDelay = SIMULATED_STEP * Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY_SPEED_UP; break;
			case MyMatchData.GameSpeed.SLOW: md.simulationActivityDelay = SIMULATED_STEP * Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY_SLOW_DOWN; break;
			}
		}
		return md.simulationActivityDelay;
	}

	/// <summary>
	/// Harder drills for a higher star rating and against a stronger opponent.
	/// </summary>
	private int getLevelIndex () {
		float stars = GameStateManager.instance.getGameData().Player.StarRating;
		int index = stars < 2 ? 0 : (stars < 4 ? 1 : (stars < 8 ? 2 : 3));
		float ratio = (float)md.otherTeam.TeamScore / Math.Max(1, md.myTeam.TeamScore);
		if (ratio > 1.25f) {
			index++;
		} else if (ratio < 0.8f) {
			index--;
		}
		return Math.Max(0, Math.Min(index, ACTIVITY_LEVELS.Length - 1));
	}

	/// <summary>
	/// Goals of the other leg of a two-legged tie (the aggregate minus this match's stored score).
	/// </summary>
	private void readPriorAggregate () {
		priorMyGoals = priorOtherGoals = 0;
		if (!md.isKOMatch || md.isLeagueMatch) {
			return;
		}
		Match thisMatch = md.cupMatch.Match;
		Match aggregate = md.cupMatch.getAggregateScore();
		bool myTeamHome = thisMatch.HomeTeam.TeamId == md.myTeam.TeamId;
		int homeBefore = aggregate.HomeTeamGoals - thisMatch.HomeTeamGoals;
		int awayBefore = aggregate.AwayTeamGoals - thisMatch.AwayTeamGoals;
		priorMyGoals = myTeamHome ? homeBefore : awayBefore;
		priorOtherGoals = myTeamHome ? awayBefore : homeBefore;
	}

	private bool isTieLevel () {
		return priorMyGoals + md.myTeamGoals == priorOtherGoals + md.otherTeamGoals;
	}

	private bool isSubstitute () {
		int fitness = GameStateManager.instance.getGameData().Player.PlayerFitness;
		return fitness == Constants.PlayerFitness.ENERGY_LOW || fitness == Constants.PlayerFitness.POOR_FORM;
	}

	private bool isPlayerOnPitch () {
		return md.isPlaying || md.isSubUsed;
	}

	private static ActionTaken findAction (Dictionary<string, Dictionary<string, ActionTaken>> table, string category, string action) {
		Dictionary<string, ActionTaken> actions;
		ActionTaken actionTaken;
		if (table != null && table.TryGetValue(category, out actions) && actions != null && actions.TryGetValue(action, out actionTaken)) {
			return actionTaken;
		}
		return null;
	}

	private static float actionPoints (Dictionary<string, Dictionary<string, ActionTaken>> table, string category, string action) {
		ActionTaken actionTaken = findAction(table, category, action);
		return actionTaken != null ? actionTaken.ActionPoints : 0f;
	}

	private static float clamp (float value, float min, float max) {
		return Math.Max(min, Math.Min(value, max));
	}

	private static int itemProperty (PlayerStoreItem item, string property) {
		return item != null && item.ItemProperties != null && item.ItemProperties.ContainsKey(property) ? item.ItemProperties[property] : 0;
	}

	private static int percentOf (int amount, int percent) {
		return (int)Math.Ceiling(amount * percent / 100f);
	}

	private string playerName () {
		return GameStateManager.instance.getGameData().Player.PlayerName;
	}

	private string scoreLine () {
		Match match = md.getCurrentMatch();
		bool myTeamHome = match.HomeTeam.TeamId == md.myTeam.TeamId;
		return string.Format("{0} {1} - {2} {3}", match.HomeTeam.TeamNameAbbreviated,
			myTeamHome ? md.myTeamGoals : md.otherTeamGoals, myTeamHome ? md.otherTeamGoals : md.myTeamGoals, match.AwayTeam.TeamNameAbbreviated);
	}

	private string describeChance (MyMatchData.ActivityType chanceType) {
		switch (chanceType) {
		case MyMatchData.ActivityType.ATT: return text("Chance! {0} gets the ball near the box.", playerName());
		case MyMatchData.ActivityType.PEN: return text("Penalty for {0}! {1} takes it.", md.myTeam.TeamName, playerName());
		case MyMatchData.ActivityType.MID: return text("{0} has the ball in midfield.", playerName());
		default: return text("{0} attack, {1} has to defend.", md.otherTeam.TeamName, playerName());
		}
	}

	private string describeResult (MyMatchData.CommentaryEvent commentaryEvent) {
		string name = playerName();
		switch (commentaryEvent) {
		case MyMatchData.CommentaryEvent.Goal: return text("GOAL! {0} scores! {1}", name, scoreLine());
		case MyMatchData.CommentaryEvent.FkGoal: return text("GOAL! {0} curls in the free kick! {1}", name, scoreLine());
		case MyMatchData.CommentaryEvent.PenGoal: return text("GOAL! {0} converts the penalty! {1}", name, scoreLine());
		case MyMatchData.CommentaryEvent.Assist: return text("GOAL! {0} sets it up and {1} score! {2}", name, md.myTeam.TeamName, scoreLine());
		case MyMatchData.CommentaryEvent.Pass: return text("{0} plays a fine pass.", name);
		case MyMatchData.CommentaryEvent.Dribble: return text("{0} dribbles past his marker.", name);
		case MyMatchData.CommentaryEvent.AssistFailed: return text("{0} sets it up, but the shot is wasted.", name);
		case MyMatchData.CommentaryEvent.PenFail: return text("{0} misses the penalty!", name);
		case MyMatchData.CommentaryEvent.GkFail: return text("The keeper saves from {0}.", name);
		case MyMatchData.CommentaryEvent.DefenderFail: return text("{0} is stopped by a defender.", name);
		case MyMatchData.CommentaryEvent.PoleFail: return text("{0} hits the post!", name);
		case MyMatchData.CommentaryEvent.DribbleFail: return text("{0} loses the ball on the dribble.", name);
		case MyMatchData.CommentaryEvent.OffsideFail: return text("{0} is caught offside.", name);
		default: return text("{0} loses the ball.", name);
		}
	}

	private static string text (string format, params string[] args) {
		return LanguageManager.instance != null ? LanguageManager.instance.formatString(format, args) : string.Format(format, args);
	}

	private void addCommentary (string line) {
		string stamped = minute > 0 ? minute + "' " + line : line;
		commentary.Add(stamped);
		LoggingUtils.Log("Commentary: " + stamped);
		if (commentary.Count > COMMENTARY_LINES) {
			commentary.RemoveAt(0);
		}
		if (commentaryText != null) {
			commentaryText.text = string.Join("\n", commentary.ToArray());
		}
	}

	private void updateScoreboard () {
		if (scoreText != null) {
			scoreText.text = scoreLine();
		}
		if (timeText != null) {
			timeText.text = minute + "'";
		}
	}

	#endregion
}
