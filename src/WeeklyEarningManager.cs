/*
 * Fills a weekly summary screen from the saved last-match data: each income and energy-recovery
 * figure goes through LanguageManager into its own label, and the two totals are summed here.
 * Start then runs three follow-up steps in order: the cup/relegation news check, the cash-added
 * animation, and a possible shoe offer. The continue button leaves for the league table or home,
 * depending on whether the season is complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeeklyEarningManager : MonoBehaviour {

	public Text matchFeeText, goalBonusText, assistBonusText, winBonusText, sponsorIncomeText, totalWeeklyIncomeText;
	public Text agentMatchFeeText, agentGoalBonusText, agentAssistBonusText;
	public Text restDaysText, restDaysEnergyRecoveredText;
	public Text propertiesText, propertiesEnergyRecoveredText;
	public Text totalEnergyRecoveredText;
	public Text trainerEnergyRecovered;
	MyMatchData lastMatchData;

	// Use this for initialization
	void Start () {
		// Gives the device back its own screen-sleep timeout while this summary screen is showing.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// Every label below reads from this one cached record, so the screen shows the data as it
		// stood when Start ran.
		lastMatchData = GameStateManager.instance.getGameData ().MyMatchData;

		matchFeeText.text = LanguageManager.instance.formatString(lastMatchData.matchFee.ToString());
		goalBonusText.text = LanguageManager.instance.formatString(lastMatchData.goalBonus.ToString());
		assistBonusText.text = LanguageManager.instance.formatString(lastMatchData.assistBonus.ToString());
		winBonusText.text = LanguageManager.instance.formatString(lastMatchData.winBonus.ToString());

		agentMatchFeeText.text = LanguageManager.instance.formatString(lastMatchData.agentMatchFee.ToString());
		agentGoalBonusText.text = LanguageManager.instance.formatString(lastMatchData.agentGoalBonus.ToString());
		agentAssistBonusText.text = LanguageManager.instance.formatString(lastMatchData.agentAssistBonus.ToString());

		sponsorIncomeText.text = LanguageManager.instance.formatString(lastMatchData.sponsorBonus.ToString());

		// The total adds all eight income figures, agent and sponsor amounts included; e.g.
		// 100+50+20+30+10+5+2+40 gives "257".
		string total = (lastMatchData.matchFee+ lastMatchData.goalBonus+  lastMatchData.assistBonus+  lastMatchData.winBonus+ lastMatchData.agentMatchFee+  lastMatchData.agentGoalBonus+  lastMatchData.agentAssistBonus+  lastMatchData.sponsorBonus).ToString();
		totalWeeklyIncomeText.text = LanguageManager.instance.formatString(total);

		// Uses += so the count is appended to the label's existing text, e.g. a label reading
		// "Rest days " becomes "Rest days (3)".
		restDaysText.text += (LanguageManager.instance.formatString ("({0})", lastMatchData.restDays.ToString()));
		propertiesText.text += (LanguageManager.instance.formatString ("({0})", lastMatchData.noOfProperties.ToString()));

		restDaysEnergyRecoveredText.text = LanguageManager.instance.formatString ("{0} %", lastMatchData.energyRecovered.ToString ());
		propertiesEnergyRecoveredText.text = LanguageManager.instance.formatString ("{0} %", lastMatchData.energyRecoveredDueToProperties.ToString());
		trainerEnergyRecovered.text = LanguageManager.instance.formatString ("{0} %", lastMatchData.energyRecoveredDueToTrainer.ToString());

		// Sums the three recovery sources, e.g. 20, 10 and 5 give "35%".
		string totalTxt = (lastMatchData.energyRecovered + lastMatchData.energyRecoveredDueToProperties + lastMatchData.energyRecoveredDueToTrainer).ToString()+"%";
		totalEnergyRecoveredText.text = LanguageManager.instance.formatString (totalTxt);

		NewsItemManager.checkCupRelegated ();

		HUDPanelController.showCashAddedAnimation ();
	
		OfferUsedShoes();
	}
	
	void Update () {
	}

	public void onContinueClick () {
		if (StartMatchManager.isSeasonComplete ()) {GCSceneManager.switchSceneStatic ("LeagueTable");} 
		else {
			GCSceneManager.switchSceneStatic ("Home");
		}

	}

	/// <summary>
	/// Opens the shoe shopping pop-up only in the first league, only when game time is exactly week
	/// 2, and only if the player's "shoes" item is not yet bought.
	/// </summary>
	public void OfferUsedShoes () {
		if (League.isFirstLeague (GameStateManager.instance.getGameData ().Player.PlayerId) && GameStateManager.instance.getGameData ().Player.GameTime.getTimeInWeeks () == 2) {
			PlayerStoreItem pStoreItem = PlayerStoreItem.loadPlayerStoreItem (GameStateManager.instance.getGameData ().Player.PlayerId, "shoes");
			if (!pStoreItem.IsItemBought) {
				GameObject shoppingPopUp = (GameObject) Instantiate (Resources.Load ("Prefabs/ShoppingAndStoreItems"));
				// Parenting the pop-up to this object puts it inside this screen's hierarchy.
				shoppingPopUp.transform.SetParent (transform);
				shoppingPopUp.GetComponent<ShoppingPopUpManager> ().initialize ("shoes", pStoreItem.ItemId, pStoreItem);
			}
		}
	}
}
