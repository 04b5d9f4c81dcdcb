/*
 * Holds one activity of a relationship, loaded from Relationship_Activities, with its point
 * reward, coin cost and background image. Building from a row also loads the owning Relationship,
 * so each row costs a second query. A missing relationship id makes construction throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class RelationshipActivities
{
	private Relationship relationship;
	private int relationshipActivityId;
	private string title;
	private string description;
	private int points;
	private int coinExpense;
	private string bgImage;

	public RelationshipActivities()
	{}

	public RelationshipActivities(Relationship relationship, int relationshipActivityId, string title, string description, int points, int coinExpense, string bgImage)
	{
		this.relationship = relationship;
		this.relationshipActivityId = relationshipActivityId;
		this.title = title;
		this.description = description;
		this.points = points;
		this.coinExpense = coinExpense;
		this.bgImage = bgImage;
	}

	public RelationshipActivities(DataRow dataRow)
	{
		// global:: selects the Relationship type, not this class's property of the same name.
		this.relationship = global::Relationship.loadRelationship((int)dataRow["relationship_id"]);
		this.relationshipActivityId = (int)dataRow["relationship_activity_id"];
		// Column names differ from field names here: title comes from name, and coinExpense comes
		// from coins_spent.
		this.title = (string)dataRow["name"];
		this.description = (string)dataRow["description"];
		this.points = (int)dataRow["points"];
		this.coinExpense = (int)dataRow["coins_spent"];
		this.bgImage = (string)dataRow["bg_image"];
	}

	/// <summary>
	/// Throws IndexOutOfRangeException when no activity has this id.
	/// </summary>
	public static RelationshipActivities load(int id)
	{
		string sql_query = String.Format("SELECT * FROM Relationship_Activities where relationship_activity_id = {0}", id);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return new RelationshipActivities(dt.Rows[0]);
	}

	/// <summary>
	/// A relationship with no activities gives an empty list. With n activities it costs n + 1
	/// queries, because each row loads its relationship.
	/// </summary>
	public static List<RelationshipActivities> loadRelationshipActivitiesOfRelationship(int relationship_id) {
		List<RelationshipActivities> relationshipActivities = new List<RelationshipActivities>();
		string sql_query = String.Format("SELECT * FROM Relationship_Activities where relationship_id = {0}", relationship_id);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			relationshipActivities.Add(new RelationshipActivities(dr));
		}
		return relationshipActivities;
	}

	#region Getters & Setters
	public Relationship Relationship
	{
		get { return relationship;}
		set { relationship = value;}
	}

	public int RelationshipActivityId
	{
		get { return relationshipActivityId;}
		set { relationshipActivityId = value;}
	}

	public string Title
	{
		get { return title;}
		set { title = value;}
	}

	public string Description
	{
		get { return description;}
		set { description = value;}
	}

	public int Points
	{
		get { return points;}
		set { points = value;}
	}

	public int CoinExpense
	{
		get { return coinExpense;}
		set { coinExpense = value;}
	}

	public string BGImage
	{
		get { return bgImage;}
		set { bgImage = value;}
	}
	#endregion
}
