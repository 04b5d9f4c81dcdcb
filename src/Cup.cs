using System.Data;
using System.Collections.Generic;

/// <summary>
/// One knockout cup season belonging to a player, mirrored from a row of the Cup table. The
/// counterpart of League.
/// Calendar: a round is drawn when the previous one is decided. Every round but the final is two
/// legs, leg 2 deciding on aggregate; the final (cup_round 2) is one match stored as leg 2, so it
/// is a knockout match and its result is the cup result. Cup matches sit on even league match
/// days (the first day of a league round, pre_match_day) and are played before the league match
/// of that league round. The first leg is after CUP_MATCH_INTERVAL league rounds, each further
/// leg CUP_MATCH_INTERVAL league rounds later, and the final FINAL_CUP_MATCH league rounds after
/// the last semi-final leg: days 6, 12, ... 60 and the final on day 66 for 64 teams, ahead of the
/// league's last round (days 74/75).
/// </summary>
public class Cup
{
	private int cupId;
	private string cupName;
	private string country;
	private int year;
	private int numberOfTeams;
	private int playerId;

	/// <summary>
	/// A new current cup; insertNewCup gives it its row and id.
	/// </summary>
	private Cup(string cupName, string country, int year, int numberOfTeams, int playerId)
	{
		this.cupName = cupName;
		this.country = country;
		this.year = year;
		this.numberOfTeams = numberOfTeams;
		this.playerId = playerId;
	}

	public Cup(DataRow dataRow)
	{
		this.cupId = (int)dataRow["cup_id"];
		this.cupName = (string)dataRow["cup_name"];
		this.numberOfTeams = (int)dataRow["number_of_teams"];
		this.playerId = (int)dataRow["player_id"];
	}

	public int CupId
	{
		get { return cupId; }
	}

	public string CupName
	{
		get { return cupName; }
	}

	public int PlayerId
	{
		get { return playerId; }
	}

	/// <summary>
	/// The player's current cup, or null when the player has none.
	/// </summary>
	public static Cup loadCurrentCup(int playerId)
	{
		DataTable result = Model.sqlDB.ExecuteQuery("SELECT * FROM Cup WHERE player_id = @p0 AND is_current_cup = 1 ORDER BY cup_id DESC LIMIT 1;", playerId);
		return result.Rows.Count > 0 ? new Cup(result.Rows[0]) : null;
	}

	private void insertNewCup()
	{
		Model.sqlDB.ExecuteNonQuery("INSERT INTO Cup (cup_name, country, year, number_of_teams, is_current_cup, player_id) values(@p0, @p1, @p2, @p3, 1, @p4);",
		                            cupName, country, year, numberOfTeams, playerId);
		// Same as League: the highest id is this row's, as nothing else inserts in between.
		this.cupId = Model.getMaxValue("Cup", "cup_id");
	}

	private void endCurrentCup()
	{
		Model.sqlDB.ExecuteNonQuery("UPDATE Cup SET is_current_cup = 0 WHERE player_id = @p0 AND cup_id = @p1;", playerId, cupId);
	}

	/// <summary>
	/// Completed cup matches of the player's current team in this cup.
	/// </summary>
	public int numberOfCompletedMatchesMyTeam()
	{
		string query = @"SELECT count(CM.match_id) no_of_completed_matches FROM Cup_Match CM
							JOIN Match M ON M.match_id = CM.match_id
						WHERE CM.cup_id = @p0
						  AND M.is_completed = 1
						  AND (M.home_team_id IN (SELECT team_id FROM Player_Team WHERE player_id = @p1 AND is_current_team = 1)
						    OR M.away_team_id IN (SELECT team_id FROM Player_Team WHERE player_id = @p1 AND is_current_team = 1));";
		DataTable result = Model.sqlDB.ExecuteQuery(query, cupId, playerId);
		return (int)result.Rows[0]["no_of_completed_matches"];
	}

	/// <summary>
	/// Order matters as in League.newPlayerLeague: the old current cup is demoted, the new cup is
	/// inserted to get its id, then the first round is drawn. The field is the player's team and
	/// 63 others picked at random from the team's country.
	/// </summary>
	public static Cup newPlayerCup(Player player, Team team)
	{
		Cup existingCup = loadCurrentCup(player.PlayerId);
		if (existingCup != null)
			existingCup.endCurrentCup();

		List<Team> teams = pickCupTeams(team);

		string name = team.TeamCountry.Substring(0, 3) + " - CUP";
		Cup newCup = new Cup(name.ToUpper(), team.TeamCountry, player.GameTime.Year, teams.Count, player.PlayerId);
		newCup.insertNewCup();

		newCup.generateCupSchedule(teams);
		return newCup;
	}

	private static List<Team> pickCupTeams(Team team)
	{
		List<Team> others = new List<Team>();
		foreach (Team t in Team.getAllCountryTeams(team.TeamCountry)) {
			if (t.TeamId != team.TeamId)
				others.Add(t);
		}
		shuffle(others);

		List<Team> teams = new List<Team>();
		teams.Add(team);
		teams.AddRange(others.GetRange(0, Constants.Simulation.Cup.CUP_TEAMS - 1));
		return teams;
	}

	/// <summary>
	/// Draws the round for the given teams (cup_round = teams.Count) at random and stores its
	/// matches: two legs with swapped home sides, or one match stored as leg 2 for the final. Does
	/// nothing for fewer than two teams (the cup is over), for a count that is not a power of two
	/// (a round not fully decided) or when that round has already been drawn.
	/// </summary>
	public void generateCupSchedule(List<Team> teams)
	{
		if (teams.Count < 2)
			return;
		int cupRound = teams.Count;
		if ((cupRound & (cupRound - 1)) != 0) {
			LoggingUtils.Log("Cup -- generateCupSchedule -- " + cupRound + " teams is not a full round, nothing drawn");
			return;
		}
		DataTable existing = Model.sqlDB.ExecuteQuery("SELECT count(*) no_of_matches FROM Cup_Match WHERE cup_id = @p0 AND cup_round = @p1;", cupId, cupRound);
		if ((int)existing.Rows[0]["no_of_matches"] > 0)
			return;

		List<Team> draw = new List<Team>(teams);
		shuffle(draw);

		Model.sqlDB.TransactionStart();
		try {
			for (int i = 0; i + 1 < draw.Count; i += 2) {
				if (cupRound == 2) {
					insertCupMatch(draw[i], draw[i + 1], cupRound, 2, matchDayOfLeg(cupRound, 2));
				} else {
					insertCupMatch(draw[i], draw[i + 1], cupRound, 1, matchDayOfLeg(cupRound, 1));
					insertCupMatch(draw[i + 1], draw[i], cupRound, 2, matchDayOfLeg(cupRound, 2));
				}
			}
			Model.sqlDB.TransactionCommit();
		} catch {
			Model.sqlDB.TransactionRollback();
			throw;
		}
	}

	private void insertCupMatch(Team homeTeam, Team awayTeam, int cupRound, int matchLeg, int preMatchDay)
	{
		Match m = new Match(0, homeTeam, awayTeam, 0, 0, false);
		m.insertNewMatch();
		// insertNewMatch leaves the id to AUTOINCREMENT; the sequence now holds it.
		m.MatchId = Model.getCurrentSequenceNumber("Match");
		Model.sqlDB.ExecuteNonQuery("INSERT INTO Cup_Match (match_id, cup_id, cup_round, match_leg, pre_match_day) values(@p0, @p1, @p2, @p3, @p4);",
		                            m.MatchId, cupId, cupRound, matchLeg, preMatchDay);
	}

	/// <summary>
	/// League match day (always even: the first day of a league round) of a leg. Round j (0 for
	/// the first round) has its legs in league rounds I*(2j+1) and I*(2j+2), I =
	/// CUP_MATCH_INTERVAL; the final comes FINAL_CUP_MATCH league rounds after the last
	/// semi-final leg. For 64 teams: 6/12, 18/24, 30/36, 42/48, 54/60 and the final on 66.
	/// </summary>
	private int matchDayOfLeg(int cupRound, int matchLeg)
	{
		int roundIndex = 0;
		int teamsInRound = numberOfTeams;
		while (teamsInRound > cupRound) {
			teamsInRound /= 2;
			roundIndex++;
		}
		int interval = Constants.Simulation.Cup.CUP_MATCH_INTERVAL;
		int leagueRound;
		if (cupRound == 2)
			leagueRound = interval * (2 * roundIndex) + Constants.Simulation.Cup.FINAL_CUP_MATCH;
		else
			leagueRound = interval * (2 * roundIndex + matchLeg);
		return leagueRound * 2;
	}

	/// <summary>
	/// Winners of the round's decided ties, by aggregate over both legs (the final: its one
	/// match). Stored scores include extra time and one goal for a shoot-out winner, so the
	/// aggregate is never level. Ties with a leg still unplayed are left out.
	/// </summary>
	public List<Team> cupRoundWinningTeams(int cupRound)
	{
		List<Team> winners = new List<Team>();
		List<CupMatch> roundMatches = CupMatch.getCupRoundMatchesFromDB(this, cupRound);
		foreach (CupMatch cupMatch in roundMatches) {
			if (cupMatch.MatchLeg != 2)
				continue;
			Match aggregate = cupMatch.aggregateOf(roundMatches);
			if (aggregate.IsCompleted)
				winners.Add(aggregate.HomeTeamGoals > aggregate.AwayTeamGoals ? aggregate.HomeTeam : aggregate.AwayTeam);
		}
		return winners;
	}

	private static void shuffle(List<Team> teams)
	{
		for (int i = teams.Count - 1; i > 0; i--) {
			int j = CommonUtils.getNextRandomInt(i + 1);
			Team temp = teams[i];
			teams[i] = teams[j];
			teams[j] = temp;
		}
	}

	/// <summary>
	/// Removes only Cup rows, like League.deletePlayerLeagues; run Match.deletePlayerCupMatches
	/// and CupMatch.deletePlayerCupMatches first.
	/// </summary>
	public static void deletePlayerCups(int playerId)
	{
		Model.sqlDB.ExecuteNonQuery("DELETE FROM Cup WHERE player_id = @p0;", playerId);
	}
}
