/*
 * Links a Match to a League and a match day, loads fixtures grouped by day, and applies a finished
 * match to both teams' League_Team standings. Building a LeagueMatch from a row loads its Match
 * and League, each with its own query, so lists cost several queries per row.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;

public class LeagueMatch
{

	private Match match;
	private League league;
	private int matchDay;
		
	public LeagueMatch()
	{}
		
	public LeagueMatch(Match match, League league, int matchDay)
	{
		this.match = match;
		this.league = league;
		this.matchDay = matchDay;
	}
	
	public LeagueMatch(int matchId, League league, int matchDay)
	{
		this.match = Match.loadMatch(matchId);
		this.league = league;
		this.matchDay = matchDay;
	}

	public LeagueMatch(DataRow dataRow)
	{
		this.match = Match.loadMatch((int)dataRow["match_id"]);
		this.league = League.loadLeague((int)dataRow["league_id"]);
		this.matchDay = (int)dataRow["match_day"];
	}
	
	public Match Match
	{
		get { return match; }
		set { match = value; }
	}
	
	public League League
	{
		get { return league; }
		set { league = value; }
	}
	
	public int MatchDay
	{
		get { return matchDay; }
		set { matchDay = value; }
	}
	
	/// <summary>
	/// Writes the Match's in-memory MatchId as the link and returns the SQL it ran.
	/// </summary>
	public string insertNewLeagueMatch()
	{
		string query = string.Format("INSERT INTO League_Match (match_id, league_id, match_day) values({0},{1},{2});",
		                             match.MatchId, league.LeagueId, matchDay);
		Model.sqlDB.ExecuteNonQuery(query);
		return query;
	}

	/// <summary>
	/// Unordered; getAllLeagueMatchDaysFromDB returns rows grouped by day.
	/// </summary>
	public static List<LeagueMatch> getAllLeagueMatchesFromDB(League league)
	{
		List<LeagueMatch> matches = new List<LeagueMatch>();

		string query = string.Format("SELECT * FROM League_Match where league_id = {0}", league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in result.Rows) {
			LeagueMatch m = new LeagueMatch(dataRow);
			matches.Add(m);
		}
		
		return matches;
	}

	/// <summary>
	/// Matches where either side is the league owner's current team, ordered by match day.
	/// </summary>
	public static List<LeagueMatch> getMyLeagueMatchesFromDB(League league)
	{
		List<LeagueMatch> matches = new List<LeagueMatch>();
		
		string query = string.Format(@"SELECT LM.* from League_Match LM
										 	JOIN Match M ON LM.match_id = M.match_id
										 	JOIN Team T1 ON  M.home_team_id = T1.team_id
										 	JOIN Team T2 ON M.away_team_id = T2.team_id
										 	JOIN Player_Team PT ON PT.team_id=T1.team_id OR PT.team_id=T2.team_id
										WHERE PT.is_current_team = 1
										  AND PT.player_id = {0}	
										  AND LM.league_id = {1}
										 order by LM.match_day;", league.Player.PlayerId, league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in result.Rows) {
			LeagueMatch m = new LeagueMatch(dataRow);
			matches.Add(m);
		}
		
		return matches;
	}

	public static string updateLeagueMatchDayFromDB(int match_id, int league_id, int match_day)
	{
		string query = string.Format("UPDATE League_Match SET match_day = {0} WHERE match_id = {1} AND league_id = {2};",
				              		match_day, match_id, league_id);

		Model.sqlDB.ExecuteQuery(query);
		return query;
	}

	/// <summary>
	/// Groups consecutive rows sharing a match_day into one MatchDay, so rows must arrive ordered
	/// by match_day. With no rows the result holds a single null entry.
	/// </summary>
	private static List<MatchDay> createMatchDaysList(DataTable result)
	{
		List<MatchDay> matchDays = new List<MatchDay>();
		int newMatchDayNum = -1;
		MatchDay matchDay = null;
		foreach (DataRow dataRow in result.Rows) {
			LeagueMatch m = new LeagueMatch(dataRow);
			if (m.MatchDay != newMatchDayNum)
			{
				if (matchDay != null)
					matchDays.Add(matchDay);
				matchDay = new MatchDay(m.MatchDay);
				newMatchDayNum = m.MatchDay;
			}
			matchDay.LeagueMatches.Add(m);
		}
		// The last group is added here, since the loop adds a group only when the next day starts.
		matchDays.Add(matchDay);
		return matchDays;
	}

	public static List<MatchDay> getAllLeagueMatchDaysFromDB(League league)
	{
		string query = string.Format("SELECT * FROM League_Match where league_id = {0} ORDER BY match_day;", league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return createMatchDaysList(result);
	}

	/// <summary>
	/// Pairs an even day with the next and an odd day with the previous, matching how the schedule
	/// fills days two at a time: 4 loads days 4 and 5, 7 loads 7 and 6. Only unplayed matches are
	/// returned.
	/// </summary>
	public static List<MatchDay> getLeagueMatchDayFromDB(League league, int matchDay)
	{
		int previousMatchDay = (matchDay%2 == 0) ? (matchDay+1) : (matchDay-1);
		string query = string.Format("SELECT lm.* FROM League_Match lm join match m on lm.match_id = m.match_id WHERE lm.league_id = {0} AND (lm.match_day = {1} OR lm.match_day = {2}) and m.is_completed=0 ORDER BY lm.match_day;",
		                             league.LeagueId, matchDay, previousMatchDay);
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return createMatchDaysList(result);
	}

	/// <summary>
	/// Earliest unplayed match of the player's current team in this league, or null when none
	/// remain; teamId fills both the home and the away test.
	/// </summary>
	public static LeagueMatch getMyNextLeagueMatch(League league)
	{
		LoggingUtils.LogTime("LeagueMatch -- getMyNextLeagueMatch -- START");
		int teamId = Team.getCurrentPlayerTeamId(league.Player.PlayerId);
		
		string query = string.Format(@"SELECT LM.* from League_Match LM 
						 JOIN Match M ON LM.match_id = M.match_id AND (M.home_team_id = {0} OR M.away_team_id = {0})
						WHERE M.is_completed = 0
						  AND LM.league_id = {1}
						 ORDER BY LM.match_day ASC
						LIMIT 1;", teamId, league.LeagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		LoggingUtils.LogTime("LeagueMatch -- getMyNextLeagueMatch -- END");
		return result.Rows.Count > 0 ? new LeagueMatch(result.Rows[0]) : null;
	}
	
	/// <summary>
	/// Standings are reloaded from League_Team, not taken from memory, then updated: home 2, away 1
	/// gives the home side +1 goal difference and 3 points, the away side −1 and none; a draw gives
	/// 1 point each. The match is marked completed and all three rows saved; the returned string
	/// joins the three SQL statements.
	/// </summary>
	public string updatePostMatch() {
		Match m = this.match;
		League l = this.league;
		LeagueTeam leagueTeamHome = LeagueTeam.loadLeagueTeam(m.HomeTeam.TeamId, l.LeagueId);
		LeagueTeam leagueTeamAway = LeagueTeam.loadLeagueTeam(m.AwayTeam.TeamId, l.LeagueId);
		
		leagueTeamHome.MatchesPlayed += 1;
		leagueTeamAway.MatchesPlayed += 1;
		
		leagueTeamHome.GoalsFor += m.HomeTeamGoals;
		leagueTeamAway.GoalsFor += m.AwayTeamGoals;
		leagueTeamHome.GoalsAgainst += m.AwayTeamGoals;
		leagueTeamAway.GoalsAgainst += m.HomeTeamGoals;
		
		leagueTeamHome.GoalDifference += m.HomeTeamGoals - m.AwayTeamGoals;
		leagueTeamAway.GoalDifference += m.AwayTeamGoals - m.HomeTeamGoals;
		
		if (m.HomeTeamGoals > m.AwayTeamGoals)  {
			leagueTeamHome.MatchesWon += 1;
			leagueTeamAway.MatchesLost += 1;
			
			leagueTeamHome.Points += 3;
			leagueTeamAway.Points = leagueTeamAway.Points;
		} else if (m.HomeTeamGoals < m.AwayTeamGoals)  {
			leagueTeamHome.MatchesLost += 1;
			leagueTeamAway.MatchesWon += 1;
			
			leagueTeamHome.Points = leagueTeamHome.Points;
			leagueTeamAway.Points += 3;
		} else {
			leagueTeamHome.MatchesDrawn += 1;
			leagueTeamAway.MatchesDrawn += 1;
			
			leagueTeamHome.Points += 1;
			leagueTeamAway.Points += 1;
		}
		m.IsCompleted = true;
		string query = string.Empty;
		
		query += m.saveMatch();
		query += leagueTeamHome.saveLeagueTeam();
		query += leagueTeamAway.saveLeagueTeam();
		return query;
		
	}

	/// <summary>
	/// The subquery reads League, so this must run before League rows are deleted;
	/// Match.deletePlayerLeagueMatches reads League_Match and so must run before this.
	/// </summary>
	public static void deletePlayerLeagueMatches(int playerId)
	{
		string query = string.Format(@"DELETE FROM League_Match where league_id IN (SELECT league_id FROM League WHERE player_id = {0});", playerId);
		Model.sqlDB.ExecuteNonQuery(query);
	}
}
