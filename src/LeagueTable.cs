/*
 * Runs the league table scene. On Start it checks whether the season is over, draws the current
 * league's standings and scrolls to the player's team. When the season is over it also shows the
 * new-league button, refills energy and re-rolls the player's team score from its final position.
 * Start looks up the two panels by name before displayLeagueTable uses them. initTableRow stores
 * myTeamPosition, which displayLeagueTable then reads to set the scroll. onStartNewLeagueClick
 * generates a new league and moves to the Stats scene.
 */
using System.Data;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeagueTable : MonoBehaviour
{

	GameObject tableScrollMaskPanel;
	GameObject leagueTablePanel;

	public GameObject leagueTableRowPrefab;

	public Sprite myTeamBackgroundSprite;

	/// <summary>
	/// One-based table position of the player's team, set by initTableRow. If the team never
	/// appears, it stays 0.
	/// </summary>
	int myTeamPosition;


	public GameObject backButtonPanel;
	public GameObject startNewLeagueButtonPanel;

	// Use this for initialization
	void Start ()
	{

		LoggingUtils.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " - LeagueTable:Start()");

		Model.sqlDB.LongConnectionStart();

		// The season check and every database call below sit inside one long connection, which is
		// closed at the end of Start.
		bool isSeasonComplete = StartMatchManager.isSeasonComplete();

		// At season end the back button is replaced by the start-new-league button, and energy is
		// refilled to its maximum and saved.
		if(isSeasonComplete) {
			backButtonPanel.SetActive(false);
			startNewLeagueButtonPanel.SetActive(true);

			// Replenish Player Energy
			GameStateManager.instance.getGameData().Player.Energy = Constants.MaxThreshold.Player.ENERGY;
			GameStateManager.instance.getGameData().Player.savePlayer();

			NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.league_complete, GameStateManager.instance.getGameData().Player.PlayerId));
		}
		// Any offered contract queues both the transfer-offer and selected-for-cup news dialogs.
		if(ClubContract.getAllOfferedContractsCount(GameStateManager.instance.getGameData().Player.PlayerId) > 0) {
			NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.transfer_offer, GameStateManager.instance.getGameData().Player.PlayerId));
			NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.selected_for_cup, GameStateManager.instance.getGameData().Player.PlayerId));
		}

		// Both panels must be found before displayLeagueTable runs, since it clears one and
		// scrolls the other.
		tableScrollMaskPanel = GameObject.Find ("TableScrollMaskPanel");
		leagueTablePanel = GameObject.Find ("LeagueTablePanel");

		displayLeagueTable();


		LoggingUtils.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " - LeagueTable : Before animateLeagueTable");
		StartCoroutine (AnimationManager.animateLeagueTable (leagueTablePanel));
		LoggingUtils.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " - LeagueTable : After animateLeagueTable");


		if(isSeasonComplete) {
			// This runs after the table is drawn, so the rows shown still reflect the team score
			// from before the re-roll.
			setTeamScoreBasedOnTeamPosition();
		}

		Model.sqlDB.LongConnectionEnd();
	}

	public void onStartNewLeagueClick() {
		GCSceneManager.initDialogFromResources("LoadingPanel", true);

		// The loading panel is shown first because generating a new league happens synchronously
		// before the scene switch.
		GameStateManager.instance.getGameData().Player.generateNewLeague();
		
		GCSceneManager.switchSceneStatic("Stats");
	}


	private void displayLeagueTable(){
		
		LoggingUtils.LogTime("LEAGUE TABLE - displayLeagueTable: START");
		
		int playerId = GameStateManager.instance.getGameData().Player.PlayerId;

		int myTeamId = Team.getCurrentPlayerTeamId(playerId);

		UtilsGeneral.deleteChildren(leagueTablePanel);

		// Ties on points fall back to goal difference, then to team_score, so the row order, and
		// with it the position numbers, is fully set by the query.
		string query = string.Format (@"SELECT LT.* , T.team_score FROM League_Team LT
										 JOIN League L on L.league_id = LT.league_id JOIN Team T on LT.team_id = T.team_id
										WHERE L.player_id={0}
										  AND L.is_current_league = 1
									 ORDER BY points DESC, goal_difference DESC, team_score DESC;"
		                              , playerId);
		
		DataTable leagueTeams = Model.sqlDB.ExecuteQuery(query);

		// Positions are one-based. After the loop, position equals the team count plus one.
		int position = 1;

		foreach(DataRow leagueTeamRow in leagueTeams.Rows){
			LeagueTeam leagueTeam = new LeagueTeam(leagueTeamRow);
			initTableRow(leagueTeam, myTeamId, position);
			position++;
		}

		UtilsGeneral.setScrollContainerHeightLeagueTable(leagueTablePanel, 1.4f);
		
		// Dropping first place to 0 makes the scroll value exactly 1, the very top. With 20 teams,
		// position is 21, so first place gives 20/20 instead of 19/20, and fifth place gives
		// (21-1-5)/20 = 0.75.
		if(myTeamPosition == 1){
			myTeamPosition--;
		}
		tableScrollMaskPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = ((float) (position - 1 - myTeamPosition)/ (float) (position - 1));

		LoggingUtils.LogTime("LEAGUE TABLE - displayLeagueTable: END");
	}
	
	
	private void initTableRow(LeagueTeam leagueTeam, int myTeamId, int position){

		GameObject leagueTableRow = Instantiate(leagueTableRowPrefab);
		GameObject leagueTableRowBg = leagueTableRow.transform.FindChild("AnimationPanel").GetChild(0).gameObject;
		
		leagueTableRow.transform.SetParent(leagueTablePanel.transform);
		leagueTableRow.name = "leagueTableRowPanel_" + position;

		// The row script sits on the AnimationPanel's first child, which is also the object whose
		// background is replaced for the player's team.
		leagueTableRowBg.GetComponent<LeagueTableRow>().initLeagueTableRow(leagueTeam, myTeamId, position);
		
		if(leagueTeam.Team.TeamId == myTeamId){
			UtilsGeneral.changeBackgroundImage(leagueTableRowBg, myTeamBackgroundSprite);
			myTeamPosition = position;
		}
	}

	private void setTeamScoreBasedOnTeamPosition() {

		// Finds the team's one-based position by linear search. If the team is not in the list, it
		// stays 0.
		int teamId = GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamId;
		List<LeagueTeam> leagueTeams = LeagueTeam.getAllLeagueTeamsSorted(GameStateManager.instance.getGameData().MyMatchData.league);

		int position = 0;
		for(int i=0; i<leagueTeams.Count; i++) {
			if(leagueTeams[i].Team.TeamId == teamId) {
				position = i + 1;
				break;
			}
		}

		Team currentPlayerTeam = GameStateManager.instance.getGameData().MyMatchData.myTeam;
		// Requests 20 teams from the league's division and country, passing the current team, and
		// the code below indexes into that list.
		List<Team> teamsLowerInPosition = Team.getNTeams(GameStateManager.instance.getGameData().MyMatchData.league.Division, 20, GameStateManager.instance.getGameData().MyMatchData.league.Country, false, currentPlayerTeam);

		Debug.Log("Team score earlier was: " +  GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore + " position in team is " + position);

		int minScore;
		int maxScore;

		// The index is 20 - position, so fifth place reads index 15 and first place reads index
		// 19.
		minScore = teamsLowerInPosition[19 - position + 1].TeamScore;
		// First place widens the range to min + 100, so the random score is drawn between min and
		// min + 50.
		maxScore = position != 1 ? teamsLowerInPosition[19 - position + 1].TeamScore: minScore + 100;

		// Integer division, so (120 + 101) / 2 gives 110.
		int middleScore = (maxScore + minScore)/2;

		int newTeamScore = CommonUtils.getNextRandomInt(minScore, middleScore);

		GameStateManager.instance.getGameData().MyMatchData.myTeam.updateTeamScore(newTeamScore, teamId);
		

		// Saving the game state stores the updated team score with the rest of the game data.
		GameStateManager.instance.saveGameState();	
	}
}
