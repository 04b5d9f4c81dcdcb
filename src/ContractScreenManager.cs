using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Contract screen after ClubContractOffersManager.acceptContract: the contract now current,
/// headed as renewed (same club) or upgraded (a new club). Clears both switches once shown.
/// </summary>
public class ContractScreenManager : MonoBehaviour {

	public Text headingText, clubName, leagueName, contractLength, wage, goalBonus, assistBonus, winBonus;

	// Use this for initialization
	void Start () {
		GameData gameData = GameStateManager.instance.getGameData ();
		headingText.text = LanguageManager.instance.formatString (gameData.renewedContract ? "CONTRACT RENEWED" : "CONTRACT UPGRADED");
		gameData.acceptedContract = false;
		gameData.renewedContract = false;

		ClubContract contract = ClubContract.getCurrentContract (gameData.Player.PlayerId);
		clubName.text = LanguageManager.instance.formatString (contract.Team.TeamName);
		leagueName.text = LanguageManager.instance.formatString("{0} DIV {1}", contract.Team.TeamCountry, contract.Team.Division.ToString());
		contractLength.text = LanguageManager.instance.formatString("{0} Yrs", contract.Duration.ToString());
		wage.text = LanguageManager.instance.formatString(contract.MatchFee.ToString());
		goalBonus.text = LanguageManager.instance.formatString(contract.GoalBonus.ToString());
		assistBonus.text = LanguageManager.instance.formatString(contract.AssistBonus.ToString());
		winBonus.text = LanguageManager.instance.formatString(contract.WinBonus.ToString());
	}
}
