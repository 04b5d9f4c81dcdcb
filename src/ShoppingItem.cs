/*
 * Maps Shopping_Item rows and checks whether the current player can afford a property. Each loader
 * reads rows through Model.sqlDB and builds one object per row. canCurrentMoneyBuyAnyProperty
 * takes the player's coins and id from GameStateManager and uses Player_Shopping_Item to skip
 * items the player already has.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class ShoppingItem
{
	private int itemId;
	private String name;
	private int price;
	private int lifestylePoints;
	private String category;
	private int orderId;
	private int deprecationTime;



	public ShoppingItem(int itemId, String name, int price, int lifestylePoints, String category, int orderId, int deprecationTime)
	{
		this.itemId = itemId;
		this.name = name;
		this.price = price;
		this.lifestylePoints = lifestylePoints;
		this.category = category;
		this.orderId = orderId;
		this.deprecationTime = deprecationTime;

	}

	public ShoppingItem(DataRow dataRow)
	{
		this.itemId = (int)dataRow["item_id"];
		this.name = (String)dataRow["name"];
		this.price = (int)dataRow["price"];
		this.lifestylePoints = (int)dataRow["lifestyle_points"];
		this.category = (String)dataRow["category"];
		this.orderId = (int)dataRow["order_id"];
		this.deprecationTime = (int)dataRow["deprecation_time"];
	}

	public ShoppingItem()
	{
	}

	public int ItemId
	{
		get { return itemId;}
		set { itemId = value;}
	}
	public string Name
	{
		get { return name;}
		set { name = value;}
	}
	public int Price
	{
		get { return price;}
		set { price = value;}
	}
	public int LifestylePoints
	{
		get { return lifestylePoints;}
		set { lifestylePoints = value;}
	}
	public string Category
	{
		get { return category;}
		set { category = value;}
	}
	public int OrderId
	{
		get { return orderId;}
		set { orderId = value;}
	}
	public int DeprecationTime
	{
		get { return deprecationTime;}
		set { deprecationTime = value;}
	}

	/// <summary>
	/// Throws IndexOutOfRangeException when the id has no row.
	/// </summary>
	public static ShoppingItem loadShoppingItem(int itemId) {
		string sql_query = String.Format("SELECT * FROM Shopping_Item where item_id = {0};", itemId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return new ShoppingItem(dt.Rows[0]);
	}

	public static List<ShoppingItem> loadAllShoppingItem() {
		List<ShoppingItem> shoppingItems = new List<ShoppingItem>();
		string sql_query = String.Format("SELECT * FROM Shopping_Item;");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			shoppingItems.Add(new ShoppingItem(dr));
		}
		return shoppingItems;
	}

	/// <summary>
	/// Results are sorted by order_id ascending, and any quotes in the category are doubled before
	/// it is embedded.
	/// </summary>
	public static List<ShoppingItem> loadAllShoppingItemOfCategory(String category) {
		List<ShoppingItem> shoppingItems = new List<ShoppingItem>();
		string safeCategory = category == null ? null : category.Replace("'", "''");
		string sql_query = String.Format("SELECT * FROM Shopping_Item WHERE category = '{0}' ORDER BY order_id ASC;", safeCategory);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			shoppingItems.Add(new ShoppingItem(dr));
		}
		return shoppingItems;
	}

	/// <summary>
	/// Returns the item_id of an unowned property priced at or below the player's silver coins, or
	/// -1 when none fits. With 500 coins and unowned properties at 300 and 700, only the 300 one
	/// qualifies. When several fit, there is no ORDER BY, so the database picks which row comes
	/// first.
	/// </summary>
	public static int canCurrentMoneyBuyAnyProperty()
	{
		// Coins and player id are read from the live game data on every call.
		int coins = GameStateManager.instance.getGameData().Player.SilverCoins;
		int playerId = GameStateManager.instance.getGameData().Player.PlayerId;
		string sql_query = string.Format("SELECT item_id FROM Shopping_Item SS WHERE category = '{0}' AND price <= {1} AND SS.item_id NOT IN (SELECT psi.item_id FROM Player_Shopping_Item psi WHERE player_id = {2})", "property", coins, playerId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		if(dt.Rows.Count == 0)
		{
			return -1;
		}
		return (int)dt.Rows[0]["item_id"];
	}
}
