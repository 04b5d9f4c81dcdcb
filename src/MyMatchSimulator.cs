using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the player's match from GameData.MyMatchData on the commentary panel of the Match scene
/// (after its play button) and of MatchSimulate (at once). Each dice roll is one step of game time:
/// a team chance, or a chance of the player on the pitch: a drill (GameActivitiesManager.init)
/// whose result comes back through onActivityContinueClick, or, with simulateMatch, a simulated
/// result. Then half time, the substitution, full time, and for a cup second leg level on
/// aggregate extra time and a shoot-out. At the end it stores what the match leaves behind and
/// shows the match end panel (MatchEndManager).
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
	private const float TEAM_GOAL_CHANCE = 0.07f;
	private const float PENALTY_SCORED = 0.75f;
	private const int REST_DAY_ENERGY = 5;
	private const int PROPERTY_ENERGY = 5;

	/// <summary>
	/// The player's chance by MyMatchData.ActivityType, and its outcome by MyMatchData.CommentaryEvent
	/// ({0} the player, {1} the score).
	/// </summary>
	private static readonly string[] CHANCE_TEXTS = {
		"{0} gets the ball near the box.", "{0} has the ball in midfield.", "{0} has to stop an attack.", "Penalty! {0} takes it." };
	private static readonly string[] EVENT_TEXTS = {
		"", "", "", "", "GOAL! {0} scores! {1}", "GOAL! {0} curls in the free kick! {1}", "GOAL! {0} converts the penalty! {1}",
		"{0} plays a fine pass.", "GOAL! {0} sets it up! {1}", "{0} dribbles past his marker.", "{0} sets it up, but the shot is wasted.",
		"{0} loses the ball.", "{0} misses the penalty!", "The keeper saves from {0}.", "{0} is stopped by a defender.",
		"{0} hits the post!", "{0} loses the ball on the dribble.", "{0} is caught offside." };

	private MyMatchData md;
	private bool waitingForChance;
	private int minute;
	private int otherLegMyGoals, otherLegOtherGoals;
	private float maxMatchPoints;
	private List<string> commentary = new List<string>();

	void Start () {
		// MatchSimulate starts at once; on Match the pre-match screen comes first.
		if (GameStateManager.instance.getGameData().MyMatchData.simulateMatch) {
			onPlayButtonClick();
		}
	}

	public void onPlayButtonClick () {
		md = GameStateManager.instance.getGameData().MyMatchData;
		// isNewMatch is cleared at kick-off, so a match is never played twice.
		if (md.isNewMatch) {
			md.isNewMatch = false;
			StartCoroutine(playMatch());
		}
	}

	/// <summary>
	/// Result of the player's chance, from GameActivitiesManager.onContinueMatchButtonClicked.
	/// </summary>
	public void onActivityContinueClick (MyMatchData.ActivityType activityType, MyMatchData.ActivityResult activityResult) {
		if (waitingForChance) {
			waitingForChance = false;
			applyChanceResult(activityType, activityResult);
		}
	}

	private IEnumerator playMatch () {
		md.simulationActivityDelay = md.simulationActivityDelayDefault * (md.simulateMatch ? Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY_SPEED_UP : 1);
		WaitForSeconds step = new WaitForSeconds(md.simulationActivityDelay);
		// The other leg of the tie: the aggregate before kick-off, this leg's stored score being 0.
		if (md.isKOMatch) {
			Match aggregate = md.cupMatch.getAggregateScore();
			bool myTeamHome = md.cupMatch.Match.HomeTeam.TeamId == md.myTeam.TeamId;
			otherLegMyGoals = myTeamHome ? aggregate.HomeTeamGoals : aggregate.AwayTeamGoals;
			otherLegOtherGoals = myTeamHome ? aggregate.AwayTeamGoals : aggregate.HomeTeamGoals;
		}
		addCommentary("Kick-off! {0} against {1}.", md.myTeam.TeamName, md.otherTeam.TeamName);

		for (int roll = 1; roll <= md.numberOfDiceRollsMyMatches; roll++) {
			yield return step;
			int rollMinute = roll * 90 / md.numberOfDiceRollsMyMatches;
			if (md.isFirstHalf && rollMinute > Constants.Simulation.MatchVariables.HALF_TIME) {
				md.isFirstHalf = false;
				minute = Constants.Simulation.MatchVariables.HALF_TIME;
				addCommentary("Half time: {0}", scoreLine());
				yield return step;
			}
			// A substitute (low energy or poor form) comes on at the substitution time.
			int fitness = GameStateManager.instance.getGameData().Player.PlayerFitness;
			if (!md.isPlaying && !md.isSubUsed && rollMinute >= Constants.Simulation.MATCH_SUB_TIME &&
				(fitness == Constants.PlayerFitness.ENERGY_LOW || fitness == Constants.PlayerFitness.POOR_FORM)) {
				md.isSubUsed = true;
				minute = Constants.Simulation.MATCH_SUB_TIME;
				addCommentary("{0} comes on as a substitute.", playerName());
				yield return step;
			}
			minute = rollMinute;
			yield return StartCoroutine(playDiceRoll());
		}
		minute = Constants.Simulation.MatchVariables.FULL_TIME;
		addCommentary("Full time: {0}", scoreLine());

		if (md.isKOMatch && isTieLevel()) {
			md.isExtraTime = true;
			addCommentary("The tie is level. Extra time!");
			for (int etMinute = minute + md.minutesPerChance; etMinute <= Constants.Simulation.MatchVariables.ET_FULL_TIME; etMinute += md.minutesPerChance) {
				yield return step;
				minute = etMinute;
				yield return StartCoroutine(playDiceRoll());
			}
			minute = Constants.Simulation.MatchVariables.ET_FULL_TIME;
			addCommentary("End of extra time: {0}", scoreLine());
			if (isTieLevel()) {
				playShootout();
			}
		}
		yield return step;
		finishMatch();
	}

	/// <summary>
	/// On the pitch the player gets the chance when a dice of myChanceDiceRange falls under
	/// myChanceProbability, moved by the bias the last chance left; otherwise the teams play it.
	/// </summary>
	private IEnumerator playDiceRoll () {
		bool onPitch = md.isPlaying || md.isSubUsed;
		// A played match costs energy each roll on the pitch; a simulated one was paid up front.
		if (onPitch && !md.simulateMatch) {
			Player player = GameStateManager.instance.getGameData().Player;
			player.Energy = Math.Max(0, player.Energy - md.energySpent);
		}
		bool myChance = onPitch && CommonUtils.getNextRandomInt(md.myChanceDiceRange) < md.myChanceProbability + md.nextChanceBias;
		md.nextChanceBias = 0;
		if (!myChance) {
			playTeamChance();
			yield break;
		}

		MyMatchData.ActivityType chanceType = (MyMatchData.ActivityType)CommonUtils.getNextRandomInt(3);
		if (chanceType == MyMatchData.ActivityType.ATT && CommonUtils.getNextRandomInt(20) == 0) {
			chanceType = MyMatchData.ActivityType.PEN;
		}
		md.lastCommentaryEvent = MyMatchData.CommentaryEvent.None;
		addCommentary(CHANCE_TEXTS[(int)chanceType], playerName());
		waitingForChance = true;
		if (md.simulateMatch) {
			onActivityContinueClick(chanceType, resolveChance(chanceType));
		} else {
			GameActivitiesManager activities = FindObjectOfType<GameActivitiesManager>();
			activities.isMatchActivity = true;
			activities.activityType = chanceType.ToString();
			activities.matchActivityType = chanceType;
			activities.init();
		}
		while (waitingForChance) {
			yield return null;
		}
	}

	/// <summary>
	/// Team strengths (TeamScore, raised by the work rate when simulating) decide who attacks and
	/// how often it ends in a goal.
	/// </summary>
	private void playTeamChance () {
		bool myAttack = CommonUtils.getNextRandomDouble() < clamp(myTeamShare(), 0.2f, 0.8f);
		Team attacker = myAttack ? md.myTeam : md.otherTeam;
		Team defender = myAttack ? md.otherTeam : md.myTeam;
		float strength = clamp((float)Math.Sqrt((float)attacker.TeamScore / defender.TeamScore), 0.5f, 2f);
		if (CommonUtils.getNextRandomDouble() < TEAM_GOAL_CHANCE * strength) {
			teamGoal(myAttack);
		} else {
			addCommentary("{0} attack, but {1} hold firm.", attacker.TeamName, defender.TeamName);
		}
	}

	private void teamGoal (bool myTeamScored) {
		if (myTeamScored) {
			md.myTeamGoals++;
		} else {
			md.otherTeamGoals++;
		}
		addCommentary("GOAL! {0} score. {1}", (myTeamScored ? md.myTeam : md.otherTeam).TeamName, scoreLine());
	}

	/// <summary>
	/// Simulated outcome of the player's chance, better for the stronger team.
	/// </summary>
	private MyMatchData.ActivityResult resolveChance (MyMatchData.ActivityType chanceType) {
		float myShare = myTeamShare();
		double roll = CommonUtils.getNextRandomDouble();
		if (chanceType == MyMatchData.ActivityType.PEN) {
			return roll < 0.6f + 0.3f * myShare ? MyMatchData.ActivityResult.GOAL : MyMatchData.ActivityResult.FAILURE;
		}
		if (chanceType == MyMatchData.ActivityType.ATT) {
			return roll < 0.15f + 0.2f * myShare ? MyMatchData.ActivityResult.GOAL
				: (roll < 0.3f + 0.2f * myShare ? MyMatchData.ActivityResult.ASSIST
				: (roll < 0.5f + 0.2f * myShare ? MyMatchData.ActivityResult.PASS : MyMatchData.ActivityResult.FAILURE));
		}
		return roll < 0.45f + 0.3f * myShare ? MyMatchData.ActivityResult.PASS : MyMatchData.ActivityResult.FAILURE;
	}

	/// <summary>
	/// Counts the chance and the goal it led to, adds the match, manager, team and fans points of
	/// its action (GameplayActivities/Actions) and writes the commentary (the drill's event if it
	/// set one).
	/// </summary>
	private void applyChanceResult (MyMatchData.ActivityType chanceType, MyMatchData.ActivityResult result) {
		bool attacking = chanceType == MyMatchData.ActivityType.ATT || chanceType == MyMatchData.ActivityType.PEN;
		bool difficult = md.lastPassDifficulty == PassingDifficulty.HARD;
		md.totalActivities++;
		md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL]++;
		if (attacking) {
			md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL_ATT]++;
		}

		string category = Constants.Activity.ActivityType.ATTACK;
		string action;
		MyMatchData.CommentaryEvent commentaryEvent;
		if (result == MyMatchData.ActivityResult.GOAL) {
			md.myTeamGoals++;
			md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS]++;
			action = attacking ? Constants.Activity.Action.SHORT_GOAL_SIMPLE : Constants.Activity.Action.LONG_GOAL_DIFFICULT;
			commentaryEvent = chanceType == MyMatchData.ActivityType.PEN ? MyMatchData.CommentaryEvent.PenGoal : MyMatchData.CommentaryEvent.Goal;
		} else if (result == MyMatchData.ActivityResult.ASSIST) {
			md.myTeamGoals++;
			md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS]++;
			action = Constants.Activity.ActionType.ASSIST;
			commentaryEvent = MyMatchData.CommentaryEvent.Assist;
		} else if (result == MyMatchData.ActivityResult.PASS) {
			md.myMatchActivities[Constants.Simulation.MatchActivities.PASSES]++;
			if (chanceType == MyMatchData.ActivityType.DEF) {
				category = Constants.Activity.ActivityType.DEFENCE;
				action = difficult ? Constants.Activity.Action.LONG_PASS_DIFFICULT : Constants.Activity.Action.LONG_PASS_SIMPLE;
			} else if (md.lastCommentaryEvent == MyMatchData.CommentaryEvent.Dribble) {
				action = Constants.Activity.Action.DRIBBLE;
			} else {
				action = difficult ? Constants.Activity.Action.SHORT_PASS_DIFFICULT : Constants.Activity.Action.SHORT_PASS_SIMPLE;
			}
			commentaryEvent = MyMatchData.CommentaryEvent.Pass;
		} else {
			category = Constants.Activity.ActivityType.FAILURE;
			action = Constants.Activity.Action.FAILURE;
			commentaryEvent = chanceType == MyMatchData.ActivityType.PEN ? MyMatchData.CommentaryEvent.PenFail : MyMatchData.CommentaryEvent.Fail;
		}
		if (result != MyMatchData.ActivityResult.FAILURE) {
			md.successfulActivities++;
		}
		if (md.lastCommentaryEvent == MyMatchData.CommentaryEvent.None) {
			md.lastCommentaryEvent = commentaryEvent;
		}
		// Without a drill the bias is set here as the drill sets it: build-up passes help the next chance.
		if (md.simulateMatch && !attacking) {
			md.nextChanceBias = result == MyMatchData.ActivityResult.PASS ? 1 : (result == MyMatchData.ActivityResult.FAILURE ? -1 : 0);
		}

		md.matchActivityRating += actionPoints(md.activities, category, action);
		maxMatchPoints += attacking ? Constants.Simulation.MATCH_RATING_PER_GOAL
			: (chanceType == MyMatchData.ActivityType.MID ? Constants.Simulation.MATCH_RATING_PER_ASSIST : Constants.Simulation.MATCH_RATING_PER_GOOD_PASS);
		md.managerRating += actionPoints(md.manager, category, action);
		md.teamRating += actionPoints(md.team, category, action);
		md.fansRating += actionPoints(md.fans, category, action);
		addCommentary(EVENT_TEXTS[(int)md.lastCommentaryEvent], playerName(), scoreLine());

		// A ball lost in defence often costs a goal.
		if (result == MyMatchData.ActivityResult.FAILURE && chanceType == MyMatchData.ActivityType.DEF && CommonUtils.getNextRandomDouble() < 0.5) {
			teamGoal(false);
		}
	}

	/// <summary>
	/// Five kicks each, then one each until they differ; the winner gets one goal on the stored
	/// score, so the stored scores decide the tie (Cup.cupRoundWinningTeams).
	/// </summary>
	private void playShootout () {
		md.isShootout = true;
		int my = 0, other = 0;
		for (int kick = 1; kick <= 5 || my == other; kick++) {
			my += CommonUtils.getNextRandomDouble() < PENALTY_SCORED ? 1 : 0;
			other += CommonUtils.getNextRandomDouble() < PENALTY_SCORED ? 1 : 0;
		}
		md.myTeamShootoutScore = my;
		md.otherTeamShootoutScore = other;
		if (my > other) {
			md.myTeamGoals++;
		} else {
			md.otherTeamGoals++;
		}
		addCommentary("{0} win the shoot-out {1} - {2}. {3}", (my > other ? md.myTeam : md.otherTeam).TeamName,
			Math.Max(my, other).ToString(), Math.Min(my, other).ToString(), scoreLine());
	}

	/// <summary>
	/// What the match leaves behind: the result and the rest of the game day, the player's stats,
	/// earnings, relationships and star rating, energy, store items, the game time, the bribe.
	/// MatchEndManager then shows the report from MyMatchData and the bars from before;
	/// WeeklyEarningManager shows the earnings.
	/// </summary>
	private void finishMatch () {
		GameData gameData = GameStateManager.instance.getGameData();
		Player player = gameData.Player;
		bool tookPart = md.isPlaying || md.isSubUsed;
		bool won = md.myTeamGoals > md.otherTeamGoals;
		bool lost = md.myTeamGoals < md.otherTeamGoals;

		// Ratings: the result counts with manager, team and fans once the player had chances.
		string resultAction = won ? Constants.Activity.Action.MATCH_WON : (lost ? Constants.Activity.Action.MATCH_LOST : Constants.Activity.Action.MATCH_DRAWN);
		if (tookPart && md.totalActivities > 0) {
			md.managerRating += actionPoints(md.manager, Constants.Activity.ActivityType.OTHER, resultAction);
			md.teamRating += actionPoints(md.team, Constants.Activity.ActivityType.OTHER, resultAction);
			md.fansRating += actionPoints(md.fans, Constants.Activity.ActivityType.OTHER, resultAction);
			md.matchRating = clamp(Constants.Simulation.MatchStartChecks.MAX_MATCH_RATING * md.matchActivityRating
				/ (Constants.Simulation.MAX_MATCH_RATING_ACHIEVED_AT_PERCENTAGE * maxMatchPoints), 0f, Constants.Simulation.MatchStartChecks.MAX_MATCH_RATING);
		}

		// The result: the league table through updatePostMatch, a cup match on its own.
		Match match = md.getCurrentMatch();
		bool myTeamHome = match.HomeTeam.TeamId == md.myTeam.TeamId;
		match.HomeTeamGoals = myTeamHome ? md.myTeamGoals : md.otherTeamGoals;
		match.AwayTeamGoals = myTeamHome ? md.otherTeamGoals : md.myTeamGoals;
		if (md.isLeagueMatch) {
			md.leagueMatch.updatePostMatch();
		} else {
			match.IsCompleted = true;
			match.saveMatch();
			lostCup = md.isKOMatch && otherLegMyGoals + md.myTeamGoals < otherLegOtherGoals + md.otherTeamGoals;
		}
		simulateRestOfGameDay();
		payEarnings(player, won);

		if (tookPart) {
			float finalManagerRating = relationshipRating(md.managerRating);
			float finalTeamRating = relationshipRating(md.teamRating);
			float finalFansRating = relationshipRating(md.fansRating);
			new PlayerMatchStats(player, match,
				md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL],
				md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS],
				md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS],
				md.myMatchActivities[Constants.Simulation.MatchActivities.PASSES],
				(int)Math.Round(md.matchRating), (int)Math.Floor(finalManagerRating), (int)Math.Floor(finalTeamRating),
				(int)Math.Floor(finalFansRating), player.PlayerFitness).saveNewPlayerMatchStats();
			AchievementsManager.instance.unlockMatchAchievements(md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS], won);

			// MatchEndManager previews the bars as the stored value minus the floored rating, i.e. from before.
			changeRelationship(player, Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID, finalManagerRating);
			changeRelationship(player, Constants.DB.Relationships.TEAM_RELATIONSHIP_ID, finalTeamRating);
			changeRelationship(player, Constants.DB.Relationships.FANS_RELATIONSHIP_ID, finalFansRating);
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
			// The season's last league match: the clubs make their offers from it, before the next season is made.
			if (LeagueMatch.getMyNextLeagueMatch(md.league) == null) {
				ClubContractOffersManager.offerNewContracts();
			}
		}
		player.savePlayer();

		RandomActivityManager.postMatchBribeCheck(lost);

		// Skill trainings are limited per match (LevelCellController).
		gameData.skillActivitiesCompletedBeforeMatch = 0;
		GameStateManager.instance.saveGameState();

		matchEndPanel.SetActive(true);
		matchEndPanel.transform.SetAsLastSibling();
	}

	/// <summary>
	/// The same formula as MatchEndManager, so the stored change matches the report; 0 without a chance.
	/// </summary>
	private float relationshipRating (float points) {
		if (md.totalActivities == 0) {
			return 0f;
		}
		return (points / (md.totalActivities * 10.0f) + (md.successfulActivities / md.totalActivities / 5.0f - 0.1f)) * 10.0f - 5;
	}

	/// <summary>
	/// Adds the floored rating, never going below 0 (-1 would read as "no relationship").
	/// </summary>
	private static void changeRelationship (Player player, int relationshipId, float rating) {
		PlayerRelationship relationship = player.PlayerRelationships[relationshipId];
		relationship.RelationshipValue = Math.Max(0, relationship.RelationshipValue + (int)Math.Floor(rating));
	}

	/// <summary>
	/// The other matches of this game day, and the next cup round once a round's second legs are
	/// played (as ClubContract does after its catch-up days).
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
		matchEndSimulator.simulateCupMatchesOfCurrentGameDay(cup, matchDay);
		List<CupMatch> cupMatches = CupMatch.getCupMatchesOnMatchDayFromDB(cup, matchDay);
		if (cupMatches.Count > 0 && cupMatches[0].MatchLeg == 2) {
			cup.generateCupSchedule(cup.cupRoundWinningTeams(cupMatches[0].CupRound));
		}
	}

	/// <summary>
	/// Fee and bonuses of the current contract, the agent's share (percentages of his item) and the
	/// sponsors, paid as bux into the Player row.
	/// </summary>
	private void payEarnings (Player player, bool won) {
		ClubContract contract = ClubContract.getCurrentContract(player.PlayerId);
		md.matchFee = contract.MatchFee;
		md.goalBonus = contract.GoalBonus * md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS];
		md.assistBonus = contract.AssistBonus * md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS];
		md.winBonus = won ? contract.WinBonus : 0;
		PlayerStoreItem agent = PlayerStoreItem.playerBoughtItemByCategory(player.PlayerId, ItemCategories.agent);
		md.agentMatchFee = percentOf(md.matchFee, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.MATCH));
		md.agentGoalBonus = percentOf(md.goalBonus, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.GOAL));
		md.agentAssistBonus = percentOf(md.assistBonus, itemProperty(agent, Constants.DB.StoreItems.Properties.Agent.ASSIST));
		md.sponsorBonus = player.getNumberOfSponsors() * Constants.Relationships.Sponsor.COINS_EARNED_PER_SPONSOR;

		player.bumpSilverCoins(md.matchFee + md.goalBonus + md.assistBonus + md.winBonus
			+ md.agentMatchFee + md.agentGoalBonus + md.agentAssistBonus + md.sponsorBonus,
			Constants.Analytics.ItemType.EARNING, string.Format("S{0}_W{1}", player.GameTime.Year, player.GameTime.Week));
	}

	/// <summary>
	/// Rest days until the next match (a cup match is followed by its week's league match, a league
	/// match by next week's), properties in repair and the trainer give energy back.
	/// </summary>
	private void recoverEnergy (Player player) {
		md.restDays = md.isLeagueMatch ? 6 : 2;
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

	private float myTeamShare () {
		return (float)md.myTeam.TeamScore / (md.myTeam.TeamScore + md.otherTeam.TeamScore);
	}

	private bool isTieLevel () {
		return otherLegMyGoals + md.myTeamGoals == otherLegOtherGoals + md.otherTeamGoals;
	}

	/// <summary>
	/// Points of an action in one part of GameplayActivities/Actions (MATCH, MANAGER, TEAM or FANS).
	/// </summary>
	private static float actionPoints (Dictionary<string, Dictionary<string, ActionTaken>> table, string category, string action) {
		return table[category][action].ActionPoints;
	}

	private static float clamp (float value, float min, float max) {
		return Math.Max(min, Math.Min(value, max));
	}

	private static int itemProperty (PlayerStoreItem item, string property) {
		return item != null ? item.ItemProperties[property] : 0;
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

	/// <summary>
	/// A line of commentary at the current minute; the panel shows the last few, and the score and time.
	/// </summary>
	private void addCommentary (string format, params string[] args) {
		commentary.Add((minute > 0 ? minute + "' " : "") + LanguageManager.instance.formatString(format, args));
		LoggingUtils.Log("Commentary: " + commentary[commentary.Count - 1]);
		if (commentary.Count > COMMENTARY_LINES) {
			commentary.RemoveAt(0);
		}
		commentaryText.text = string.Join("\n", commentary.ToArray());
		scoreText.text = scoreLine();
		timeText.text = minute + "'";
	}
}
