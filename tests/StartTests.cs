using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {

	[Fact]
	public void FirstStartCreatesDatabaseAndSavedGameThenCareers() {
		StartGame();

		Assert.True(File.Exists(Path.Combine(dataPath, "SSS.db")));
		Assert.True(File.Exists(Path.Combine(dataPath, GameStateManager.SAVE_FILE_NAME)));
		Assert.Equal(5, (int)Query("SELECT count(*) n FROM Relationship").Rows[0]["n"]);
		Assert.Equal(1, Data.getLaunchCount());
		Assert.True(Data.bugFixes["bugFix_DataCleanupForDeletedUsers"]);
		// With no career yet, Careers sends a first launch on to the new-career screen.
		Assert.Equal("UserInfoScreen", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SecondStartReusesDatabaseAndCountsLaunch() {
		StartGame();
		Query("UPDATE Team SET team_name = @p0 WHERE team_id = 1", "Kept FC");
		StartGame();

		Assert.Equal("Kept FC", (string)Query("SELECT team_name FROM Team WHERE team_id = 1").Rows[0]["team_name"]);
		Assert.Equal(2, Data.getLaunchCount());
		Assert.Equal(2, Newtonsoft.Json.JsonConvert.DeserializeObject<GameData>(File.ReadAllText(GameStateManager.getSaveFilePath())).getLaunchCount());
	}

	[Fact]
	public void BadStatementRaisesSqliteExceptionAndRollsBack() {
		StartGame();
		Model.sqlDB.TransactionStart();
		Model.sqlDB.ExecuteNonQuery("UPDATE Team SET team_name = 'Gone' WHERE team_id = 1");
		Assert.Throws<SqliteException>(() => Model.sqlDB.ExecuteNonQuery("UPDATE NoSuchTable SET x = 1"));
		Model.sqlDB.TransactionRollback();

		Assert.NotEqual("Gone", (string)Query("SELECT team_name FROM Team WHERE team_id = 1").Rows[0]["team_name"]);
	}
}
