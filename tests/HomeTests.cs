using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest {

	int Pid => Data.Player.PlayerId;

	int PlayerInt(string column) => (int)Query("SELECT " + column + " v FROM Player WHERE player_id = @p0", Pid).Rows[0]["v"];

	int Relationship(int id) => (int)Query("SELECT relationship_value v FROM Player_Relationship WHERE player_id = @p0 AND relationship_id = @p1", Pid, id).Rows[0]["v"];

	static string Texts => string.Join("\n", EngineHost.VisibleTexts());

	static bool Open(string name) => EngineHost.LiveComponents().Any(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);

	/// <summary>A running tutorial played as a player would: each step of the scene table shows its text (as `show`
	/// prints it) with the object it points at raised onto the tutorial, and the Next button moves on; the last ends it.</summary>
	void PlayTutorial(string path) {
		var tutorial = GameObject.Find(path).GetComponent<TutorialController>();
		Assert.NotEmpty(tutorial.tutorialSequence);
		foreach (TutorialStep step in tutorial.tutorialSequence) {
			Assert.Contains(": " + step.message, Texts);
			Assert.Same(tutorial.transform, step.gameObjectInQuestion.transform.parent);
			Tap(path + ":TutorialController.skipStep");
		}
		Assert.True(tutorial.isCompleted());
		Assert.False(tutorial.gameObject.activeSelf);
	}

	/// <summary>A new career whose first two Home visits have run the two launch tutorials.</summary>
	void CareerPastTutorials() {
		NewCareer();
		LoadScene("Home");
		PlayTutorial("HomeContainerPanel/tutorialFirstLaunch");
		LoadScene("Home");
		PlayTutorial("HomeContainerPanel/tutorialAfterFirstLaunch");
		// No achievement news waiting (its random draw would take a visit's pop-up).
		AchievementsManager.instance.IsAchievementUnlocked = false;
	}

	/// <summary>The game started again and the career loaded from its save slot, so Home opens as from Careers.</summary>
	void OpenFromCareers() {
		GameStateManager.instance.saveGameState();
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		Assert.Equal("Home", EngineHost.CurrentScene);
	}

	/// <summary>Home as reached after a match (from the weekly earnings).</summary>
	void HomeAfterMatch() {
		GameStateManager.instance.setLastLoadedLevel("EarningUpdate");
		LoadScene("Home");
	}

	/// <summary>Home visits after matches, five weeks on, until the visit's relationship slot fills the text at path.</summary>
	string VisitUntilShown(string path) {
		AdvanceWeeks(5);
		for (int visit = 0; visit < 100; visit++) {
			HomeAfterMatch();
			string text = GameObject.Find(path).GetComponent<Text>().text;
			if (!string.IsNullOrEmpty(text))
				return text;
		}
		throw new Exception(path + " never shown");
	}

	int[] FirstThreeRelationships() => Enumerable.Range(1, 3).Select(Relationship).ToArray();

	void AdvanceWeeks(int weeks) {
		Data.Player.GameTime.Week += weeks;
		Data.Player.savePlayer();
	}

	[Fact]
	public void DashboardShowsThePlayerRowAndTheItemsLeft() {
		NewCareer();
		Query("UPDATE Player SET gold_coins = 37, silver_coins = 420, energy = 64 WHERE player_id = @p0", Pid);
		PlayerStoreItem.loadPlayerStoreItem(Pid, "basic_agent").buyItem();
		int matches = PlayerStoreItem.loadPlayerStoreItem(Pid, "basic_agent").MatchesRemaining;
		HomeSceneController.expiredItem = "trainer";
		AchievementsManager.instance.unlockAchievement(1);
		OpenFromCareers();

		string texts = Texts;
		Assert.Contains("HUDPanel/goldCurrencyText: 37", texts);
		Assert.Contains("HUDPanel/silverCurrencyText: 420", texts);
		Assert.Contains("HUDPanel/hudEnergyText: 64%", texts);
		Assert.Contains("playerNameText: Sam", texts);
		Assert.Contains("agentStatusText: " + matches + " MATCHES", texts);
		Assert.Contains("shoesStatusText: BOOTS", texts);
		Assert.Contains("AchievementsButton/CounterImage/CounterText: 1", texts);
		// An expired item asks to hire again: OKAY opens the hire dialog.
		Assert.Contains("The contract with your TRAINER has expired", texts);
		Tap("DialogManager.secondButtonClicked");
		Assert.DoesNotContain("TRAINER has expired", Texts);
		Assert.True(Open("HireTrainerContainerPanel"));
		// Offers made (the current club always offers) show their count on the next visit.
		Tap("HomeSceneController.offerContracts");
		LoadScene("Home");
		Assert.True(ClubContract.getAllOfferedContractsCount(Pid) > 0);
		Assert.Contains("contractCountImage/CounterText: " + ClubContract.getAllOfferedContractsCount(Pid), Texts);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TutorialRunsItsStepsAndIsMarkedComplete() {
		NewCareer();
		LoadScene("Home");
		PlayTutorial("HomeContainerPanel/tutorialFirstLaunch");
		// The finished tutorial points at the play button: back in its place, then raised over the navigation panel.
		Assert.True(GameObject.Find("HomeContainerPanel/matchNavigationPanel").activeSelf);
		Assert.Equal("Canvas", ((HomeSceneController)EngineHost.FindComponent("HomeSceneController")).playButton.transform.parent.name);

		// The next visit runs the after-first-launch tutorial.
		LoadScene("Home");
		PlayTutorial("HomeContainerPanel/tutorialAfterFirstLaunch");
		// From week 2 the button panel shows: its own after-launch tutorial, then the training button raised.
		AdvanceWeeks(1);
		LoadScene("Home");
		PlayTutorial("ButtonPanel/tutorialAfterFirstLaunch");
		LoadScene("Home");
		Assert.Equal("Canvas", ((ButtonPanelHandler)EngineHost.FindComponent("ButtonPanelHandler")).skillPanel.transform.parent.name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCoinsAreGivenOnceFromCareers() {
		CareerPastTutorials();
		int gold = PlayerInt("gold_coins");
		OpenFromCareers();
		Assert.Contains("free coins", Texts);
		Tap("DialogManager.firstButtonClicked");
		Assert.Equal(gold + 5, PlayerInt("gold_coins"));
		Assert.Equal(1, PlayerInt("is_free_stuff_given"));

		OpenFromCareers();
		Assert.DoesNotContain("free coins", Texts);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADialogShowingTheHudGivesItBackWhenAButtonClosesIt() {
		NewCareer();
		LoadScene("Home");
		var hud = (HUDPanelController)EngineHost.FindComponent("HUDPanelController");
		Transform canvas = hud.transform.parent;
		GameObject.Find("Canvas").GetComponent<GCSceneManager>().showOneButtonDialog("Shown with the HUD", "OK", dialog => { });
		DialogManager shown = EngineHost.LiveComponents().OfType<DialogManager>().Last();
		shown.displayHUD = true;
		EngineHost.RunFrames(5);
		Assert.Same(shown.transform, hud.transform.parent);

		shown.firstButtonClicked();
		EngineHost.RunFrames(5);
		Assert.True(hud);
		Assert.Same(canvas, hud.transform.parent);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DailyRewardOnANewDayLandsInThePlayerRowAndSchedulesThePush() {
		CareerPastTutorials();
		Query("UPDATE Player SET is_free_stuff_given = 1 WHERE player_id = @p0", Pid);
		Data.lastDailyRewardDateTime = DateTime.Now.AddDays(-1).AddMinutes(-1);
		Data.consecutiveDaysPlayed = 1;
		OpenFromCareers();

		Assert.True(Open("DailyRewardContainerPanelNew"));
		Assert.Equal(2, Data.consecutiveDaysPlayed);
		Assert.Contains("3 more days to go for big reward", Texts);
		int coins = PlayerInt("gold_coins") + PlayerInt("silver_coins");
		Tap("DailyRewardManager.onGiftBoxClick GiftPanel1");
		Assert.True(PlayerInt("gold_coins") + PlayerInt("silver_coins") > coins);
		Assert.True(DateTime.Now - Data.lastDailyRewardDateTime < TimeSpan.FromMinutes(1));
		var push = OneSignal.PostedNotifications.Last();
		Assert.Contains("Sam! Your daily reward is ready", ((Dictionary<string, string>)push["contents"])["en"]);
		Assert.Equal(3, ((Dictionary<string, object>)push["additional_data"])["DailyRewardDay"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StreakReachesTheBigBoxOnTheFifthDayAndResetsAfterAMissedDay() {
		CareerPastTutorials();
		Query("UPDATE Player SET is_free_stuff_given = 1 WHERE player_id = @p0", Pid);
		Data.lastDailyRewardDateTime = DateTime.Now.AddDays(-1).AddMinutes(-1);
		Data.consecutiveDaysPlayed = 4;
		OpenFromCareers();
		Assert.Equal(5, Data.consecutiveDaysPlayed);
		Assert.True(GameObject.Find("GiftPanel5/PileButton").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("GiftPanel1/PileButton").GetComponent<Button>().interactable);
		int coins = PlayerInt("gold_coins") + PlayerInt("silver_coins");
		Tap("DailyRewardManager.onGiftBoxClick GiftPanel5");
		Assert.True(PlayerInt("gold_coins") + PlayerInt("silver_coins") > coins);

		Data.lastDailyRewardDateTime = DateTime.Now.AddDays(-2).AddMinutes(-1);
		OpenFromCareers();
		Assert.Equal(0, Data.consecutiveDaysPlayed);
		Assert.Contains("5 more days to go for big reward", Texts);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TimedDealShowsPriceAndCountdownBuysNothingUnpaidThenExpires() {
		CareerPastTutorials();
		Query("UPDATE Player SET is_free_stuff_given = 1 WHERE player_id = @p0", Pid);
		Data.lastDailyRewardDateTime = DateTime.Now;
		OpenFromCareers();

		Assert.True(Open("CoinsBuxTimedOfferContainerPanel"));
		Assert.True(Data.isTimedDealActive);
		string texts = Texts;
		Assert.Contains("bundle_coins_buxPriceText: USD 2.99", texts);
		Assert.Contains("percentText: 50% OFF", texts);
		Assert.Contains("timeRemainingText: 23:59:", texts);
		int gold = PlayerInt("gold_coins"), bux = PlayerInt("silver_coins");
		Tap("CoinsBuxTimedOfferContainerPanel/BuyButton:StoreItemManager.onClickBuy");
		Assert.Equal(gold, PlayerInt("gold_coins"));
		Assert.Equal(bux, PlayerInt("silver_coins"));

		Data.dealStartTime = DateTime.Now.AddHours(-25);
		OpenFromCareers();
		Assert.False(Data.isTimedDealActive);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AcceptingARelationshipActivityCostsEnergyAndAddsItsPoints() {
		CareerPastTutorials();
		Query("INSERT INTO Player_Match_Stats (player_id, match_id, match_rating) SELECT @p0, match_id, 6 FROM Match LIMIT 4", Pid);
		// With 4 to 9 matches played, the visit's relationship slot offers a single activity.
		string title = VisitUntilShown("relationshipActivityActivityPanel/TitleText");
		int energy = Data.Player.Energy;
		int[] before = FirstThreeRelationships();
		var activity = Query("SELECT relationship_id r, points p, coins_spent c FROM Relationship_Activities WHERE name = @p0", title).Rows[0];
		Assert.Contains("It will cost you " + (int)activity["c"] * 2 + "% of your energy", Texts);

		Image drained = ((HomeSceneController)EngineHost.FindComponent("HomeSceneController")).relationshipActivityEnergyStatusBar.GetComponent<StatusBarController>().AnimationBarImage;
		Tap("HomeSceneController.onRelationshipActivitySelect 1");
		int id = (int)activity["r"];
		Assert.Equal(before[id - 1] + (int)activity["p"], Relationship(id));
		Assert.Equal(energy - (int)activity["c"] * 2, PlayerInt("energy"));
		// The energy bar drains a step a frame, then goes on to the relationships screen.
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.InRange(drained.fillAmount, 0.01f, 0.99f);
		EngineHost.RunFrames(60);
		Assert.Equal("Relationships_Lifestyle", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RelationshipActivityRulesDeclineDilemmaTooLittleEnergyAndBribe() {
		CareerPastTutorials();
		Query("INSERT INTO Player_Match_Stats (player_id, match_id, match_rating) SELECT @p0, match_id, 6 FROM Match LIMIT 10", Pid);
		Query("UPDATE Relationship_Activities SET points = 5, coins_spent = 10");
		int[] before = FirstThreeRelationships();
		// Declining costs twice the points and no energy.
		Tap("HomeSceneController.showRelationshipActivity");
		Tap("HomeSceneController.onRelationshipActivitySelect 0");
		int[] after = FirstThreeRelationships();
		Assert.Equal(-10, after.Sum() - before.Sum());
		Assert.Equal(100, PlayerInt("energy"));

		// Too little energy: Home's handler has no check of its own; the energy runs out (0) and the points are added.
		LoadScene("Home");
		Data.Player.Energy = 5;
		Tap("HomeSceneController.showRelationshipActivity");
		Tap("HomeSceneController.onRelationshipActivitySelect 1");
		Assert.Equal(0, PlayerInt("energy"));
		Assert.Equal(5, FirstThreeRelationships().Sum() - after.Sum());

		// A dilemma: the chosen side gains the points, the other loses twice as many.
		// With 10 matches played, the visit's relationship slot offers a dilemma instead.
		VisitUntilShown("relationshipActivityPanel1/DescriptionText");
		before = FirstThreeRelationships();
		Tap("HomeSceneController.onDilemmaActivitySelect 1");
		Assert.Equal(-5, FirstThreeRelationships().Sum() - before.Sum());

		// An accepted bribe is found out by the manager: manager, team and fans lose 40 each (not below 0), once.
		before = FirstThreeRelationships();
		Data.isBribeAccepted = true;
		GameStateManager.instance.saveGameState();
		RandomActivityManager.managerBribeCheck();
		RandomActivityManager.managerBribeCheck();
		Assert.Equal(before.Select(v => Math.Max(0, v - 40)), FirstThreeRelationships());
		Assert.False(Data.isBribeAccepted);
		// The program ends and starts again: the cleared flag was saved as it quit.
		EngineHost.Quit();
		StartGame();
		Assert.False(Data.isBribeAccepted);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GirlfriendOfferAnsweredYesSetsTheGirlfriendAndPoorLifestyleEndsIt() {
		CareerPastTutorials();
		Data.Player.LifestyleRating = 90;
		AdvanceWeeks(31);
		HomeAfterMatch();
		Assert.True(Open("gfOfferDialog"));

		Tap("GfDialogManager.onYesClick");
		Assert.Equal(80, Relationship(4));
		Assert.Contains("I'm so happy we are together Sam.", Texts);
		Assert.False(Open("gfOfferDialog"));
		Assert.Equal(32, Data.getPlayerActivityTrackingValue(Pid, (int)Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks));

		Data.Player.LifestyleRating = 60;
		HomeAfterMatch();
		Assert.Equal(-1, Relationship(4));
		Assert.True(Open("npcDialog"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SkillDropsAfterTenWeeksWithoutTraining() {
		CareerPastTutorials();
		PlayerSkill power = Data.Player.PlayerSkills[1];
		power.SkillValue = 3;
		power.savePlayerSkill(Pid);
		PlayerSkillActivity drill = PlayerSkillActivity.loadPlayerSkillActivityOfSkillType(Pid, 1)[0];
		drill.StarsAcheived = 3;
		drill.savePlayerSkillActivity(Pid);
		int skillRating = Data.Player.SkillRating;

		AdvanceWeeks(9);
		HomeAfterMatch();
		Assert.Equal(3, PlayerSkill.loadPlayerSkill(1, Pid).SkillValue);

		AdvanceWeeks(1);
		HomeAfterMatch();
		Assert.Contains("Due to lack of training, your POWER skill has dropped.", Texts);
		Assert.Equal(2, PlayerSkill.loadPlayerSkill(1, Pid).SkillValue);
		Assert.Equal(2, PlayerSkillActivity.loadPlayerSkillActivityOfSkillType(Pid, 1)[0].StarsAcheived);
		Assert.Equal(skillRating - 1, PlayerInt("skill_rating"));
		Assert.True(Data.skillDeprecatedBeforeMatch);
		// The drop restarts the count: the next one needs another ten weeks.
		HomeAfterMatch();
		Assert.Equal(2, PlayerSkill.loadPlayerSkill(1, Pid).SkillValue);

		// A training nudge: the dribbling tutorial runs, then the dribbling button is raised over the navigation panel.
		Tap("HomeSceneController.checkMatchRatingForSkills dribbling");
		PlayTutorial("HomeContainerPanel/DribblingTutorial");
		Assert.Equal("Canvas", ((HomeSceneController)EngineHost.FindComponent("HomeSceneController")).dribblingButton.transform.parent.name);
		// A second nudge on the same visit shows its step again.
		Tap("HomeSceneController.checkMatchRatingForSkills dribbling");
		PlayTutorial("HomeContainerPanel/DribblingTutorial");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SkillTutorialIsOfferedInWeekFourAfterAnExpiredItemWasShown() {
		CareerPastTutorials();
		HomeSceneController.expiredItem = "trainer";
		HomeAfterMatch();
		Assert.Contains("The contract with your TRAINER has expired", Texts);
		Tap("DialogManager.firstButtonClicked");

		// Week 4 forces the dribbling tutorial on a visit after a match (when no other pop-up takes the visit).
		AdvanceWeeks(4 - Data.Player.GameTime.getTimeInWeeks());
		bool offered = false;
		for (int visit = 0; visit < 20 && !offered; visit++) {
			HomeAfterMatch();
			offered = Texts.Contains("Train your DRIBBLING here");
		}
		Assert.True(offered);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LifestyleItemWearsOncePerDeprecationPeriod() {
		CareerPastTutorials();
		ShoppingItem flat = ShoppingItem.loadShoppingItem(1);
		Data.Player.SilverCoins = flat.Price;
		LoadScene("ShoppingProperty");
		Tap("Canvas/ShoppingItemsPanel/shoppingItemsContainer/ShoppingMetro3(Clone)/Tile1:ShoppingItemPrefab.onClick");
		int lifestyle = PlayerInt("lifestyle_rating");

		AdvanceWeeks(flat.DeprecationTime - 1);
		LoadScene("Home");
		Assert.Equal(4, PlayerShoppingItem.loadPlayerShoppingItem(1, Pid).ItemHealth);

		AdvanceWeeks(1);
		LoadScene("Home");
		Assert.Equal(3, PlayerShoppingItem.loadPlayerShoppingItem(1, Pid).ItemHealth);
		Assert.Equal(lifestyle - flat.LifestylePoints, PlayerInt("lifestyle_rating"));
		LoadScene("Home");
		Assert.Equal(3, PlayerShoppingItem.loadPlayerShoppingItem(1, Pid).ItemHealth);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NewsDialogShowsItsTextWithThePlayersNameOncePerPeriod() {
		NewCareer();
		LoadScene("Home");
		AdvanceWeeks(5);
		GameObject dialog = NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.need_better_shoes, Pid));
		EngineHost.RunFrames(5);
		Assert.Equal("npcDialog", dialog.name);
		Assert.Contains("Your boots are holding you back Sam.", Texts);
		// Shown at week 6, it is not due again before five weeks have passed.
		Assert.Null(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.need_better_shoes, Pid));
		AdvanceWeeks(5);
		Assert.NotNull(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.need_better_shoes, Pid));

		// A completed achievement opens the achievement panel.
		Assert.Equal("AchievementUnlockedPanel", NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.achievement_complete, Pid)).name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SponsorSignsWithStarsAndLifestyleAndShowsOnTheSponsorsScreen() {
		CareerPastTutorials();
		Data.Player.StarRating = 2;
		Data.Player.LifestyleRating = 80;
		Data.Player.savePlayer();
		Data.sponsorsUpdateMatchesRemaining = 0;
		HomeAfterMatch();
		Assert.Equal(1, PlayerInt("number_of_sponsors"));
		Assert.Equal(20, Relationship(5));
		Assert.Equal(10, Data.sponsorsUpdateMatchesRemaining);
		Assert.True(Open("headlineDialog"));
		Assert.Contains("Sam", Texts);

		LoadScene("Sponsors");
		Assert.Contains("Canvas/Value1: 2", Texts);
		Assert.Contains("Canvas/ValueTotal: 2", Texts);
		Assert.Empty(EngineHost.Exceptions);
	}
}
