/*
 * Builds the fixtures screen for the player's current league and cup. It lists every match
 * involving the player's current team in date order, then scrolls to the first unplayed match.
 * displayFixtureTable runs one UNION query over league and cup matches and turns each row into a
 * LeagueMatch or CupMatch. It hands each one to instantiateRow, which fills a played or unplayed
 * row prefab from the player's point of view. While building rows it records rowCount and
 * firstUnplayedMatchIndex, and the scrollFixtureTable coroutine reads both to pick its scroll
 * target. The obsolete displayFixturesTable instead merges two separate, already ordered lists by
 * day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LeagueFixturesSceneController : MonoBehaviour
{

	public GameObject leagueFixturesContainerPanel;
	public GameObject fixtureRowPlayedPrefab;
	public GameObject fixtureRowNotPlayedPrefab;

	public Sprite matchDrawBG;
	public Sprite matchLostBG;
	public Sprite matchWonBG;

	/// <summary>
	/// Number of rows built so far; after the loop it is the total row count used by the scroll
	/// coroutine.
	/// </summary>
	int rowCount;
	/// <summary>
	/// Zero-based index of the first row whose match is not completed; stays -1 until such a row is
	/// seen.
	/// </summary>
	int firstUnplayedMatchIndex = -1;

	/// <summary>
	/// Exactly one of the two arguments is expected to be non-null; the match, names and day or
	/// round are read from whichever one is given.
	/// </summary>
	private void instantiateRow(LeagueMatch leagueMatch, CupMatch cupMatch) {

		GameObject fixtureRow = null;
		GameObject resultTextBGImageGO = null;

		bool isNotCompleted = false;

		Match match = leagueMatch != null ? leagueMatch.Match : cupMatch.Match;
		Match aggregateScore = null;
		
		if(match.IsCompleted){
			
			fixtureRow = Instantiate(fixtureRowPlayedPrefab);

			// This path depends on the played-row prefab's hierarchy and the child name; unplayed
			// rows leave this null, so they never get a result background.
			resultTextBGImageGO = fixtureRow.transform.GetChild(0).GetChild(0).GetChild(0).FindChild("ResultTextBGImage").gameObject;

			// Only the completed second leg of a cup tie shows an aggregate, which is appended to
			// the score on a new line in brackets.
			if(cupMatch != null && cupMatch.MatchLeg == 2) {
				aggregateScore = cupMatch.getAggregateScore();
			}

		}else{
			fixtureRow = Instantiate(fixtureRowNotPlayedPrefab);
			isNotCompleted = true;
		}
			
		// Parenting the row to the container lets the container's layout place rows in creation
		// order, which matches the query's day order.
		fixtureRow.transform.SetParent(leagueFixturesContainerPanel.transform);

		// The indices rely on the prefab's Text order: 0 day or round, 1 competition name, 2
		// opponent, 3 score, 4 H or A marker.
		Text [] texts = fixtureRow.GetComponentsInChildren<Text>();

		int scoreDiff;

		// Every value is shown from the player's side: the opponent's name, the player's goals
		// first, and a scoreDiff that is positive when the player is ahead.
		if(match.HomeTeam.isCurrentPlayerTeam(GameStateManager.instance.getGameData().Player.PlayerId)){
			texts[0].text = LanguageManager.instance.formatString((leagueMatch != null ? leagueMatch.MatchDay.ToString() : cupMatch.CupRound.ToString()));
			texts[1].text = LanguageManager.instance.formatString((leagueMatch != null ? leagueMatch.League.LeagueName : cupMatch.Cup.CupName));
			texts[2].text = LanguageManager.instance.formatString(match.AwayTeam.TeamNameAbbreviated);
			string result = isNotCompleted ? "-" : match.HomeTeamGoals + " - " + match.AwayTeamGoals;
			texts[3].text = LanguageManager.instance.formatString(result);
			string aggregateResult = aggregateScore != null ? "\n(" + aggregateScore.HomeTeamGoals + " - " + aggregateScore.AwayTeamGoals + ")" : string.Empty;
			texts[3].text += LanguageManager.instance.formatString(aggregateResult);
			texts[4].text = LanguageManager.instance.formatString("H"); 

			scoreDiff = match.HomeTeamGoals - match.AwayTeamGoals;

		}else{

			texts[0].text = LanguageManager.instance.formatString((leagueMatch != null ? leagueMatch.MatchDay.ToString() : cupMatch.CupRound.ToString()));
			texts[1].text = LanguageManager.instance.formatString(leagueMatch != null ? leagueMatch.League.LeagueName : cupMatch.Cup.CupName);
			texts[2].text = LanguageManager.instance.formatString(match.HomeTeam.TeamNameAbbreviated);
			// For an away game the goals are swapped, so home 2, away 1 shows as "1 - 2" and gives
			// scoreDiff -1.
			string result = isNotCompleted ? "-" : match.AwayTeamGoals + " - " + match.HomeTeamGoals;
			texts[3].text = LanguageManager.instance.formatString(result);
			string aggregateResult = aggregateScore != null ? "\n(" + aggregateScore.AwayTeamGoals + " - " + aggregateScore.HomeTeamGoals + ")" : string.Empty;
			texts[3].text += LanguageManager.instance.formatString(aggregateResult);
			texts[4].text = LanguageManager.instance.formatString("A"); 

			scoreDiff = match.AwayTeamGoals - match.HomeTeamGoals;
		}

		// A draw (0) or a loss (below 0) swaps the background sprite. A win keeps the prefab's own
		// sprite.
		if(scoreDiff == 0 && resultTextBGImageGO != null){
			resultTextBGImageGO.GetComponent<Image>().sprite = matchDrawBG;
		}else if(scoreDiff < 0 && resultTextBGImageGO != null){
			resultTextBGImageGO.GetComponent<Image>().sprite = matchLostBG;
		}
		
	}

	// Use this for initialization
	void Start ()
	{
		displayFixtureTable();


	}
	
	[Obsolete("This is an obsolete method")]
	private void displayFixturesTable() {

		// LongConnectionStart and LongConnectionEnd wrap all the database loads below in one long
		// connection.
		Model.sqlDB.LongConnectionStart();

		League league = League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId);
		Cup cup = Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId);

		// 1. Fetch fixtures from Match table
		List<LeagueMatch> leagueMatches = LeagueMatch.getMyLeagueMatchesFromDB(league);

		List<CupMatch> cupMatches = CupMatch.getMyCupMatchesFromDB(cup);
		int cupMatchesSize = cupMatches.Count;
		int cupMatchesCount = 0;

		UtilsGeneral.deleteChildren(leagueFixturesContainerPanel);

		// 2. Show fixtures from both Tables for that season ordered by day and if playerTeam_id = homeTea or awayTea
		foreach (LeagueMatch leagueMatch in leagueMatches) {

			// This merge assumes both lists are sorted by day, so every cup match whose
			// PreMatchDay comes before this league day is emitted first.
			while(cupMatchesCount < cupMatchesSize && cupMatches[cupMatchesCount].PreMatchDay < leagueMatch.MatchDay) {
				instantiateRow(null, cupMatches[cupMatchesCount]);
				cupMatchesCount++;
			}
			instantiateRow(leagueMatch, null);
		}

		// Emits any cup matches dated after the last league match.
		while(cupMatchesCount < cupMatchesSize) {
			instantiateRow(null, cupMatches[cupMatchesCount]);
			cupMatchesCount++;
		}



		UtilsGeneral.setScrollContainerHeightLeagueTable(leagueFixturesContainerPanel, 1.4f);

		StartCoroutine (AnimationManager.animateLeagueTable (leagueFixturesContainerPanel));

		Model.sqlDB.LongConnectionEnd();

	}

	private void displayFixtureTable() {
		Model.sqlDB.LongConnectionStart();
		
		League league = League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId);
		Cup cup = Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId);

		// The UNION keeps matches where the player's current team is home or away, in the current
		// league or current cup. League rows get constant 0 for cup_round and match_leg, and cup
		// rows use pre_match_day as match_day, so the combined set sorts on one day column.
		string query = string.Format(@"SELECT LM.match_id match_id, LM.league_id competition_id, LM.match_day match_day, 0 AS cup_round, 0 AS match_leg
		FROM League_Match LM JOIN Match M ON LM.match_id = M.match_id 
				             JOIN Team T1 ON  M.home_team_id = T1.team_id 
				             JOIN Team T2 ON M.away_team_id = T2.team_id 
				             JOIN Player_Team PT ON PT.team_id=T1.team_id OR PT.team_id=T2.team_id
				             JOIN League L ON LM.league_id = L.league_id AND PT.player_id = L.player_id
		WHERE PT.is_current_team = 1 AND PT.player_id = {0} AND L.is_current_league = 1
		UNION SELECT CM.match_id match_id, CM.cup_id competition_id, CM.pre_match_day match_day, CM.cup_round cup_round, CM.match_leg match_leg
		FROM cup_Match CM JOIN Match M ON CM.match_id = M.match_id 
				             JOIN Team T1 ON  M.home_team_id = T1.team_id 
				             JOIN Team T2 ON M.away_team_id = T2.team_id 
				             JOIN Player_Team PT ON PT.team_id=T1.team_id OR PT.team_id=T2.team_id
				             JOIN Cup C ON CM.cup_id = C.cup_id AND PT.player_id = C.player_id
		WHERE PT.is_current_team = 1 AND PT.player_id = {0} AND C.is_current_cup = 1
		ORDER BY match_day ASC;"
		, GameStateManager.instance.getGameData().Player.PlayerId);
		
		DataTable leagueFixturesTable = Model.sqlDB.ExecuteQuery(query);
		
		// 2. Show fixtures from both Tables for that season ordered by day and if playerTeam_id = homeTea or awayTea
		foreach (DataRow leagueFixtureRow in leagueFixturesTable.Rows) {

			// These direct (int) unboxing casts need each column to come back as Int32; any other
			// boxed type throws InvalidCastException.
			int matchId = (int)leagueFixtureRow["match_id"];
			int competitionId = (int)leagueFixtureRow["competition_id"];
			int matchDay = (int)leagueFixtureRow["match_day"];
			int cupRound = (int)leagueFixtureRow["cup_round"];
			int matchLeg = (int)leagueFixtureRow["match_leg"];

			// Both values being 0 marks a row from the league half of the query, so cup rows are
			// expected to have a non-zero round or leg.
			if(cupRound == 0 && matchLeg == 0) {
				LeagueMatch leagueMatch = new LeagueMatch(matchId, league, matchDay);
				instantiateRow(leagueMatch, null);
				// rowCount is read before it is incremented, so the stored value is this row's
				// zero-based index.
				if(!leagueMatch.Match.IsCompleted && firstUnplayedMatchIndex == -1) {
					firstUnplayedMatchIndex = rowCount;
				}
			} else {
				CupMatch cupMatch = new CupMatch(matchId, cup, cupRound, matchLeg, matchDay);
				instantiateRow(null, cupMatch);
				if(!cupMatch.Match.IsCompleted && firstUnplayedMatchIndex == -1) {
					firstUnplayedMatchIndex = rowCount;
				}
			}
			rowCount++;
		}
		
		UtilsGeneral.setScrollContainerHeightLeagueTable(leagueFixturesContainerPanel, 1.4f);
		
		StartCoroutine (AnimationManager.animateLeagueTable (leagueFixturesContainerPanel));

		// StartCoroutine runs the coroutine up to its first yield straight away, so rowCount and
		// firstUnplayedMatchIndex must already be final here.
		StartCoroutine (scrollFixtureTable());


		Model.sqlDB.LongConnectionEnd();
	}

	IEnumerator scrollFixtureTable() {
		GameObject tableScrollMaskPanel = GameObject.Find("TableScrollMaskPanel");

		// The target is a ScrollRect normalized position, where 1 is the top and 0 the bottom.
		// With 11 rows and the first unplayed at index 3, (11-1-3)/10 = 0.7.
		float lerpTarget = (float)(rowCount - 1 - firstUnplayedMatchIndex)/(float)(rowCount - 1);

		// The view starts at the top, and after a 0.75 s pause it eases down toward the target.
		tableScrollMaskPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		
		yield return new WaitForSeconds(0.75f);
		
		// Each step moves 5% of the remaining distance every 0.08 s. It stops once within 0.05
		// above the target, so it only ever scrolls downward.
		while(tableScrollMaskPanel.GetComponent<ScrollRect>().verticalNormalizedPosition > lerpTarget + 0.05f) {			
			tableScrollMaskPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = Mathf.Lerp(tableScrollMaskPanel.GetComponent<ScrollRect>().verticalNormalizedPosition, lerpTarget, 0.05f);
			yield return new WaitForSeconds(0.08f);
		}
	}

	
	// Update is called once per frame
	void Update ()
	{
	}
}
