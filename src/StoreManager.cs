using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

/// <summary>
/// Persistent singleton for in-app purchases over OpenIAB: the store price of an Item, purchases
/// and restores. A successful purchase (a restored one too) is credited by GameData.itemPurchased.
/// </summary>
public class StoreManager : MonoBehaviour {

	public static StoreManager instance { get; private set; }

	/// <summary>
	/// Store prices in USD of the items sold for real money (is_item_premium = 1): the Store_Item
	/// rows hold none. A "." decimal point, as BundleDialogManager and GameData float.Parse them.
	/// </summary>
	private static readonly Dictionary<Item, string> storePrices = new Dictionary<Item, string> {
		{ Item.remove_ads, "1.99" },
		{ Item.coinsmall, "0.99" },
		{ Item.coinmedium, "2.99" },
		{ Item.coinlarge, "4.99" },
		{ Item.coinhuge, "9.99" },
		{ Item.premiumcoinsmall, "0.99" },
		{ Item.premiumcoinmedium, "2.99" },
		{ Item.premiumcoinlarge, "4.99" },
		{ Item.premiumcoinhuge, "9.99" },
		{ Item.bundle1, "4.99" },
		{ Item.bundle_coins_shoes, "2.99" },
		{ Item.bundle_coins_bux, "2.99" },
		{ Item.bundle_coins_double, "4.99" },
		{ Item.bundle_bux_double, "4.99" },
	};

	void Awake() {
		instance = this;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailed;
	}

	void OnDestroy() {
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailed;
	}

	/// <summary>
	/// The item sold for money with its store price.
	/// </summary>
	public StoreItem getStoreItem(Item item) {
		StoreItem storeItem = new StoreItem();
		storeItem.key = item;
		storeItem.itemName = item.ToString();
		storeItem.price = storePrices[item];
		storeItem.currency_code = "USD";
		storeItem.price_type = PriceType.kRealMoney;
		return storeItem;
	}

	public void purchaseProduct(string productId, string developerPayload) {
		LoggingUtils.Log("StoreManager::purchaseProduct() - " + productId);
		OpenIAB.purchaseProduct(productId, developerPayload);
	}

	/// <summary>
	/// The store hands each purchase it finds back as a successful purchase.
	/// </summary>
	public void restoreTransactions() {
		LoggingUtils.Log("StoreManager::restoreTransactions()");
		OpenIAB.restoreTransactions();
	}

	private void purchaseSucceeded(Purchase purchase) {
		LoggingUtils.Log("StoreManager::purchaseSucceeded() - " + purchase.Sku);
		GameStateManager.instance.getGameData().itemPurchased((Item)Enum.Parse(typeof(Item), purchase.Sku), purchase);
		GameStateManager.instance.saveGameState();
	}

	private void purchaseFailed(int errorCode, string error) {
		LoggingUtils.Log("StoreManager::purchaseFailed() - " + errorCode + " " + error);
	}
}
