/*
 * For each store item in the configured category, writes its amount with the upper-cased currency
 * name and its store price into text objects found by the item name plus "CoinsText" or
 * "PriceText"; each item name must parse as an Item value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsDialogManager : MonoBehaviour {
	public string category;
	public string currencyName;
	// Use this for initialization
	void Start () {
		List<PlayerStoreItem> items = PlayerStoreItem.loadStoreItemsByCategory(category, -1);
		foreach (PlayerStoreItem playerStoreItem in items)
		{
			GameObject.Find(playerStoreItem.ItemName + "CoinsText").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} {1}", playerStoreItem.ItemProperties[category].ToString(), currencyName.ToUpper());
			StoreItem storeItem = StoreManager.instance.getStoreItem((Item)Enum.Parse(typeof(Item), playerStoreItem.ItemName));
			GameObject.Find(playerStoreItem.ItemName +"PriceText").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} {1}", storeItem.currency_code, storeItem.price);
		}      
  	}
}
