using UnityEngine;

/// <summary>
/// Persistent singleton that unlocks the player's achievements; IsAchievementUnlocked tells Home
/// to show the badge until the achievements screen is seen.
/// </summary>
public class AchievementsManager : MonoBehaviour {

	public static AchievementsManager instance { get; private set; }

	public bool IsAchievementUnlocked { get; set; }

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Called where the game reaches an achievement (ids of the Achievement rows): when reached and
	/// not yet achieved, the player's row becomes ACHIEVED (claimable) and Home shows the badge and
	/// the achievement_complete news.
	/// </summary>
	public void unlockAchievement(int achievementId, bool reached = true) {
		Player player = GameStateManager.instance.getGameData().Player;
		PlayerAchievement playerAchievement = reached ? PlayerAchievement.loadPlayerAchievement(achievementId, player.PlayerId) : null;
		if (playerAchievement == null || playerAchievement.AchievementStatus != PlayerAchievement.PlayerAchievementStatus.NOT_ACHIEVED) {
			return;
		}
		playerAchievement.AchievementStatus = PlayerAchievement.PlayerAchievementStatus.ACHIEVED;
		playerAchievement.savePlayerAchievement(player.PlayerId);
		player.PlayerAchievements[playerAchievement.Achievement.AchievementName] = playerAchievement;
		IsAchievementUnlocked = true;
		LoggingUtils.Log("Achievement unlocked: " + playerAchievement.Achievement.AchievementName);
	}

	/// <summary>
	/// The match achievements (2-8), after a match the player took part in, from his career totals.
	/// </summary>
	public void unlockMatchAchievements(int matchGoals, bool won) {
		int goals = 0, assists = 0;
		foreach (PlayerStats stats in GameStateManager.instance.getGameData().Player.getPlayerTeamWiseStats()) {
			goals += stats.TotalGoals;
			assists += stats.TotalAssists;
		}
		unlockAchievement(2, goals >= 1);
		unlockAchievement(3, assists >= 1);
		unlockAchievement(4, won);
		unlockAchievement(5, matchGoals >= 3);
		unlockAchievement(6, goals >= 10);
		unlockAchievement(7, goals >= 50);
		unlockAchievement(8, assists >= 10);
	}
}
