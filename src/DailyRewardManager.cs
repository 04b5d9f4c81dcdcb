/*
 * Runs the daily gift-box screen: on start it sets which of five gift panels can be tapped from
 * the consecutive-days count, and on a tap it draws a weighted random reward, credits it, saves
 * state and plays the unpack animation. onGiftBoxClick passes the result of chooseReward to
 * giveReward. For store-item types, giveReward calls giveStoreItemReward, which sets the reward
 * type to Bux or Coins and calls giveReward again, so a store item also grants currency. giftIcon
 * is shared state: giveReward sets it and onGiftBoxClick reads it after the reward is given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class DailyRewardManager : MonoBehaviour {
    /// <summary>
    /// Hidden in Start and shown again by giveStoreItemReward, which also fills its text and image
    /// and starts its "start" animation.
    /// </summary>
    public GameObject day5RewardPanel;

    public Sprite coinImage;	

    public Sprite coinImageSmall;

    public Sprite buxImage;		

    public Sprite buxImageSmall;	

    /// <summary>
    /// Pool used below five consecutive days; each entry's chance sets its weight in chooseReward.
    /// </summary>
    public DailyReward[] rewardOptions;	

    /// <summary>
    /// Pool used from five consecutive days on.
    /// </summary>
    public DailyReward[] bigRewardOptions;	

    public int numberOfGiftBoxes;		

    public Text rewardText;

    public Image rewardImage;

    public GameObject dialog;

    /// <summary>
    /// Large sprite of the last currency reward; only the Bux and Coins cases set it, so other
    /// types leave whatever an earlier reward stored.
    /// </summary>
    private Sprite giftIcon;

    void Start () {
        // Only the instance on the container panel lays out the gift panels; copies of this script
        // on other objects skip this setup.
        if(gameObject.name.Equals("DailyRewardContainerPanelNew")) {
        	day5RewardPanel.SetActive (false);
        	// For whole numbers, more than 4 matches the >= 5 test in onGiftBoxClick: the big
        	// panel becomes tappable and panels 1 to 4 are locked.
        	if(GameStateManager.instance.getGameData().consecutiveDaysPlayed > 4) {
	        	// The Button under GiftPanel5 holds the layout children; its last child is the
	        	// label text.
	        	GameObject bigRewardPanel = GameObject.Find ("GiftPanel5").GetComponentInChildren <Button>().gameObject;
	        	bigRewardPanel.transform.GetChild(bigRewardPanel.transform.childCount -1).gameObject.SetActive(true);
	        	// Narrowing children 0 and 1 to 45% width leaves room for the label;
	        	// onGiftBoxClick widens them to 95% after the box is opened.
	        	bigRewardPanel.transform.GetChild(0).GetComponent<RectTransform>().anchorMax = new Vector2(0.45f, bigRewardPanel.transform.GetChild(0).GetComponent<RectTransform>().anchorMax.y);       
	        	bigRewardPanel.transform.GetChild(1).GetComponent<RectTransform>().anchorMax = new Vector2(0.45f, bigRewardPanel.transform.GetChild(1).GetComponent<RectTransform>().anchorMax.y); 
	        	//set the text and enable the button
	        	bigRewardPanel.GetComponent<Button>().interactable=true;
	        	for(int i=1;i<=4;i++) {
	        		GameObject panel = GameObject.Find ("GiftPanel" + i).GetComponentInChildren <Button>().gameObject;
	        		panel.GetComponent<Button>().interactable=false;
	        	}
	        	bigRewardPanel.transform.GetChild(bigRewardPanel.transform.childCount -1).gameObject.GetComponent<Text>().text = "Get your big reward";
        	} else {
        		GameObject bigRewardPanel = GameObject.Find ("GiftPanel5").GetComponentInChildren <Button>().gameObject;
        		bigRewardPanel.GetComponent<Button>().interactable=false;
        		for(int i=1;i<=4;i++) {
	        		GameObject panel = GameObject.Find ("GiftPanel" + i).GetComponentInChildren <Button>().gameObject;
	        		panel.GetComponent<Button>().interactable=true;
	        	}
	        	// Example: 2 consecutive days gives "3 more days to go for big reward".
	        	int daysToGo = 5 - GameStateManager.instance.getGameData().consecutiveDaysPlayed;
	        	bigRewardPanel.transform.GetChild(bigRewardPanel.transform.childCount -1).gameObject.GetComponent<Text>().text = daysToGo + " more days to go for big reward";
        	}
    	}
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Weights by duplication: a High reward goes into the list three times, Medium twice and any
    /// other chance once, and one list index is then drawn. Example: one High and one Low option
    /// gives High a 3 in 4 chance. Returns null when the chosen pool is empty.
    /// </summary>
    private DailyReward chooseReward (bool isBigReward) {
    	DailyReward[] dailyRewards = isBigReward ? bigRewardOptions : rewardOptions;
    	List<DailyReward> rewardsWithChoice = new List<DailyReward> ();
    	foreach (DailyReward reward in dailyRewards) {
    		rewardsWithChoice.Add (reward);
    		if (reward.chance.Equals (DailyRewardChance.High)) {
    			rewardsWithChoice.Add (reward);
    			rewardsWithChoice.Add (reward);
    		} else if (reward.chance.Equals (DailyRewardChance.Medium)) {
    			rewardsWithChoice.Add (reward);
    		}
    	}
		return (rewardsWithChoice.Count > 0 ? rewardsWithChoice[CommonUtils.getNextRandomInt (rewardsWithChoice.Count)] : null);	
    }

    /// <summary>
    /// Sends an analytics event tagged with day count and reward type, credits the player according
    /// to the type, updates the reward text and small icon for currency, then saves the player and
    /// game state.
    /// </summary>
    private void giveReward(DailyReward reward) {
    	GameAnalytics.NewDesignEvent("DailyReward:Day_" + GameStateManager.instance.getGameData().consecutiveDaysPlayed + ":" + reward.type.ToString());

    	int rewardValue = 0;
    	switch (reward.type) {
        case(DailyRewardType.Bux):
            // Rounds the drawn amount down to a multiple of 5 by integer division; a draw of 37
            // becomes 35. maxAmount + 1 is passed as the upper argument.
            rewardValue = (CommonUtils.getNextRandomInt (reward.minAmount, reward.maxAmount + 1) / 5) * 5;
        	// Bux are credited as silver coins, with source "REWARD" and a "D" plus day-count tag.
        	GameStateManager.instance.getGameData().Player.bumpSilverCoins(rewardValue, "REWARD", "D" + GameStateManager.instance.getGameData().consecutiveDaysPlayed);
        	giftIcon = buxImage;
        	rewardImage.sprite = buxImageSmall;
        	rewardText.text = rewardValue.ToString() + " ";
            LoggingUtils.Log ("Bux");
            break;
        case(DailyRewardType.Coins):
            rewardValue = CommonUtils.getNextRandomInt (reward.minAmount, reward.maxAmount + 1);
        	// Coins are credited as gold coins, not rounded like Bux.
        	GameStateManager.instance.getGameData().Player.bumpGoldCoins(rewardValue, "REWARD", "D" + GameStateManager.instance.getGameData().consecutiveDaysPlayed);
        	giftIcon = coinImage;
        	rewardImage.sprite = coinImageSmall;
        	rewardText.text = rewardValue.ToString() + " ";
            LoggingUtils.Log ("Coins");
            break;
        // Relationship, ShoppingItem and Skill only log; they credit nothing and leave the reward
        // text and icons unchanged.
        case(DailyRewardType.Relationship):
            LoggingUtils.Log ("Relation");
            break;
        case(DailyRewardType.Shoes):
            LoggingUtils.Log ("Shoes");
			giveStoreItemReward("shoes", reward);
            break;
        case(DailyRewardType.Trainer):
            LoggingUtils.Log ("Shoes");
			giveStoreItemReward("trainer", reward);
            break;
        case(DailyRewardType.Agent):
            LoggingUtils.Log ("Shoes");
			giveStoreItemReward("agent", reward);
            break;
        case(DailyRewardType.ShoppingItem):
            LoggingUtils.Log ("Shopping");
            break;
        case(DailyRewardType.Skill):
            LoggingUtils.Log ("Skill");
            break;
    	}

        // Runs on every call, so a store-item reward, which re-enters through giveStoreItemReward,
        // saves twice.
        GameStateManager.instance.getGameData().Player.savePlayer();
        GameStateManager.instance.saveGameState();
    }

    /// <summary>
    /// The day-count test picks the big pool from day 5 on; the analytics event is sent before the
    /// reward's own event.
    /// </summary>
    public void onGiftBoxClick (GameObject buttonClicked) {
    	GameAnalytics.NewDesignEvent("DailyReward:Day_" + GameStateManager.instance.getGameData().consecutiveDaysPlayed);

    	if(GameStateManager.instance.getGameData().consecutiveDaysPlayed >= 5) {
    		giveReward(chooseReward (true));
    	}  else {
    		giveReward(chooseReward (false));
    	}

    	// The opened icon is swapped only when a currency sprite has been recorded and the child
    	// path exists.
    	Transform giftIconTransform = buttonClicked.transform.FindChild("PileButton/GiftItemIcon");
    	if (giftIcon != null && giftIconTransform != null)
    		giftIconTransform.GetComponent<Image>().sprite = giftIcon;
    	
		// Moving the panel last among its siblings draws it above the other gift panels while it
		// animates.
		buttonClicked.transform.SetAsLastSibling();
		// Reverses the layout Start applies to the fifth panel: the label is hidden and the two
		// children widen to 95%.
		if(buttonClicked.name.Equals ("GiftPanel5")) {
			Transform biggiftPanel = buttonClicked.GetComponentInChildren<Button>().transform;
			//increase pile button size and image
			//hide the text below
			biggiftPanel.GetChild(biggiftPanel.childCount -1).gameObject.SetActive(false);
			biggiftPanel.GetChild(0).GetComponent<RectTransform>().anchorMax = new Vector2(0.95f, biggiftPanel.GetChild(0).GetComponent<RectTransform>().anchorMax.y);       
			biggiftPanel.GetChild(1).GetComponent<RectTransform>().anchorMax = new Vector2(0.95f, biggiftPanel.GetChild(1).GetComponent<RectTransform>().anchorMax.y);
		}
        // The trigger name must match a parameter in the panel's Animator.
        buttonClicked.GetComponent<Animator>().SetTrigger("unpackBoxAnimTrigger");
    }

   	/// <summary>
   	/// The fifth panel's instance never closes the dialog; other instances close it through
   	/// DialogManager when a dialog is assigned.
   	/// </summary>
   	public void closeDialogOnAnimEnd() {
   		if (dialog != null && dialog.GetComponent<DialogManager>() != null && !gameObject.name.Equals ("GiftPanel5")) {
			dialog.GetComponent<DialogManager> ().destroyButtonClicked ();
		}
   	}

   	/// <summary>
   	/// Loads the player's items of the given type and drops locked ones. The scan stops at the
   	/// first kept item with matches remaining and narrows the list to that item alone, so an active
   	/// item is extended rather than a new one chosen. If every item is locked, it reloads as shoes
   	/// and restarts the scan. A random remaining item then gets 5 more matches and is marked
   	/// bought, and a Bux or Coins reward follows.
   	/// </summary>
   	private void giveStoreItemReward(string itemType, DailyReward reward) {
   		List<PlayerStoreItem> playerStoreItems = PlayerStoreItem.loadPlayerStoreItems (GameStateManager.instance.getGameData ().Player.PlayerId, itemType);
		//remove the items which are not unlocked yet
		for (int i = 0; i< playerStoreItems.Count; i++) {
			// Comparing this count after the lock check shows whether the current item was removed
			// in this pass; a removed item skips the matches-remaining test.
			int totalItems = playerStoreItems.Count;
			if (playerStoreItems [i].IsItemLocked (GameStateManager.instance.getGameData ().Player)) {
				playerStoreItems.RemoveAt (i);
				i--;
			}
			if(totalItems == playerStoreItems.Count && playerStoreItems [i].MatchesRemaining>0) {
				PlayerStoreItem boughtPlayerStoreItem = playerStoreItems [i];
				//Remove all the items in the list and add the boughtPlayerStoreItem to the list
				playerStoreItems = new List<PlayerStoreItem>();
				playerStoreItems.Add(boughtPlayerStoreItem);
				break;
			} else if(playerStoreItems.Count == 0) {
				//all the items are locked, give users the shoes
				itemType = "shoes";
				// Changing itemType also changes the award text and the sprite folder used below.
				playerStoreItems = PlayerStoreItem.loadPlayerStoreItems (GameStateManager.instance.getGameData ().Player.PlayerId, itemType);
				i = -1; //So that i becomes 0 in next iteration
			}
		}

   		day5RewardPanel.SetActive (true);
		// Draws an index over the remaining items; after narrowing, only the active item can be
		// picked.
		int chosenStoreItemIndex = CommonUtils.getNextRandomInt (0, playerStoreItems.Count);

		//add 5 to the matches remaining
		int matchesRemaining = playerStoreItems[chosenStoreItemIndex].MatchesRemaining + 5;
		// Category items are removed before this item is marked bought and saved with updateItem.
		playerStoreItems[chosenStoreItemIndex].removeCategoryItems ();
		playerStoreItems[chosenStoreItemIndex].IsItemBought = true;
		playerStoreItems[chosenStoreItemIndex].MatchesRemaining = matchesRemaining;
		playerStoreItems[chosenStoreItemIndex].updateItem ();
		day5RewardPanel.GetComponentInChildren<Text> ().text = "You have been awarded " + itemType + " for 5 matches";
		// The sprite path is built from the item type folder and the item's name.
		day5RewardPanel.transform.FindChild("Image").GetComponent<Image> ().sprite = Resources.Load <Sprite> ("Sprites/StoreItems/" + itemType + "/"
			+ playerStoreItems[chosenStoreItemIndex].ItemName); 
		day5RewardPanel.GetComponent<Animator>().SetTrigger("start");

		
		// A draw of 0 maps to 1 (Coins) and any other draw to 0 (Bux), giving two outcomes.
		int randomItemNumber = (CommonUtils.getNextRandomInt (0, 2) == 0) ? 1 : 0;
		DailyRewardType rewardType = 0;
		switch (randomItemNumber) {
		case 0:
			rewardType = DailyRewardType.Bux;
			break;
		case 1:
			rewardType = DailyRewardType.Coins;
			break;
		}

		// Rewriting the type to Bux or Coins means the nested giveReward credits currency and does
		// not reach the store-item cases again.
		reward.type = rewardType;
		giveReward(reward);

		// Refreshes the home screen's shopping item status when that panel is loaded.
		GameObject homeContainerPanel = GameObject.Find ("HomeContainerPanel");
		if (homeContainerPanel != null)
			homeContainerPanel.GetComponent<HomeSceneController> ().setShoppingItemsStatus ();
    }
}
