/*
 * Maps one row of the Match table: teams, goals and a completed flag. Rows are inserted without a
 * match_id, so the table assigns ids, and saveMatch later writes results by id; the delete methods
 * find a player's matches through Cup_Match or League_Match.
 */
using UnityEngine;
using System.Data;


public class Match
{
	
	private int matchId;
	private Team homeTeam;
	private Team awayTeam;
	private int homeTeamGoals;
	private int awayTeamGoals;
	private bool isCompleted;

	public Match(int matchId, Team homeTeam, Team awayTeam, 
		     int homeTeamGoals, int awayTeamGoals, bool isCompleted)
	{
		this.matchId = matchId;
		this.homeTeam = homeTeam;
		this.awayTeam = awayTeam;
		this.homeTeamGoals = homeTeamGoals;
		this.awayTeamGoals = awayTeamGoals;
		this.isCompleted = isCompleted;
	}
	
	public Match()
	{}
	
	/// <summary>
	/// home_team_id and away_team_id each load a Team with a further query; is_completed values
	/// other than 1 read as false.
	/// </summary>
	public Match(DataRow dataRow)
	{
		this.matchId = (int)dataRow["match_id"];
		this.homeTeam = Team.loadTeam((int)dataRow["home_team_id"]);
		this.awayTeam = Team.loadTeam((int)dataRow["away_team_id"]);
		this.homeTeamGoals = (int)dataRow["home_team_goals"];
		this.awayTeamGoals = (int)dataRow["away_team_goals"];
		
		var isCompInt = (int)dataRow["is_completed"];
		if (isCompInt == 1)
			this.isCompleted = true;
		else
			this.isCompleted = false;
	}

	public int MatchId
	{
		get { return matchId; }
		set { matchId = value; }
	}

	public Team HomeTeam
	{
		get { return homeTeam; }
		set { homeTeam = value; }
	}

	public Team AwayTeam
	{
		get { return awayTeam; }
		set { awayTeam = value; }
	}

	public int HomeTeamGoals
	{
		get { return homeTeamGoals; }
		set { homeTeamGoals = value; }
	}

	public int AwayTeamGoals
	{
		get { return awayTeamGoals; }
		set { awayTeamGoals = value; }
	}

	public bool IsCompleted
	{
		get { return isCompleted; }
		set { isCompleted = value; }
	}

	/// <summary>
	/// Returns null when no row matches.
	/// </summary>
	public static Match loadMatch(int matchId)
	{
		string query = string.Format("SELECT * FROM Match where match_id = {0};", matchId);
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return result.Rows.Count > 0 ?  new Match(result.Rows[0]) : null;
	}
	
	/// <summary>
	/// Writes goals and the completed flag only; the teams are never changed here.
	/// </summary>
	public string saveMatch()
	{
		string query = string.Format("UPDATE Match SET home_team_goals={0}, away_team_goals={1}, is_completed={2} WHERE match_id = {3};",
		                             homeTeamGoals, awayTeamGoals, 
		                             isCompleted ? 1 : 0, matchId);
		Model.sqlDB.ExecuteNonQuery (query);
		return query;
	}

	/// <summary>
	/// matchId is not written, so this object keeps the id it was built with rather than the one
	/// the table assigns.
	/// </summary>
	public string insertNewMatch()
	{
		string query = string.Format("INSERT INTO Match (home_team_id, home_team_goals, away_team_id, away_team_goals, is_completed) values({0},{1},{2},{3},{4});",
		                             homeTeam.TeamId, homeTeamGoals, awayTeam.TeamId, awayTeamGoals, 
		                             isCompleted ? 1 : 0);
		Model.sqlDB.ExecuteNonQuery (query);
		return query;
	}

	/// <summary>
	/// Must run while Cup_Match and Cup rows still exist, since the subquery finds matches through
	/// them.
	/// </summary>
	public static void deletePlayerCupMatches(int playerId)
	{
		string query = string.Format(@"DELETE FROM Match where match_id IN 
										(SELECT match_id FROM Cup_Match CM
											JOIN Cup C ON CM.cup_id = C.cup_id
											WHERE player_id = {0}
										);", playerId);

		Model.sqlDB.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Same for League_Match and League: run before LeagueMatch.deletePlayerLeagueMatches and
	/// League.deletePlayerLeagues.
	/// </summary>
	public static void deletePlayerLeagueMatches(int playerId)
	{
		string query = string.Format(@"DELETE FROM Match where match_id IN 
										(SELECT match_id FROM League_Match LM
											JOIN League L ON LM.league_id = L.league_id
											WHERE player_id = {0}
										);", playerId);
		
		Model.sqlDB.ExecuteNonQuery(query);
	}
}
