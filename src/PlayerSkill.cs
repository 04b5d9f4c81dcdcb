/*
 * Holds a player's value in one skill and the game time it was last trained, and persists it in
 * Player_Skill. Reads join Skill and Game_Time so the DataRow constructor builds both objects from
 * one row. The skill value and the training time are saved separately: savePlayerSkill writes only
 * skill_value, while updatelastTrainedTime changes and saves the linked Game_Time row.
 */
using System.Collections.Generic;
using System.Data;

public class PlayerSkill {
	private Skill skill;
	private int skillValue;
	private GameTime lastTrainedTime;
	
	public PlayerSkill () {
	}

	public PlayerSkill (Skill skill, int skillValue, GameTime lastTrainedTime)
	{
		this.skill = skill;
		this.skillValue = skillValue;
		this.lastTrainedTime = lastTrainedTime;
	}

	public PlayerSkill (DataRow dataRow)
	{
		this.skill = new Skill (dataRow);
		this.skillValue = (int)dataRow ["skill_value"];
		this.lastTrainedTime = new GameTime (dataRow);
	}

	public Skill Skill {
		get {
			return this.skill;
		}
		set {
			this.skill = value;
		}
	}

	public int SkillValue {
		get {
			return this.skillValue;
		}
		set {
			// Records the old value under this skill's status key before overwriting it; unlike
			// the relationship value, nothing is clamped here, and skill must be set.
			GameStateManager.instance.getGameData().statusBarsPreviousValue[UtilsGeneral.getSkillStatusKey(this.skill.SkillId)] = skillValue;
			this.skillValue = value;
		}
	}

	public GameTime LastTrainedTime {
		get {
			return this.lastTrainedTime;
		}
		set {
			this.lastTrainedTime = value;
		}
	}

	public static PlayerSkill loadPlayerSkill(int skillId, int playerId){
		string query = string.Format (@"SELECT S.skill_id, S.skill_name, S.max_skill_value, 
											  PS.skill_value, PS.last_trained_time_id, 
											  GT.time_id, GT.year, GT.week
										 FROM Player_Skill PS
										 JOIN Skill S ON S.skill_id = PS.skill_id
										 JOIN Game_Time GT ON GT.time_id = PS.last_trained_time_id
										WHERE S.skill_id = {0}
										  AND PS.player_id = {1}", skillId, playerId);
        
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		// Expects the row to exist; Rows[0] throws if the player lacks this skill.
		return new PlayerSkill(dataTable.Rows[0]);
    }

	//Save a new player skill
	public void insertNewPlayerSkill( int playerId) {
		// lastTrainedTime must already carry the TimeId of an existing Game_Time row; no time row
		// is created here, unlike the shopping item insert.
		string query = string.Format (@"INSERT INTO Player_Skill (player_id, skill_id, skill_value, last_trained_time_id) 
										values({0}, {1}, {2}, {3});", 
		                        	   playerId, this.skill.SkillId, this.skillValue, this.lastTrainedTime.TimeId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

    public static Dictionary<int, PlayerSkill> loadAllPlayerSkills(int playerId){
        Dictionary<int, PlayerSkill> playerSkills = new Dictionary<int, PlayerSkill>();
		string query = string.Format (@"SELECT S.skill_id, S.skill_name, S.max_skill_value, 
											  PS.skill_value, PS.last_trained_time_id, 
											  GT.time_id, GT.year, GT.week
										 FROM Player_Skill PS
										 JOIN Skill S ON S.skill_id = PS.skill_id
										 JOIN Game_Time GT ON GT.time_id = PS.last_trained_time_id
										Where PS.player_id = {0}", playerId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);

		foreach(DataRow dataRow in dataTable.Rows){
			PlayerSkill skill = new PlayerSkill(dataRow);
			// Keyed by skill id; a duplicate in the result makes Add throw.
			playerSkills.Add(skill.skill.SkillId, skill);
		}
		return playerSkills;
    }

	public void savePlayerSkill(int player_id) {
		string query = string.Format(@"UPDATE Player_Skill 
										SET skill_value={0} 
										WHERE skill_id = {1}
								 		  AND player_id = {2}",
		                             this.skillValue, this.skill.SkillId, player_id);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public void updatelastTrainedTime(int week, int year){
		// Changes the held GameTime in place and saves it, so last_trained_time_id stays the same
		// and every holder of this object sees the new week and year.
		this.lastTrainedTime.Week = week;
		this.lastTrainedTime.Year = year;
		this.lastTrainedTime.saveTime ();
	}

	public static void deletePlayerSkills(int playerId){
		string query = string.Format (@"DELETE FROM Player_Skill where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}
