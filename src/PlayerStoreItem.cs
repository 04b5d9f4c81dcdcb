/*
 * Pairs catalog store items with one player's ownership state and keeps that state in the database
 * through Model.sqlDB. Items come from Store_Item joined with Player_Store_Item, or from
 * Store_Item alone when no player row is wanted. Each constructed item also runs a query on
 * Store_Item_Property to fill its property map. Purchases and match counting reload the stored
 * row, change the bought flag and matches remaining, then write it back with updateItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class PlayerStoreItem
{
	private int itemId;
	private string itemCategory;
	private string itemName;
	private int itemPrice;
	private bool isItemBought;
	/// <summary>
	/// This is a lock threshold, not a flag: IsItemLocked(Player) treats the item as locked while
	/// the player's star rating is at or below this value.
	/// </summary>
	private int isItemLocked;
	private bool isItemPremium;
	/// <summary>
	/// Maps property name to integer value, loaded from Store_Item_Property; buyItem reads the
	/// "duration" entry from it.
	/// </summary>
	private Dictionary<string, int> itemProperties;
	private int playerId;
	private int matchesRemaining;

	public PlayerStoreItem(){}

	public PlayerStoreItem(int itemId, string itemName, int itemPrice, bool isItemBought, int isItemLocked, bool isItemPremium, Dictionary<string, int> itemProperties, string itemCategory, int playerId, int matchesRemaining)
	{
		this.itemId = itemId;
		this.itemName = itemName;
		this.itemPrice = itemPrice;
		this.isItemBought = isItemBought;
		this.isItemLocked = isItemLocked;
		this.isItemPremium = isItemPremium;
		this.itemProperties = itemProperties;
		this.itemCategory = itemCategory;
		this.playerId = playerId;
		this.matchesRemaining = matchesRemaining;
	}

	/// <summary>
	/// Expects a joined row that holds both catalog and player columns. A missing column, or a
	/// DBNull in an int column, makes the lookup or cast throw. Any nonzero flag reads as true, so
	/// an is_item_bought of 2 gives true.
	/// </summary>
	public PlayerStoreItem(DataRow dataRow)
	{
		this.itemId = (int)dataRow["item_id"];
		this.itemName = (string)dataRow["item_name"];
		this.itemCategory = (string)dataRow["item_category"];
		this.itemPrice = (int)dataRow["item_price"];
		this.isItemBought = (int)dataRow["is_item_bought"] == 0? false: true;
		this.isItemLocked = (int)dataRow["is_item_locked"]; 
		this.isItemPremium = (int)dataRow["is_item_premium"] == 0? false: true;
		this.playerId = (int)dataRow["player_id"];
		this.matchesRemaining = (int)dataRow["matches_remaining"];
		this.itemProperties = getItemProperties();
	}

	/// <summary>
	/// Builds the item from a catalog-only Store_Item row. It starts unbought with zero matches,
	/// and the lock value is read from the catalog row itself.
	/// </summary>
	public PlayerStoreItem(DataRow dataRow, int playerId)
	{
		this.itemId = (int)dataRow["item_id"];
		this.itemName = (string)dataRow["item_name"];
		this.itemCategory = (string)dataRow["item_category"];
		this.itemPrice = (int)dataRow["item_price"];
		this.isItemPremium = (int)dataRow["is_item_premium"] == 0? false: true;
		this.isItemBought = false;
		this.isItemLocked = (int)dataRow["is_item_locked"];
		this.playerId = playerId;
		this.matchesRemaining = 0;
		this.itemProperties = getItemProperties();
	}

	/// <summary>
	/// Doubles each single quote so a value can sit inside a quoted literal, e.g. it's becomes
	/// it''s. Null stays null, and string.Format writes null as an empty string.
	/// </summary>
	private static string escapeSql(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	public void insertNewPlayerStoreItem()
	{
		// VALUES is positional, so the argument order here (item id, lock, bought flag, matches,
		// player id) has to match the column order of Player_Store_Item.
		string sql_query = string.Format("INSERT INTO Player_Store_Item VALUES({0}, {1}, {2}, {3}, {4});", this.itemId, isItemLocked, this.isItemBought? 1 : 0, this.matchesRemaining, this.playerId);
		Model.sqlDB.ExecuteNonQuery(sql_query);
	}

	#region Getters & Setters
	public int ItemId
	{
		get { return itemId;}
		set { itemId = value;}
	}

	public string ItemCategory
	{
		get { return itemCategory;}
		set { itemCategory = value;}
	}

	public string ItemName
	{
		get { return itemName;}
		set { itemName = value;}
	}

	public int ItemPrice
	{
		get { return itemPrice;}
		set { itemPrice = value;}
	}

	public bool IsItemBought
	{
		get { return isItemBought;}
		set { isItemBought = value;}
	}

	public int IsItemLockedVal
	{
		get { return isItemLocked;}
		set { isItemLocked = value;}
	}
	/// <summary>
	/// With a threshold of 3, a player rated 3 is locked out and a player rated 4 is not.
	/// </summary>
	public bool IsItemLocked(Player player)
	{
		return player.StarRating <= isItemLocked? true: false;
	}


	public bool IsItemPremium
	{
		get { return isItemPremium;}
		set { isItemPremium = value;}
	}

	public Dictionary<string, int> ItemProperties
	{
		get { return itemProperties;}
		set { itemProperties = value;}
	}

	public int PlayerId
	{
		get { return playerId;}
		set { playerId = value;}
	}

	public int MatchesRemaining
	{
		get { return matchesRemaining;}
		set { matchesRemaining = value;}
	}
	#endregion

	/// <summary>
	/// Returns null when the player has no Player_Store_Item row for this item, even if the catalog
	/// has it; loadStoreItem covers that case.
	/// </summary>
	public static PlayerStoreItem loadPlayerStoreItem(int playerId, int itemId) {
		string sql_query = string.Format("SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id " +
			"FROM Store_Item SI JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id " +
			"WHERE player_id = {0} AND SI.item_id = {1} LIMIT 1;", playerId, itemId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		if(dt.Rows.Count > 0)
		{
			return new PlayerStoreItem(dt.Rows[0]);
		}
		return null;
	}

	public static PlayerStoreItem loadPlayerStoreItem(int playerId, string itemName) {
		string sql_query = string.Format("SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id " +
			"FROM Store_Item SI JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id " +
			"WHERE player_id = {0} AND SI.item_name = '{1}' LIMIT 1;", playerId, escapeSql(itemName));
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		if(dt.Rows.Count > 0)
		{
			return new PlayerStoreItem(dt.Rows[0]);
		}
		return null;
	}

	public static List<PlayerStoreItem> loadPlayerStoreItems(int playerId) {
		List<PlayerStoreItem> items = new List<PlayerStoreItem>();
		string sql_query = string.Format("SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id " +
			"FROM Store_Item SI JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id " +
			"WHERE player_id = {0};", playerId);

		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			items.Add(new PlayerStoreItem(dr));
		}

		return items;
	}

	public static List<PlayerStoreItem> loadPlayerStoreItems(int playerId, string itemCategory) {
		List<PlayerStoreItem> items = new List<PlayerStoreItem>();
		string sql_query = string.Format("SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id " +
			"FROM Store_Item SI JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id " +
			"WHERE player_id = {0} AND item_category = '{1}';", playerId, escapeSql(itemCategory));

		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			items.Add(new PlayerStoreItem(dr));
		}

		return items;
	}

	/// <summary>
	/// Runs its own query on every call. An item with no property rows gets an empty map, and a
	/// repeated property_name makes Dictionary.Add throw.
	/// </summary>
	public Dictionary<string, int> getItemProperties() {
		Dictionary<string, int> itemProperties = new Dictionary<string, int>();
		string sql_query = string.Format("SELECT * FROM Store_Item_Property WHERE item_id = {0};", this.itemId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			itemProperties.Add((string)dr["property_name"], (int)dr["property_value"]);
		}
		return itemProperties;
	}

	/// <summary>
	/// Looks for this player's bought rows in the same category, excluding this item id.
	/// </summary>
	public bool sameCategoryItemExists() {
		string sql_query = string.Format("SELECT PSI.* FROM Player_Store_Item PSI JOIN Store_Item SI ON PSI.item_id = SI.item_id WHERE PSI.item_id <> {0} AND SI.item_category = '{1}' AND PSI.is_item_bought = 1 AND PSI.player_id = @p0;", this.itemId, escapeSql(this.itemCategory));
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query, this.playerId);

		if(dt.Rows.Count > 0)
			return true;
		return false;
	}

	public void removeCategoryItems() {
		// Resets every item in this category for this player, this item included, to unbought with
		// zero matches.
		string sql_query = string.Format("UPDATE Player_Store_Item SET is_item_bought = 0, matches_remaining = 0 WHERE item_id IN (SELECT item_id FROM Store_Item WHERE item_category = '{0}') AND player_id = {1};", escapeSql(this.itemCategory), playerId);
		Model.sqlDB.ExecuteNonQuery(sql_query);
	}

	/// <summary>
	/// Works on a freshly loaded copy of the stored row, so this instance's fields do not change.
	/// An owned item gets its duration added: 3 left plus a duration of 5 gives 8. An item that
	/// isn't owned has its category cleared first. A missing "duration" property throws
	/// KeyNotFoundException, and with no stored row nothing is written.
	/// </summary>
	public void buyItem() {
		PlayerStoreItem storedItem = PlayerStoreItem.loadPlayerStoreItem(playerId, itemId);
		if(storedItem != null)
		{
			if(storedItem.isItemBought)
			{
				storedItem.matchesRemaining += storedItem.ItemProperties["duration"];
				storedItem.updateItem();
			}
			else
			{
				// Must come before updateItem, because it also resets this item's row and would
				// otherwise wipe the purchase just saved.
				storedItem.removeCategoryItems();
				storedItem.matchesRemaining += storedItem.ItemProperties["duration"];
				storedItem.IsItemBought = true;
				storedItem.updateItem();
			}
		}
		HUDPanelController.setDataStatic();
	}

	public void updateItem()
	{
		// The placeholders are out of order: {4} is the lock value, and {2} and {3} form the key.
		string sql_query = string.Format("UPDATE Player_Store_Item SET is_item_bought = {0}, matches_remaining = {1}, is_item_locked = {4} WHERE item_id = {2} AND player_id = {3};", isItemBought? 1: 0, matchesRemaining, itemId, playerId, isItemLocked);
		Model.sqlDB.ExecuteNonQuery(sql_query);
	}

	/// <summary>
	/// Inserts one unbought, zero-match row per catalog item for the player.
	/// </summary>
	public static void newPlayerStoreItems(int playerId)
	{
		string sql_query = string.Format("SELECT * FROM Store_Item;");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			new PlayerStoreItem(dr, playerId).insertNewPlayerStoreItem();
		}
	}

	/// <summary>
	/// Reads catalog rows only, so every result is unbought whatever the player owns. playerId only
	/// labels the results and defaults to -1.
	/// </summary>
	public static List<PlayerStoreItem> loadStoreItemsByCategory(String storeItemCategory, int playerId = -1)
	{
		List<PlayerStoreItem> items = new List<PlayerStoreItem>();
		string sql_query = string.Format("SELECT * FROM Store_Item where item_category = '{0}';", escapeSql(storeItemCategory));
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			items.Add(new PlayerStoreItem(dr, playerId));
		}
		return items;
	}

	public static List<PlayerStoreItem> loadStoreItemsByBundle(String bundleName, int playerId)
	{
		List<PlayerStoreItem> items = new List<PlayerStoreItem>();
		string sql_query = string.Format("SELECT sibc.content_item_id from Store_Item si JOIN Store_Item_Bundle_Contents sibc ON si.item_id = sibc.bundle_item_id WHERE si.item_category = '{0}' AND si.item_name = '{1}';", ItemCategories.bundle.ToString(), escapeSql(bundleName));
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			// Prefers the player's own row so the bought state is real. Otherwise it falls back to
			// the catalog item, whose playerId is -1 because loadStoreItem runs with its default.
			PlayerStoreItem psi = PlayerStoreItem.loadPlayerStoreItem(playerId, (int)dr["content_item_id"]);
			if(psi == null)
			{
				psi = PlayerStoreItem.loadStoreItem((int)dr["content_item_id"]);
			}
			if(psi != null)
			{
				items.Add(psi);	
			}
			
		}
		return items;
	}

	/// <summary>
	/// The id wins when both an id and a name are given; with neither, it returns null without
	/// querying. loadStoreItem(storeItemName: "Hat") queries by name.
	/// </summary>
	public static PlayerStoreItem loadStoreItem(int storeItemId = -1, string storeItemName = "", int playerId = -1)
	{
		string sql_query = string.Empty;
		if (storeItemId != -1)
		{
			sql_query = string.Format("SELECT * FROM Store_Item where item_id = {0};", storeItemId);
		}
		else if (!storeItemName.Equals(string.Empty))
		{
			sql_query = string.Format("SELECT * FROM Store_Item where item_name = '{0}';", escapeSql(storeItemName));
		}
		else 
		{
			return null;
		}
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		if(dt.Rows.Count > 0)
		{
			return new PlayerStoreItem(dt.Rows[0], playerId);	
		}
		return null;
	}

	/// <summary>
	/// With several matches and no ORDER BY, the database decides which row LIMIT 1 keeps.
	/// </summary>
	public static PlayerStoreItem playerBoughtItemByCategory(int playerId, ItemCategories category) {
		string sql_query = String.Format (@"SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id
		                             	 FROM Store_Item SI 
										 JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id
		                             	WHERE player_id = {0}
										  AND item_category = '{1}'
										  AND is_item_bought = 1
										  AND matches_remaining > 0
										LIMIT 1;", playerId, category.ToString ());
		DataTable dt = Model.sqlDB.ExecuteQuery (sql_query);
		if (dt.Rows.Count > 0) {
			return new PlayerStoreItem (dt.Rows [0]);
		}
		return null;		
	}

	/// <summary>
	/// The name comes back only when the count lands exactly on zero. With 1 left and n = -1 it
	/// returns the name, with 2 left it returns null, and with 1 left and n = -3 it stores -2 and
	/// returns null.
	/// </summary>
	public static string bumpMatchesRemaining(int playerId, ItemCategories category, int n) {
		string sql_query = string.Format("SELECT SI.*, PSI.is_item_locked, PSI.is_item_bought, PSI.matches_remaining, PSI.player_id " +
			"FROM Store_Item SI JOIN Player_Store_Item PSI ON SI.item_id = PSI.item_id " +
			"WHERE player_id = {0} AND item_category = '{1}' AND is_item_bought = 1 AND matches_remaining > 0 LIMIT 1;", playerId, category.ToString());

		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		PlayerStoreItem psi = dt.Rows.Count > 0? new PlayerStoreItem (dt.Rows [0]) : null;
		if (psi != null) {
			psi.matchesRemaining += n;
			psi.updateItem();
			if (psi.matchesRemaining == 0) {
				return psi.itemName;
			}
		}
		return null;
	}

	public static void deletePlayerStoreItems(int playerId) {
		string sql_query = string.Format("DELETE FROM Player_Store_Item where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery(sql_query);
	}
}
