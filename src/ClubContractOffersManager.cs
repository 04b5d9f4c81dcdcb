using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using GameAnalyticsSDK;


/// <summary>
/// Game Object Controller for the offers screen
/// </summary>
public class ClubContractOffersManager : MonoBehaviour {
	//This is the panel which will be instantiated.
	public GameObject contractPanelPrefab = null;

	//This is the scroll panel that is going to act as a parent to the instantiated panel. 
	//This is because, as the number of offers increases, the scroll will be needed. 
	public GameObject contractPanelParent = null;

	public GameObject nextButton;
	public GameObject prevButton;
	public GameObject countText;
	public GameObject acceptButton;
	public GameObject negotiateButton;
	public GameObject rejectButton;
	public GameObject overlayPanel;
	private List<ClubContract> clubContractsOffered;
	private List<GameObject> contractsOfferedGO;
	/// <summary>
	/// Index into both clubContractsOffered and contractsOfferedGO; the two lists must stay the
	/// same length and in the same order.
	/// </summary>
	private int currentContractNumber;

	// Use this for initialization
	void Start () {
		//load the current contract
		ClubContract currentContract = ClubContract.getCurrentContract(GameStateManager.instance.getGameData().Player.PlayerId);
		//load the contract offers
		if (GameStateManager.instance.getGameData ().isRenewRequest) {
			// A renew request shows only offers from the current club; otherwise only offers from
			// other clubs, and both need a current contract.
			clubContractsOffered = ClubContract.getOfferedContractMyTeam(GameStateManager.instance.getGameData().Player.PlayerId, currentContract.Team.TeamId);
		} else {
			clubContractsOffered = ClubContract.getAllOfferedContractsExceptMyTeam(GameStateManager.instance.getGameData().Player.PlayerId, currentContract.Team.TeamId);
		}
		//nobody wants you.
		if (clubContractsOffered.Count == 0) {
			overlayPanel.SetActive (true);
		} else {
			overlayPanel.SetActive (false);
		}
		//create the dialog for the contract offers.
		contractsOfferedGO = new List<GameObject> ();
		foreach (ClubContract clubContract in clubContractsOffered) {
			contractsOfferedGO.Add (instantiateContract (clubContract));
		}
		//get the current contract from the gameData object.
		//negotiations may have resulted that what is currently on display is not the current contract.
		setCurrentContract ();
		updateCountTextAndButtons (currentContractNumber + 1, contractsOfferedGO.Count);
	}

	/// <summary>
	/// Sets the current contract(thats displayed on the gameData object).
	/// </summary>
	void setCurrentContract() {
		ClubContract currentContractNegotiationTry = GameStateManager.instance.getGameData ().negotiatedContract;
		//no contract under negotiation, show the first offer
		if (currentContractNegotiationTry == null) {
			currentContractNumber = 0;
			if (contractsOfferedGO.Count > 0)
				contractsOfferedGO [currentContractNumber].SetActive (true);
			//show the offer that was being negotiated
		} else {
			for (int i = 0; i < clubContractsOffered.Count; i++) {
                // If the contract under negotiation is not among the offers, no panel is shown and
                // the previous index is kept.
                if (currentContractNegotiationTry.ContractId == clubContractsOffered[i].ContractId) {
                    currentContractNumber = i;
                    contractsOfferedGO[currentContractNumber].SetActive(true);
                }
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Change the scren to the previous and next contracts
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void nextContract(int direction) {
		contractsOfferedGO[currentContractNumber].SetActive (false);
		// Wraps around both ends, e.g. with 3 offers, next from index 2 goes to 0 and previous
		// from 0 goes to 2.
		currentContractNumber += direction;
		if (currentContractNumber < 0) {
			currentContractNumber = contractsOfferedGO.Count - 1;
		} else if (currentContractNumber == contractsOfferedGO.Count) {
			currentContractNumber = 0;
		} 
		contractsOfferedGO [currentContractNumber].SetActive (true);
		updateCountTextAndButtons (currentContractNumber + 1, contractsOfferedGO.Count);
	}

	/// <summary>
	/// executes the contract rejection. 
	/// Per the S.O.P. this doesnt get saved until the current contract ends because user is not free to negotiate.
	/// </summary>
	public void rejectContract () {
		GameObject currentContractGO = contractsOfferedGO[currentContractNumber];
		Destroy (currentContractGO);
		// Panel and contract are removed at the same index to keep both lists in step; the view
		// then returns to the first offer.
		ClubContract currentContract = clubContractsOffered[currentContractNumber];
		GameAnalytics.NewDesignEvent ("Contract:Rejected:" + currentContract.Team.TeamName);
		currentContract.rejectClubContract ();
		clubContractsOffered.RemoveAt (currentContractNumber);
		contractsOfferedGO.RemoveAt (currentContractNumber);
		currentContractNumber = 0 ;
		if (contractsOfferedGO.Count > 0) {
			contractsOfferedGO [currentContractNumber].SetActive (true);
		}
		updateCountTextAndButtons (currentContractNumber + 1, contractsOfferedGO.Count);
	}

	/// <summary>
	/// User accepts the currently selected contract.
	/// </summary>
	public void acceptContract () {
		ClubContract currentContract = clubContractsOffered[currentContractNumber];
		// Compares against the club of the current contract to tell a renewal from a transfer.
		bool isCurrentTeam = (ClubContract.getCurrentContract (GameStateManager.instance.getGameData ().Player.PlayerId).Team.TeamId == currentContract.Team.TeamId);
		//signing with current team
		if (isCurrentTeam) {
			GameStateManager.instance.getGameData ().renewedContract = true;
			GameAnalytics.NewDesignEvent ("Contract:Renewed:" + currentContract.Team.TeamName);
		} else {
			//signed with another team
			GameAnalytics.NewDesignEvent ("Contract:Accepted:" + currentContract.Team.TeamName);
		}
		//accept contract 
		currentContract.acceptClubContract ();
		AchievementsManager.instance.unlockAchievement (12, currentContract.Team.Division == 1);
		//this is the switch that kicks in when the next scene is loaded.
		GameStateManager.instance.getGameData ().acceptedContract = true;
		//reset their relationships in case they want to negotiate a better deal for themselves as soon as they sign.
		if (!isCurrentTeam) {
			GameStateManager.instance.getGameData ().Player.resetPlayerRelationshipsAtLeagueEnd ();
		}
		GCSceneManager.switchSceneStatic ("Contract");
	}

	/// <summary>
	/// Instantiates the contract file and fills up the wage, bonus data and team related data.
	/// </summary>
	/// <returns>The contract.</returns>
	/// <param name="clubContract">Offered club contract.</param>
	GameObject instantiateContract(ClubContract clubContract) {
		GameObject newContractOffer = Instantiate (contractPanelPrefab);
		//inherited problem with the prefab.
		newContractOffer.GetComponent<RectTransform> ().localScale = new Vector2(1,1);
		ClubContract currentContract = ClubContract.getCurrentContract (GameStateManager.instance.getGameData ().Player.PlayerId);
		newContractOffer.name = clubContract.Team.TeamNameAbbreviated + "ContractPanel";
		newContractOffer.transform.SetParent (contractPanelParent.transform);
		RectTransform rectTransform = newContractOffer.GetComponent<RectTransform>();
		//the UI element sometimes retains some transformations from the previous instantiations - this resets the panel.
		newContractOffer.GetComponent<RectTransform>().offsetMax = new Vector2();
		rectTransform.offsetMin = new Vector2 ();
		newContractOffer.transform.FindChild ("HeadingPanel/Heading/HeadingText").GetComponent<Text>().text = LanguageManager.instance.formatString(clubContract.Team.TeamName);
		newContractOffer.transform.FindChild ("TeamScorePanel/TeamScore/TeamScoreText").GetComponent<Text>().text = LanguageManager.instance.formatString("Team Score: {0}", new string[]{clubContract.Team.TeamScore.ToString()});
		League league = clubContract.Team.getLeague(GameStateManager.instance.getGameData().Player.PlayerId);
		if (league != null) {
			newContractOffer.transform.Find("LeagueNamePanel/LeagueName/LeagueNameText").GetComponent<Text>().text = LanguageManager.instance.formatString(league.LeagueName);
		} else {
			string leagueNameString = clubContract.Team.TeamCountry + " DIV "+ clubContract.Team.Division;
			newContractOffer.transform.Find("LeagueNamePanel/LeagueName/LeagueNameText").GetComponent<Text>().text = LanguageManager.instance.formatString(leagueNameString);
		}
		newContractOffer.transform.Find("ContractLengthPanel/ContractLength/ValPanel/ContractLengthValue").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} Yrs", new string[]{clubContract.Duration.ToString()});
		newContractOffer.transform.Find("WagePanel/Wage/ValPanel/WageValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{clubContract.MatchFee.ToString()});
		newContractOffer.transform.Find("GoalBonusPanel/GoalBonus/ValPanel/GoalBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{clubContract.GoalBonus.ToString()});
		newContractOffer.transform.Find("AssistBonusPanel/AssistBonus/ValPanel/AssistBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{clubContract.AssistBonus.ToString()});
		newContractOffer.transform.Find("WinBonusPanel/WinBonus/ValPanel/WinBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{clubContract.WinBonus.ToString()});
		//pack up the data in the rectangle below compared to the offered contract
		newContractOffer.transform.Find("ContractLengthPanel/ContractLength/ValPanelCurr/ContractLengthValue").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} Yrs", new string[]{currentContract.Duration.ToString()});
		newContractOffer.transform.Find("WagePanel/Wage/ValPanelCurr/WageValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{currentContract.MatchFee.ToString()});
		newContractOffer.transform.Find("GoalBonusPanel/GoalBonus/ValPanelCurr/GoalBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{currentContract.GoalBonus.ToString()});
		newContractOffer.transform.Find("AssistBonusPanel/AssistBonus/ValPanelCurr/AssistBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{currentContract.AssistBonus.ToString()});
		newContractOffer.transform.Find("WinBonusPanel/WinBonus/ValPanelCurr/WinBonusValue").GetComponent<Text>().text = LanguageManager.instance.formatString(" {0}", new string[]{currentContract.WinBonus.ToString()});
		newContractOffer.SetActive (false);
		return newContractOffer;
	}

	/// <summary>
	/// Calculates the offers based on current performance in the last league match, current league position and average player ratings
	/// </summary>
	/// <returns>The offers based on form.</returns>
	public static List<ClubContract> offerNewContracts () {
		List<ClubContract> newContractsOffered = new List<ClubContract>();
		Team currentTeam = Team.getCurrentPlayerTeam (GameStateManager.instance.getGameData ().Player.PlayerId);
		Cup currentCup = Cup.loadCurrentCup (GameStateManager.instance.getGameData ().Player.PlayerId);
		int completedCupMatches = currentCup == null ? 0 : currentCup.numberOfCompletedMatchesMyTeam ();
		//average match rating over all completed league and cup matches, rounded up
		int avgMatchRating = (int)System.Math.Ceiling (GameStateManager.instance.getGameData ().Player.getAvgPlayerMatchStats (League.loadCurrentLeague (GameStateManager.instance.getGameData ().Player.PlayerId).numberOfCompletedMatchesMyTeam () + completedCupMatches) ["MATCH"]);
		if (avgMatchRating < 1) {
			avgMatchRating = 1;
		}
		// Integer division makes the upward range grow in steps, e.g. rating 3 gives
		// 750/(10/3)=750/3=250 and rating 6 gives 750/1=750; a rating above 10 makes 10/rating
		// zero and throws.
		int positiveRange = Constants.Simulation.MatchStartChecks.TEAM_SCORE_RANGE_UP / (10 / avgMatchRating);
		// Rating 1 gives a downward range of 100 and rating 4 gives 25.
		int negativeRange = Constants.Simulation.MatchStartChecks.TEAM_SCORE_RANGE_DOWN / avgMatchRating;
		List<Team> matchingTeams = findCandidateTeams (currentTeam, negativeRange, positiveRange);
		ClubContract currentContract = ClubContract.getCurrentContract (GameStateManager.instance.getGameData ().Player.PlayerId);
		//for some people who have played the game the matching team could be 0 after the big change.
		if(matchingTeams.Count != 0) {
			int noOfOffersToMake = 0;
			if (matchingTeams.Count > 2) {
				// Candidates are removed as they are picked, so one club never makes two offers in
				// the same call.
				noOfOffersToMake = CommonUtils.getNextRandomInt (1, 3);
			} else {
				noOfOffersToMake = CommonUtils.getNextRandomInt (1, matchingTeams.Count);
			}
			for(int i = 0;i<noOfOffersToMake;i++) {
				//get another club.
				int nextRand = CommonUtils.getNextRandomInt(matchingTeams.Count);
				Team otherTeam = matchingTeams.ElementAt(nextRand);
				matchingTeams.RemoveAt(nextRand);
				//new contract offers are based off of the current contract.
                newContractsOffered.Add(ClubContract.newClubContractOffer(currentContract, avgMatchRating, otherTeam));
				GameAnalytics.NewDesignEvent("Contract:Offered:" + otherTeam.TeamName);
			}
		}
		//current team always makes an offer.
        newContractsOffered.Add(ClubContract.newClubContractOffer(currentContract, avgMatchRating, currentTeam));
		LoggingUtils.Log ("Contracts Offered");
		return newContractsOffered;
	}

	/// <summary>
	/// Finds the potential teams to offer contracts to, this is a cascade of checks to determine which teams to offer and to how many teams.
	/// </summary>
	/// <returns>The candidate teams.</returns>
	/// <param name="myTeam">My team.</param>
	/// <param name="negativeRange">Negative range.</param>
	/// <param name="positiveRange">Positive range.</param>
	private static List<Team> findCandidateTeams(Team myTeam, int negativeRange, int positiveRange) {
		List<Team> matchingTeams = new List<Team> ();
		// First place looks at the top of the division above and the bottom two above; places 2 to
		// 5 look one up and the top of their own; 6 to 10 the top of their own.
		int pos = League.currentLeaguePosition ();
		if (pos == 1) {
			// Division 1 is the highest, so lower numbers are better leagues and nothing is tried
			// at zero or below.
			if (myTeam.Division - 1 > 0) {
				matchingTeams.AddRange (Team.getNTeams (myTeam.Division - 1, 10, string.Empty, true));
			}
			if (myTeam.Division - 2 > 0) {
				matchingTeams.AddRange (Team.getNTeams (myTeam.Division - 2, 7, string.Empty, false));
			}
		} else if (pos <= 5) {
			if (myTeam.Division - 1 > 0) {
				matchingTeams.AddRange (Team.getNTeams (myTeam.Division - 1, 10, string.Empty, false));
			}
			matchingTeams.AddRange (Team.getNTeams (myTeam.Division, 5, string.Empty, true));
		} else if (pos <= 10) {
			matchingTeams.AddRange (Team.getNTeams (myTeam.Division, 10, string.Empty, true));
		}
		// Falls back to a team-score window only when the position rules gave nothing, e.g. score
		// 500 with ranges 25 and 250 spans 475 to 750.
		if(matchingTeams.Count.Equals(0)) {
			matchingTeams.AddRange (Team.findTeamsInScoreRangeExcludingMyTeam (myTeam.TeamScore - negativeRange, myTeam.TeamScore + positiveRange, GameStateManager.instance.getGameData ().Player.PlayerId));
		}
		return matchingTeams;
	}

	/// <summary>
	/// Updates the count text and buttons showing current number of contracts offered and enabling/disabling the buttons.
	/// </summary>
	/// <param name="current">Current contract number</param>
	/// <param name="total">total number of offered contracts</param>
	private void updateCountTextAndButtons(int current, int total) {
		nextButton.SetActive (true);
		prevButton.SetActive (true);
		countText.GetComponent<Text> ().text = LanguageManager.instance.formatString(string.Empty);
		//no offered contracts
		if (total == 0) {
			nextButton.SetActive (false);
			prevButton.SetActive (false);
			countText.GetComponent<Text> ().text = LanguageManager.instance.formatString(string.Empty);
			acceptButton.GetComponent<Button> ().interactable = false;
			rejectButton.GetComponent<Button> ().interactable = false;
			negotiateButton.GetComponent<Button> ().interactable = false;
			overlayPanel.SetActive (true);
		//atleast one offered contract
		} else {
			if (total > 0 && current <= total) {
				string countStr = current + "/" + total;
				countText.GetComponent<Text> ().text = LanguageManager.instance.formatString(countStr);
			}
			if (total == 1) {
				nextButton.SetActive (false);
				prevButton.SetActive (false);
				//first of many contracts
			} else if (current == 1) {
				prevButton.SetActive (false);
				//last of many contracts
			} else if (current == total) {
				nextButton.SetActive (false);
			}
			acceptButton.GetComponent<Button> ().interactable = true;
			rejectButton.GetComponent<Button> ().interactable = true;
			//cant negotiate contracts with your teams - there is a renew button for that.
			if(!GameStateManager.instance.getGameData().isRenewRequest) {
				negotiateButton.GetComponent<Button> ().interactable = true;
			} else {
				negotiateButton.GetComponent<Button> ().interactable = false;
			}
			overlayPanel.SetActive (false);
		} //end atleast one offered contract block
	}

    /// <summary>
    /// OnClick function to handle negotiation.
    /// Updates the current contract in gameData and goes to the negotiations scene.
    /// </summary>
	public void onNegotiateButtonClicked() {
		// Stores the shown offer so the offers screen can return to it after the negotiation
		// scene.
		GameStateManager.instance.getGameData ().negotiatedContract = clubContractsOffered [currentContractNumber];
		GCSceneManager.switchSceneStatic ("MemoryGame");
	} 
}
