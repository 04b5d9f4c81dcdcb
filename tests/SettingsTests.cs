/*
 * Covers achievements, sound, language, the rate-this-app and ad dialogs, reading state from the
 * database, the save file and live components. Several checks span a StartGame or a scene reload,
 * so they test what was saved as well as what is shown.
 */
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest {

	/// <summary>
	/// Achievement status is stored as a string, such as "ACHIEVED" or "CLAIMED".
	/// </summary>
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
		// The welcome screen of a new career marks achievement 1, the first contract, as achieved
		// and raises the unlocked badge flag.
		Assert.Equal("ACHIEVED", Status(1));
		Assert.True(AchievementsManager.instance.IsAchievementUnlocked);
		LoadScene("Achievements");
		// Entering the screen clears the badge flag; the claimable row has an active claim button.
		Assert.False(AchievementsManager.instance.IsAchievementUnlocked);
		Assert.True(GameObject.Find("first_contract/AchievementRewardPanel").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("first_goal/AchievementRewardPanel").GetComponent<Button>().interactable);
		int gold = Gold();

		// Claiming pays 5 gold and moves the status to CLAIMED.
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
		// The gold is still gold + 5, so the revisit paid nothing twice.
		Assert.Equal(gold + 5, Gold());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SoundOffSurvivesARestart() {
		NewCareer();
		LoadScene("Settings");
		Tap("SettingsManager.toggleSound");
		// StartGame restarts the game, so the sound state below comes from what was stored.
		StartGame();
		LoadScene("Settings");

		SettingsManager settings = (SettingsManager)EngineHost.FindComponent("SettingsManager");
		// Sound off is a mixer volume of 0, with the off icon shown and the on icon hidden.
		Assert.Equal(0f, PersistentAudioSettings.MixerVolume);
		Assert.True(settings.soundOff.activeSelf);
		Assert.False(settings.soundOn.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ChosenLanguageIsSavedHighlightedAndUsedAfterTheReload() {
		NewCareer();
		LoadScene("Settings");
		Assert.Equal("English", EngineHost.Selected.name);

		// A Spanish dictionary for the run, removed (with its folder, if made here) even on failure.
		string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Languages");
		// Checked before CreateDirectory, so the finally block removes the folder only when this
		// run created it.
		bool madeFolder = !Directory.Exists(folder);
		string dictionary = Path.Combine(folder, "Spanish.json");
		Directory.CreateDirectory(folder);
		// A one-entry dictionary mapping ON to SI, enough to see a translated label.
		File.WriteAllText(dictionary, "{\"ON\": \"SI\"}");
		try {
			Tap("LanguageSettings.changeSelection Spanish");
			Assert.Equal("Settings", EngineHost.CurrentScene);
			Assert.Equal("Spanish", EngineHost.Selected.name);
			Assert.Equal("Spanish", ((SettingsManager)EngineHost.FindComponent("SettingsManager")).languageButtonText.text);
			// The toggle label shows SI, so the new dictionary is in use after the reload.
			Assert.Equal("SI", GameObject.Find("OptionToggle/Text").GetComponent<Text>().text);
			// The chosen language is written to the save file as well.
			Assert.Contains("\"currentLanguage\": \"Spanish\"", File.ReadAllText(GameStateManager.getSaveFilePath()));
		} finally {
			File.Delete(dictionary);
			if (madeFolder) {
				Directory.Delete(folder);
			}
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
		// Ten events show no dialog; the eleventh brings the first.
		for (int i = 1; i <= 10; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(0, RateDialogs());
		Tap("GCSceneManager.ratingEvent");
		Assert.Equal(1, RateDialogs());
		Tap("RateThisAppDialogManager.askLater");
		Assert.Equal(0, RateDialogs());
		// Eleven more events, 12 to 22, bring the next dialog after "ask later".
		for (int i = 12; i <= 22; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(1, RateDialogs());
		Tap("RateThisAppDialogManager.neverRate");
		// After "never" even 22 more events show nothing.
		for (int i = 23; i <= 44; i++) Tap("GCSceneManager.ratingEvent");
		Assert.Equal(0, RateDialogs());

		Tap("GCSceneManager.adEvent");
		Assert.NotNull(EngineHost.FindComponent("ShowAdDialogManager"));
		// Payments are off here, so hiding ads buys nothing; the second ad event still shows no
		// dialog, and remove_ads stays unbought.
		Tap("ShowAdDialogManager.OnHideAds");
		Tap("GCSceneManager.adEvent");
		Assert.Null(EngineHost.FindComponent("ShowAdDialogManager"));
		Assert.False(Data.isItemPurchased(Item.remove_ads));
		Assert.Empty(EngineHost.Exceptions);
	}
}
