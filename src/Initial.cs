using System.IO;
using UnityEngine;

/// <summary>
/// The first scene's script: creates the persistent managers, loads the saved game, creates the
/// database on the first start and updates it on every start, then goes on to Careers.
/// </summary>
public class Initial : MonoBehaviour {

	void Start() {
		GameObject managers = new GameObject("Managers");
		DontDestroyOnLoad(managers);
		managers.AddComponent<GameStateManager>();
		managers.AddComponent<LanguageManager>();
		managers.AddComponent<AchievementsManager>();
		managers.AddComponent<AdvertisementManager>();
		managers.AddComponent<StoreManager>();

		bool savedGameFound = GameStateManager.instance.loadGameState();

		if (!File.Exists(Path.Combine(Application.persistentDataPath, "SSS.db"))) {
			Model.initDB();
		}
		Model.updateDB();

		// New game data needs none of the fixes for older saved games.
		if (!savedGameFound) {
			BugsBuster.bugFix_AddBustersToGameData();
		}
		GameStateManager.instance.saveGameState();

		GameStateManager.instance.switchScene("Careers");
	}
}
