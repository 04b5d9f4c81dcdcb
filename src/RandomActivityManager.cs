/*
 * Runs a bribe offer. offerBribe sets the amount to ten times the current club match fee (a 500
 * fee gives 5000) and stores it in game data, and acceptBribe records the choice and hides the
 * panel. After the match, postMatchBribeCheck pays the amount in silver coins only when the bribe
 * was accepted and the match was lost, and otherwise clears the flag. The flag stays set after a
 * payout, so managerBribeCheck then cuts the manager, team and fans relationships by 40 each and
 * brings the caught panel forward.
 */
using UnityEngine;
using UnityEngine.UI;


public class RandomActivityManager : MonoBehaviour {
	
	public Text bribeText;
	
	public void offerBribe(){
		int amount = ClubContract.getCurrentContract(GameStateManager.instance.getGameData().Player.PlayerId).MatchFee * 10;
		bribeText.text = LanguageManager.instance.formatString(string.Format("A shady looking character offer to give you $ {0} if perform poorly and loose the match.\nDo you want to accept his offer?", amount));
		GameStateManager.instance.getGameData().bribeAmount = amount;
	}
	
	public void acceptBribe(bool isBribeAccepted){
		GameStateManager.instance.getGameData().isBribeAccepted = isBribeAccepted;
		gameObject.SetActive(false);
	}
	
	public static void postMatchBribeCheck(bool isMatchLost){
		if(GameStateManager.instance.getGameData().isBribeAccepted && isMatchLost){
			GameStateManager.instance.getGameData().Player.bumpSilverCoins(GameStateManager.instance.getGameData().bribeAmount, "BRIBE", "match_lost");
			GameStateManager.instance.getGameData().Player.savePlayer();
		}else{
			GameStateManager.instance.getGameData().isBribeAccepted = false;
		}
	}
	
	public static void managerBribeCheck(){
		if(GameStateManager.instance.getGameData().isBribeAccepted){
			GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue -= 40;
			GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue -= 40;
			GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue -= 40;
			GameStateManager.instance.getGameData().Player.savePlayerRelationships();
			
			GameStateManager.instance.getGameData().isBribeAccepted = false;
			
			// GameObject.Find returns only active objects, so the panel must be active in the
			// scene; moving it last among its siblings draws it above them.
			GameObject bribeCaughtPanel = GameObject.Find("BribeCaughtPanel");
			bribeCaughtPanel.transform.SetAsLastSibling();
		}
	}

}
