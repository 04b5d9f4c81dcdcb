using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Persistent singleton that holds the saved game (GameData, a JSON file in the persistent data
/// folder), the last loaded scene, the scene switch and the ads flags.
/// </summary>
public class GameStateManager : MonoBehaviour {

	public const string SAVE_FILE_NAME = "GameData.json";

	public static GameStateManager instance { get; private set; }

	private GameData gameData;
	private string lastLoadedLevel = string.Empty;
	private bool adsInitialized = false;
	private bool canShowAdsDialogShown = false;

	void Awake() {
		instance = this;
	}

	public static string getSaveFilePath() {
		return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);
	}

	/// <summary>
	/// Reads the saved game, or starts a new one when there is none; returns whether one was read.
	/// </summary>
	public bool loadGameState() {
		string path = getSaveFilePath();
		bool saved = File.Exists(path);
		gameData = saved ? JsonConvert.DeserializeObject<GameData>(File.ReadAllText(path)) : new GameData();
		gameData.loadGameData();
		return saved;
	}

	/// <summary>
	/// Writes the saved game, and the loaded player's last match settings to the preferences that
	/// GameData.loadPlayerMatchVariables reads.
	/// </summary>
	public void saveGameState() {
		File.WriteAllText(getSaveFilePath(), JsonConvert.SerializeObject(gameData, Formatting.Indented));
		if (gameData.Player != null) {
			int playerId = gameData.Player.PlayerId;
			PlayerPrefs.SetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_WORK_RATE + playerId, (int)gameData.lastSelectedWorkRate);
			PlayerPrefs.SetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_PLAYING_POSITION + playerId, (int)gameData.lastSelectedPlayingPosition);
			PlayerPrefs.SetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_GAME_SPEED + playerId, (int)gameData.lastSelectedGameSpeed);
		}
	}

	/// <summary>
	/// The engine's messages when the application goes to the background or quits: the game is saved.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			saveGameState();
		}
	}

	void OnApplicationQuit() {
		saveGameState();
	}

	public GameData getGameData() {
		return gameData;
	}

	public string getLastLoadedLevel() {
		return lastLoadedLevel;
	}

	public void setLastLoadedLevel(string level) {
		lastLoadedLevel = level;
	}

	/// <summary>
	/// Switches to the given scene behind the scene's curtain fade, or at once when the scene has
	/// no GCSceneManager.
	/// </summary>
	public void switchScene(string sceneName) {
		GCSceneManager sceneManager = FindObjectOfType<GCSceneManager>();
		if (sceneManager != null) {
			sceneManager.StartCoroutine(sceneManager.fadeOut(sceneName));
		} else {
			Application.LoadLevelAsync(sceneName);
		}
	}

	public bool canShowAds() {
		return !gameData.isItemPurchased(Item.remove_ads);
	}

	public bool areAdsInitialized() {
		return adsInitialized;
	}

	public void adsHaveBeenInitialized() {
		adsInitialized = true;
	}

	public bool isCanShowAdsDialogAlreadyShown() {
		return canShowAdsDialogShown;
	}

	public void canShowAdsDialogHasBeenShown() {
		canShowAdsDialogShown = true;
	}
}
