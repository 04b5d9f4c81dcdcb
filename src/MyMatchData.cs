/*
 * Holds the state of one match the player takes part in, built from either a league match or a cup
 * match. Each constructor sets the competition fields and then calls init. init picks the player's
 * side, resets the clock flags, scores, counters and ratings, and snapshots the player's energy
 * and coins. It also loads the action tables from a JSON resource and derives per-chance values
 * from a random number of chances. getCurrentMatch depends on the isLeagueMatch flag set by the
 * constructor to pick which wrapped match to return.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MyMatchData{
	public CommentaryEvent lastCommentaryEvent;
	/// <summary>
	/// These defaults of 100 hold only until init, which replaces all three caps with values
	/// counted from the player's skill activities.
	/// </summary>
	public float maxPowerSkillLevel = 100;
	public float maxPassSkillLevel = 100;
	public float maxDribblingSkillLevel = 100;
	public bool isNewMatch;
	public bool isKOMatch;
	public bool simulateMatch;
	public ActivityData activityData;
	public bool isPlaying;
	public bool isSubUsed;
	public Cup cup;
	public League league;
	public Team myTeam;
	public Team otherTeam;
	public bool isLeagueMatch;
	public LeagueMatch leagueMatch;
	public CupMatch cupMatch;
	public float simulationActivityDelayDefault;
	public float simulationActivityDelay;
	
	public int timeOfChance;
	
	public bool isFirstHalf;
	public bool isETFirstHalf;
	public bool isExtraTime;
	public bool isShootout;
	
	public bool isHalfTime;
	
	public int numberOfDiceRollsMyMatches;
	public int minutesPerChance;
	public int currentDiceRoll;
	public int myChanceDiceRange;
	public int myChanceProbability;
	
	public int myTeamGoals;
	public int otherTeamGoals;
	
	public int nextChanceBias;

	public Dictionary<int, int> myMatchActivities;
	public float matchActivityRating;
	public float matchRating;
	public float managerRating;
	public float teamRating;
	public float fansRating;
	public float starRating;
	public int totalActivities;
	public int successfulActivities;
	public int penaltiesTaken;
	
	public int myTeamShootoutScore;
	public int otherTeamShootoutScore;
	
	public int matchFee;
	public int goalBonus;
	public int assistBonus;
	public int winBonus;
	
	public int agentMatchFee;
	public int agentGoalBonus;
	public int agentAssistBonus;
	public int sponsorBonus;
	
	public int energyRecovered;
	public int noOfProperties;
	public int energyRecoveredDueToProperties;
	public int restDays;
	public int energyRecoveredDueToTrainer;
	
	public Dictionary<string, Dictionary<string, Dictionary<string, ActionTaken>>> allActivities;
	
	public Dictionary<string, Dictionary<string, ActionTaken>> activities;
	public Dictionary<string, Dictionary<string, ActionTaken>> manager;
	public Dictionary<string, Dictionary<string, ActionTaken>> team;
	public Dictionary<string, Dictionary<string, ActionTaken>> fans;
	
	public int energySpent;
	
	public int tempGoldCoins;
	public int tempSilverCoins;
	public int tempEnergy;
	
	public float windSpeed;
	public Vector3 windDirection;
	
	public int matchActivityReplayCount;
	
	public BallBehavior matchBallBehavior;
	public PassingDifficulty lastPassDifficulty;
	
	/// <summary>
	/// League matches are never treated as knockout here, so isKOMatch is set to false before init
	/// runs.
	/// </summary>
	public MyMatchData(LeagueMatch leagueMatch){
		
		isLeagueMatch = true;
		this.leagueMatch = leagueMatch;
		league = leagueMatch.League;
		isKOMatch = false;
		
		init(leagueMatch.Match);
	}
	
	public MyMatchData(CupMatch cupMatch){
		
		isLeagueMatch = false;
		this.cupMatch = cupMatch;
		cup = cupMatch.Cup;
		
		// Only a second leg counts as knockout; leg 1 or any other value gives false.
		if(cupMatch.MatchLeg == 2){
			isKOMatch = true;
		}else{
			isKOMatch = false;
		}
		
		init(cupMatch.Match);
	}
	
	/// <summary>
	/// The match comes from whichever wrapper the constructor stored, chosen by isLeagueMatch; the
	/// other wrapper field stays null.
	/// </summary>
	public Match getCurrentMatch(){
		Match match = null;
		
		if(isLeagueMatch){
			match = leagueMatch.Match;
		}else{
			match = cupMatch.Match;
		}
		return match;
	}
	/// <summary>
	/// Resets all per-match state for the given match, so it must run before any other field is
	/// read.
	/// </summary>
	public void init(Match match){
		int teamId = Team.getCurrentPlayerTeamId(GameStateManager.instance.getGameData().Player.PlayerId);
		// The home team's id is compared with the player's current team id; any other id makes the
		// away team the player's side.
		if(match.HomeTeam.TeamId == teamId){
			myTeam = match.HomeTeam;
			otherTeam = match.AwayTeam;
		}else{
			myTeam = match.AwayTeam;
			otherTeam = match.HomeTeam;
		}
		simulateMatch = false;
		
		isNewMatch = true;
		activityData = new ActivityData();
		isSubUsed = false;
		
		// Fitness is recalculated before it is read, so isPlaying reflects the player's state at
		// kickoff; only PLAYING fitness lets the player take part.
		GameStateManager.instance.getGameData().Player.calculatePlayerMatchFitness();
		if(GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.PLAYING){
			isPlaying = true;
		}else{
			isPlaying = false;
		}
		
		// The current delay and its default both start from the same constant.
		simulationActivityDelay = simulationActivityDelayDefault = Constants.Defaults.Match.SIMULATION_COMMENTARY_DELAY;
		
		timeOfChance = 0;
		
		isFirstHalf = true;
		isETFirstHalf = false;
		isExtraTime = false;
		isShootout = false;
		
		isHalfTime = false;
		
		// The match is split into a random number of chances, and minutesPerChance rounds 90
		// divided by that count up: 30 chances give 3 minutes, and 25 give 3.6, which rounds up to
		// 4.
		numberOfDiceRollsMyMatches = CommonUtils.getNextRandomInt(25, 40);
		minutesPerChance = (int)Math.Ceiling((float)90/numberOfDiceRollsMyMatches);
		currentDiceRoll = 0;
		myChanceDiceRange = Constants.Defaults.Match.MY_CHANCE_DICE_RANGE;
		myChanceProbability = Constants.Defaults.Match.MY_CHANCE_PROBABILITY;
		
		myTeamGoals = 0;
		otherTeamGoals = 0;
		
		// Energy spent per chance is 60 plus 60 times 0.02 to the power of the star rating,
		// divided by the chance count and floored. With 30 chances, star rating 0 gives (60 + 60)
		// / 30 = 4, and star rating 1 gives (60 + 1.2) / 30 = 2.04, which floors to 2. A higher
		// rating therefore costs less energy.
		energySpent = (int)Math.Floor((float)(60 + 60*Math.Pow(0.02f, GameStateManager.instance.getGameData().Player.StarRating))/(numberOfDiceRollsMyMatches));
		
		// Snapshot of the player's energy and coins as they stand when the match starts.
		tempEnergy = GameStateManager.instance.getGameData().Player.Energy;
		tempGoldCoins = GameStateManager.instance.getGameData().Player.GoldCoins;
		tempSilverCoins = GameStateManager.instance.getGameData().Player.SilverCoins;
		
		myMatchActivities = new Dictionary<int, int>();
		myMatchActivities.Add(Constants.Simulation.MatchActivities.ASSISTS, 0);
		myMatchActivities.Add(Constants.Simulation.MatchActivities.TOTAL, 0);
		myMatchActivities.Add(Constants.Simulation.MatchActivities.GOOD_PASSES, 0);
		myMatchActivities.Add(Constants.Simulation.MatchActivities.WEAK_PASSES, 0);
		
		myMatchActivities.Add(Constants.Simulation.MatchActivities.GOALS, 0);
		myMatchActivities.Add(Constants.Simulation.MatchActivities.PASSES, 0);
		
		myMatchActivities.Add(Constants.Simulation.MatchActivities.TOTAL_ATT, 0);
		
		matchActivityRating = 0;
		managerRating = 0;
		teamRating = 0;
		fansRating = 0;
		starRating = 0;
		
		totalActivities = 0;
		successfulActivities = 0;
		penaltiesTaken = 0;
		
		myTeamShootoutScore = 0;
		otherTeamShootoutScore = 0;
		
		// The Actions resource is deserialized as section name, then two nested string keys,
		// mapping to ActionTaken. The MATCH, MANAGER, TEAM and FANS sections must all be present,
		// because the dictionary indexer throws when a key is missing.
		TextAsset textAsset = Resources.Load("GameplayActivities/Actions") as TextAsset;
		allActivities = new Dictionary<string, Dictionary<string, Dictionary<string, ActionTaken>>>();
		allActivities = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary
			<string, Dictionary<string, Dictionary<string, ActionTaken>>>>(textAsset.text);
		
		activities = allActivities["MATCH"];
		manager = allActivities["MANAGER"];
		team = allActivities["TEAM"];
		fans = allActivities["FANS"];
		
		windSpeed = -1;
		windDirection = Vector3.zero;
		matchActivityReplayCount = 1;
		
		// Each skill cap is three times the number of the player's skill activities of that type,
		// e.g. 5 power activities give a cap of 15.
		maxPowerSkillLevel = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.POWER_SKILL_ID)*3;
		maxDribblingSkillLevel = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DRIBBLING_SKILL_ID)*3;
		maxPassSkillLevel = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.PASSING_SKILL_ID)*3;
		
	}
	
	public enum PlayingPosition{
		DEF = 0,
		BOTH = 1,
		ATT = 2
	}
	
	public enum GameSpeed{
		SLOW = 0,
		MEDIUM = 1,
		FAST = 2
	}
	
	public enum CommentaryEvent{
		None = 0, Attack, Mid, Defence, Goal, FkGoal, PenGoal, Pass, Assist, Dribble, AssistFailed, Fail,
		PenFail, GkFail, DefenderFail, PoleFail, DribbleFail, OffsideFail
	}
	
	public enum WorkRate{
		EASY = 0, MEDIUM, HARD
	}
	
	public enum TeamChanceType{
		DEF_1 = 0, ATT_1, ATT_2, DEF_2
	}
	
	public enum ActivityType{
		ATT = 0, MID, DEF, PEN
	}
	
	public enum ActivityResult{
		PASS = 0, GOAL = 1, ASSIST = 2, FAILURE = 3, WEAK_PASS = 4, GOOD_PASS = 5
	}

	/// <summary>
	/// A new instance starts as a midfield activity with a fresh ActionTaken and no failed assist.
	/// </summary>
	public class ActivityData{
		
		public ActionTaken actionTaken;
		public ActivityType activityType;
		
		public bool assistFailed;
		
		public ActivityData(){
			actionTaken = new ActionTaken();
			activityType = ActivityType.MID;
			assistFailed = false;
		}
	}
	
	public struct BallBehavior{
		public BallManager.BallType matchBallTrajectory;
		public Constants.BallDirection matchBallDirection;
		public float matchBallStartingX;
		public float matchBallStartingY;
		public float matchBallGravityScale;
		public Vector2 matchBallTranslationForce;
		public float matchBallRotation;
	}
}
