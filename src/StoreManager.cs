using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

/// <summary>
/// Persistent singleton for in-app purchases. It builds the StoreItem of an Item from its
/// Store_Item row, starts purchases and restores through OpenIAB, and on a successful purchase
/// credits it through GameData.itemPurchased and saves.
/// </summary>
public class StoreManager : MonoBehaviour {

	public static StoreManager instance { get; private set; }

	/// <summary>
	/// Currency of the prices in storePrices.
	/// </summary>
	public const string STORE_CURRENCY_CODE = "USD";

	/// <summary>
	/// Store prices of the real-money items (is_item_premium = 1). The Store_Item rows hold no
	/// money price, only item_price in gold coins for the items bought with gold. Prices use a
	/// "." decimal point, as BundleDialogManager and GameData parse them with float.Parse.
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
		if (instance != null && instance != this) {
			// Only this component goes: the other managers share its GameObject.
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailed;
		OpenIABEventManager.restoreSucceededEvent += restoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += restoreFailed;
	}

	void OnDestroy() {
		if (instance != this) {
			return;
		}
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailed;
		OpenIABEventManager.restoreSucceededEvent -= restoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= restoreFailed;
		instance = null;
	}

	/// <summary>
	/// The StoreItem of an item, from its Store_Item row. Real-money items get their price from
	/// storePrices; items bought with gold get item_price in GOLD. An item without a row or a
	/// price keeps the empty price and "N/A" currency of a new StoreItem.
	/// </summary>
	public StoreItem getStoreItem(Item item) {
		StoreItem storeItem = new StoreItem();
		storeItem.key = item;
		storeItem.itemName = item.ToString();
		storeItem.itemDescription = string.Empty;
		storeItem.category = item == Item.remove_ads ? Category.kEternal : Category.kConsumable;
		storeItem.bundle_contents = new List<Item>();

		PlayerStoreItem row = PlayerStoreItem.loadStoreItem(-1, item.ToString());
		if (row == null) {
			LoggingUtils.Log("StoreManager::getStoreItem() - no Store_Item row for " + item);
			return storeItem;
		}
		storeItem.itemName = row.ItemName;

		if (row.IsItemPremium) {
			storeItem.price_type = PriceType.kRealMoney;
			string price;
			if (storePrices.TryGetValue(item, out price)) {
				storeItem.price = price;
				storeItem.currency_code = STORE_CURRENCY_CODE;
			}
		} else {
			storeItem.price_type = PriceType.kPremium;
			storeItem.price = row.ItemPrice.ToString();
			storeItem.currency_code = Constants.Analytics.CURRENCY_TYPE_GOLD;
		}

		Player player = currentPlayer();
		storeItem.is_locked = player != null && row.IsItemLocked(player);

		if (row.ItemCategory == ItemCategories.bundle.ToString()) {
			foreach (PlayerStoreItem content in PlayerStoreItem.loadStoreItemsByBundle(item.ToString(), -1)) {
				if (Enum.IsDefined(typeof(Item), content.ItemName)) {
					storeItem.bundle_contents.Add((Item)Enum.Parse(typeof(Item), content.ItemName));
				}
			}
		}
		return storeItem;
	}

	/// <summary>
	/// Starts the store's purchase of a product (an Item name); the result comes back through
	/// OpenIABEventManager.
	/// </summary>
	public void purchaseProduct(string productId, string developerPayload) {
		LoggingUtils.Log("StoreManager::purchaseProduct() - " + productId);
		OpenIAB.purchaseProduct(productId, developerPayload);
	}

	/// <summary>
	/// Asks the store for the purchases already made; each one found comes back as a successful
	/// purchase.
	/// </summary>
	public void restoreTransactions() {
		LoggingUtils.Log("StoreManager::restoreTransactions()");
		OpenIAB.restoreTransactions();
	}

	private void purchaseSucceeded(Purchase purchase) {
		LoggingUtils.Log("StoreManager::purchaseSucceeded() - " + purchase.Sku + " " + purchase.OrderId);
		if (purchase.Sku == null || !Enum.IsDefined(typeof(Item), purchase.Sku)) {
			LoggingUtils.Log("StoreManager::purchaseSucceeded() - unknown product " + purchase.Sku);
			return;
		}
		Item item = (Item)Enum.Parse(typeof(Item), purchase.Sku);
		GameData gameData = GameStateManager.instance.getGameData();

		if (gameData.Player == null) {
			// GameData.itemPurchased credits the loaded career. With none loaded only remove_ads,
			// which belongs to the game and not to a career, can be kept.
			if (item == Item.remove_ads) {
				if (!gameData.isItemPurchased(item)) {
					((BaseGameData)gameData).itemPurchased(item);
				}
				GameStateManager.instance.saveGameState();
				hideBanner();
			} else {
				LoggingUtils.Log("StoreManager::purchaseSucceeded() - no career loaded, " + item + " not credited");
			}
			return;
		}

		gameData.itemPurchased(item, purchase);
		gameData.Player.savePlayer();
		GameStateManager.instance.saveGameState();

		refreshScene(item);
	}

	private void purchaseFailed(int errorCode, string error) {
		LoggingUtils.Log("StoreManager::purchaseFailed() - " + errorCode + " " + error);
	}

	private void restoreSucceeded() {
		LoggingUtils.Log("StoreManager::restoreSucceeded()");
	}

	private void restoreFailed(string error) {
		LoggingUtils.Log("StoreManager::restoreFailed() - " + error);
	}

	/// <summary>
	/// Shows the new coins and bux in the HUD (with the animation of each currency the item or
	/// its bundle holds), and takes the banner away once ads are removed.
	/// </summary>
	private void refreshScene(Item item) {
		HUDPanelController.setDataStatic();
		if (item == Item.remove_ads) {
			hideBanner();
			return;
		}

		List<PlayerStoreItem> credited = new List<PlayerStoreItem>();
		PlayerStoreItem row = PlayerStoreItem.loadStoreItem(-1, item.ToString());
		if (row != null && row.ItemCategory == ItemCategories.bundle.ToString()) {
			credited.AddRange(PlayerStoreItem.loadStoreItemsByBundle(item.ToString(), -1));
		} else if (row != null) {
			credited.Add(row);
		}
		bool gold = credited.Exists(psi => psi.ItemCategory == ItemCategories.premiumcoins.ToString());
		bool bux = credited.Exists(psi => psi.ItemCategory == ItemCategories.coins.ToString());
		if (gold) {
			HUDPanelController.showGoldCoinsAddedAnimation();
		}
		if (bux) {
			HUDPanelController.showCashAddedAnimation();
		}
	}

	private static void hideBanner() {
		if (AdvertisementManager.instance != null) {
			AdvertisementManager.instance.showBanner(false);
		}
	}

	private static Player currentPlayer() {
		if (GameStateManager.instance == null || GameStateManager.instance.getGameData() == null) {
			return null;
		}
		return GameStateManager.instance.getGameData().Player;
	}
}
