using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest {

	static string Status(int achievementId) {
		return (string)Query("SELECT achievement_status FROM Player_Achievement WHERE player_id = @p0 AND achievement_id = @p1",
			Data.Player.PlayerId, achievementId).Rows[0]["achievement_status"];
	}

	static int Gold() {
		return (int)Query("SELECT gold_coins FROM Player WHERE player_id = @p0", Data.Player.PlayerId).Rows[0]["gold_coins"];
	}

	[Fact]
	public void FirstContractAchievementIsClaimedOncePaysItsGold() {
		NewCareer();
		LoadScene("WelcomeScreen");
		Assert.Equal("ACHIEVED", Status(1));
		Assert.True(AchievementsManager.instance.IsAchievementUnlocked);
		LoadScene("Achievements");
		// Entering the screen clears the badge flag; the claimable row has an active claim button.
		Assert.False(AchievementsManager.instance.IsAchievementUnlocked);
		Assert.True(GameObject.Find("first_contract/AchievementRewardPanel").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("first_goal/AchievementRewardPanel").GetComponent<Button>().interactable);
		int gold = Gold();

		Tap("first_contract:AchievementRow.onClaimClick");
		Assert.Equal(gold + 5, Gold());
		Assert.Equal("CLAIMED", Status(1));
		// The claim button (the reward panel) is gone, so it cannot be claimed again.
		Assert.False(GameObject.Find("first_contract").transform.FindChild("AchievementRewardPanel").gameObject.activeSelf);

		// The welcome screen again (a later contract) does not make it claimable again.
		LoadScene("WelcomeScreen");
		LoadScene("Achievements");
		Assert.Equal("CLAIMED", Status(1));
		Assert.True(GameObject.Find("first_contract").transform.FindChild("AchievementClaimedImage").gameObject.activeSelf);
		Assert.Equal(gold + 5, Gold());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MatchTotalsUnlockOnlyTheAchievementsReached() {
		NewCareer();
		LoadScene("WelcomeScreen");
		int matchId = (int)Query(@"SELECT M.match_id FROM Match M JOIN Player_Team PT ON PT.team_id = M.home_team_id
			WHERE PT.player_id = @p0 LIMIT 1", Data.Player.PlayerId).Rows[0]["match_id"];
		Model.sqlDB.ExecuteNonQuery("INSERT INTO Player_Match_Stats (player_id, match_id, goals, assists) VALUES (@p0, @p1, 7, 0)", Data.Player.PlayerId, matchId);
		Model.sqlDB.ExecuteNonQuery("INSERT INTO Player_Match_Stats (player_id, match_id, goals, assists) VALUES (@p0, @p1, 3, 0)", Data.Player.PlayerId, matchId);

		AchievementsManager.instance.unlockMatchAchievements(3, false);

		Assert.Equal(new[] { "ACHIEVED", "NOT_ACHIEVED", "NOT_ACHIEVED", "ACHIEVED", "ACHIEVED", "NOT_ACHIEVED", "NOT_ACHIEVED" },
			new[] { Status(2), Status(3), Status(4), Status(5), Status(6), Status(7), Status(8) });
	}

	[Fact]
	public void SoundOffSurvivesRestartAndChosenLanguageIsSavedHighlightedAndUsed() {
		NewCareer();
		LoadScene("Settings");
		Tap("SettingsManager.toggleSound");
		StartGame();
		LoadScene("Settings");
		SettingsManager settings = (SettingsManager)EngineHost.FindComponent("SettingsManager");
		Assert.Equal(0f, PersistentAudioSettings.MixerVolume);
		Assert.True(settings.soundOff.activeSelf);
		Assert.False(settings.soundOn.activeSelf);
		Assert.Equal("English", EngineHost.Selected.name);

		string dictionary = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Languages", "Spanish.json");
		Directory.CreateDirectory(Path.GetDirectoryName(dictionary));
		File.WriteAllText(dictionary, "{\"ON\": \"SI\"}");
		try {
			Tap("LanguageSettings.changeSelection Spanish");
			Assert.Equal("Settings", EngineHost.CurrentScene);
			Assert.Equal("Spanish", EngineHost.Selected.name);
			Assert.Equal("Spanish", ((SettingsManager)EngineHost.FindComponent("SettingsManager")).languageButtonText.text);
			Assert.Equal("SI", GameObject.Find("OptionToggle/Text").GetComponent<Text>().text);
			Assert.Contains("\"currentLanguage\": \"Spanish\"", File.ReadAllText(GameStateManager.getSaveFilePath()));
		} finally {
			File.Delete(dictionary);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	static int RateDialogs() {
		return System.Linq.Enumerable.Count(EngineHost.LiveComponents(), c => c is RateThisAppDialogManager);
	}

	[Fact]
	public void RateDialogOnEveryEleventhEventUntilNeverAndAdsDialogOnlyFirst() {
		StartGame();
		LoadScene("Settings");
		for (int i = 1; i <= 10; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(0, RateDialogs());
		Tap("GCSceneManager.ratingEvent");
		Assert.Equal(1, RateDialogs());
		Tap("RateThisAppDialogManager.askLater");
		Assert.Equal(0, RateDialogs());
		for (int i = 12; i <= 22; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(1, RateDialogs());
		Tap("RateThisAppDialogManager.neverRate");
		for (int i = 23; i <= 44; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(0, RateDialogs());

		Tap("GCSceneManager.adEvent");
		Assert.NotNull(EngineHost.FindComponent("ShowAdDialogManager"));
		Tap("ShowAdDialogManager.OnHideAds");
		Tap("GCSceneManager.adEvent");
		Assert.Null(EngineHost.FindComponent("ShowAdDialogManager"));
		Assert.False(Data.isItemPurchased(Item.remove_ads));
		Assert.Empty(EngineHost.Exceptions);
	}
}
