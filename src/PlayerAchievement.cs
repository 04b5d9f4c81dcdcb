/*
 * Maps a player's achievement rows to objects and writes them back. Each instance pairs an
 * Achievement, built from the joined Achievement columns of the same row, with a status stored in
 * Player_Achievement as the enum name's text. Loads join Player_Achievement to Achievement by
 * achievement_id and filter by player id, while inserts, updates and deletes touch only
 * Player_Achievement. A row must be inserted before savePlayerAchievement can change it, because
 * the update only matches an existing player and achievement pair.
 */
using System;
using System.Collections.Generic;
using System.Data;

public class PlayerAchievement {
    /// <summary>
    /// Statuses are written with ToString() and read back with Enum.Parse, so the stored text must
    /// match these names exactly; renaming a member stops rows saved under the old name from
    /// loading.
    /// </summary>
    public enum PlayerAchievementStatus { NOT_ACHIEVED, ACHIEVED, CLAIMED }

	private Achievement achievement;
	private PlayerAchievementStatus achievementStatus;


	public PlayerAchievement(Achievement achievement, PlayerAchievementStatus achievementStatus)
	{
		this.achievement = achievement;
		this.achievementStatus = achievementStatus;
	}

	public PlayerAchievement(DataRow dataRow)
	{
		this.achievement = new Achievement(dataRow);
		// Enum.Parse as called here is case-sensitive and throws on text that is not a member
		// name: 'ACHIEVED' parses, 'achieved' does not.
		this.achievementStatus = (PlayerAchievementStatus) Enum.Parse(typeof(PlayerAchievementStatus), (string)dataRow["achievement_status"]);
	}

	public Achievement Achievement {
		get {
			return this.achievement;
		}
		set {
			achievement = value;
		}
	}

	public PlayerAchievementStatus AchievementStatus {
		get {
			return this.achievementStatus;
		}
		set {
			achievementStatus = value;
		}
	}

	public static PlayerAchievement loadPlayerAchievement(int achievementId, int playerId){
		string query = string.Format (
			@"SELECT PT.achievement_id, A.achievement_name, A.achievement_description, A.achievement_award, PT.achievement_status 
						 FROM Player_Achievement PT 
						 JOIN Achievement A ON A.achievement_id = PT.achievement_id
						WHERE PT.player_id = {0} AND PT.achievement_id = {1}",
			playerId, achievementId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
		// Returns null when the player has no row for this achievement, so callers must check
		// before use.
		if (dataTable.Rows.Count > 0) {
			return new PlayerAchievement(dataTable.Rows[0]);
		}
		return null;
	}

	public void insertNewPlayerAchievement(int playerId) {
		string query = string.Format(
			@"INSERT INTO Player_Achievement (player_id, achievement_id, achievement_status) values({0}, {1}, '{2}');", 
			playerId, this.achievement.AchievementId, this.achievementStatus.ToString());
		Model.sqlDB.ExecuteNonQuery(query);
	}

	public static Dictionary<string, PlayerAchievement> loadAllPlayerAchievements(int playerId){
		Dictionary<string, PlayerAchievement> playerAchievements = new Dictionary<string, PlayerAchievement> ();
		string query = string.Format (@"SELECT PT.achievement_id, A.achievement_name, A.achievement_description, A.achievement_award, PT.achievement_status 
						 FROM Player_Achievement PT 
						 JOIN Achievement A ON A.achievement_id = PT.achievement_id
						WHERE PT.player_id = {0}", playerId);
		DataTable dataTable = Model.sqlDB.ExecuteQuery(query);

		foreach(DataRow dataRow in dataTable.Rows){
			PlayerAchievement playerAchievement = new PlayerAchievement(dataRow);
			// Keyed by achievement name, so two joined rows with the same name make Add throw an
			// ArgumentException.
			playerAchievements.Add(playerAchievement.Achievement.AchievementName, playerAchievement);
		}
		return playerAchievements;
	}

    public static List<PlayerAchievement> loadAllPlayerAchievementsSorted(int playerId){
        List<PlayerAchievement> playerAchievements = new List<PlayerAchievement>();
        // The CASE ranks ACHIEVED first, then NOT_ACHIEVED, then every other status (CLAIMED); the
        // order within one rank is left to the database.
        string query = string.Format (@"SELECT PT.achievement_id, A.achievement_name, A.achievement_description, A.achievement_award, PT.achievement_status 
						 FROM Player_Achievement PT 
						 JOIN Achievement A ON A.achievement_id = PT.achievement_id
						WHERE PT.player_id = {0}
					 ORDER BY (CASE WHEN achievement_status = 'ACHIEVED' THEN 0 
									WHEN achievement_status = 'NOT_ACHIEVED' THEN 1
									ELSE 2 END)", playerId);
        DataTable dataTable = Model.sqlDB.ExecuteQuery(query);
        
        foreach(DataRow dataRow in dataTable.Rows){
            PlayerAchievement playerAchievement = new PlayerAchievement(dataRow);
            playerAchievements.Add(playerAchievement);
        }
        return playerAchievements;
    }

    public static int unclaimedPlayerAchievementsCount(int playerId){
        // Counts only rows with status ACHIEVED, i.e. earned but not yet claimed; CLAIMED and
        // NOT_ACHIEVED rows are left out.
        string query = string.Format(@"SELECT COUNT(*) as achievementCount FROM Player_Achievement
						WHERE player_id = {0}
						  AND achievement_status = '{1}'", playerId, PlayerAchievement.PlayerAchievementStatus.ACHIEVED.ToString());
        DataTable dataTable = Model.sqlDB.ExecuteQuery(query);

        if (dataTable.Rows.Count > 0){
            return (int)dataTable.Rows[0]["achievementCount"];
        }
        return 0;
    }

	public void savePlayerAchievement(int playerId){
		// Only the status column changes; if no row matches the player and achievement, nothing is
		// written.
		string query = string.Format (@"UPDATE Player_Achievement SET achievement_status='{0}'
						WHERE achievement_id = {1}
						  AND player_id = {2}", achievementStatus.ToString(), this.achievement.AchievementId, playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}

	public static void deletePlayerAchievements(int playerId){
		string query = string.Format (@"DELETE FROM Player_Achievement where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (query);
	}
}
