/*
 * Maps Relationship table rows to objects and loads them through Model.sqlDB. Most loaders join
 * Relationship_Activities, so only relationships with at least one activity appear; DISTINCT folds
 * a relationship with several activities into one entry. The per-player variants also join
 * Player_Relationship and filter or sort on that player's relationship value. saveRelationship
 * writes the name back by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class Relationship
{
	private int relationshipId;
	private string relationshipName;

	public Relationship()
	{
	}

	public Relationship(int relationshipId, string relationshipName)
	{
		this.relationshipId = relationshipId;
		this.relationshipName = relationshipName;
	}
	public Relationship(DataRow dataRow)
	{
		this.relationshipId = (int)dataRow["relationship_id"];
		this.relationshipName = (string)dataRow["relationship_name"];
	}

	public int RelationshipId
	{
		get { return relationshipId;}
		set { relationshipId = value;}
	}

	public string RelationshipName
	{
		get { return relationshipName;}
		set { relationshipName = value;}
	}

	/// <summary>
	/// Expects an existing id: with no matching row, Rows[0] throws IndexOutOfRangeException
	/// instead of returning null.
	/// </summary>
	public static Relationship loadRelationship(int relationshipId) {
		string sql_query = String.Format("SELECT * FROM Relationship where relationship_id = {0}", relationshipId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return new Relationship(dt.Rows[0]);
	}

	public static List<Relationship> loadRelationshipsWithActivitiesAvailable() {
		List<Relationship> relationships = new List<Relationship>();
		string sql_query = String.Format("select Distinct R.* From Relationship R join Relationship_Activities RA on R.relationship_id = RA.relationship_id");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationships.Add(new Relationship(dr));
		}
		return relationships;
	}

	/// <summary>
	/// The comparison is strictly greater: with a threshold of 10, a value of 10 is left out and 11
	/// is kept.
	/// </summary>
	public static List<Relationship> loadRelationshipsWithActivitiesAvailableAndThreshold(int threshold, int playerId) {
		List<Relationship> relationships = new List<Relationship>();
		string sql_query = String.Format("select Distinct R.* From Relationship R join Relationship_Activities RA on R.relationship_id = RA.relationship_id JOIN Player_Relationship PR ON R.relationship_id = PR.relationship_id WHERE PR.relationship_value > {0} AND PR.player_id = {1};", threshold, playerId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationships.Add(new Relationship(dr));
		}
		return relationships;
	}

	/// <summary>
	/// Here threshold is a row count, not a value. It becomes the LIMIT, so a threshold of 3
	/// returns up to three relationships with the player's lowest values.
	/// </summary>
	public static List<Relationship> loadRelationshipsWithActivitiesAvailableWithLowerValues(int threshold, int playerId) {
		List<Relationship> relationships = new List<Relationship>();
		string sql_query = String.Format("select Distinct R.* From Relationship R join Relationship_Activities RA on R.relationship_id = RA.relationship_id JOIN Player_Relationship PR ON R.relationship_id = PR.relationship_id WHERE PR.player_id = {1} ORDER BY  PR.relationship_value ASC LIMIT {0};", threshold, playerId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationships.Add(new Relationship(dr));
		}
		return relationships;
	}

	/// <summary>
	/// Keeps relationships whose value for this player is zero or more, so negative values drop
	/// out.
	/// </summary>
	public static List<Relationship> loadRelationshipsWithActivitiesAvailableAndExists(int playerId) {
		List<Relationship> relationships = new List<Relationship>();
		string sql_query = String.Format("select Distinct R.* From Relationship R join Relationship_Activities RA on R.relationship_id = RA.relationship_id JOIN Player_Relationship PR ON R.relationship_id = PR.relationship_id WHERE PR.relationship_value >= 0 AND PR.player_id = {0};", playerId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationships.Add(new Relationship(dr));
		}
		return relationships;
	}

	public static List<Relationship> loadAllRelationships() {
		List<Relationship> relationships = new List<Relationship>();
		string sql_query = String.Format("SELECT * From Relationship;");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationships.Add(new Relationship(dr));
		}
		return relationships;
	}

	public void saveRelationship() {
		string safeName = relationshipName == null ? null : relationshipName.Replace("'", "''");
		// Only the name is updated, keyed by id. A null name is formatted as an empty string, so
		// the stored name becomes empty.
		string sql_query = String.Format("UPDATE Relationship SET relationship_name='{0}' WHERE relationship_id = {1}", safeName, relationshipId);
		Model.sqlDB.ExecuteNonQuery(sql_query);
	}


}
