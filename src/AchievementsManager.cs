using UnityEngine;

/// <summary>
/// Persistent singleton that unlocks the player's achievements; IsAchievementUnlocked tells Home
/// to show the badge until the achievements screen is seen.
/// </summary>
public class AchievementsManager : MonoBehaviour {

	public static AchievementsManager instance { get; private set; }

	public bool IsAchievementUnlocked { get; set; }

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
