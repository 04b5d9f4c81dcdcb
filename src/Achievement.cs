/*
 * Holds one row of the Achievement table: its id, name, description and award. Instances come
 * either from explicit values or from a DataRow. The two static loaders run a query through
 * Model.sqlDB and pass each returned row to the DataRow constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;

public class Achievement {

	int achievementId;
	string achievementName;
	string achievementDescription;
	int achievementAward;

	public Achievement (int achievementId, string achievementName, string achievementDescription, int achievementAward) {
		this.achievementId = achievementId;
		this.achievementName = achievementName;
		this.achievementDescription = achievementDescription;
		this.achievementAward = achievementAward;
	}

	/// <summary>
	/// Each column is cast directly, so the row must contain all four columns with int or string
	/// values. A DBNull in any column makes the cast throw InvalidCastException.
	/// </summary>
	public Achievement (DataRow dataRow) {
		this.achievementId = (int) dataRow ["achievement_id"];
		this.achievementName = (string) dataRow ["achievement_name"];
		this.achievementDescription = (string) dataRow ["achievement_description"];
		this.achievementAward = (int) dataRow ["achievement_award"];
	}

	public int AchievementId {
		get {
			return this.achievementId;
		}
		set {
			this.achievementId = value;
		}
	}

	public string AchievementName {
		get {
			return this.achievementName;
		}
		set {
			this.achievementName = value;
		}
	}

	public string AchievementDescription {
		get {
			return this.achievementDescription;
		}
		set {
			this.achievementDescription = value;
		}
	}

	public int AchievementAward {
		get {
			return this.achievementAward;
		}
		set {
			this.achievementAward = value;
		}
	}

	/// <summary>
	/// Expects the id to exist. With no matching row, Rows[0] throws instead of returning null.
	/// </summary>
	public static Achievement loadAchievement(int achievementId) {
		string achievementQuery = string.Format ("SELECT * FROM Achievement where achievement_id = {0}", achievementId);
		DataTable achievementData = Model.sqlDB.ExecuteQuery (achievementQuery);
		return new Achievement (achievementData.Rows [0]);
	}

	/// <summary>
	/// An empty table gives an empty list. Entries keep the order in which the query returns the
	/// rows.
	/// </summary>
	public static List<Achievement> loadAllAchievements() {
		List<Achievement> achievements = new List<Achievement> ();
		string query = string.Format ("SELECT * From Achievement;");
		DataTable data = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow row in data.Rows) {
			achievements.Add (new Achievement (row));
		}
		return achievements;
	}
}
