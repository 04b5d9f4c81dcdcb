using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;

/// <summary> 
/// Store item manager : This component is used to handle the action for buy/advertisement button clicks, 
///                      detect changes for the component hierarchy etc
/// </summary>
public class StoreItemManager : MonoBehaviour {

	/// <summary>Reference of the player store item, to be bought depending upon click</summary>
	public PlayerStoreItem playerStoreItem;
	/// <summary>Premium item name</summary>
	public Item premiumItemName;

	/// <summary>Shows Rewarded interstitial video.</summary>
	/// <param name="rewardCoins">Is ad a coins reward or Bux Reward - Defaults to true</param>
	public void onClickShowAd(bool rewardCoins = true)
	{
		// The flag picks the currency of the reward: true gives coins, false gives Bux.
		AdvertisementManager.instance.showRewardedInterstitial (rewardCoins);
	}
	
	/// <summary>Buys the item - can be premium or non-premium, reloads dialog after complete</summary>
	public void onClickBuy()
	{

		// Non-premium items are bought here only when unlocked; a premium item that has
		// playerStoreItem set is only logged and never charged.
		LoggingUtils.Log (" >>>>>>>>>>>> StoreItemManager::onClickBuy()");
		// Directly buy non-premium items 
		if(playerStoreItem != null && !playerStoreItem.IsItemLocked(GameStateManager.instance.getGameData().Player))
		{
			if(!playerStoreItem.IsItemPremium)
			{
				// Buy with coins
				if(GameStateManager.instance.getGameData().Player.spendGoldCoins(playerStoreItem.ItemPrice,
				                                                                 "SHOPPING",
				                                                                 CommonUtils.truncate(playerStoreItem.ItemName,15)))
				{
					// The item is recorded as bought only after spendGoldCoins succeeds, so a
					// player short of coins gets nothing.
					playerStoreItem.buyItem();
					GameAnalytics.NewDesignEvent("ItemBought:"+playerStoreItem.ItemName);	
				}
				LoggingUtils.Log ("Non Premium Bought "+playerStoreItem.ItemName);
			}
			else
			{
				// Just log
				LoggingUtils.Log ("Premium Bought "+playerStoreItem.ItemName);
			}
		}
		// Start purchase for premium items
		else if(playerStoreItem == null && premiumItemName!=Item.none)
		{
           // With no store item, premiumItemName picks the product to buy through StoreManager;
           // Item.none means the button has no product.
           LoggingUtils.Log("Item Bought " + premiumItemName);
			GameAnalytics.NewDesignEvent("CurrencyDialog:" + premiumItemName);
			GameAnalytics.NewDesignEvent("BundleOffer:Click:" + premiumItemName);
			StoreManager.instance.purchaseProduct(premiumItemName.ToString(),string.Empty);
		}

		// If dialog loaded, then reload the dialog from game state
		if(FindObjectOfType<StoreDialogManager>()!=null)
		{
			// The dialog is rebuilt on every click, whether or not a purchase succeeded, so owned
			// and price states match the game data.
			LoggingUtils.Log("Reload Dialog");
			StoreDialogManager storeDialogManager = FindObjectOfType<StoreDialogManager>();
			storeDialogManager.init();	
		}
	}
}
