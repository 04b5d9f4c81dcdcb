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
