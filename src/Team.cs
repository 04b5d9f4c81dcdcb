using UnityEngine;
using System;
using System.Data;
using System.Collections.Generic;

/// <summary>
/// Initial team model. No financials, manager placeholder yet.
/// Can Add more stuff
/// </summary>

public class Team {
	/// <summary>
	/// Holds one row of the Team table; the DataRow constructor expects the team_id, team_name,
	/// team_name_abbreviated, team_score, division, team_country and stadium columns.
	/// </summary>
	private int teamId;
	private string teamName;
	private string teamNameAbbreviated;
	private int teamScore;
	private int division;
	private string teamCountry;
	private string stadium;

	public Team(int teamId, string teamName, string teamNameAbbreviated, int teamScore, int division, string teamCountry, string stadium) {
		this.teamId = teamId;
		this.teamName = teamName;
		this.teamNameAbbreviated = teamNameAbbreviated;
		this.teamScore = teamScore;
		this.division = division;
		this.teamCountry = teamCountry;
		this.stadium = stadium;
	}

	//builds a team of the database data supplied
	public Team(DataRow dataRow) {
		// Each cast is unboxing, so a column missing from the row, stored as NULL or typed
		// differently throws here.
		teamId = (int)dataRow ["team_id"];
		teamName = (string)dataRow ["team_name"];
		teamNameAbbreviated = (string)dataRow ["team_name_abbreviated"];
		teamScore = (int)dataRow ["team_score"];
		division = (int)dataRow ["division"];
		teamCountry = (string)dataRow ["team_country"];
		stadium = (string)dataRow ["stadium"];
	}

	#region properties
	public int TeamId {
		get {
			return this.teamId;
		}
		set {
			teamId = value;
		}
	}

	public string TeamName {
		get {
			return this.teamName;
		}
		set {
			teamName = value;
		}
	}

	public string TeamNameAbbreviated {
		get {
			return this.teamNameAbbreviated;
		}
		set {
			teamNameAbbreviated = value;
		}
	}

	public int TeamScore {
		get {
			return this.teamScore;
		}
		set {
			teamScore = value;
		}
	}

	public int Division {
		get {
			return this.division;
		}
		set {
			division = value;
		}
	}

	public string TeamCountry {
		get {
			return this.teamCountry;
		}
		set {
			teamCountry = value;
		}
	}

	public string Stadium {
		get {
			return this.stadium;
		}
		set {
			stadium = value;
		}
	}
	#endregion

	/// <summary>
	/// Escapes single quotes so a value can be used inside an SQL string literal.
	/// </summary>
	/// <returns>The escaped value.</returns>
	/// <param name="value">Value.</param>
	private static string escapeSql(string value) {
		// Doubling each single quote keeps the value one SQL string literal, e.g. O'Neil becomes
		// O''Neil; null passes through unchanged.
		return value == null ? null : value.Replace ("'", "''");
	}

	/// <summary>
	/// Loads the team.
	/// </summary>
	/// <returns>The team.</returns>
	/// <param name="teamId">Team identifier.</param>
	public static Team loadTeam(int teamId) {
		// Throws on Rows[0] when no team has this id; callers must pass an existing id.
		string query = string.Format ("SELECT * FROM Team where team_id = {0};", teamId);
		DataTable databaseTeamTable = Model.sqlDB.ExecuteQuery (query);
		return new Team (databaseTeamTable.Rows [0]);
	}

	/// <summary>
	/// Gets the current player team.
	/// </summary>
	/// <returns>The current player team.</returns>
	/// <param name="playerId">Player identifier.</param>
	public static Team getCurrentPlayerTeam(int playerId) {
		string query = string.Format (@"SELECT T.* from Team T
										JOIN Player_Team PT ON T.team_id = PT.team_id
										WHERE PT.player_id = {0}
										  AND PT.is_current_team = 1;", playerId);
		DataTable databaseTeamTable = Model.sqlDB.ExecuteQuery (query);
		// Returns null when the player has no row flagged is_current_team; if several are flagged,
		// the first returned row wins.
		return (databaseTeamTable.Rows.Count > 0) ? new Team(databaseTeamTable.Rows[0]) : null;
	}

	/// <summary>
	/// Gets the current player team identifier.
	/// </summary>
	/// <returns>The current player team identifier.</returns>
	/// <param name="playerId">Player identifier.</param>
	public static int getCurrentPlayerTeamId(int playerId) {
		string query = string.Format (@"SELECT PT.team_id FROM Player_Team PT 
										 WHERE PT.player_id = {0} 
										   AND PT.is_current_team = 1", playerId);
		DataTable databaseTeamTable = Model.sqlDB.ExecuteQuery (query);
		// Returns -1 as the no-current-team marker instead of throwing.
		return (databaseTeamTable.Rows.Count > 0) ? (int)databaseTeamTable.Rows [0] ["team_id"] : -1;
	}

	/// <summary>
	/// Gets the player team.
	/// </summary>
	/// <returns>The player team.</returns>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="teamId">Team identifier.</param>
	public static Team getPlayerTeam(int playerId, int teamId) {
		// Ignores is_current_team, so a former club of the player is found as well.
		string query = string.Format ("SELECT T.* from Team T JOIN Player_Team PT ON T.team_id = PT.team_id WHERE PT.player_id = {0} AND PT.team_id = {1};", playerId, teamId);
		DataTable databaseTeamTable = Model.sqlDB.ExecuteQuery (query);
		return (databaseTeamTable.Rows.Count > 0) ? new Team(databaseTeamTable.Rows[0]) : null;
	}

	/// <summary>
	/// Deletes the player teams.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public static void deletePlayerTeams(int playerId) {
		string query = string.Format ("DELETE FROM Player_Team where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	/// <summary>
	/// Determines if is current player team the specified team playerId.
	/// </summary>
	/// <returns><c>true</c> if is current player team the specified team playerId; otherwise, <c>false</c>.</returns>
	/// <param name="playerId">Player identifier.</param>
	public bool isCurrentPlayerTeam(int playerId) {
		// Uses this instance's teamId, so the answer is about this team only, not whichever team
		// is current.
		string query = string.Format (@"SELECT T.* from Team T
										JOIN Player_Team PT ON T.team_id = PT.team_id
										WHERE PT.player_id = {0}
										  AND T.team_id = {1}
										  AND PT.is_current_team = 1;", playerId, teamId);
		DataTable databaseTeamTable = Model.sqlDB.ExecuteQuery (query);
		// A null table or no rows both mean not current.
		if (databaseTeamTable == null || databaseTeamTable.Rows.Count == 0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Updates the team status(Inserting a new team in the player_team table when they  change clubh, this method flips which club was the most recent one).
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="isCurrentTeam">If set to <c>true</c> is current team.</param>
	public void updateTeamStatus(int playerId, bool isCurrentTeam) {
		// Touches only this team's row; turning off the previous club's flag needs a separate call
		// on that team.
		string query = string.Format ("UPDATE Player_Team SET is_current_team={0} WHERE player_id = {1} AND team_id = {2};", isCurrentTeam ? 1 : 0, playerId, teamId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	/// <summary>
	/// Updates the team score when a contract is completed.
	/// </summary>
	/// <param name="teamScore">Team score.</param>
	/// <param name="teamId">Team identifier.</param>
	public void updateTeamScore(int teamScore, int teamId) {
		// Uses the teamId argument, not this instance's id, and leaves this object's teamScore
		// unchanged.
		string query = string.Format ("UPDATE Team SET team_score ={0} WHERE team_id = {1};", teamScore, teamId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	/// <summary>
	/// Inserts the new player team.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public void insertNewPlayerTeam(int playerId) {
		// Always inserts the link as current; the old club's flag is not cleared here.
		string query = string.Format ("INSERT INTO Player_Team (team_id, player_id, is_current_team) values({0}, {1}, {2});", teamId, playerId, 1);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	/// <summary>
	/// Gets all division teams.
	/// </summary>
	/// <returns>The all division teams.</returns>
	/// <param name="division">Division.</param>
	public static List<Team> getAllDivisionTeams(int division) {
		List<Team> teams = new List<Team> ();
		string query = string.Format ("SELECT * FROM Team where division = {0};", division);
		DataTable databaseTeamsByDivision = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in databaseTeamsByDivision.Rows) {
			Team team = new Team (dataRow);
			teams.Add (team);
		}
		return teams;
	}

	/// <summary>
	/// Gets all the teams by country.
	/// </summary>
	/// <returns>The all country teams.</returns>
	/// <param name="country">Country.</param>
	public static List<Team> getAllCountryTeams(string country) {
		List<Team> teams = new List<Team> ();
		// The country is escaped because it is placed inside a quoted literal.
		string query = string.Format ("SELECT * FROM Team where team_country = '{0}';", escapeSql (country));
		DataTable databaseTeamsByCountry = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in databaseTeamsByCountry.Rows) {
			Team team = new Team (dataRow);
			teams.Add (team);
		}
		return teams;
	}

	/// <summary>
	/// Gets the n teams.
	/// </summary>
	/// <returns>The n teams.</returns>
	/// <param name="division">Division.</param>
	/// <param name="n">N.</param>
	/// <param name="country">Country.</param>
	/// <param name="top">If set to <c>true</c> top.</param>
	/// <param name="myTeam">My team.</param>
	public static List<Team> getNTeams(int division, int n, string country, bool top = false, Team myTeam = null) {
		// country is reused as the SQL filter fragment; an empty string leaves the division filter
		// alone, and a null country throws on Equals.
		if (!country.Equals (string.Empty)) {
			country = string.Format (" AND team_country='{0}' ", escapeSql (country));
		}
		List<Team> teams = new List<Team> ();
		string query = string.Empty;
		if (top) {
			// top picks the highest-scoring n teams; otherwise the lowest n; with LIMIT, n teams
			// at most.
			query = string.Format ("SELECT * FROM Team where division = {0} {2} ORDER BY team_score DESC LIMIT {1};", division, n, country);
		} else {
			query = string.Format ("SELECT * FROM Team where division = {0} {2} ORDER BY team_score LIMIT {1};", division, n, country);
		}
		DataTable databaseTeamsByDivision = Model.sqlDB.ExecuteQuery (query);

		bool myTeamInResultSet = false;
		foreach (DataRow dataRow in databaseTeamsByDivision.Rows) {
			Team team = new Team (dataRow);
			teams.Add (team);
			if (myTeam != null) {
				if (team.TeamId.Equals (myTeam.TeamId)) {
					myTeamInResultSet = true;
				}
			}
		}
		// When myTeam is given but missing from the result, it overwrites the first row so it
		// still appears; with an empty result teams[0] throws.
		if (!myTeamInResultSet && myTeam != null) {
			teams [0] = myTeam;
		}
		return teams;
	}

	/// <summary>
	/// Inserts the new team.
	/// </summary>
	/// <returns>The new team.</returns>
	public String insertNewTeam() {
		// Stadium is not written, and teamId is not inserted so the database assigns it.
		string query = string.Format ("INSERT INTO Team (team_name, team_name_abbreviated, team_score, division, team_country) values('{0}', '{1}', {2}, {3}, '{4}');", escapeSql (teamName), escapeSql (teamNameAbbreviated), teamScore, division, escapeSql (teamCountry));
		Model.sqlDB.ExecuteNonQuery (query);
		// Takes the highest team_id as the new row's id, which assumes no other insert ran in
		// between.
		teamId = Model.getMaxValue ("Team", "team_id");
		// Returns the SQL text that ran, not an id.
		return query;
	}

	/// <summary>
	/// Finds the teams in score range.
	/// </summary>
	/// <returns>The teams in score range.</returns>
	/// <param name="rangeStart">Range start.</param>
	/// <param name="rangeEnd">Range end.</param>
	public static List<Team> findTeamsInScoreRange(int rangeStart, int rangeEnd) {
		List<Team> teams = new List<Team> ();
		// BETWEEN includes both ends, e.g. 400 and 500 both match a range of 400 to 500.
		string query = string.Format ("SELECT * from Team where team_score BETWEEN {0} AND {1};", rangeStart, rangeEnd);
		DataTable databaseTeamsTable = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in databaseTeamsTable.Rows) {
			Team team = new Team (dataRow);
			teams.Add (team);
		}
		return teams;
	}

	/// <summary>
	/// Finds the teams in score range excluding my team.
	/// </summary>
	/// <returns>The teams in score range excluding my team.</returns>
	/// <param name="rangeStart">Range start.</param>
	/// <param name="rangeEnd">Range end.</param>
	/// <param name="playerId">Player identifier.</param>
	public static List<Team> findTeamsInScoreRangeExcludingMyTeam(int rangeStart, int rangeEnd, int playerId) {
		List<Team> teams = new List<Team> ();
		// Leaves out only the player's current club, so former clubs can still be returned.
		string query = string.Format ("SELECT * from Team where team_score BETWEEN {0} AND {1} AND team_id NOT IN (SELECT team_id from Player_Team WHERE player_id = {2} AND is_current_team = 1);", rangeStart, rangeEnd, playerId);
		DataTable databaseTeamsTable = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in databaseTeamsTable.Rows) {
			Team team = new Team (dataRow);
			teams.Add (team);
		}
		return teams;
	}

	/// <summary>
	/// Gets the league.
	/// </summary>
	/// <returns>The league.</returns>
	/// <param name="playerId">Player identifier.</param>
	public League getLeague(int playerId) {
		// Logs the caller's stack trace with every lookup.
		LoggingUtils.Log ("Get League:  " + teamId + " " + Environment.StackTrace);
		string query = string.Format (@"SELECT L.* from League L 
											JOIN League_Team LT on LT.league_id = L.league_id
											JOIN Team T on T.team_id = LT.team_id
										WHERE T.team_id={0} and L.player_id={1}
										  AND L.is_current_league = 1;", teamId, playerId);
		// A league only counts when it belongs to this player and is flagged current; otherwise
		// null is returned.
		DataTable databaseLeagueTable = Model.sqlDB.ExecuteQuery (query);
		if (databaseLeagueTable.Rows.Count > 0) {
			return new League (databaseLeagueTable.Rows [0]);
		}
		return null;
	}
}
