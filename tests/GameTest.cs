using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts the game from the host's start in a fresh data folder and
/// drives it with the host's taps.
/// </summary>
public abstract class GameTest : IDisposable {

	protected readonly string dataPath;

	protected GameTest() {
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineHost.Reset();
		Program.LoadTables();
		// The statics a new process starts with, whatever an earlier test left in them.
		HomeSceneController.expiredItem = null;
		MyMatchSimulator.lostCup = false;
		GCSceneManager.isPlayButton = false;
		GCSceneManager.isConsecutiveShoppingPanelOpened = false;
		OneSignal.PostedNotifications.Clear();
		OnePF.OpenIAB.PaymentsAcceptedForTests = false;
	}

	/// <summary>
	/// Starts the game as the start command does: the Initial scene, then its frames.
	/// </summary>
	protected void StartGame() {
		EngineHost.Reset();
		EngineHost.LoadScene("Initial");
		EngineHost.RunFrames(60);
	}

	/// <summary>
	/// A new career typed in on the new-career screen, with the achievement rows the end of its
	/// tutorial (WelcomeScreen) gives; the player is loaded.
	/// </summary>
	protected void NewCareer(string playerName = "Sam") {
		StartGame();
		Tap("type playerNameText " + playerName);
		Tap("type playerCountryText England");
		Tap("UserInfoManager.onConfirmClick");
		Data.Player.newPlayerAchievements();
	}

	/// <summary>
	/// Loads a scene as a switch to it would, and runs its frames.
	/// </summary>
	protected void LoadScene(string scene) {
		EngineHost.LoadScene(scene);
		EngineHost.RunFrames(60);
	}

	/// <summary>
	/// A tap or command as the host reads it from standard input.
	/// </summary>
	protected void Tap(string line) {
		Program.Run(line);
	}

	protected static DataTable Query(string sql, params object[] args) {
		return Model.sqlDB.ExecuteQuery(sql, args);
	}

	protected static GameData Data {
		get { return GameStateManager.instance.getGameData(); }
	}

	public void Dispose() {
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
