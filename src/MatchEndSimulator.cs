using System.Data;
using System.Collections.Generic;

/// <summary>
/// Gives the unplayed matches of a game day a simulated result drawn from the teams' strength
/// (Team score) and records it like a played match. A game day is a league round: the match day
/// given and its partner day (2k with 2k+1), as in LeagueMatch.getLeagueMatchDayFromDB.
/// Only matches not yet completed are touched, so the player's own match must be saved first;
/// matches of the player's team still open on that day (e.g. the rounds a newly joined team
/// missed, ClubContract.acceptClubContract) are simulated as well.
/// </summary>
public class MatchEndSimulator
{
	// Scoring chances per side in 90 minutes and in extra time. At equal strength a chance goes
	// in with 27% at home and 22% away: about 1.6 - 1.3 goals a match.
	private const int CHANCES_PER_MATCH = 6;
	private const int CHANCES_IN_EXTRA_TIME = 2;
	private const int HOME_ADVANTAGE_PERCENT = 10;

	/// <summary>
	/// Simulates the league round holding matchDay and updates League_Team through
	/// LeagueMatch.updatePostMatch.
	/// </summary>
	public void simulateLeagueMatchesOfCurrentGameDay(League league, int matchDay)
	{
		string query = @"SELECT LM.match_id, LM.match_day FROM League_Match LM
							JOIN Match M ON LM.match_id = M.match_id
						WHERE LM.league_id = @p0
						  AND (LM.match_day = @p1 OR LM.match_day = @p2)
						  AND M.is_completed = 0
						ORDER BY LM.match_day, LM.match_id;";
		DataTable result = Model.sqlDB.ExecuteQuery(query, league.LeagueId, matchDay, CupMatch.partnerMatchDay(matchDay));

		Model.sqlDB.TransactionStart();
		try {
			foreach (DataRow dataRow in result.Rows) {
				LeagueMatch leagueMatch = new LeagueMatch((int)dataRow["match_id"], league, (int)dataRow["match_day"]);
				addGoals(leagueMatch.Match, CHANCES_PER_MATCH);
				// Marks the match completed and saves it with both League_Team rows.
				leagueMatch.updatePostMatch();
			}
			Model.sqlDB.TransactionCommit();
		} catch {
			Model.sqlDB.TransactionRollback();
			throw;
		}
	}

	/// <summary>
	/// Simulates the cup matches of the league round holding matchDay. A deciding leg (leg 2, or
	/// the one-match final) left level on aggregate goes to extra time, whose goals count in its
	/// score, then to penalties, whose winner is recorded with one more goal, so the stored scores
	/// always decide the tie (Cup.cupRoundWinningTeams). Drawing the next round is left to the
	/// caller.
	/// </summary>
	public void simulateCupMatchesOfCurrentGameDay(Cup cup, int matchDay)
	{
		List<CupMatch> cupMatches = CupMatch.getCupMatchesOnMatchDayFromDB(cup, matchDay);

		Model.sqlDB.TransactionStart();
		try {
			foreach (CupMatch cupMatch in cupMatches) {
				Match m = cupMatch.Match;
				if (m.IsCompleted)
					continue;
				addGoals(m, CHANCES_PER_MATCH);

				if (cupMatch.MatchLeg == 2) {
					// getAggregateScore sums this in-memory leg with the stored first leg; what the
					// first leg adds stays the same through extra time.
					Match aggregate = cupMatch.getAggregateScore();
					int firstLegHomeGoals = aggregate.HomeTeamGoals - m.HomeTeamGoals;
					int firstLegAwayGoals = aggregate.AwayTeamGoals - m.AwayTeamGoals;
					if (firstLegHomeGoals + m.HomeTeamGoals == firstLegAwayGoals + m.AwayTeamGoals) {
						addGoals(m, CHANCES_IN_EXTRA_TIME);
					}
					if (firstLegHomeGoals + m.HomeTeamGoals == firstLegAwayGoals + m.AwayTeamGoals) {
						if (CommonUtils.getNextRandomInt(100) < strengthSharePercent(m.HomeTeam, m.AwayTeam))
							m.HomeTeamGoals += 1;
						else
							m.AwayTeamGoals += 1;
					}
				}
				m.IsCompleted = true;
				m.saveMatch();
			}
			Model.sqlDB.TransactionCommit();
		} catch {
			Model.sqlDB.TransactionRollback();
			throw;
		}
	}

	/// <summary>
	/// Adds the goals of the given number of chances per side to the match's score.
	/// </summary>
	private static void addGoals(Match m, int chances)
	{
		m.HomeTeamGoals += simulateGoals(m.HomeTeam, m.AwayTeam, true, chances);
		m.AwayTeamGoals += simulateGoals(m.AwayTeam, m.HomeTeam, false, chances);
	}

	/// <summary>
	/// The team's share of the two teams' scores in percent (50 when both are 0 or less).
	/// </summary>
	private static int strengthSharePercent(Team team, Team opponent)
	{
		int teamScore = System.Math.Max(team.TeamScore, 0);
		int opponentScore = System.Math.Max(opponent.TeamScore, 0);
		if (teamScore + opponentScore == 0)
			return 50;
		return (int)System.Math.Round(100.0 * teamScore / (teamScore + opponentScore));
	}

	/// <summary>
	/// Goals from the given number of chances, each scoring with half the team's strength share,
	/// raised at home and lowered away by HOME_ADVANTAGE_PERCENT: 900 against 300 at home scores
	/// about 2.4 a match, 300 against 900 away about 0.6.
	/// </summary>
	private static int simulateGoals(Team team, Team opponent, bool isHome, int chances)
	{
		int percent = strengthSharePercent(team, opponent) / 2;
		percent = percent * (100 + (isHome ? HOME_ADVANTAGE_PERCENT : -HOME_ADVANTAGE_PERCENT)) / 100;
		int goals = 0;
		for (int i = 0; i < chances; i++) {
			if (CommonUtils.getNextRandomInt(100) < percent)
				goals++;
		}
		return goals;
	}
}
