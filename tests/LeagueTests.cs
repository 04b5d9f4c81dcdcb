/*
 * Exercises the league, cup, contract-offer and stats flows of a career through the game's scenes
 * and its database. Each test starts a new career and advances it with PlayRounds. PlayRounds
 * simulates league and cup days and writes a Player_Match_Stats row for each newly completed match
 * of the player's team. The test then loads a scene and compares its visible texts with rows read
 * back through Query. Helpers reach the current player and team through Data.Player. OffersScreen
 * chains rounds, a points boost and offerNewContracts before loading ContractOffers, so offers
 * exist when that scene opens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeagueTests : GameTest {

	int PlayerId { get { return Data.Player.PlayerId; } }
	/// <summary>
	/// Looked up again on every access rather than cached, so after an accepted offer it returns
	/// the new club's id, which the transfer tests rely on.
	/// </summary>
	int MyTeamId { get { return Team.getCurrentPlayerTeamId(PlayerId); } }

	/// <summary>
	/// Plays league rounds [from, to) (days 2k and 2k+1, the round's cup legs first) with
	/// MatchEndSimulator, draws each next cup round as the match flow does, and gives every played
	/// match of the player's team a Player_Match_Stats row of the given rating.
	/// </summary>
	void PlayRounds(int from, int to, int rating = 7) {
		// The completed matches are listed before simulating so the Except after the loop picks
		// only matches finished by this call; matches rated earlier get no second row.
		List<int> before = MyCompletedMatches();
		MatchEndSimulator simulator = new MatchEndSimulator();
		League league = League.loadCurrentLeague(PlayerId);
		Cup cup = Cup.loadCurrentCup(PlayerId);
		// The loop steps two days per round: PlayRounds(0, 3) passes days 0, 2 and 4, and
		// PlayRounds(3, 5) passes days 6 and 8.
		for (int day = 2 * from; day < 2 * to; day += 2) {
			// The cup goes first so that, when this day holds second legs, the round's winners are
			// known before the next round is drawn below.
			simulator.simulateCupMatchesOfCurrentGameDay(cup, day);
			List<CupMatch> legs = CupMatch.getCupMatchesOnMatchDayFromDB(cup, day);
			// legs[0] stands for every leg of the day, so all legs on a day must share round and
			// leg number. A day without cup matches draws nothing.
			if (legs.Count > 0 && legs[0].MatchLeg == 2)
				cup.generateCupSchedule(cup.cupRoundWinningTeams(legs[0].CupRound));
			simulator.simulateLeagueMatchesOfCurrentGameDay(league, day);
		}
		// Every new match gets the same constructor values, with the rating repeated in four
		// positions, so averages over these rows come out at exactly that rating.
		foreach (int matchId in MyCompletedMatches().Except(before))
			new PlayerMatchStats(Data.Player, Match.loadMatch(matchId), 3, 1, 1, 10, rating, rating, rating, rating, 1).saveNewPlayerMatchStats();
	}

	List<int> MyCompletedMatches() {
		// Ids of completed matches where the player's team was home or away, in ascending order;
		// @p0 appears twice but is bound from the single argument.
		return Query("SELECT match_id FROM Match WHERE is_completed = 1 AND (home_team_id = @p0 OR away_team_id = @p0) ORDER BY match_id", MyTeamId).Rows.Select(r => (int)r["match_id"]).ToList();
	}

	/// <summary>The visible texts of objects whose path ends in the given name, in order.</summary>
	static List<string> Texts(string name) {
		// Entries are read as "path: text". An entry matches when it contains "/name: ", and the
		// text after the first ": " is returned. For example, "Panel/Row/pointsCol: 12" gives "12"
		// for Texts("pointsCol").
		return EngineHost.VisibleTexts().Where(t => t.Contains("/" + name + ": ")).Select(t => t.Substring(t.IndexOf(": ") + 2)).ToList();
	}

	static int Int(string sql, params object[] args) {
		// Takes the first column of the first row; an empty result throws, and the value must
		// already be boxed as an int for the cast to succeed.
		return (int)Query(sql, args).Rows[0].Values.First();
	}

	void SetMyPoints(int points) {
		// Writes the points straight into the team's row of the current league, bypassing match
		// results. Tests use 100 to put the team top and -1 to put it last.
		Query("UPDATE League_Team SET points = @p0 WHERE team_id = @p1 AND league_id = @p2", points, MyTeamId, League.loadCurrentLeague(PlayerId).LeagueId);
	}

	/// <summary>Three rounds at the given rating, top of the table: the offers made, and their screen.</summary>
	void OffersScreen(int rating) {
		// Three rounds leave stats rows at the given rating, and 100 points then put the team
		// first before the clubs make their offers.
		PlayRounds(0, 3, rating);
		SetMyPoints(100);
		ClubContractOffersManager.offerNewContracts();
		LoadScene("ContractOffers");
	}

	static int Status(int contractId) {
		// contract_status of one contract, compared in the tests with
		// Constants.Contract.ContractStatus values.
		return Int("SELECT contract_status FROM Club_Contract WHERE contract_id = @p0", contractId);
	}

	[Fact]
	public void LeagueTableShowsPlayedPointsInOrder() {
		NewCareer();
		PlayRounds(0, 3);
		LoadScene("LeagueTable");

		List<int> points = Texts("pointsCol").Select(int.Parse).ToList();
		List<int> stored = Query("SELECT points FROM League_Team WHERE league_id = @p0 ORDER BY points DESC", League.loadCurrentLeague(PlayerId).LeagueId).Rows.Select(r => (int)r["points"]).ToList();
		Assert.Equal(stored, points);
		Assert.Equal(60, Texts("playedCol").Sum(int.Parse));
		GameObject myRow = GameObject.Find("LeagueTablePanel").GetComponentsInChildren<LeagueTableRow>().Single(r => r.GetComponent<Image>().sprite.name == "MyTeamRowBg").gameObject;
		Assert.Equal(Team.loadTeam(MyTeamId).TeamNameAbbreviated, myRow.GetComponent<LeagueTableRow>().teamNameCol.GetComponent<Text>().text);
		// EngineHost.Exceptions collects errors raised while scenes ran, so an empty list means
		// the scene work above threw nothing.
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FixturesListPlayedAndComingMatches() {
		NewCareer();
		PlayRounds(0, 7);
		LoadScene("LeagueFixtures");

		// 64 names the first cup round by its number of teams.
		bool throughToRound2 = Cup.loadCurrentCup(PlayerId).cupRoundWinningTeams(64).Any(t => t.TeamId == MyTeamId);
		Transform rows = GameObject.Find("leagueFixturesContainerPanel").transform;
		List<string> kinds = Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).name).ToList();
		Assert.Equal(7 + 2, kinds.Count(k => k == "FixtureRowPlayed(Clone)"));
		Assert.Equal(31 + (throughToRound2 ? 2 : 0), kinds.Count(k => k == "FixtureRowNotPlayed(Clone)"));
		// The second leg of the first cup round (day 12) shows the tie's aggregate under its score.
		List<string> competitions = Texts("Competition");
		// The search starts one past the first "ENG - CUP" row, so cupRow is the second cup row,
		// and it indexes the parallel Score list.
		int cupRow = competitions.FindIndex(competitions.IndexOf("ENG - CUP") + 1, c => c == "ENG - CUP");
		Assert.Contains("\n(", Texts("Score")[cupRow]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MatchDaysComeInDayOrderOneGroupADay() {
		NewCareer();
		League league = League.loadCurrentLeague(PlayerId);
		// A swap as the first weeks' force-win makes: the first match of day 4 trades days with the first of day 5.
		int[] first = new[] { 4, 5 }.Select(d => Int("SELECT min(match_id) FROM League_Match WHERE league_id = @p0 AND match_day = @p1", league.LeagueId, d)).ToArray();
		LeagueMatch.updateLeagueMatchDayFromDB(first[0], league.LeagueId, 5);
		LeagueMatch.updateLeagueMatchDayFromDB(first[1], league.LeagueId, 4);

		List<MatchDay> days = LeagueMatch.getAllLeagueMatchDaysFromDB(league);
		Assert.Equal(Enumerable.Range(0, 76), days.Select(d => d.DayNumber));
		Assert.All(days, d => Assert.Equal(5, d.LeagueMatches.Count));
		Assert.Equal(new[] { 4, 5 }, LeagueMatch.getLeagueMatchDayFromDB(league, 4).Select(d => d.DayNumber));
	}

	[Fact]
	public void CupRoundWinnersAreDrawnIntoTheNextRound() {
		NewCareer();
		PlayRounds(0, 7);
		Cup cup = Cup.loadCurrentCup(PlayerId);

		List<Team> winners = cup.cupRoundWinningTeams(64);
		Assert.Equal(32, winners.Select(t => t.TeamId).Distinct().Count());
		foreach (CupMatch leg2 in CupMatch.getCupMatchesOnMatchDayFromDB(cup, 12)) {
			Match aggregate = leg2.getAggregateScore();
			// The greater aggregate names the winner; on equal goals this expression picks the
			// away team.
			int winner = aggregate.HomeTeamGoals > aggregate.AwayTeamGoals ? aggregate.HomeTeam.TeamId : aggregate.AwayTeam.TeamId;
			Assert.Contains(winner, winners.Select(t => t.TeamId));
		}
		Assert.Equal(new[] { 18, 24 }, Query("SELECT DISTINCT pre_match_day FROM Cup_Match WHERE cup_id = @p0 AND cup_round = 32 ORDER BY 1", cup.CupId).Rows.Select(r => (int)r["pre_match_day"]));
		Assert.Equal(32, Int("SELECT count(*) FROM Cup_Match WHERE cup_id = @p0 AND cup_round = 32", cup.CupId));
		// The team's two completed cup matches are the two legs of the first round.
		Assert.Equal(2, cup.numberOfCompletedMatchesMyTeam());
		// A round is drawn once.
		cup.generateCupSchedule(winners);
		// Drawing again with the same winners must leave the 32 rows as they were rather than
		// adding 32 more.
		Assert.Equal(32, Int("SELECT count(*) FROM Cup_Match WHERE cup_id = @p0 AND cup_round = 32", cup.CupId));
	}

	[Fact]
	public void SeasonEndMakesNextYearLeagueThenStats() {
		NewCareer();
		PlayRounds(0, 37);
		// The season's last league match, simulated: the clubs make their offers, the own club's among them.
		Data.MyMatchData = new MyMatchData(LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(PlayerId)));
		Data.MyMatchData.simulateMatch = true;
		LoadScene("MatchSimulate");
		// 5000 frames give the simulation time to finish; the offers are checked only after that.
		EngineHost.RunFrames(5000);
		Assert.Single(ClubContract.getOfferedContractMyTeam(PlayerId, MyTeamId));
		int offers = ClubContract.getAllOfferedContractsCount(PlayerId);
		// The number of stats rows before the season turns over is what the Stats screen's
		// MatchText must show afterwards.
		int matches = Int("SELECT count(*) FROM Player_Match_Stats WHERE player_id = @p0", PlayerId);
		int oldCup = Cup.loadCurrentCup(PlayerId).CupId;
		LoadScene("LeagueTable");
		// The season's end and the offers are in the news (one headline dialog, the cup news drawn last).
		foreach (string news in new[] { "league_complete", "transfer_offer" })
			Assert.Equal(Data.Player.GameTime.getTimeInWeeks(), Int("SELECT PNI.last_displayed_time_in_weeks FROM Player_News_Item PNI JOIN News_Item NI ON NI.news_item_id = PNI.news_item_id WHERE news_item_title = @p0 AND player_id = @p1", news, PlayerId));

		Tap("LeagueTable.onStartNewLeagueClick");
		Assert.Equal("Stats", EngineHost.CurrentScene);
		League league = League.loadCurrentLeague(PlayerId);
		Assert.Equal(2, league.Year);
		Assert.Equal(2, Data.Player.GameTime.Year);
		Assert.Equal(1, Int("SELECT count(*) FROM League WHERE player_id = @p0 AND is_current_league = 1", PlayerId));
		Assert.NotEqual(oldCup, Cup.loadCurrentCup(PlayerId).CupId);
		Assert.Equal(new[] { matches.ToString() }, Texts("MatchText"));
		// The new season's Home shows the offers on its badge.
		LoadScene("Home");
		// The badge counter on Home must equal the offer count taken at the season's end.
		Assert.Equal(offers.ToString(), GameObject.Find("contractCountImage/CounterText").GetComponent<Text>().text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RenewalListsTheOwnClubsOfferAndShowsTheContractRenewed() {
		NewCareer();
		ClubContractOffersManager.offerNewContracts();
		ClubContract offer = ClubContract.getOfferedContractMyTeam(PlayerId, MyTeamId).Single();
		LoadScene("Home");
		Tap("HomeSceneController.openContractOffers true");
		Assert.Equal("1/1", Texts("countText").Single());
		Tap("ClubContractOffersManager.acceptContract");

		Assert.Equal(offer.ContractId, ClubContract.getCurrentContract(PlayerId).ContractId);
		Assert.Equal(new[] { "CONTRACT RENEWED", offer.Team.TeamName, offer.Duration + " Yrs", offer.MatchFee.ToString(), offer.WinBonus.ToString() },
			new[] { "headingText", "clubName", "contractLength", "wage", "winBonus" }.Select(t => Texts(t).Single()));
		Assert.False(Data.renewedContract || Data.acceptedContract);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StatsShowTheSeasonAndEveryClub() {
		NewCareer();
		string firstClub = Team.loadTeam(MyTeamId).TeamNameAbbreviated;
		OffersScreen(4);
		Tap("ClubContractOffersManager.acceptContract");
		// Read after accepting, so club is the club the offer came from.
		Team club = Team.loadTeam(MyTeamId);
		PlayRounds(3, 5, 9);
		LoadScene("Stats");

		Assert.Equal(new[] { club.TeamName + " (" + club.TeamNameAbbreviated + ")" }, Texts("teamText"));
		// Completed matches of the new club include some played before the move, which have no
		// stats row; only the rated ones count towards the shown figure.
		Assert.Equal(new[] { MyCompletedMatches().Count(m => Int("SELECT count(*) FROM Player_Match_Stats WHERE match_id = @p0", m) > 0).ToString(), "9" }, new[] { Texts("MatchText")[0], Texts("RatingText")[0] });
		Tap("StatsScreenManager.onTeamStatsButtonClicked");
		Assert.Equal(new[] { firstClub, club.TeamNameAbbreviated }, Texts("Team"));
		Assert.Equal(new[] { "4", "9" }, Texts("Rating"));
		Assert.Equal(9f, Data.Player.getAvgPlayerMatchStats(2)[Constants.Activity.MatchRating.FANS]);
		// With ratings of 4 and 9 among the rows, an average over up to 10 rows must fall strictly
		// between the two.
		Assert.InRange(Data.Player.getAvgPlayerMatchStats(10)[Constants.Activity.MatchRating.MATCH], 4.1f, 8.9f);
		// The stats of the last two matches' average, saved as a row: their rating, not the career's.
		PlayerMatchStats.getAvgPlayerMatchStats(PlayerId, 2).saveNewPlayerMatchStats();
		// The latest row by id is the one just saved; since both source rows are rated 9, its
		// match_rating is 9.
		Assert.Equal(9, Int("SELECT match_rating FROM Player_Match_Stats ORDER BY player_match_stat_id DESC LIMIT 1"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AcceptingAnOfferMovesThePlayerToTheNewClub() {
		NewCareer();
		PlayRounds(0, 3, 9);
		SetMyPoints(100);
		// Marks every agent store item as bought with matches remaining, so an agent is in place
		// when the offer is accepted.
		Query("UPDATE Player_Store_Item SET is_item_bought = 1, matches_remaining = 5 WHERE player_id = @p0 AND item_id IN (SELECT item_id FROM Store_Item WHERE item_category = 'agent')", PlayerId);
		int oldContract = ClubContract.getCurrentContract(PlayerId).ContractId;
		int coins = Data.Player.SilverCoins;
		LoadScene("Home");
		Tap("HomeSceneController.offerContracts");
		// With false the list holds the other clubs' offers, and the counter shows the first of
		// them.
		Tap("HomeSceneController.openContractOffers false");
		Assert.Equal("1/" + ClubContract.getAllOfferedContractsExceptMyTeam(PlayerId, MyTeamId).Count, Texts("countText").Single());

		ClubContract offer = ClubContract.getAllOfferedContractsExceptMyTeam(PlayerId, MyTeamId)[0];
		Tap("ClubContractOffersManager.acceptContract");
		Assert.Equal("Contract", EngineHost.CurrentScene);
		Assert.Equal(new[] { "CONTRACT UPGRADED", offer.Team.TeamName }, new[] { Texts("headingText").Single(), Texts("clubName").Single() });
		Assert.Equal(offer.Team.TeamId, MyTeamId);
		Assert.Equal(Constants.Contract.ContractStatus.CURRENT, Status(offer.ContractId));
		Assert.Equal(Constants.Contract.ContractStatus.PREVIOUS, Status(oldContract));
		Assert.Equal(0, ClubContract.getAllOfferedContractsCount(PlayerId));
		// A club of another division: its league is made and caught up to the three rounds played.
		League league = League.loadCurrentLeague(PlayerId);
		Assert.Equal(offer.Team.Division, league.Division);
		Assert.Equal(3, LeagueTeam.loadLeagueTeam(MyTeamId, league.LeagueId).MatchesPlayed);
		// 20 teams with 3 matches each make 60, so every team of the new league was caught up, not
		// only the player's.
		Assert.Equal(60, Int("SELECT sum(matches_played) FROM League_Team WHERE league_id = @p0", league.LeagueId));
		// The agent's signing bonus (one match fee) outlives a later save of the player.
		Data.Player.savePlayer();
		// savePlayer writes the in-memory player, and the reload reads the stored coins, which
		// must still include the match fee added on signing.
		Assert.Equal(coins + offer.MatchFee, Player.loadPlayer(PlayerId).SilverCoins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MovingLeagueMidMatchDayCatchesUpThePartPlayedRound() {
		NewCareer();
		PlayRounds(0, 3, 9);
		SetMyPoints(100);
		// The player's fourth match is played, the rest of its match day not yet: 31 matches.
		LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(PlayerId)).updatePostMatch();
		ClubContractOffersManager.offerNewContracts();
		// First throws unless at least one offer comes from a club of another division.
		ClubContract offer = ClubContract.getAllOfferedContractsExceptMyTeam(PlayerId, MyTeamId).First(o => o.Team.Division != Team.loadTeam(MyTeamId).Division);

		offer.acceptClubContract();
		Assert.Equal(4, LeagueTeam.loadLeagueTeam(MyTeamId, League.loadCurrentLeague(PlayerId).LeagueId).MatchesPlayed);
	}

	/// <summary>Turns up the memory game's cards: every pair when winning, else mismatches until lost.</summary>
	void PlayMemoryGame(bool win) {
		// When winning, each card i is paired with the next equal card after it. When losing, card
		// 0 is tapped with the first card of a different value, so each pair of taps is a
		// mismatch. The loop ends early once the scene leaves MemoryGame.
		List<int> cards = ((MemoryGame)EngineHost.FindComponent("MemoryGame")).cards;
		for (int i = 0; i < cards.Count && EngineHost.CurrentScene == "MemoryGame"; i++) {
			int other = win ? cards.FindIndex(i + 1, c => c == cards[i]) : cards.FindIndex(c => c != cards[0]);
			// -1 means no partner: either the later copy of a pair already passed, or, when
			// losing, every card has the same value.
			if (other < 0)
				continue;
			Tap("MemoryGame.onCardClick " + (win ? i : 0));
			Tap("MemoryGame.onCardClick " + other);
		}
	}

	[Fact]
	public void WonNegotiationRaisesTheOffer() {
		NewCareer();
		OffersScreen(9);
		ClubContract offer = ClubContract.getAllOfferedContractsExceptMyTeam(PlayerId, MyTeamId)[0];

		Tap("ClubContractOffersManager.onNegotiateButtonClicked");
		Assert.Equal("MemoryGame", EngineHost.CurrentScene);
		PlayMemoryGame(true);
		Assert.Equal("ContractOffers", EngineHost.CurrentScene);
		ClubContract raised = Data.negotiatedContract;
		Assert.Equal(Constants.Contract.ContractStatus.DECLINED, Status(offer.ContractId));
		Assert.Equal(Constants.Contract.ContractStatus.NEGOTIATED, Status(raised.ContractId));
		Assert.Equal(offer.Team.TeamId, raised.Team.TeamId);
		Assert.True(raised.MatchFee > offer.MatchFee);
		Assert.Contains(" " + raised.MatchFee, Texts("WageValue"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NoOffersShowTheOverlay() {
		NewCareer();
		LoadScene("ContractOffers");

		ClubContractOffersManager offers = (ClubContractOffersManager)EngineHost.FindComponent("ClubContractOffersManager");
		Assert.True(offers.overlayPanel.activeSelf);
		Assert.False(offers.acceptButton.GetComponent<Button>().interactable);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TableOrdersByPointsThenGoalDifference() {
		NewCareer();
		List<int> teams = Query("SELECT team_id FROM League_Team WHERE league_id = @p0 ORDER BY team_id", League.loadCurrentLeague(PlayerId).LeagueId).Rows.Select(r => (int)r["team_id"]).ToList();
		int[,] values = { { 10, 1 }, { 10, 5 }, { 12, -3 } };
		for (int i = 0; i < 3; i++)
			Query("UPDATE League_Team SET points = @p0, goal_difference = @p1 WHERE team_id = @p2", values[i, 0], values[i, 1], teams[i]);
		LoadScene("LeagueTable");

		Assert.Equal(new[] { teams[2], teams[1], teams[0] }.Select(t => Team.loadTeam(t).TeamNameAbbreviated), Texts("teamNameCol").Take(3));
	}

	[Fact]
	public void PromotionAndRelegationFollowTheFinalPosition() {
		NewCareer();
		int teamId = MyTeamId;
		int swapped = Team.getNTeams(3, 1, "ENGLAND", false)[0].TeamId;
		SetMyPoints(100);
		Data.Player.generateNewLeague();

		Assert.Equal(3, Team.loadTeam(teamId).Division);
		Assert.Equal(4, Team.loadTeam(swapped).Division);
		League league = League.loadCurrentLeague(PlayerId);
		Assert.Equal(new[] { 3, 2 }, new[] { league.Division, league.Year });
		Assert.NotNull(LeagueTeam.loadLeagueTeam(teamId, league.LeagueId));
		// The position is taken in the current league, not from last season's points.
		Query("UPDATE League_Team SET points = 3 WHERE league_id = @p0 AND team_id <> @p1", league.LeagueId, teamId);
		Assert.Equal(20, League.currentLeaguePosition());

		Data.Player.generateNewLeague();
		Assert.Equal(4, Team.loadTeam(teamId).Division);
		Assert.Equal(3, League.loadCurrentLeague(PlayerId).Year);
		// The bottom division has nowhere to go down to.
		SetMyPoints(-1);
		Data.Player.generateNewLeague();
		Assert.Equal(4, Team.loadTeam(teamId).Division);
	}

	[Fact]
	public void OfferTermsFollowRatingsAndTheCurrentContract() {
		NewCareer();
		PlayRounds(0, 3, 1);
		SetMyPoints(-1);
		Team myTeam = Team.loadTeam(MyTeamId);
		foreach (int rating in new[] { 1, 9 }) {
			// Rewrites every stats row, so the average rating equals this pass's value.
			Query("UPDATE Player_Match_Stats SET match_rating = @p0", rating);
			List<ClubContract> offers = ClubContractOffersManager.offerNewContracts();

			// Last in the table: clubs within the score window the average rating opens.
			foreach (ClubContract offer in offers.Take(offers.Count - 1))
				Assert.InRange(offer.Team.TeamScore, myTeam.TeamScore - 100 / rating, myTeam.TeamScore + 750 / (10 / rating));
			// The own club's offer comes last in the returned list and is left out of the window
			// check above.
			Assert.Equal(myTeam.TeamId, offers.Last().Team.TeamId);
			foreach (ClubContract offer in offers) {
				Assert.InRange(offer.MatchFee, 151, 153);
				// Each bonus is a percentage of the fee, rounded up by (fee*p+99)/100. For a fee
				// of 152, the goal and win bonuses are 8 and the assist bonus is 4. The start year
				// is 2.
				Assert.Equal(new[] { (offer.MatchFee * 5 + 99) / 100, (offer.MatchFee * 2 + 99) / 100, (offer.MatchFee * 5 + 99) / 100, 2 }, new[] { offer.GoalBonus, offer.AssistBonus, offer.WinBonus, offer.StartYear });
				Assert.Equal(Constants.Contract.ContractStatus.OFFERED, Status(offer.ContractId));
			}
			// Rejecting every offer before the next pass means the rating-9 offers are checked on
			// their own.
			ClubContract.rejectAllClubContracts(PlayerId);
		}
	}

	[Fact]
	public void RejectedAndLostNegotiationsChangeTheOfferStatus() {
		NewCareer();
		OffersScreen(9);
		List<ClubContract> offers = ClubContract.getAllOfferedContractsExceptMyTeam(PlayerId, MyTeamId);

		Tap("ClubContractOffersManager.onNegotiateButtonClicked");
		PlayMemoryGame(false);
		Assert.Equal("ContractOffers", EngineHost.CurrentScene);
		Assert.Equal(Constants.Contract.ContractStatus.NEGOTIATED, Status(offers[0].ContractId));
		Assert.Equal(offers[0].MatchFee, ClubContract.loadContract(offers[0].ContractId).MatchFee);

		foreach (ClubContract offer in offers)
			Tap("ClubContractOffersManager.rejectContract");
		Assert.All(offers, o => Assert.Equal(Constants.Contract.ContractStatus.DECLINED, Status(o.ContractId)));
		Assert.True(((ClubContractOffersManager)EngineHost.FindComponent("ClubContractOffersManager")).overlayPanel.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
