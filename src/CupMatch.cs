using System.Data;
using System.Collections.Generic;

/// <summary>
/// Links a Match to a Cup: its round (teams left, 2 = final), its leg (1 or 2, leg 2 decides on
/// aggregate and the one-match final is stored as leg 2) and the league match day it is played
/// on, ahead of that day's league match. The counterpart of LeagueMatch.
/// A league round is the pair of match days 2k and 2k+1 (every team plays once in it, see
/// LeagueMatch.getLeagueMatchDayFromDB); cup matches sit on the even day, and a match day given
/// to the lookups below stands for its whole pair.
/// </summary>
public class CupMatch
{
	private Match match;
	private Cup cup;
	private int cupRound;
	private int matchLeg;
	private int preMatchDay;

	public CupMatch(int matchId, Cup cup, int cupRound, int matchLeg, int matchDay)
	{
		this.match = Match.loadMatch(matchId);
		this.cup = cup;
		this.cupRound = cupRound;
		this.matchLeg = matchLeg;
		this.preMatchDay = matchDay;
	}

	/// <summary>
	/// Loads the Match and its teams; the Cup is the one the row was queried for.
	/// </summary>
	public CupMatch(DataRow dataRow, Cup cup)
		: this((int)dataRow["match_id"], cup, (int)dataRow["cup_round"], (int)dataRow["match_leg"], (int)dataRow["pre_match_day"])
	{
	}

	public Match Match
	{
		get { return match; }
	}

	public Cup Cup
	{
		get { return cup; }
	}

	public int CupRound
	{
		get { return cupRound; }
	}

	public int MatchLeg
	{
		get { return matchLeg; }
	}

	public int PreMatchDay
	{
		get { return preMatchDay; }
	}

	/// <summary>
	/// The tie's score over both legs, seen from this match: HomeTeam/AwayTeam are this match's
	/// teams and each side's goals are summed over the two legs. IsCompleted is true when both
	/// legs are. For the one-match final it is the match's own score.
	/// </summary>
	public Match getAggregateScore()
	{
		return aggregateOf(getCupRoundMatchesFromDB(cup, cupRound));
	}

	internal Match aggregateOf(List<CupMatch> roundMatches)
	{
		int homeGoals = match.HomeTeamGoals;
		int awayGoals = match.AwayTeamGoals;
		bool isCompleted = match.IsCompleted;
		foreach (CupMatch other in roundMatches) {
			if (other.MatchLeg != matchLeg && other.Match.HomeTeam.TeamId == match.AwayTeam.TeamId && other.Match.AwayTeam.TeamId == match.HomeTeam.TeamId) {
				homeGoals += other.Match.AwayTeamGoals;
				awayGoals += other.Match.HomeTeamGoals;
				isCompleted = isCompleted && other.Match.IsCompleted;
			}
		}
		return new Match(match.MatchId, match.HomeTeam, match.AwayTeam, homeGoals, awayGoals, isCompleted);
	}

	internal static int partnerMatchDay(int matchDay)
	{
		// Same pairing as LeagueMatch.getLeagueMatchDayFromDB: 4 with 5, 5 with 4.
		return (matchDay % 2 == 0) ? (matchDay + 1) : (matchDay - 1);
	}

	private static List<CupMatch> createCupMatchesList(DataTable result, Cup cup)
	{
		List<CupMatch> matches = new List<CupMatch>();
		foreach (DataRow dataRow in result.Rows) {
			matches.Add(new CupMatch(dataRow, cup));
		}
		return matches;
	}

	internal static List<CupMatch> getCupRoundMatchesFromDB(Cup cup, int cupRound)
	{
		string query = "SELECT * FROM Cup_Match WHERE cup_id = @p0 AND cup_round = @p1 ORDER BY match_leg, match_id;";
		return createCupMatchesList(Model.sqlDB.ExecuteQuery(query, cup.CupId, cupRound), cup);
	}

	/// <summary>
	/// Every cup match, played or not, of the league round holding matchDay, by match id.
	/// </summary>
	public static List<CupMatch> getCupMatchesOnMatchDayFromDB(Cup cup, int matchDay)
	{
		if (cup == null)
			return new List<CupMatch>();
		string query = "SELECT * FROM Cup_Match WHERE cup_id = @p0 AND (pre_match_day = @p1 OR pre_match_day = @p2) ORDER BY match_id;";
		return createCupMatchesList(Model.sqlDB.ExecuteQuery(query, cup.CupId, matchDay, partnerMatchDay(matchDay)), cup);
	}

	/// <summary>
	/// All cup matches of the player's current team in this cup, by day.
	/// </summary>
	public static List<CupMatch> getMyCupMatchesFromDB(Cup cup)
	{
		if (cup == null)
			return new List<CupMatch>();
		int teamId = Team.getCurrentPlayerTeamId(cup.PlayerId);
		string query = @"SELECT CM.* FROM Cup_Match CM
							JOIN Match M ON CM.match_id = M.match_id AND (M.home_team_id = @p1 OR M.away_team_id = @p1)
						WHERE CM.cup_id = @p0
						ORDER BY CM.pre_match_day, CM.match_leg;";
		return createCupMatchesList(Model.sqlDB.ExecuteQuery(query, cup.CupId, teamId), cup);
	}

	/// <summary>
	/// The player's unplayed cup match due in the league round holding matchDay (an overdue one
	/// from an earlier day is returned too), or null; it is played before that round's league
	/// match. With matchDay -1 (no league match left): the next unplayed one on any day.
	/// </summary>
	public static CupMatch getMyCupMatchOnMatchDayFromDB(Cup cup, int matchDay = -1)
	{
		if (cup == null)
			return null;
		int lastDay = matchDay < 0 ? int.MaxValue : System.Math.Max(matchDay, partnerMatchDay(matchDay));
		int teamId = Team.getCurrentPlayerTeamId(cup.PlayerId);
		string query = @"SELECT CM.* FROM Cup_Match CM
							JOIN Match M ON CM.match_id = M.match_id AND (M.home_team_id = @p1 OR M.away_team_id = @p1)
						WHERE CM.cup_id = @p0
						  AND M.is_completed = 0
						  AND CM.pre_match_day <= @p2
						ORDER BY CM.pre_match_day, CM.match_leg
						LIMIT 1;";
		DataTable result = Model.sqlDB.ExecuteQuery(query, cup.CupId, teamId, lastDay);
		return result.Rows.Count > 0 ? new CupMatch(result.Rows[0], cup) : null;
	}

	/// <summary>
	/// The player's next unplayed cup match on any day, or null when none is left (knocked out,
	/// cup over, or the next round not drawn yet).
	/// </summary>
	public static CupMatch getMyNotCompletedCupMatchFromDB(Cup cup)
	{
		return getMyCupMatchOnMatchDayFromDB(cup);
	}

	/// <summary>
	/// Removes the player's Cup_Match rows, like LeagueMatch.deletePlayerLeagueMatches; run
	/// Match.deletePlayerCupMatches before it and Cup.deletePlayerCups after it.
	/// </summary>
	public static void deletePlayerCupMatches(int playerId)
	{
		Model.sqlDB.ExecuteNonQuery("DELETE FROM Cup_Match WHERE cup_id IN (SELECT cup_id FROM Cup WHERE player_id = @p0);", playerId);
	}
}
