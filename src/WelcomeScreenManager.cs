/*
 * Prepares a new player's welcome screen. It fills the player's energy to the maximum and saves
 * it. It fills the contract labels from the current club contract, shows the team's rank in the
 * score-sorted league table, and then sets up achievements and unlocks achievement 1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WelcomeScreenManager : MonoBehaviour {

	public Text clubName, leagueName, contractLength, wage, goalBonus, assistBonus, winBonus, LastYearPositionInLeague;
	public Text ContractInformationText;

	// Use this for initialization
	void Start () {
		// The energy is restored and saved before any label is filled.
		GameStateManager.instance.getGameData ().Player.Energy = Constants.MaxThreshold.Player.ENERGY;
		GameStateManager.instance.getGameData ().Player.savePlayer ();

		ContractInformationText.text = LanguageManager.instance.formatString ("CONTRACT INFORMATION");

		ClubContract contract = ClubContract.getCurrentContract (GameStateManager.instance.getGameData ().Player.PlayerId);
		clubName.text = LanguageManager.instance.formatString (contract.Team.TeamName);
		leagueName.text = LanguageManager.instance.formatString("{0} DIV {1}", contract.Team.TeamCountry, contract.Team.Division.ToString());

		List<LeagueTeam> leagueTeamsByScore = LeagueTeam.getAllLeagueTeamsSortedWithTeamScore (GameStateManager.instance.getGameData ().MyMatchData.league);
		// If the team is not in the sorted list, the loop never assigns, so the label shows
		// position 1.
		int lastPosition = 1;
		foreach (LeagueTeam leagueTeam in leagueTeamsByScore) {
			// The rank is the one-based index in the score-sorted list; e.g. a team at index 4 is
			// shown as 5.
			if (leagueTeam.Team.TeamId == GameStateManager.instance.getGameData ().MyMatchData.myTeam.TeamId) {lastPosition = leagueTeamsByScore.IndexOf (leagueTeam) + 1; break;}
		}

		LastYearPositionInLeague.text = LanguageManager.instance.formatString("Last year position in League: ") + lastPosition.ToString();
		contractLength.text = LanguageManager.instance.formatString("{0} Yrs", contract.Duration.ToString());
		wage.text = LanguageManager.instance.formatString(contract.MatchFee.ToString());
		goalBonus.text = LanguageManager.instance.formatString(contract.GoalBonus.ToString());
		assistBonus.text = LanguageManager.instance.formatString(contract.AssistBonus.ToString());
		winBonus.text = LanguageManager.instance.formatString(contract.WinBonus.ToString());

		LoggingUtils.LogTime ("SETTING UP ACHIEVEMENTS - START: waitForLeagueGeneration");
		// Sets up the player's achievements first, so they exist before the unlock call below.
		GameStateManager.instance.getGameData ().Player.newPlayerAchievements ();
		AchievementsManager.instance.unlockAchievement (1);
	}
}
