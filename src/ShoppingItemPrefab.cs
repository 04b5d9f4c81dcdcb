/*
 * Runs one shop tile. It shows whether the player owns the item and its health bar, and offers a
 * repair when health is below the maximum. On click it either repairs or buys the item with silver
 * coins. Start finds the HUD and health bar and, for an owned item, calls buyItem and then
 * checkForMaintenance. onClick reuses both, raises the player's lifestyle rating, saves, and
 * refreshes the HUD when one exists. Ownership and health come from the player's shopping item
 * dictionary, keyed by item id.
 */
using UnityEngine;

public class ShoppingItemPrefab : MonoBehaviour
{
    public ShoppingItem shoppingItem;
    public Sprite shoppingItemBoughtSprite;
    public int isShoppingItemBought;
    public bool isPremiumTile;

    private GameObject HUDPanel;
    private GameObject healthBar;
    public Sprite[] HealthBarSprites;
    /// <summary>
    /// Set by checkForMaintenance and cleared after a repair. onClick offers a repair only while it
    /// is true.
    /// </summary>
    private bool isRepairable;

    // Use this for initialization
    void Start()
    {
        HUDPanel = GameObject.Find("HUDPanel");
        healthBar = this.transform.FindChild("HealthBar").gameObject;
        // Hidden until buyItem shows it for an owned item.
        healthBar.SetActive(false);
        if (GameStateManager.instance.getGameData().Player.PlayerShoppingItems != null && GameStateManager.instance.getGameData().Player.PlayerShoppingItems.ContainsKey(shoppingItem.ItemId))
        {
            buyItem();
            checkForMaintenance();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /* Buys the item if not already owned. Offers to repair if health is less than 4 */
    public void onClick()
    {
        if (isRepairable && GameStateManager.instance.getGameData().Player.PlayerShoppingItems.ContainsKey(shoppingItem.ItemId))
        {
            int itemHealth = GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth;
            // Price per health point times missing points, in integer arithmetic. With Price 1050,
            // a maximum health of 4 and health 1, 1050/4 is 262 and the cost is 262 * 3 = 786, so
            // the remainder is dropped.
            int itemRepairCoins = (shoppingItem.Price/Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH) * (Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH - itemHealth);
            if (GameStateManager.instance.getGameData().Player.SilverCoins < itemRepairCoins)
            {
                // With too few coins this is called with empty reason strings, and nothing is
                // repaired.
                GameStateManager.instance.getGameData().Player.spendSilverCoins(itemRepairCoins, string.Empty, string.Empty);
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shopping:" + shoppingItem.Name + ":Repaired");
                GameStateManager.instance.getGameData().Player.spendSilverCoins(itemRepairCoins, "SHOPPINGREPAIRS", CommonUtils.truncate(shoppingItem.Name, 15));
                GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth = Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH;
                // Adds LifestylePoints for each health point restored.
                GameStateManager.instance.getGameData().Player.LifestyleRating += shoppingItem.LifestylePoints * (Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH - itemHealth);
                GameStateManager.instance.getGameData().Player.savePlayer();
                GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].updatePlayerShoppingItems(GameStateManager.instance.getGameData().Player.PlayerId);
                if (HUDPanel != null)
                {
                    HUDPanel.GetComponent<HUDPanelController>().setData();
                }
                buyItem();
                // After a repair the item is still owned, so the buy block below is skipped.
                isRepairable = false;
            }
        }

        if (!GameStateManager.instance.getGameData().Player.PlayerShoppingItems.ContainsKey(shoppingItem.ItemId))
        {
            if (GameStateManager.instance.getGameData().Player.SilverCoins < shoppingItem.Price)
            {
                GameStateManager.instance.getGameData().Player.spendSilverCoins(shoppingItem.Price, string.Empty, string.Empty);
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shopping:" + shoppingItem.Name + ":Bought");
                GameStateManager.instance.getGameData().Player.spendSilverCoins(shoppingItem.Price, "SHOPPING", CommonUtils.truncate(shoppingItem.Name, 15) );
                // Must run before the lifestyle line, which reads the new entry from
                // PlayerShoppingItems.
                GameStateManager.instance.getGameData().Player.buyNewShoppingItem(shoppingItem);
                // The second argument is whether the item is in the property category.
                AchievementsManager.instance.unlockAchievement(9, shoppingItem.Category == Constants.DB.ShoppingItem.Category.PROPERTY);
                // Lifestyle grows by LifestylePoints times the health the new item starts with.
                GameStateManager.instance.getGameData().Player.LifestyleRating += shoppingItem.LifestylePoints * GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth;
                GameStateManager.instance.getGameData().Player.savePlayer();
                if (HUDPanel != null)
                {
                    HUDPanel.GetComponent<HUDPanelController>().setData();
                }
                buyItem();
            }
        }
    }

    /* Updates the UI on the tile if item is bought */
    public void buyItem()
    {
        this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = shoppingItemBoughtSprite;
        this.transform.FindChild("ItemName").GetComponent<UnityEngine.UI.Text>().color = Color.white;
        LoggingUtils.Log(GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ShoppingItem.Name + ": " + GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth);
        // Health is used directly as the sprite index, so HealthBarSprites needs an entry for
        // every health value up to the maximum.
        healthBar.GetComponent<UnityEngine.UI.Image>().sprite = HealthBarSprites[(GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth)];
        healthBar.SetActive(true);
        this.transform.FindChild("PriceText").GetComponent<UnityEngine.UI.Text>().color = Color.white;
        // Hides the price, coin and button. checkForMaintenance shows them again for a damaged
        // item, which is why Start calls it after buyItem.
        this.transform.FindChild("PriceText").gameObject.SetActive(false);
        this.transform.FindChild("CoinIcon").gameObject.SetActive(false);
        this.transform.FindChild("Button").gameObject.SetActive(false);
    }

    private void checkForMaintenance()
    {
        int currentItemHealth = GameStateManager.instance.getGameData().Player.PlayerShoppingItems[shoppingItem.ItemId].ItemHealth;
        if (currentItemHealth < Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH)
        {
            isRepairable = true;
            GameObject button = this.transform.FindChild("Button").gameObject;
            
            button.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = "Repair";
            button.SetActive(true);
            // Uses the same cost formula as the repair in onClick, so the price shown matches what
            // is charged.
            this.transform.FindChild("PriceText").GetComponent<UnityEngine.UI.Text>().text = ((shoppingItem.Price/Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH) * (Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH - currentItemHealth)).ToString();
            this.transform.FindChild("PriceText").gameObject.SetActive(true);
            this.transform.FindChild("CoinIcon").gameObject.SetActive(true);
        }
    }
}
