/*
 * Holds one team's standing in a league and maps it to League_Team rows keyed by team_id and
 * league_id. LeagueMatch.updatePostMatch loads two standings with loadLeagueTeam, changes them and
 * writes them back with saveLeagueTeam; the sorted readers feed league tables. Each row read also
 * loads its Team and League, and the League loads its Player.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;

public class LeagueTeam
{
	private Team team;
	private League league;
	private int matchesPlayed;
	private int matchesWon;
	private int matchesLost;
	private int matchesDrawn;
	private int goalsFor;
	private int goalsAgainst;
	/// <summary>
	/// Stored, not derived: whoever changes goalsFor or goalsAgainst must also change this.
	/// </summary>
	private int goalDifference;
	private int points;
		
	public LeagueTeam()
	{}
	
	public LeagueTeam(Team team, League league, 
		      int matchesPlayed, int matchesWon, 
		      int matchesLost, int matchesDrawn, 
		      int goalsFor, int goalsAgainst, 
		      int goalDifference, int points)
	{
		this.team = team;
		this.league = league;
		this.matchesPlayed = matchesPlayed;
		this.matchesWon = matchesWon;
		this.matchesLost = matchesLost;
		this.matchesDrawn = matchesDrawn;
		this.goalsFor = goalsFor;
		this.goalsAgainst = goalsAgainst;
		this.goalDifference = goalDifference;
		this.points = points;
	}

	/// <summary>
	/// Reads only the League_Team columns; extra columns such as team_score are ignored.
	/// </summary>
	public LeagueTeam(DataRow dataRow)
	{
		this.team = Team.loadTeam((int)dataRow["team_id"]);
		this.league = League.loadLeague((int)dataRow["league_id"]);
		this.matchesPlayed = (int)dataRow["matches_played"];
		this.matchesWon = (int)dataRow["matches_won"];
		this.matchesLost = (int)dataRow["matches_lost"];
		this.matchesDrawn = (int)dataRow["matches_drawn"];
		this.goalsFor = (int)dataRow["goals_for"];
		this.goalsAgainst = (int)dataRow["goals_against"];
		this.goalDifference = (int)dataRow["goal_difference"];
		this.points = (int)dataRow["points"];
	}
	
	public int MatchesPlayed
	{
		get { return matchesPlayed; }
		set { matchesPlayed = value; }
	}
	
	public int MatchesWon
	{
		get { return matchesWon; }
		set { matchesWon = value;}
	}
	
	public int MatchesLost
	{
		get { return matchesLost; }
		set { matchesLost = value; }
	}
	
	public int MatchesDrawn
	{
		get { return matchesDrawn; }
		set { matchesDrawn = value; }
	}
	
	public int GoalsFor
	{
		get { return goalsFor; }
		set { goalsFor = value; }
	}
	
	public int GoalsAgainst
	{
		get { return goalsAgainst; }
		set { goalsAgainst = value; }
	}
	
	public int GoalDifference
	{
		get { return goalDifference; }
		set { goalDifference = value; }
	}
	
	public int Points
	{
		get { return points; }
		set { points = value; }
	}
	
	public Team Team
	{
		get { return team; }
		set { team = value; }
	}
	
	public League League
	{
		get { return league; }
		set { league = value; }
	}

	/// <summary>
	/// Overwrites every counter for this team and league from memory, so it must start from a
	/// freshly loaded row or changes made elsewhere are lost; returns the SQL.
	/// </summary>
	public string saveLeagueTeam()
	{
		string query = string.Format("UPDATE League_Team SET matches_played={0}, matches_won={1}, matches_lost={2}, matches_drawn={3}, goals_for={4}, goals_against={5}, goal_difference={6}, points={7} WHERE team_id = {8} AND league_id = {9};",
		                             matchesPlayed, matchesWon, matchesLost, matchesDrawn, goalsFor, goalsAgainst, goalDifference, points, team.TeamId, league.LeagueId);
		Model.sqlDB.ExecuteNonQuery(query);
		return query;
	}

	/// <summary>
	/// Same update as saveLeagueTeam, but keyed by the given ids instead of the object's Team and
	/// League, and returns nothing.
	/// </summary>
	public void updateLeagueTeam(int teamId, int leagueId)
	{
		string query = string.Format("UPDATE League_Team SET matches_played={0}, matches_won={1}, matches_lost={2}, matches_drawn={3}, goals_for={4}, goals_against={5}, goal_difference={6}, points={7} WHERE team_id = {8} AND league_id = {9};",
		                             matchesPlayed, matchesWon, matchesLost, matchesDrawn, goalsFor, goalsAgainst, goalDifference, points, teamId, leagueId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	/// <summary>
	/// Needs the League already inserted so its LeagueId is set.
	/// </summary>
	public string insertNewLeagueTeam()
	{
		string query = string.Format("INSERT INTO League_Team (team_id, league_id, matches_played, matches_won, matches_lost, matches_drawn, goals_for, goals_against, goal_difference, points) values({0},{1},{2},{3},{4},{5},{6},{7},{8},{9});",
		                             team.TeamId, league.LeagueId, matchesPlayed, matchesWon, matchesLost, matchesDrawn, goalsFor, goalsAgainst, goalDifference, points);
		Model.sqlDB.ExecuteNonQuery (query);
		return query;
	}

	/// <summary>
	/// Order is whatever the table returns; generateLeagueScheduleDB splits this list into its two
	/// halves.
	/// </summary>
	public static List<LeagueTeam> getAllLeagueTeams(League league)
	{
		List<LeagueTeam> leagueTeams = new List<LeagueTeam>();

		string query = string.Format("SELECT * FROM League_Team where league_id = {0};", league.LeagueId);

		DataTable result = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in result.Rows) {
			LeagueTeam leagueTeam = new LeagueTeam(dataRow);
			leagueTeams.Add(leagueTeam);
		}

		return leagueTeams;
	}

	/// <summary>
	/// Points first, goal difference as tiebreak; teams tied on both come in no defined order.
	/// </summary>
	public static List<LeagueTeam> getAllLeagueTeamsSorted(League league)
	{
		List<LeagueTeam> leagueTeams = new List<LeagueTeam>();
		
		string query = string.Format("SELECT * FROM League_Team where league_id = {0} ORDER BY points DESC, goal_difference DESC", league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in result.Rows) {
			LeagueTeam leagueTeam = new LeagueTeam(dataRow);
			leagueTeams.Add(leagueTeam);
		}
		
		return leagueTeams;
	}

	/// <summary>
	/// Adds team_score as a third tiebreak, so two teams on 40 points and +5 are ordered by
	/// team_score.
	/// </summary>
	public static List<LeagueTeam> getAllLeagueTeamsSortedWithTeamScore(League league)
	{
		List<LeagueTeam> leagueTeams = new List<LeagueTeam>();
		
		string query = string.Format("SELECT LT.* , T.team_score FROM League_Team LT JOIN Team T on T.team_id = LT.team_id where league_id = {0} ORDER BY points DESC, goal_difference DESC,T.team_score DESC", league.LeagueId);

		DataTable result = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in result.Rows) {
			LeagueTeam leagueTeam = new LeagueTeam(dataRow);
			leagueTeams.Add(leagueTeam);
		}
		
		return leagueTeams;
	}

	/// <summary>
	/// Throws IndexOutOfRangeException when the league has no teams.
	/// </summary>
	public static LeagueTeam getTopLeagueTeam(League league)
	{
		
		string query = string.Format("SELECT * FROM League_Team where league_id = {0} ORDER BY points DESC, goal_difference DESC LIMIT 1", league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);

		return new LeagueTeam(result.Rows[0]);
	}

	/// <summary>
	/// Throws when the pair has no row.
	/// </summary>
	public static LeagueTeam loadLeagueTeam(int teamId, int leagueId)
	{
		string query = string.Format("SELECT * FROM League_Team where team_id = {0} AND league_id={1}", teamId, leagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return new LeagueTeam(result.Rows[0]);
	}

	/// <summary>
	/// Must run before League rows are deleted, since the subquery reads League.
	/// </summary>
	public static void deletePlayerLeagueTeams(int playerId)
	{
		string query = string.Format(@"DELETE FROM League_Team where league_id IN (SELECT league_id FROM League WHERE player_id = {0});", playerId);
		Model.sqlDB.ExecuteNonQuery(query);
	}


}
