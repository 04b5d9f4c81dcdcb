/*
 * PlayerStats holds one stats row, whether overall, per team or per year. StatsScreenManager's
 * Start reads the player's team-wise stats inside a long database connection. Each team feeds both
 * the season-end table and the team table. Start then sizes the season-end scroll area, shows the
 * season-end view, and clears and saves the low-match-rating flag. The three button handlers
 * switch which table and header row are active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Fields that a constructor does not set keep their defaults: 0 for ints and null for the names.
/// </summary>
public class PlayerStats {

	private int totalMatches	;
	private int totalChances;
	private int totalGoals		;
	private int totalPasses	;
	private int totalAssists	;
	private float avgMatchRating;

	/* Variables for Team Wise Stats*/
	private int teamId;
	private string teamName;
	private string teamNameAbbr;

	/* Variables for Yearly Stats*/
	private int year;

	/* Constructor for Overall Stats*/
	public PlayerStats(int totalMatches,int totalChances,int totalGoals,int totalPasses,int totalAssists,float avgMatchRating)
	{
		this.totalMatches = totalMatches;
		this.totalGoals = totalGoals;
		this.totalPasses = totalPasses;
		this.totalAssists = totalAssists;
		this.avgMatchRating = avgMatchRating;
		this.totalChances = totalChances;
	}

	/* Constructor for Team Wise Stats*/
	public PlayerStats(int totalMatches,int totalChances,int totalGoals,int totalPasses,int totalAssists,float avgMatchRating, int teamId, string teamName, string teamNameAbbr)
	{
		this.totalMatches = totalMatches;
		this.totalGoals = totalGoals;
		this.totalPasses = totalPasses;
		this.totalAssists = totalAssists;
		this.avgMatchRating = avgMatchRating;
		this.teamId = teamId;
		this.teamName = teamName;
		this.teamNameAbbr = teamNameAbbr;
		this.totalChances = totalChances;
	}

	/* Constructor for Yearly Stats*/
	public PlayerStats(int totalMatches,int totalChances,int totalGoals,int totalPasses,int totalAssists,float avgMatchRating, int year)
	{
		this.totalMatches = totalMatches;
		this.totalGoals = totalGoals;
		this.totalPasses = totalPasses;
		this.totalAssists = totalAssists;
		this.avgMatchRating = avgMatchRating;
		this.year = year;
		this.totalChances = totalChances;
	}

	public int TotalMatches {
		get {
			return totalMatches;
		}
		set {
			totalMatches = value;
		}
	}

	public int TotalChances {
		get {
			return totalChances;
		}
		set {
			totalChances = value;
		}
	}

	public int TotalGoals {
		get {
			return totalGoals;
		}
		set {
			totalGoals = value;
		}
	}

	public int TotalPasses {
		get {
			return totalPasses;
		}
		set {
			totalPasses = value;
		}
	}

	public int TotalAssists {
		get {
			return totalAssists;
		}
		set {
			totalAssists = value;
		}
	}

	public float AvgMatchRating {
		get {
			return avgMatchRating;
		}
		set {
			avgMatchRating = value;
		}
	}

	public int TeamId {
		get {
			return teamId;
		}
		set {
			teamId = value;
		}
	}

	public string TeamName {
		get {
			return teamName;
		}
		set {
			teamName = value;
		}
	}

	public string TeamNameAbbr {
		get {
			return teamNameAbbr;
		}
		set {
			teamNameAbbr = value;
		}
	}

	public int Year {
		get {
			return year;
		}
		set {
			year = value;
		}
	}
}


public class StatsScreenManager : MonoBehaviour {

	public GameObject TeamHeaderRow;
	public GameObject YearHeaderRow;
	public GameObject EndSeasonHeaderRow;

	public GameObject StatRowPrefab;

	public GameObject TeamStatsTableContainerPanel;
	public GameObject YearlyStatsTableContainerPanel;
	public GameObject SeasonEndTableContainerPanel;

	public GameObject teamStatsButton;
	public GameObject yearlyStatsButton;

	private void InstantiateStatRow (PlayerStats stat, bool isTeamStat)
	{
		GameObject statRow = Object.Instantiate (StatRowPrefab);

		if (isTeamStat) {
			statRow.transform.SetParent (TeamStatsTableContainerPanel.transform);
		} else {
			statRow.transform.SetParent (YearlyStatsTableContainerPanel.transform);
		}

		// Text components come back in hierarchy order, so the row prefab needs at least seven:
		// label, matches, chances, passes, goals, assists and rating, in that order.
		Text[] statTextArray = statRow.GetComponentsInChildren<Text>();

		// The first column is the team abbreviation for team rows and the year for yearly rows.
		statTextArray [0].text = isTeamStat ? stat.TeamNameAbbr : stat.Year.ToString() ;
		statTextArray [1].text = stat.TotalMatches.ToString();
		statTextArray [2].text = stat.TotalChances.ToString();
		statTextArray [3].text = stat.TotalPasses.ToString();
		statTextArray [4].text = stat.TotalGoals.ToString();
		statTextArray [5].text = stat.TotalAssists.ToString ();
		statTextArray [6].text = stat.AvgMatchRating.ToString ();
	}

	private void  Start()
	{
		Debug.Log ("Sats");
		// The stats query and saveGameState both run between LongConnectionStart and
		// LongConnectionEnd.
		Model.sqlDB.LongConnectionStart ();

		List<PlayerStats> teamWiseStats = GameStateManager.instance.getGameData ().Player.getPlayerTeamWiseStats ();

		// The animation trigger is fired on the header row that onEndStatsButtonClicked below shows.
		EndSeasonHeaderRow.transform.FindChild ("AnimationPanel/StatsTableRow").gameObject.GetComponent<Animator>().SetTrigger ("start");
		foreach (PlayerStats stat in teamWiseStats)
		{
			InstantiateSeasonEndStatRow (stat);
			InstantiateStatRow (stat, true);
		}
		// The height is set after all rows are added, so it accounts for every season-end entry.
		UtilsGeneral.setScrollContainerHeightLeagueTable(SeasonEndTableContainerPanel, 1.4f);
		onEndStatsButtonClicked();
		// The cleared flag is written out by the saveGameState call that follows.
		GameStateManager.instance.getGameData().isMatchRatingLow = false;
		GameStateManager.instance.saveGameState();
		Model.sqlDB.LongConnectionEnd ();
	}

	/// <summary>
	/// Shows only the season-end table and its header row, and hides the other two header rows.
	/// </summary>
	public void onEndStatsButtonClicked()
	{
		YearlyStatsTableContainerPanel.SetActive (false);
		TeamStatsTableContainerPanel.SetActive (false);
		SeasonEndTableContainerPanel.SetActive(true);
		TeamHeaderRow.SetActive(false);
		EndSeasonHeaderRow.SetActive(true);
		YearHeaderRow.SetActive(false);
	}

	/// <summary>
	/// Leaves the season-end panel and its header row as they are.
	/// </summary>
	public void onTeamStatsButtonClicked()
	{
		YearlyStatsTableContainerPanel.SetActive (false);
		teamStatsButton.SetActive(false);
		yearlyStatsButton.SetActive(true);
		TeamStatsTableContainerPanel.SetActive (true);
		TeamHeaderRow.SetActive(true);
		YearHeaderRow.SetActive(false);
	}

	public void onYearlyStatsButtonClicked()
	{
		YearlyStatsTableContainerPanel.SetActive (true);
		teamStatsButton.SetActive(true);
		yearlyStatsButton.SetActive(false);
		TeamStatsTableContainerPanel.SetActive (false);
		TeamHeaderRow.SetActive(false);
		YearHeaderRow.SetActive(true);
	}

	private void InstantiateSeasonEndStatRow (PlayerStats stat)
	{
		// For example, "City (CTY)". Values go to the setter in this order: matches, chances,
		// passes, assists, goals, rating, with assists before goals, unlike the stat rows.
		string teamStr = stat.TeamName + " ("+stat.TeamNameAbbr+")";
		SeasonEndTableContainerPanel.GetComponent<SeasonEndScreenSetter>().SetValuesForSeasonEnd(teamStr, stat.TotalMatches.ToString(), stat.TotalChances.ToString(), stat.TotalPasses.ToString(), stat.TotalAssists.ToString(), stat.TotalGoals.ToString(), stat.AvgMatchRating.ToString());
	}

	void Update () {
	
	}
}
