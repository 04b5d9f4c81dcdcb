/*
 * Maps League rows to objects and builds a player's season: newPlayerLeague clears the old current
 * league, inserts a new one, adds its teams as LeagueTeam rows, then generates fixtures as Match
 * and LeagueMatch rows. All SQL runs through Model.sqlDB with values formatted into the text, and
 * several methods return that text. Loading a League also loads its Player with a further query.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;
using System.Linq;

public class League
{
	private int leagueId;
	private string leagueName;
	private string country;
	private int division;
	private int year;
	private int numberOfTeams;
	private bool isCurrentLeague;
	private Player player;
	
	public League()
	{
		
	}
	
	public League(int leagueId, string leagueName, string country, int division, int year, int numberOfTeams, bool isCurrentLeague, Player player)
	{
		this.leagueId = leagueId;
		this.leagueName = leagueName;
		this.country = country;
		this.division = division;
		this.year = year;
		this.numberOfTeams = numberOfTeams;
		this.isCurrentLeague = isCurrentLeague;
		this.player = player;
	}
	
	/// <summary>
	/// The casts unbox, so the integer columns must come back as int; any is_current_league value
	/// other than 1 reads as false.
	/// </summary>
	public League(DataRow dataRow)
	{
		this.leagueId = (int)dataRow["league_id"];
		this.leagueName = (string)dataRow["league_name"];
		this.country = (string)dataRow["country"];
		this.division = (int)dataRow["division"];
		this.year = (int)dataRow["year"];
		this.numberOfTeams = (int)dataRow["number_of_teams"];
		var isCurLeagueNum = (int)dataRow["is_current_league"];
		if (isCurLeagueNum == 1)
			this.isCurrentLeague = true;
		else
			this.isCurrentLeague = false;
		
		this.player = Player.loadPlayer((int)dataRow["player_id"]);
	}
	
	public int LeagueId
	{
		get { return leagueId; }
		set { leagueId = value; }
	}
	
	public string LeagueName
	{
		get { return leagueName; }
		set { leagueName = value; }
	}

	public string Country
	{
		get { return country; }
		set { country = value; }
	}

	public int Division
	{
		get { return division; }
		set { division = value; }
	}

	public int Year
	{
		get { return year; }
		set { year = value; }
	}

	public int NumberOfTeams
	{
		get { return numberOfTeams; }
		set { numberOfTeams = value; }
	}

	public bool IsCurrentLeague
	{
		get { return isCurrentLeague; }
		set { isCurrentLeague = value; }
	}
	
	public Player Player
	{
		get { return player; }
		set { player = value; }
	}

	/// <summary>
	/// With no matching row, Rows[0] throws IndexOutOfRangeException rather than returning null.
	/// </summary>
	public static League loadLeague(int leagueId)
	{
		string query = string.Format("SELECT * FROM League where league_id = {0};", leagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return new League(result.Rows[0]);
	}

	/// <summary>
	/// True only for exactly one league row; zero or two rows both give false.
	/// </summary>
	public static bool isFirstLeague(int playerId)
	{
		string query = string.Format("SELECT COUNT(league_id) noOfLeagues FROM League where player_id = {0};", playerId);
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return (int)result.Rows[0]["noOfLeagues"] == 1 ? true : false;
	}

	/// <summary>
	/// Null when no league is flagged current for the player.
	/// </summary>
	public static League loadCurrentLeague(int playerId)
	{
		string query = string.Format("SELECT * FROM League where player_id={0} AND is_current_league = 1;", playerId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return result.Rows.Count > 0 ? new League(result.Rows[0]) : null ;
	}

	/// <summary>
	/// The new id is read back as the table's largest league_id, so no other League insert may come
	/// between the insert and that read. Returns the SQL it ran.
	/// </summary>
	public string insertNewLeague()
	{
		string query = string.Format("INSERT INTO League (league_name,country,division,year,number_of_teams,is_current_league,player_id) values('{0}','{1}',{2},{3},{4},{5},{6});",
		                             escapeSql(leagueName), escapeSql(country), division, year, numberOfTeams, isCurrentLeague ? 1 : 0, player.PlayerId);
		Model.sqlDB.ExecuteNonQuery (query);
		this.leagueId = Model.getMaxValue("League", "league_id");
		return query;
	}

	/// <summary>
	/// Doubles single quotes for use inside a quoted SQL literal, so O'Neil becomes O''Neil; null
	/// becomes an empty string.
	/// </summary>
	private static string escapeSql(string value)
	{
		return (value ?? string.Empty).Replace("'", "''");
	}

	/// <summary>
	/// Writes only the stored flag; the parameter shadows the field, which keeps its old value in
	/// memory.
	/// </summary>
	public string updateLeagueStatus(bool isCurrentLeague)
	{
		string query = string.Format("UPDATE League SET is_current_league={0} WHERE player_id={1} AND league_id={2};", isCurrentLeague ? 1 : 0, player.PlayerId, leagueId);
		Model.sqlDB.ExecuteNonQuery(query);
		return query;
	}

	public void updateLeague()
	{
		string query = string.Format("UPDATE League SET number_of_teams={0} where league_id={1};", numberOfTeams, leagueId);

		Model.sqlDB.ExecuteNonQuery(query);
	}

	public static void getLeagueTableFromDB()
	{	
	}

	public int numberOfCompletedMatches()
	{
		string query = string.Format("SELECT count(LM.match_id) no_of_completed_matches FROM League_Match LM join Match M on M.match_id = LM.match_id where M.is_completed = 1 AND LM.league_id = {0} ;", leagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		
		return (int)result.Rows[0]["no_of_completed_matches"];
	}

	public int numberOfCompletedMatchesMyTeam()
	{
		string query = string.Format("SELECT count(LM.match_id) no_of_completed_matches FROM League_Match LM join Match M on M.match_id = LM.match_id JOIN Team T on T.team_id = M.home_team_id OR T.team_id = M.away_team_id JOIN Player_Team PT on T.team_id=PT.team_id WHERE PT.is_current_team = 1 AND PT.player_id = {0} AND M.is_completed = 1 AND LM.league_id = {1} ;", player.PlayerId, leagueId);
		
		DataTable result = Model.sqlDB.ExecuteQuery(query);
		
		return (int)result.Rows[0]["no_of_completed_matches"];
	}

	/// <summary>
	/// Order matters: the old league is cleared so only the new one is current, the league is
	/// inserted so its id exists for the LeagueTeam rows, and teams are inserted before the
	/// schedule reads them back.
	/// </summary>
	public static League newPlayerLeague(Player player, Team team, List<Team> moreTeams = null)
	{
		League existingLeague = loadCurrentLeague(player.PlayerId);
		if (existingLeague != null)
			existingLeague.updateLeagueStatus(false);
		
		int noOfTeams = 20;
		// Country England and division 2 give ENG - DIV 2 after ToUpper; a country shorter than
		// three characters makes Substring throw.
		string name = team.TeamCountry.Substring(0, 3) + " - DIV " + team.Division;

		League newLeague = new League(1, name.ToUpper(), team.TeamCountry, team.Division, player.GameTime.Year, noOfTeams, true, player);
		newLeague.insertNewLeague();

		// Get closest division teams and insert
		List<Team> localTeams = Team.getNTeams(team.Division, noOfTeams, team.TeamCountry, false, team);
		
		// Among up to four leading local teams, skipping the player's own team, one is replaced by
		// moreTeams[j] when its TeamScore is higher; j also advances when that team is already
		// present, and the loop stops once j reaches three.
		int j = 0;
		if (moreTeams != null)
		{
			for (int i = 0; i < 4 && j < 3; i++)
			{
				if (localTeams[i].TeamId != team.TeamId)
				{
					if (localTeams[i].TeamScore > moreTeams[j].TeamScore) {
						localTeams[i] = moreTeams[j];
						j++;
					}
					else if (localTeams[i].TeamId == moreTeams[j].TeamId)
						j++;
				}
			}
		}


		for (int i = localTeams.Count-1; i >= 0; i--)
		{
			LeagueTeam leagueTeam = new LeagueTeam(
					localTeams[i],
					newLeague,
					0, 0, 0, 0, 0, 0, 0, 0);
			leagueTeam.insertNewLeagueTeam();
		}

		//Generate schedule tables

		if (UserInfoManager.instance != null)
			UserInfoManager.instance.generateLeagueScheduleDB(newLeague);
		else
			newLeague.generateLeagueScheduleDB();

		return newLeague;
	}



	/// <summary>
	/// Round robin by rotation: index k of one half plays index k of the other, and after each two
	/// match days halfOne[0] stays fixed while the rest turn one place. Four teams A,B,C,D start as
	/// [A,B] and [D,C] (A-D, B-C) and next give [A,D] and [C,B] (A-C, D-B). Taking Count/2 for both
	/// halves leaves the last of an odd count out. Everything runs in one transaction.
	/// </summary>
	public void generateLeagueScheduleDB()
	{
		Model.sqlDB.TransactionStart();
		
		List<LeagueTeam> leagueTeams = LeagueTeam.getAllLeagueTeams(this);
		List<LeagueTeam> leagueTeamsHalfOne = new List<LeagueTeam>(leagueTeams.GetRange(0, leagueTeams.Count / 2));
		List<LeagueTeam> leagueTeamsHalfTwo = new List<LeagueTeam>(leagueTeams.GetRange(leagueTeams.Count / 2, leagueTeams.Count / 2));
		leagueTeamsHalfTwo.Reverse();
		
		List<LeagueTeam> leagueTeamsHalfOneAtStart = new List<LeagueTeam>(leagueTeamsHalfOne);
		
		List<LeagueTeam> leagueTeamsHalfTwoAtStart = new List<LeagueTeam>(leagueTeamsHalfTwo);
		
		bool isNewRound = false;
		bool firstRoundOfDraws = true;
		
		List<int> matchDaySlots = new List<int>(Constants.Simulation.MATCH_DAYS_PER_LEAGUE);
		for (int i = 0; i < Constants.Simulation.MATCH_DAYS_PER_LEAGUE; i++) {
			matchDaySlots.Add(i);
		}
		
		// insertNewMatch does not write match_id, so the LeagueMatch rows line up with their Match
		// rows only if the table assigns ids in this same sequence.
		int matchCount = Model.nextSequenceNumber("Match");
		while (matchDaySlots.Count != 0) {
			// Odd draws step down one, so while the slot count stays even the chosen slot is an
			// even day d paired with d+1: with slots [0,1,2,3], a draw of 3 fills days 2 and 3.
			int index = CommonUtils.getNextRandomInt(matchDaySlots.Count);
			if (index % 2 != 0)
				index--;
			// At 38 remaining slots the halves return to their starting lists and home and away
			// swap, so the pairings repeat reversed; the saved lists themselves are reused, so
			// later rotations change them as well.
			if (matchDaySlots.Count == 38) {
				leagueTeamsHalfOne = leagueTeamsHalfOneAtStart;
				leagueTeamsHalfTwo = leagueTeamsHalfTwoAtStart;
				firstRoundOfDraws = false;
			}
			
			int matchDayNum = matchDaySlots.ElementAt(index);
			
			isNewRound = true;
			// Day d uses indices 0 to MATCHES_PER_DAY−1 of each half and day d+1 the next
			// MATCHES_PER_DAY, so each half needs twice that many teams.
			matchCount = matchDayMatches(matchCount, isNewRound, matchDayNum, leagueTeamsHalfOne, leagueTeamsHalfTwo, this, firstRoundOfDraws);
			matchDayNum++;
			isNewRound = false;
			matchCount = matchDayMatches(matchCount, isNewRound, matchDayNum, leagueTeamsHalfOne, leagueTeamsHalfTwo, this, firstRoundOfDraws);
			
			leagueTeamsHalfOne.Insert(1, leagueTeamsHalfTwo[0]);
			leagueTeamsHalfTwo.Add(leagueTeamsHalfOne[leagueTeamsHalfOne.Count - 1]);
			
			leagueTeamsHalfOne.RemoveAt(leagueTeamsHalfOne.Count - 1);
			leagueTeamsHalfTwo.RemoveAt(0);
			// index+1 is removed first so index still points at the even slot.
			matchDaySlots.RemoveAt(index + 1);
			matchDaySlots.RemoveAt(index);
		}
		
		Model.sqlDB.TransactionCommit();
	}
	
	/// <summary>
	/// Returns the next match id to use; each Match is inserted before the LeagueMatch that refers
	/// to it.
	/// </summary>
	private int matchDayMatches(int matchCount, bool isNewRound, int matchDayNum, List<LeagueTeam> teams1, List<LeagueTeam> teams2, League league, bool isFirstRoundOfDraws)
	{
		for (int i = 0; i < Constants.Simulation.MATCHES_PER_DAY; i++) {
			int index = (isNewRound ? 0 : 1) * Constants.Simulation.MATCHES_PER_DAY + i;
			
			Match m = null;
			if (isFirstRoundOfDraws) {
				m = new Match(matchCount, teams1[index].Team, teams2[index].Team, 0, 0, false);					
			} else {
				m = new Match(matchCount, teams2[index].Team, teams1[index].Team, 0, 0, false);		
			}
			m.insertNewMatch();
			
			LeagueMatch leagueMatch = new LeagueMatch(m, league, matchDayNum);
			leagueMatch.insertNewLeagueMatch();
			matchCount++;
		}
		return matchCount;
	}

	/// <summary>
	/// When GameTime.getTimeInWeeks() is at most 3, for each of the player's first three matches
	/// against a higher-scored opponent, swaps match days with a match from the first half of the
	/// schedule whose opponent scores lower than the player's team. Every listed match includes
	/// that team, so the score test effectively checks the opponent.
	/// </summary>
	public static void changeMatchDaysToForceWin()
	{
		if (GameStateManager.instance.getGameData ().Player.GameTime.getTimeInWeeks () <= 3) {
						League l = loadCurrentLeague (GameStateManager.instance.getGameData ().Player.PlayerId);
						//Get next matches
						List<LeagueMatch> schedule = LeagueMatch.getMyLeagueMatchesFromDB (l);
						int myTeamId = Team.getCurrentPlayerTeamId (GameStateManager.instance.getGameData ().Player.PlayerId);
		
						int halfOfSchedule = (schedule.Count / 2);
						// index is shared across the three iterations and only decreases; with 38
						// matches it starts at 18.
						int index = halfOfSchedule - 1;
						for (int i = 0; i < 3; i++) {
								Team opposite = schedule [i].Match.HomeTeam.TeamId == myTeamId ? schedule [i].Match.AwayTeam : schedule [i].Match.HomeTeam;
								Team home = myTeamId == schedule [i].Match.HomeTeam.TeamId ? schedule [i].Match.HomeTeam : schedule [i].Match.AwayTeam;
				
								if (home.TeamScore < opposite.TeamScore) {
										bool toBeChanged = true;
										while (index > i && toBeChanged) {
												if (schedule [index].Match.HomeTeam.TeamScore < home.TeamScore || schedule [index].Match.AwayTeam.TeamScore < home.TeamScore) {
														// Only the stored match days swap; the in-memory
														// schedule keeps the old ones.
														int tempMatchDay = schedule [index].MatchDay;
														int tempMatchDay2 = schedule [i].MatchDay;
							
														LeagueMatch.updateLeagueMatchDayFromDB (schedule [index].Match.MatchId, schedule [index].League.leagueId, tempMatchDay2);
														LeagueMatch.updateLeagueMatchDayFromDB (schedule [i].Match.MatchId, schedule [i].League.leagueId, tempMatchDay);
														toBeChanged = false;
												}
												index--;
										}
								}
						}
				}
	}



	/// <summary>
	/// One plus the count of teams with strictly more points, so ties share a place: with 30, 30
	/// and 28 points the positions are 1, 1 and 3.
	/// </summary>
	public static  int currentLeaguePosition()
	{
		int playerId = GameStateManager.instance.getGameData().Player.PlayerId;
		int teamId = Team.getCurrentPlayerTeam(playerId).TeamId;

		string query = 	string.Format(@"SELECT count(*) `position` FROM League_Team LT
										 JOIN League L on L.league_id = LT.league_id
										WHERE points > (SELECT points FROM League_Team WHERE team_id = {0} AND league_id = L.league_id)
										  AND L.is_current_league = 1
										  AND L.player_id = {1};", teamId, playerId);

		DataTable result = Model.sqlDB.ExecuteQuery(query);
		return (int)result.Rows[0]["position"] + 1;
	}

	/// <summary>
	/// Other delete methods select their rows through League, so they must run before this one.
	/// </summary>
	public static void deletePlayerLeagues(int playerId)
	{
		string query = string.Format(@"DELETE FROM League where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery(query);
	}
}
