/*
 * Checks game start-up: the first start creating the database and save file, a second start
 * reusing them and counting launches, database update scripts, and rollback of a failed
 * transaction. StartGame is called more than once per test to check what survives a restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {

	[Fact]
	public void FirstStartCreatesDatabaseAndSavedGameThenCareers() {
		StartGame();

		Assert.True(File.Exists(Path.Combine(dataPath, "SSS.db")));
		Assert.True(File.Exists(Path.Combine(dataPath, GameStateManager.SAVE_FILE_NAME)));
		// The new database comes seeded with 5 relationships.
		Assert.Equal(5, (int)Query("SELECT count(*) n FROM Relationship").Rows[0]["n"]);
		Assert.Equal(1, Data.getLaunchCount());
		Assert.True(Data.bugFixes["bugFix_DataCleanupForDeletedUsers"]);
		// No career yet: the highest id of the empty Player table is 0.
		Assert.Equal(0, Model.getMaxValue("Player", "player_id"));
		// With no career yet, Careers sends a first launch on to the new-career screen.
		Assert.Equal("UserInfoScreen", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SecondStartReusesDatabaseAndCountsLaunch() {
		StartGame();
		// A change made between starts shows whether the second start keeps the database or builds
		// a new one.
		Query("UPDATE Team SET team_name = @p0 WHERE team_id = 1", "Kept FC");
		StartGame();

		Assert.Equal("Kept FC", (string)Query("SELECT team_name FROM Team WHERE team_id = 1").Rows[0]["team_name"]);
		Assert.Equal(2, Data.getLaunchCount());
		// The launch count is read from the save file too, not only from memory.
		Assert.Equal(2, Newtonsoft.Json.JsonConvert.DeserializeObject<GameData>(File.ReadAllText(GameStateManager.getSaveFilePath())).getLaunchCount());
	}

	[Fact]
	public void FailedUpdateScriptRollsBackWithItsCounterAndRunsAgainAtTheNextStart() {
		string scripts = Path.Combine(AppContext.BaseDirectory, "Resources", "DBScripts");
		// Script 1 creates a table; script 2 updates a table that does not exist, so it fails.
		File.WriteAllText(Path.Combine(scripts, "updateDb1.txt"), "CREATE TABLE Update_One (x INTEGER);");
		File.WriteAllText(Path.Combine(scripts, "updateDb2.txt"), "UPDATE No_Such_Table SET x = 1;");
		try {
			StartGame();
			// After the failure the last applied script is 1.
			Assert.Equal(1, Data.getLastUpdateScript());
			File.Delete(Path.Combine(scripts, "updateDb2.txt"));
			StartGame();

			Assert.Equal(2, Data.getLastUpdateScript());
			// The count query runs, so Update_One exists, and it is empty.
			Assert.Equal(0, (int)Query("SELECT count(*) n FROM Update_One").Rows[0]["n"]);
		} finally {
			File.Delete(Path.Combine(scripts, "updateDb1.txt"));
			// Deleting script 2 again is harmless, since File.Delete does not throw for a missing
			// file.
			File.Delete(Path.Combine(scripts, "updateDb2.txt"));
		}
	}

	[Fact]
	public void BadStatementRaisesSqliteExceptionAndRollsBack() {
		StartGame();
		Model.sqlDB.TransactionStart();
		Model.sqlDB.ExecuteNonQuery("UPDATE Team SET team_name = 'Gone' WHERE team_id = 1");
		Assert.Throws<SqliteException>(() => Model.sqlDB.ExecuteNonQuery("UPDATE NoSuchTable SET x = 1"));
		Model.sqlDB.TransactionRollback();

		// The rollback also undoes the successful update made earlier in the same transaction.
		Assert.NotEqual("Gone", (string)Query("SELECT team_name FROM Team WHERE team_id = 1").Rows[0]["team_name"]);
	}
}
