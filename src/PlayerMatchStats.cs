/*
 * Records one player's figures for one match and reads them back, either as a single stored row or
 * as an average over recent matches. Both read paths go through the DataRow constructor, which
 * also loads the Player and Match by id, so each built object costs two further lookups. The
 * insert and update write the same eleven values in the same argument order; the update uses the
 * player and match ids only to find the row to change.
 */
using System.Data;


public class PlayerMatchStats
{
	private Player player;
	private Match match;
	private int totalChances;
	private int goals;
	private int assists;
	private int passes;
	private int matchRating;
	private int managerRating;
	private int teamRating;
	private int fansRating;
	private int playerFitness;

	public PlayerMatchStats ()
	{
		
	}

	public PlayerMatchStats (Player player, Match match, int totalChances, int goals, int assists, int passes, int matchRating, int managerRating, int teamRating, int fansRating, int playerFitness)
	{
		this.player = player;
		this.match = match;
		this.totalChances = totalChances;
		this.goals = goals;
		this.assists = assists;
		this.passes = passes;
		this.matchRating = matchRating;
		this.managerRating = managerRating;
		this.teamRating = teamRating;
		this.fansRating = fansRating;
		this.playerFitness = playerFitness;
	}

	/// <summary>
	/// Column names must match Player_Match_Stats and every cast expects a non-null integer; the
	/// average query aliases its results to the same names so this constructor can read them
	/// unchanged.
	/// </summary>
	public PlayerMatchStats(DataRow dataRow){
		this.player = Player.loadPlayer((int)dataRow["player_id"]);
		this.match = Match.loadMatch((int)dataRow["match_id"]);
		this.totalChances = (int)dataRow["total_chances"];
		this.goals = (int)dataRow["goals"];
		this.assists = (int)dataRow["assists"];
		this.passes = (int)dataRow["passes"];
		this.matchRating = (int)dataRow["match_rating"];
		this.managerRating = (int)dataRow["manager_rating"];
		this.teamRating = (int)dataRow["team_rating"];
		this.fansRating = (int)dataRow["fans_rating"];
		this.playerFitness = (int)dataRow["player_fitness"];
	}

	/// <summary>
	/// The ids come from the held Player and Match objects, so both must be present before saving.
	/// </summary>
	public void saveNewPlayerMatchStats(){
		string query = string.Format (@"INSERT INTO Player_Match_Stats(player_id,match_id,total_chances,goals,assists,passes,match_rating,
									  manager_rating,team_rating,fans_rating, player_fitness)
									  Values({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10})",
									  player.PlayerId,match.MatchId,totalChances,goals,assists,passes,matchRating,
										           managerRating,teamRating,fansRating, playerFitness);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public void updatePlayerMatchStats(){
		// Placeholders {0} and {1} sit in the WHERE clause and {2} to {10} in SET, so the argument
		// list keeps the same order as the insert.
		string query = string.Format (@"UPDATE Player_Match_Stats 
									  SET 	total_chances={2},goals={3},assists={4},passes={5},match_rating={6},
									  manager_rating={7},team_rating={8},fans_rating={9}, player_fitness={10}
									  WHERE player_id={0} 
									  AND   match_id ={1}",
									  player.PlayerId,match.MatchId,totalChances,goals,assists,passes,matchRating,
										managerRating,teamRating,fansRating, playerFitness);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public static PlayerMatchStats loadPlayerMatchStats(int playerId, int matchId){
		string query = string.Format (@"SELECT * FROM Player_Match_Stats where player_id = {0} AND match_id = {1}", playerId, matchId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		// Expects the row to exist; with no match, Rows[0] throws instead of returning null.
		return new PlayerMatchStats (dataTable.Rows [0]);
	}

	/// <summary>
	/// The player's last nPreviousMatches matches averaged, each figure rounded to a whole number;
	/// the match is the latest of them (the highest match_id).
	/// </summary>
	public static PlayerMatchStats getAvgPlayerMatchStats(int playerId, int nPreviousMatches){
		// The inner query keeps the newest nPreviousMatches rows by player_match_stat_id, then
		// each column is averaged and rounded: goals of 1, 2 and 2 average 1.67 and become 2. With
		// fewer rows than asked it averages what there is; with none, the aggregates come back
		// NULL and the constructor's int casts fail.
		string query = @"SELECT @p0 player_id, max(match_id) match_id, CAST(round(avg(total_chances)) AS INTEGER) total_chances, CAST(round(avg(goals)) AS INTEGER) goals, CAST(round(avg(assists)) AS INTEGER) assists, CAST(round(avg(passes)) AS INTEGER) passes, CAST(round(avg(match_rating)) AS INTEGER) match_rating, CAST(round(avg(manager_rating)) AS INTEGER) manager_rating, CAST(round(avg(team_rating)) AS INTEGER) team_rating, CAST(round(avg(fans_rating)) AS INTEGER) fans_rating, CAST(round(avg(player_fitness)) AS INTEGER) player_fitness FROM (SELECT * FROM Player_Match_Stats where player_id = @p0 ORDER BY player_match_stat_id DESC LIMIT @p1)";
		// Unlike the other queries here, the values are not formatted into the text; they are
		// passed with it for @p0 and @p1.
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query, playerId, nPreviousMatches);
		return new PlayerMatchStats (dataTable.Rows [0]);
	}

	public static void deletePlayerMatchStats(int playerId){
		string query = string.Format (@"DELETE FROM Player_Match_Stats where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}
