/*
 * At start, fills in the coin amount and the real-money price label of each store item in the
 * given category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShoppingStoreItemsManager : MonoBehaviour
{
    public string category;
    public string currencyName;

    // Use this for initialization
    void Start()
    {
        // Loads the store items of the given category; -1 is passed as the second argument.
        List<PlayerStoreItem> playerStoreItems = PlayerStoreItem.loadStoreItemsByCategory(category, -1);
        foreach (PlayerStoreItem playerStoreItem in playerStoreItems)
        {
            // Labels are found by item name plus a suffix, so each item needs objects named with
            // its ItemName followed by CoinsText and PriceText in the scene.
            GameObject.Find(playerStoreItem.ItemName + "CoinsText").GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString("{0} {1}", playerStoreItem.ItemProperties[category].ToString(), currencyName.ToUpper());
            // The item name must match an Item enum member, or Enum.Parse throws.
            StoreItem storeItem = StoreManager.instance.getStoreItem((Item)(Enum.Parse(typeof(Item), playerStoreItem.ItemName)));
            GameObject.Find(playerStoreItem.ItemName + "PriceText").GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString("{0} {1}", storeItem.currency_code, storeItem.price);
        }
    }

}
