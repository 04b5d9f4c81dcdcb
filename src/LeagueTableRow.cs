/*
 * Fills one league table row's ten column labels. Each value goes through
 * LanguageManager.formatString before it is assigned to the column's Text. When the row belongs to
 * the player's team, all ten labels are turned white to stand out against the highlight background
 * that LeagueTable sets. Rows marked isHeader are left as they are. The live overload matches the
 * player's team by the id it is given. The obsolete ones either ask each Team whether it is the
 * player's team, or fill only position and name.
 */
using System;
using UnityEngine;

public class LeagueTableRow : MonoBehaviour
{

	public GameObject positionCol;
	public GameObject teamNameCol;
	public GameObject playedCol;
	public GameObject wonCol;
	public GameObject drawnCol;
	public GameObject lostCol;
	public GameObject goalsForCol;
	public GameObject goalsAgainstCol;
	public GameObject goalDifferenceCol;
	public GameObject pointsCol;

	/// <summary>
	/// Set on header rows so that every initLeagueTableRow overload leaves their prefab labels
	/// untouched.
	/// </summary>
	public bool isHeader;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Highlighting compares against the myTeamId passed in, so the row needs no game-state lookup.
	/// LeagueTable passes the same id it uses to choose the row background.
	/// </summary>
	public void initLeagueTableRow(LeagueTeam leagueTeam, int myTeamId, int position) {
		if(!isHeader){
			setColumnText(positionCol, position.ToString());
			setColumnText(teamNameCol, leagueTeam.Team.TeamNameAbbreviated);
			setColumnText(playedCol, leagueTeam.MatchesPlayed.ToString());
			setColumnText(wonCol, leagueTeam.MatchesWon.ToString());
			setColumnText(drawnCol, leagueTeam.MatchesDrawn.ToString());
			setColumnText(lostCol, leagueTeam.MatchesLost.ToString());
			setColumnText(goalsForCol, leagueTeam.GoalsFor.ToString());
			setColumnText(goalsAgainstCol, leagueTeam.GoalsAgainst.ToString());
			setColumnText(goalDifferenceCol, leagueTeam.GoalDifference.ToString());
			setColumnText(pointsCol, leagueTeam.Points.ToString());
			
			if(leagueTeam.Team.TeamId == myTeamId){
				UtilsGeneral.changeTextColor(positionCol, Color.white);
				UtilsGeneral.changeTextColor(teamNameCol, Color.white);
				UtilsGeneral.changeTextColor(playedCol, Color.white);
				UtilsGeneral.changeTextColor(wonCol, Color.white);
				UtilsGeneral.changeTextColor(drawnCol, Color.white);
				UtilsGeneral.changeTextColor(lostCol, Color.white);
				UtilsGeneral.changeTextColor(goalsForCol, Color.white);
				UtilsGeneral.changeTextColor(goalsAgainstCol, Color.white);
				UtilsGeneral.changeTextColor(goalDifferenceCol, Color.white);
				UtilsGeneral.changeTextColor(pointsCol, Color.white);
			}
		}
	}

	/// <summary>
	/// Older overload: it decides the highlight by calling isCurrentPlayerTeam with the player id
	/// from game state, once per row.
	/// </summary>
	[Obsolete("This is an obsolete method")]
	public void initLeagueTableRow(LeagueTeam leagueTeam, int position) {

		if(!isHeader){

			setColumnText(positionCol, position.ToString());
			setColumnText(teamNameCol, leagueTeam.Team.TeamNameAbbreviated);
			setColumnText(playedCol, leagueTeam.MatchesPlayed.ToString());
			setColumnText(wonCol, leagueTeam.MatchesWon.ToString());
			setColumnText(drawnCol, leagueTeam.MatchesDrawn.ToString());
			setColumnText(lostCol, leagueTeam.MatchesLost.ToString());
			setColumnText(goalsForCol, leagueTeam.GoalsFor.ToString());
			setColumnText(goalsAgainstCol, leagueTeam.GoalsAgainst.ToString());
			setColumnText(goalDifferenceCol, leagueTeam.GoalDifference.ToString());
			setColumnText(pointsCol, leagueTeam.Points.ToString());
			
			if(leagueTeam.Team.isCurrentPlayerTeam(GameStateManager.instance.getGameData().Player.PlayerId)){
				UtilsGeneral.changeTextColor(positionCol, Color.white);
				UtilsGeneral.changeTextColor(teamNameCol, Color.white);
				UtilsGeneral.changeTextColor(playedCol, Color.white);
				UtilsGeneral.changeTextColor(wonCol, Color.white);
				UtilsGeneral.changeTextColor(drawnCol, Color.white);
				UtilsGeneral.changeTextColor(lostCol, Color.white);
				UtilsGeneral.changeTextColor(goalsForCol, Color.white);
				UtilsGeneral.changeTextColor(goalsAgainstCol, Color.white);
				UtilsGeneral.changeTextColor(goalDifferenceCol, Color.white);
				UtilsGeneral.changeTextColor(pointsCol, Color.white);
			}
		}
	}

	/// <summary>
	/// Older overload: it sets only the position and name, so the other columns keep their prefab
	/// text, and it always highlights the row at position 4.
	/// </summary>
	[Obsolete("This is an obsolete method")]
	public void initLeagueTableRow(Team team, int position) {
		
		if(!isHeader){
			setColumnText(positionCol, position.ToString());
			setColumnText(teamNameCol, team.TeamNameAbbreviated);
			
			if(position == 4){
				UtilsGeneral.changeTextColor(positionCol, Color.white);
				UtilsGeneral.changeTextColor(teamNameCol, Color.white);
				UtilsGeneral.changeTextColor(playedCol, Color.white);
				UtilsGeneral.changeTextColor(wonCol, Color.white);
				UtilsGeneral.changeTextColor(drawnCol, Color.white);
				UtilsGeneral.changeTextColor(lostCol, Color.white);
				UtilsGeneral.changeTextColor(goalsForCol, Color.white);
				UtilsGeneral.changeTextColor(goalsAgainstCol, Color.white);
				UtilsGeneral.changeTextColor(goalDifferenceCol, Color.white);
				UtilsGeneral.changeTextColor(pointsCol, Color.white);
			}
		}
	}

	/// <summary>
	/// Each column object must carry a UI Text component; the text is passed through the
	/// LanguageManager formatting before it is assigned.
	/// </summary>
	private void setColumnText(GameObject column, string text) {
		column.GetComponent<UnityEngine.UI.Text>().text =  LanguageManager.instance.formatString(text);
	}


}
