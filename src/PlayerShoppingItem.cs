/*
 * Tracks an item a player owns, with the game time it was bought and its remaining health, and
 * persists it in Player_Shopping_Item. Every read selects the item, the purchase row and its
 * Game_Time row as one joined result, so the DataRow constructor builds ShoppingItem and GameTime
 * from the same row. Inserting first creates a new Game_Time row and links to it; updating writes
 * the health and then saves the linked time. The ItemHealth setter keeps health between 0 and the
 * configured maximum, but the constructors store whatever they are given.
 */
using System;
using System.Collections.Generic;
using System.Data;

public class PlayerShoppingItem {
	private ShoppingItem shoppingItem;
	private GameTime boughtTime;
	private int itemHealth;
	
	// Empty Constructor
	public PlayerShoppingItem() {
	}
	
	public PlayerShoppingItem(ShoppingItem shoppingItem, GameTime boughtTime, int itemHealth) {
		this.shoppingItem = shoppingItem;
		this.boughtTime = boughtTime;
		this.itemHealth = itemHealth;
	}

	public PlayerShoppingItem(DataRow dataRow) {
		this.shoppingItem = new ShoppingItem (dataRow);
		// GameTime reads its fields from the same row, which is why each query selects the GT
		// columns alongside the item's.
		this.boughtTime = new GameTime (dataRow);
		this.itemHealth = (int)dataRow ["item_health"];
	}

	public ShoppingItem ShoppingItem {
		get {
			return this.shoppingItem;
		}
		set {
			this.shoppingItem = value;
		}
	}
	
	public GameTime BoughtTime {
		get {
			return this.boughtTime;
		}
		set {
			this.boughtTime = value;
		}
	}
	
	public int ItemHealth {
		get {
			return this.itemHealth;
		}
		set {
			this.itemHealth = value;
			// Clamps to 0..ITEM_HEALTH: a value of -3 becomes 0, and anything above the maximum
			// becomes the maximum.
			if (this.itemHealth < 0){
				this.itemHealth = 0;
			}
			else if (this.itemHealth > Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH){
				this.itemHealth = Constants.MaxThreshold.ShoppingItem.ITEM_HEALTH;
			}
		}
	}

	public static PlayerShoppingItem loadPlayerShoppingItem(int itemId, int playerId){
		string query = string.Format (@"SELECT PSI.bought_time_id, PSI.item_health, 
											  SI.item_id, SI.name, SI.price, SI.lifestyle_points, 
											  SI.category, SI.order_id, SI.deprecation_time,
											  GT.time_id, GT.year, GT.week
										 FROM Player_Shopping_Item PSI
										 JOIN Shopping_Item SI ON PSI.item_id = SI.item_id
										 JOIN Game_Time GT on GT.time_id = PSI.bought_time_id
										WHERE SI.item_id = {0}
										  AND PSI.player_id = {1};",
									 itemId, playerId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);

		// Expects the player to own the item; with no row, Rows[0] throws.
		return new PlayerShoppingItem (dataTable.Rows [0]);
	}

	public static Dictionary<int, PlayerShoppingItem> loadAllPlayerShoppingItems(int playerId){
		string query = string.Format (@"SELECT PSI.bought_time_id, PSI.item_health, 
											  SI.item_id, SI.name, SI.price, SI.lifestyle_points, 
											  SI.category, SI.order_id, SI.deprecation_time,
											  GT.time_id, GT.year, GT.week
										 FROM Player_Shopping_Item PSI
										 JOIN Shopping_Item SI ON PSI.item_id = SI.item_id
										 JOIN Game_Time GT on GT.time_id = PSI.bought_time_id
										WHERE PSI.player_id = {0};",
		                             playerId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		Dictionary<int, PlayerShoppingItem> playerShoppingItems = new Dictionary<int, PlayerShoppingItem>();

		foreach(DataRow dataRow in dataTable.Rows){
			PlayerShoppingItem playerShoppingItem = new PlayerShoppingItem(dataRow);
			// Keyed by item id, so two rows for the same item and player make Add throw.
			playerShoppingItems.Add(playerShoppingItem.shoppingItem.ItemId, playerShoppingItem);
		}
		return playerShoppingItems;
	}


	public static Dictionary<int, PlayerShoppingItem> loadAllPlayerShoppingItemsByCategory(int playerId, string category){
		string query = string.Format (@"SELECT PSI.bought_time_id, PSI.item_health, 
											  SI.item_id, SI.name, SI.price, SI.lifestyle_points, 
											  SI.category, SI.order_id, SI.deprecation_time,
											  GT.time_id, GT.year, GT.week
										 FROM Player_Shopping_Item PSI
										 JOIN Shopping_Item SI ON PSI.item_id = SI.item_id
										 JOIN Game_Time GT on GT.time_id = PSI.bought_time_id
										WHERE PSI.player_id = {0}
										  AND SI.category = '{1}';",
		                             playerId, category == null ? null : category.Replace("'", "''"));
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		Dictionary<int, PlayerShoppingItem> playerShoppingItems = new Dictionary<int, PlayerShoppingItem>();

		foreach(DataRow dataRow in dataTable.Rows){
			PlayerShoppingItem playerShoppingItem = new PlayerShoppingItem(dataRow);
			playerShoppingItems.Add(playerShoppingItem.shoppingItem.ItemId, playerShoppingItem);
		}
		return playerShoppingItems;
	}

	public static int countPlayerPropertyItems(int playerId){
		// Same count as countPlayerShoppingItemsByCategory with the category fixed to property.
		string query = string.Format (@"SELECT COUNT(*) as propertyCount FROM Player_Shopping_Item PSI JOIN Shopping_Item SI ON PSI.item_id = SI.item_id where PSI.player_id = {0} AND SI.category = '{1}';", playerId, "property");
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		if (dataTable.Rows.Count > 0){
			return (int)dataTable.Rows[0]["propertyCount"];
		}
		return 0;
	}

	public static int countPlayerShoppingItemsByCategory(int playerId, string category){
		// The alias propertyCount is used for every category, and the cast below reads the result
		// by that name.
		string query = string.Format (@"SELECT COUNT(*) as propertyCount FROM Player_Shopping_Item PSI JOIN Shopping_Item SI ON PSI.item_id = SI.item_id where PSI.player_id = {0} AND SI.category = '{1}';", playerId, category == null ? null : category.Replace("'", "''"));
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		if (dataTable.Rows.Count > 0){
			return (int)dataTable.Rows[0]["propertyCount"];
		}
		return 0;
	}

	public string insertNewPlayerShoppingItems(int playerId){
		// The time row must exist before the item row refers to it: insertNewTime adds it, then
		// the largest time_id in Game_Time is taken as its id, which holds only if no other
		// Game_Time row is inserted between these two calls.
		this.boughtTime.insertNewTime ();
		this.boughtTime.TimeId = Model.getMaxValue("Game_Time", "time_id");
		string query = string.Format (@"INSERT INTO Player_Shopping_Item (player_id, item_id, bought_time_id, item_health) values ({0}, {1}, {2}, {3});",
		                             playerId, this.ShoppingItem.ItemId, this.boughtTime.TimeId, this.ItemHealth);
		Model.sqlDB.ExecuteNonQuery (query);
		// Returns the executed SQL text to the caller.
		return query;
	}
	
	public void updatePlayerShoppingItems(int player_id) {
        try{
		    // Only item_health is written; the item and bought time ids stay as inserted.
		    string query = string.Format(@"UPDATE Player_Shopping_Item SET item_health={0} WHERE player_id = {1} AND item_id = {2};",
		                             this.itemHealth, player_id, this.shoppingItem.ItemId);
		    Model.sqlDB.ExecuteNonQuery (query);
		    // Reached only if the update above did not throw; it then calls saveTime on the bought
		    // time.
		    this.boughtTime.saveTime ();
        }
        catch(SqliteException ex){
            LoggingUtils.LogException(ex);
        }
        catch(Exception ex){
            LoggingUtils.LogException(ex);
        }
	}

	public static void deletePlayerShoppingItems(int playerId){
		// Only Player_Shopping_Item rows are removed; the Game_Time rows they pointed to remain.
		string query = string.Format (@"DELETE FROM Player_Shopping_Item where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}
