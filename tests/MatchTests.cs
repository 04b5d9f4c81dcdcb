/*
 * Drives single matches of a career through the Match, MatchSimulate and EarningUpdate scenes and
 * checks what they store and show. PlayToTheEnd, WaitForChance and FailChance run frames and
 * answer each chance through the ball's trigger. Net as the contact gives a goal; the goalie gives
 * a miss. The animation end is tapped afterwards. Tests reach the match state through Md.
 * PlayerInt reads player columns back from the database, so only stored values pass.
 * AssertGameDayInTable checks that a game day's results were credited to all 20 teams of the
 * league.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest {

	/// <summary>
	/// Collider path of the goal line; tapping the ball's OnTriggerEnter with it counts as a goal.
	/// </summary>
	const string Net = "Activities/goalPost/GoalPostBackAndColliders/GoalLineTrigger";

	int Pid => Data.Player.PlayerId;

	static MyMatchData Md => Data.MyMatchData;

	/// <summary>
	/// The column name is concatenated into the SQL and aliased v, so the same row lookup reads any
	/// column.
	/// </summary>
	int PlayerInt(string column) => (int)Query("SELECT " + column + " v FROM Player WHERE player_id = @p0", Pid).Rows[0]["v"];

	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

	/// <summary>
	/// True when a live component with that type name sits on an object active in the hierarchy;
	/// used to see which panel or manager is showing.
	/// </summary>
	static bool Active(string type) => EngineHost.LiveComponents().Any(c => c.GetType().Name == type && c.gameObject.activeInHierarchy);

	static GameActivitiesManager Drills => (GameActivitiesManager)EngineHost.FindComponent("GameActivitiesManager");

	/// <summary>Runs frames until the match end panel shows; a chance that comes up gets the host's contact
	/// (a goal, or a save) and its animation's end. Returns the chances played.</summary>
	int PlayToTheEnd(string contact = Net) {
		int chances = 0;
		// Up to 500 passes of 10 frames, 5000 frames in all, before the end panel must show. Each
		// pass that finds a ball counts one chance.
		for (int i = 0; i < 500 && !Active("MatchEndManager"); i++) {
			EngineHost.RunFrames(10);
			if (Active("BallManager")) {
				Tap("Ball:BallManager.OnTriggerEnter " + contact);
				Tap("GameActivitiesManager.animationEndScript");
				chances++;
			}
		}
		Assert.True(Active("MatchEndManager"));
		return chances;
	}

	void WaitForChance() {
		// Up to 200 passes of 10 frames for a chance to come up.
		for (int i = 0; i < 200 && !Active("BallManager"); i++) {
			EngineHost.RunFrames(10);
		}
		Assert.True(Active("BallManager"));
	}

	void FailChance() {
		// Contact with the goalie instead of the goal line makes the chance fail.
		Tap("Ball:BallManager.OnTriggerEnter Activities/goalie");
		Tap("GameActivitiesManager.animationEndScript");
	}

	/// <summary>The pre-match screen, reached from Home (its play button or the league table's).</summary>
	void ToMatch() {
		LoadScene("Home");
		Tap("GCSceneManager.switchScene Match");
	}

	/// <summary>A game day is played by all 20 teams of the league: each has 3 points for a win, 1 for a draw,
	/// none for a loss, and the goals of its match.</summary>
	void AssertGameDayInTable(int leagueId) {
		// Joins each team's table row to its completed matches in the league. With one completed
		// match per team this gives exactly 20 rows.
		DataTable rows = Query(@"SELECT LT.team_id, LT.points, LT.goals_for, LT.goals_against, LT.matches_played, M.home_team_id, M.home_team_goals, M.away_team_goals
			FROM League_Team LT JOIN League_Match LM ON LM.league_id = LT.league_id
			JOIN Match M ON M.match_id = LM.match_id AND M.is_completed = 1 AND (M.home_team_id = LT.team_id OR M.away_team_id = LT.team_id)
			WHERE LT.league_id = @p0", leagueId);
		Assert.Equal(20, rows.Rows.Count);
		foreach (DataRow row in rows.Rows) {
			bool home = (int)row["home_team_id"] == (int)row["team_id"];
			int scored = (int)row[home ? "home_team_goals" : "away_team_goals"], conceded = (int)row[home ? "away_team_goals" : "home_team_goals"];
			Assert.Equal(1, row["matches_played"]);
			// For example, a 2-1 home win gives the home side 3 points, 2 goals for and 1 against,
			// and gives the away side 0 points, 1 goal for and 2 against.
			Assert.Equal(scored > conceded ? 3 : (scored == conceded ? 1 : 0), row["points"]);
			Assert.Equal(scored, row["goals_for"]);
			Assert.Equal(conceded, row["goals_against"]);
		}
	}

	[Fact]
	public void PlayGoesFromHomeToTheNextLeagueMatch() {
		NewCareer();
		LoadScene("Home");
		Tap("StartMatchHomeManager.onPlayClick");
		LeagueMatch next = LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(Pid));
		Assert.Equal(next.Match.MatchId, Md.leagueMatch.Match.MatchId);
		// After a round of three match days the table comes first; its play button leads to Match.
		Assert.Equal(next.MatchDay % 3 == 0 ? "LeagueTable" : "Match", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PreMatchScreenShowsTheFixtureWorkRateAndBribe() {
		NewCareer();
		ToMatch();
		Match match = Md.leagueMatch.Match;
		Assert.Equal(match.HomeTeam.Stadium + ", " + match.HomeTeam.TeamCountry, Text("venueText"));
		Assert.Equal("MATCH FIT", Text("playerStatusText"));
		int fee = ClubContract.getCurrentContract(Pid).MatchFee;
		// Simulation costs the match fee times 1.1, rounded up: a fee of 152 gives 167.2, shown as
		// 168.
		Assert.Equal(((int)Math.Ceiling(fee * 1.1f)).ToString(), Text("buxSpentOnSimulationText"));
		// MEDIUM first, then HARD, EASY, MEDIUM: 75, 35, 55 energy, and the choice is kept.
		string costs = "";
		for (int i = 0; i < 3; i++) {
			Tap("StartMatchManager.onChangeWorkRateClick");
			costs += Text("energySpentOnSimulationText") + " ";
		}
		Assert.Equal("75 35 55 ", costs);
		Assert.Equal(MyMatchData.WorkRate.MEDIUM, Data.lastSelectedWorkRate);

		Tap("RandomActivityManager.offerBribe");
		Tap("RandomActivityManager.acceptBribe true");
		Assert.True(Data.isBribeAccepted);
		Assert.Equal(fee * 10, Data.bribeAmount);
		Assert.False(Active("RandomActivityManager"));

		// The work rate chosen last outlives a restart and the career's load.
		Tap("StartMatchManager.onChangeWorkRateClick");
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		Assert.Equal(MyMatchData.WorkRate.HARD, Data.lastSelectedWorkRate);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayedMatchRunsItsChancesAndLeavesTheResultBehind() {
		NewCareer();
		ToMatch();
		LeagueMatch leagueMatch = Md.leagueMatch;
		int silver = Data.Player.SilverCoins, week = Data.Player.GameTime.Week;
		Tap("MyMatchSimulator.onPlayButtonClick");
		int chances = PlayToTheEnd();

		MyMatchData md = Md;
		int goals = md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS];
		Assert.True(chances > 0);
		Assert.Equal(chances, goals);
		DataRow match = Query("SELECT * FROM Match WHERE match_id = @p0", leagueMatch.Match.MatchId).Rows[0];
		bool home = (int)match["home_team_id"] == md.myTeam.TeamId;
		Assert.Equal(1, match["is_completed"]);
		Assert.Equal(md.myTeamGoals, match[home ? "home_team_goals" : "away_team_goals"]);
		Assert.Equal(md.otherTeamGoals, match[home ? "away_team_goals" : "home_team_goals"]);
		Assert.Contains("Full time: " + Text("scoreText"), Text("commentaryText"));
		AssertGameDayInTable(leagueMatch.League.LeagueId);
		Assert.Equal(goals, Query("SELECT goals FROM Player_Match_Stats WHERE player_id = @p0 AND match_id = @p1", Pid, leagueMatch.Match.MatchId).Rows[0]["goals"]);

		ClubContract contract = ClubContract.getCurrentContract(Pid);
		// A fee of 150 with a goal bonus of 8, two goals and a win bonus of 8 would come to 150 +
		// 16 + 8 = 174; a draw or loss adds no win bonus.
		int earned = contract.MatchFee + contract.GoalBonus * goals + (md.myTeamGoals > md.otherTeamGoals ? contract.WinBonus : 0);
		Assert.Equal(silver + earned, PlayerInt("silver_coins"));
		// The game time row, found through the player's stored game_time_id, must be one week
		// later.
		Assert.Equal(week + 1, Query("SELECT week FROM Game_Time WHERE time_id = @p0", PlayerInt("game_time_id")).Rows[0]["week"]);
		// Energy per dice roll on the pitch, then the week's rest days.
		Assert.Equal(Math.Min(100, 100 - md.numberOfDiceRollsMyMatches * md.energySpent + md.energyRecovered), PlayerInt("energy"));

		Tap("GCSceneManager.switchScene EarningUpdate");
		Assert.Equal(earned.ToString(), Text("totalWeeklyIncomeText"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFailedChanceIsReplayedForWhatTheCodeCharges() {
		NewCareer();
		ToMatch();
		Tap("MyMatchSimulator.onPlayButtonClick");
		WaitForChance();
		// Gold is sampled once the chance is up, before any replay.
		int gold = Data.Player.GoldCoins;

		// In the first weeks the free replay: the price is credited and spent.
		FailChance();
		Assert.True(Drills.freeReplayActivityPanel.activeSelf);
		Tap("GameActivitiesManager.onFreeReplayButtonClicked");
		Assert.Equal(gold, Data.Player.GoldCoins);
		Assert.Equal(2, Md.matchActivityReplayCount);
		// Later in the season the replay panel: a paid replay costs 2^count, 4, then a video gives the next one free.
		Data.Player.GameTime.Week = 5;
		FailChance();
		Assert.True(Drills.replayActivityPanel.activeSelf);
		Tap("GameActivitiesManager.onReplayButtonClicked");
		Assert.Equal(gold - 4, Data.Player.GoldCoins);
		FailChance();
		Tap("GameActivitiesManager.onWatchVideoButtonClicked");
		Assert.Equal(gold - 4, Data.Player.GoldCoins);
		// The video replay costs nothing but still raises the replay count to 3.
		Assert.Equal(3, Md.matchActivityReplayCount);
		// 8 coins are more than are left: no replay, the chance stays failed.
		FailChance();
		Tap("GameActivitiesManager.onReplayButtonClicked");
		Assert.Equal(gold - 4, Data.Player.GoldCoins);
		Assert.True(Drills.replayActivityPanel.activeSelf);
		Tap("GameActivitiesManager.onContinueMatchButtonClicked");
		// The replays did not add chances: the match still counts one, and it failed.
		Assert.Equal(1, Md.totalActivities);
		Assert.Equal(0, Md.successfulActivities);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SimulatedMatchSpendsEnergyAndBuxAndGivesAResultAndItsReport() {
		NewCareer();
		Data.Player.SilverCoins = 400;
		int manager = Data.Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue;
		ToMatch();
		Tap("StartMatchManager.onSimulateButtonClick");
		Assert.Equal("MatchSimulate", EngineHost.CurrentScene);
		Assert.Equal(100 - 55, Data.Player.Energy);
		Assert.Equal(400 - (int)Math.Ceiling(ClubContract.getCurrentContract(Pid).MatchFee * 1.1f), Data.Player.SilverCoins);
		PlayToTheEnd();
		Assert.Equal(1, Query("SELECT is_completed FROM Match WHERE match_id = @p0", Md.leagueMatch.Match.MatchId).Rows[0]["is_completed"]);
		AssertGameDayInTable(Md.league.LeagueId);
		Assert.Equal(1, Query("SELECT count(*) n FROM Player_Match_Stats WHERE player_id = @p0", Pid).Rows[0]["n"]);
		Assert.Equal(Md.totalActivities, Md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL]);
		// The report: the match's figures, and the bars from before (the simulator stored the change the report subtracts).
		Assert.Equal(Md.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL].ToString(), Text("MatchEndPanel/chances"));
		Assert.Equal(Md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS].ToString(), Text("MatchEndPanel/goals"));
		Assert.Equal(Math.Round(Md.matchRating, 1).ToString(), Text("MatchEndPanel/matchRating"));
		// The boss bar fills to the relationship value over 100 with 0.06 as its floor, compared
		// to 3 decimals: a value of 50 gives 0.5.
		Assert.Equal(Math.Max(0.06f, manager / 100f), GameObject.Find("MatchEndPanel/bossRelBar").GetComponent<Image>().fillAmount, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PoorMatchWithoutATrainerGivesTheTrainerNews() {
		NewCareer();
		// Any ten matches get a row rated 3 in every rating position.
		foreach (DataRow row in Query("SELECT match_id FROM Match LIMIT 10").Rows)
			new PlayerMatchStats(Data.Player, Match.loadMatch((int)row["match_id"]), 3, 0, 0, 1, 3, 3, 3, 3, 1).saveNewPlayerMatchStats();
		Data.Player.GameTime.Week = 10;
		// The poor-form stories of any player were shown this week, so only the trainer's can come up.
		foreach (NewsItem.News_Title title in new[] { NewsItem.News_Title.poor_performance_in_match, NewsItem.News_Title.poor_performance_in_match_early })
			NewsItem.loadNewsItemOfTitle(title, Pid).updateLastDisplayedTime(Data.Player.GameTime, Pid);
		Data.MyMatchData = new MyMatchData(LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(Pid)));
		Md.simulateMatch = true;
		Md.isNewMatch = false;
		LoadScene("MatchSimulate");
		Md.isPlaying = true;
		Md.totalActivities = 1;
		Md.matchRating = 3;
		((MyMatchSimulator)EngineHost.FindComponent("MyMatchSimulator")).matchEndPanel.SetActive(true);
		EngineHost.RunFrames(5);

		Assert.Equal("poor_performance_due_to_no_trainer", EngineHost.LiveComponents().OfType<NewsItemManager>().Single().newsItem.NewsItemTitle);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TooLittleEnergyAsksForEnergyInsteadOfSimulating() {
		NewCareer();
		Data.Player.Energy = 40;
		LoadScene("Match");
		Assert.Equal("SUBSTITUTE - LOW ENERGY", Text("playerStatusText"));
		Tap("StartMatchManager.onSimulateButtonClick");
		Assert.Equal("Match", EngineHost.CurrentScene);
		Assert.Equal(40, Data.Player.Energy);
		Assert.Contains(EngineHost.LiveComponents(), c => c is EnergyReplenishManager && c.gameObject.name.StartsWith("BuyEnergyContainerPanel"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EarningsAddTheFeeBonusesAgentShareAndSponsorsThenLeadHomeOrToTheTableAtTheSeasonsEnd() {
		NewCareer();
		// Buying basic_agent makes it the item playerBoughtItemByCategory returns below, with
		// match, goal and assist percentages.
		PlayerStoreItem.loadPlayerStoreItem(Pid, "basic_agent").buyItem();
		Query("UPDATE Player SET number_of_sponsors = 2, silver_coins = 400 WHERE player_id = @p0", Pid);
		// The career loaded again from its slot, with its sponsors (not yet due for their review on Home).
		Data.sponsorsUpdateMatchesRemaining = 5;
		GameStateManager.instance.saveGameState();
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		ToMatch();
		Tap("StartMatchManager.onSimulateButtonClick");
		int silver = Data.Player.SilverCoins;
		PlayToTheEnd();
		Tap("GCSceneManager.switchScene EarningUpdate");

		ClubContract c = ClubContract.getCurrentContract(Pid);
		var agent = PlayerStoreItem.playerBoughtItemByCategory(Pid, ItemCategories.agent).ItemProperties;
		int goal = c.GoalBonus * Md.myMatchActivities[Constants.Simulation.MatchActivities.GOALS];
		int assist = c.AssistBonus * Md.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS];
		// Each share is that percent of the amount rounded up: at 10%, a fee of 152 gives 15.2,
		// shown as 16.
		Func<int, string, int> share = (amount, key) => (int)Math.Ceiling(amount * agent[key] / 100f);
		int total = c.MatchFee + goal + assist + (Md.myTeamGoals > Md.otherTeamGoals ? c.WinBonus : 0)
			+ share(c.MatchFee, "match") + share(goal, "goal") + share(assist, "assist") + 2 * Constants.Relationships.Sponsor.COINS_EARNED_PER_SPONSOR;
		Assert.True(share(c.MatchFee, "match") > 0);
		Assert.Equal(total.ToString(), Text("totalWeeklyIncomeText"));
		Assert.Equal("4", Text("sponsorIncomeText"));
		Assert.Equal(silver + total, PlayerInt("silver_coins"));
		Tap("WeeklyEarningManager.onContinueClick");
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);

		// After the season's last match the earnings lead to the league table.
		Query("UPDATE Match SET is_completed = 1");
		LoadScene("EarningUpdate");
		Tap("WeeklyEarningManager.onContinueClick");
		Assert.Equal("LeagueTable", EngineHost.CurrentScene);
	}

	[Fact]
	public void EarningsInWeekTwoOfferUsedShoesOnlyToAPlayerWithoutBoughtShoes() {
		NewCareer();
		LoadScene("Home");
		Data.Player.GameTime.Week = 2;
		// The week is saved before loading, so the scene reads week 2 from the stored player.
		Data.Player.savePlayer();
		LoadScene("EarningUpdate");
		Assert.Contains("offered you his old pair of shoes", string.Join("\n", EngineHost.VisibleTexts()));

		PlayerStoreItem.loadPlayerStoreItem(Pid, "shoes").buyItem();
		LoadScene("EarningUpdate");
		Assert.False(Active("ShoppingPopUpManager"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CupSecondLegLevelOnAggregateGoesToExtraTimeAndTheStoredScoreDecidesTheTie() {
		NewCareer();
		Cup cup = Cup.loadCurrentCup(Pid);
		Match firstLeg = CupMatch.getMyCupMatchesFromDB(cup)[0].Match;
		// Only completion is set; the first leg keeps its stored score.
		firstLeg.IsCompleted = true;
		firstLeg.saveMatch();
		int secondLeg = CupMatch.getMyCupMatchesFromDB(cup)[1].Match.MatchId;
		bool extraTime = false;
		for (int run = 0; run < 30 && !extraTime; run++) {
			// Each run resets the second leg to an unplayed 0-0, so every simulation starts from
			// the same state.
			Query("UPDATE Match SET home_team_goals = 0, away_team_goals = 0, is_completed = 0 WHERE match_id = @p0", secondLeg);
			Data.MyMatchData = new MyMatchData(CupMatch.getMyCupMatchesFromDB(cup)[1]);
			Assert.True(Md.isKOMatch);
			// Equal teams draw more often; the first leg was 0-0, so a drawn second leg is level.
			Md.otherTeam.TeamScore = Md.myTeam.TeamScore;
			Md.simulateMatch = true;
			LoadScene("MatchSimulate");
			PlayToTheEnd();

			Match aggregate = CupMatch.getMyCupMatchesFromDB(cup)[1].getAggregateScore();
			bool home = aggregate.HomeTeam.TeamId == Md.myTeam.TeamId;
			int mine = home ? aggregate.HomeTeamGoals : aggregate.AwayTeamGoals, theirs = home ? aggregate.AwayTeamGoals : aggregate.HomeTeamGoals;
			// The aggregate from the stored scores must have a winner, so whatever settled a level
			// tie is already in the stored goals.
			Assert.NotEqual(mine, theirs);
			// Out of the cup: the report shows the news of it (NewsItemManager.checkCupRelegated).
			Assert.Equal(mine < theirs, EngineHost.LiveComponents().OfType<NewsItemManager>().Any(n => n.newsItem?.NewsItemTitle == "cup_relegate"));
			Assert.True(!Md.isShootout || Md.isExtraTime);
			if (Md.isShootout) {
				Assert.Equal(Md.myTeamShootoutScore > Md.otherTeamShootoutScore, mine > theirs);
			}
			// The loop stops at the first run with extra time; 30 runs without one fail the test.
			extraTime = Md.isExtraTime;
		}
		Assert.True(extraTime);
		Assert.Empty(EngineHost.Exceptions);
	}
}
