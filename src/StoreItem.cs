using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
/*
 * A Store Item wrapper class that holds an Item, the price of the item and the item's category
 */
public class StoreItem {
	public Item key;
	/// <summary>
	/// An empty price and the "N/A" currency code mark values not yet assigned.
	/// </summary>
	public string price = string.Empty;
	public PriceType price_type;
	public string currency_code = "N/A";
	public Category category;
	public bool is_locked;
	public List<Item> bundle_contents;
	public string itemName;
	public string itemDescription;
}
