/*
 * Records how many stars a player earned in each skill activity, stored in Player_Skill_Activity
 * under player and activity id. The DataRow constructor loads the SkillActivity by id with its own
 * query, so reading a list costs one extra lookup per row. The skill-type queries join
 * Skill_Activity only to filter or count by skill_id, and return Player_Skill_Activity columns.
 */
using System.Collections.Generic;
using System.Data;

public class PlayerSkillActivity {
	private SkillActivity skillActivity;
	private int starsAcheived;
	
	// Empty Constructor
	public PlayerSkillActivity() {
	}

	public PlayerSkillActivity(DataRow dataRow){
		// global:: makes SkillActivity resolve to the type rather than to this class's property of
		// the same name.
		this.skillActivity = global::SkillActivity.loadSkillActivity((int)dataRow["skill_activity_id"]);
		this.starsAcheived = (int)dataRow["stars_achieved"];
	}
	
	public PlayerSkillActivity (SkillActivity skillActivity, int starsAchieved)
	{
		this.skillActivity = skillActivity;
		this.starsAcheived = starsAchieved;
	}

	public SkillActivity SkillActivity {
		get {
			return this.skillActivity;
		}
		set {
			this.skillActivity = value;
		}
	}
	
	public int StarsAcheived {
		get {
			return this.starsAcheived;
		}
		set {
			this.starsAcheived = value;
		}
	}

	public static PlayerSkillActivity loadPlayerSkillActivity(int playerId, int skill_activity_id){
		string query = string.Format (@"SELECT * FROM Player_Skill_Activity where player_id = {0} AND skill_activity_id = {1};", 
		                              playerId, skill_activity_id);
		
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		// Expects the row to exist; Rows[0] throws if the player has no entry for this activity.
		return new PlayerSkillActivity (dataTable.Rows [0]);
	}

	public static List<PlayerSkillActivity> loadPlayerSkillActivityOfSkillType(int playerId, int skillId){
		List<PlayerSkillActivity> psaList = new List<PlayerSkillActivity> ();
		// Selects PSA.* only, so each row carries just the columns the DataRow constructor reads;
		// the join only limits them to activities of the given skill.
		string query = string.Format (@"SELECT PSA.* FROM Player_Skill_Activity PSA join Skill_Activity SA on PSA.skill_activity_id = SA.skill_activity_id WHERE PSA.player_id = {0} AND SA.skill_id = {1} ;", 
		                              playerId, skillId);
		
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		foreach (DataRow dataRow in dataTable.Rows)
			psaList.Add(new PlayerSkillActivity (dataRow));
		return psaList;
	}

	public static int numberOfPlayerSkillActivitiesOfSkillType(int playerId, int skillId){
		string query = string.Format (@"SELECT COUNT(PSA.skill_activity_id) number_of_activities
										 FROM Player_Skill_Activity PSA
										 JOIN Skill_Activity SA on PSA.skill_activity_id = SA.skill_activity_id
										WHERE PSA.player_id = {0}
										  AND SA.skill_id = {1} ;", 
		                              playerId, skillId);
		
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		if (dataTable.Rows.Count > 0){
			// A COUNT query returns one row even when nothing matches, giving 0; the Rows.Count
			// check also covers an empty result.
			return (int)dataTable.Rows[0]["number_of_activities"];
		}
		return 0;
	}
	
	public static int numberOfPlayerSkillActivitiesTotal(int playerId){
		// Joined to Skill_Activity, so entries whose activity has no Skill_Activity row are not
		// counted.
		string query = string.Format (@"SELECT COUNT(PSA.skill_activity_id) number_of_activities 
										 FROM Player_Skill_Activity PSA
										 JOIN Skill_Activity SA on PSA.skill_activity_id = SA.skill_activity_id
										WHERE PSA.player_id = {0} ;", 
		                              playerId);
		
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		if (dataTable.Rows.Count > 0){
			return (int)dataTable.Rows[0]["number_of_activities"];
		}
		return 0;
	}

	public void insertPlayerSkillActivity(int playerId) {
		string query = string.Format (@"INSERT INTO Player_Skill_Activity (player_id, skill_activity_id, stars_achieved) 
										values({0}, {1}, {2});", 
		                          playerId, this.skillActivity.SkillActivityId, this.starsAcheived);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public void savePlayerSkillActivity(int playerId){
		// Changes only stars_achieved; the row must have been inserted first with
		// insertPlayerSkillActivity, or nothing is written.
		string query = string.Format (@"UPDATE Player_Skill_Activity 
										SET stars_achieved = {0} 
										WHERE player_id = {1}
								   		  AND skill_activity_id = {2};", 
		                          starsAcheived, playerId, this.skillActivity.SkillActivityId);
		Model.sqlDB.ExecuteNonQuery (query);		
	}

	public static void deletePlayerSkillActivities(int playerId){
		string query = string.Format (@"DELETE FROM Player_Skill_Activity where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}
