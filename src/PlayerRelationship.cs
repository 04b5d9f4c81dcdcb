/*
 * Holds a player's value for one relationship and moves it between Player_Relationship and memory.
 * Reads join Relationship to pick up the name, and writes touch only Player_Relationship, keyed by
 * player and relationship id. The RelationshipValue setter records previous values in the shared
 * game data before clamping, while the constructors set the field directly with neither tracking
 * nor clamping.
 */
using System.Collections.Generic;
using System.Data;

public class PlayerRelationship {
	private Relationship relationship;
	private int relationshipValue;
	
	public PlayerRelationship() { 
	}

	public PlayerRelationship(Relationship relationship, int relationshipValue = 0)
	{
		this.relationship = relationship;
		this.relationshipValue = relationshipValue;
	}

	public PlayerRelationship(DataRow dataRow)
	{
		this.relationship = new Relationship(dataRow);
		this.relationshipValue = (int)dataRow["relationship_value"];
	}

	public Relationship Relationship {
		get {
			return this.relationship;
		}
		set {
			this.relationship = value;
		}
	}

	public int RelationshipValue {
		get {
			return this.relationshipValue;
		}
		set {
			//Track for HUD Animation
			GameStateManager.instance.getGameData().statusBarsPreviousValue[UtilsGeneral.getRelationshipStatusKey(this.relationship.RelationshipId)] = relationshipValue;
			// Happiness is snapshotted as well on every relationship change, read from the game
			// data's Player before this value moves.
			GameStateManager.instance.getGameData().statusBarsPreviousValue[Constants.StatusKeys.happinessRating] = GameStateManager.instance.getGameData().Player.Happiness;

			this.relationshipValue = value;

			// Clamps to 0..100 but lets -1 through unchanged: 120 becomes 100, -5 becomes 0, and
			// -1 stays -1.
			if(this.relationshipValue > 100) {
				this.relationshipValue = 100;
			}
			else if(this.relationshipValue < 0 && this.relationshipValue != -1) {
				this.relationshipValue = 0;
			}
		}
	}

	public static PlayerRelationship loadPlayerRelationship(int relationshipId, int playerId){
		string query = string.Format (@"SELECT PR.relationship_id, R.relationship_name, PR.relationship_value
										 FROM Player_Relationship PR 
										 JOIN Relationship R ON R.relationship_id = PR.relationship_id
										WHERE PR.relationship_id = {0}
										  AND player_id = {1}", relationshipId, playerId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		// Expects the row to exist; if none matches, Rows[0] throws.
		return new PlayerRelationship(dataTable.Rows[0]);
	}

	//Save a new player relationship attribute
	public void insertNewPlayerRelationship(int playerId) {
		string query = string.Format (@"INSERT INTO Player_Relationship (player_id, relationship_id, relationship_value) 
										values({0}, {1}, {2});", 
		                          playerId, this.relationship.RelationshipId, this.relationshipValue);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public static Dictionary<int, PlayerRelationship> loadAllPlayerRelationships(int playerId){
		Dictionary<int, PlayerRelationship> playerRelationships = new Dictionary<int, PlayerRelationship>();
		string query = string.Format(@"SELECT PR.relationship_id, R.relationship_name, PR.relationship_value FROM Player_Relationship PR 
										 JOIN Relationship R ON R.relationship_id = PR.relationship_id
										WHERE player_id = {0}", playerId);

		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);

		foreach(DataRow dataRow in dataTable.Rows){
			PlayerRelationship playerRelationship = new PlayerRelationship(dataRow);
			// Keyed by relationship id; a duplicate id in the result makes Add throw.
			playerRelationships.Add(playerRelationship.Relationship.RelationshipId, playerRelationship);
		}
		return playerRelationships;
	}

	public void saveRelationship(int player_id) {
		// Writes the current field value, which is clamped only if it was last set through the
		// property.
		string query = string.Format(@"UPDATE Player_Relationship 
										SET relationship_value={0} 
										WHERE relationship_id = {1}
								 		  AND player_id = {2}",
		                         this.relationshipValue, this.relationship.RelationshipId,player_id);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public static void deletePlayerRelationships(int playerId ){
		string query = string.Format(@"DELETE FROM Player_Relationship where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}	
