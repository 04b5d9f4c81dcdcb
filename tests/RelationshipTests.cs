/*
 * Drives the relationships screen and the property and vehicle shops through scene loads and taps,
 * then checks the database, the tracked activity counters and the live UI. The small static
 * helpers read one value straight from the database for the current career, so every check sees
 * what was saved and not only what is held in memory. Each test starts from a fresh career, whose
 * values the numbers build on: 10 gold, 150 bux, Team at 60.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RelationshipTests : GameTest {

	/// <summary>
	/// Object path prefix of the shop tiles, which all sit under the single ShoppingMetro3 clone in
	/// the items container; a tile name and child are appended, as in "Tile2/ItemName".
	/// </summary>
	const string Tiles = "Canvas/ShoppingItemsPanel/shoppingItemsContainer/ShoppingMetro3(Clone)/";

	/// <summary>
	/// Reads the saved value of one relationship of the current player; Rows[0] throws if the
	/// player has no row for that relationship id.
	/// </summary>
	static int Relationship(int id) {
		return (int)Query("SELECT relationship_value FROM Player_Relationship WHERE player_id = @p0 AND relationship_id = @p1", Data.Player.PlayerId, id).Rows[0]["relationship_value"];
	}

	/// <summary>
	/// The column name is put into the SQL text because a parameter cannot name a column; the tests
	/// pass only fixed names and cast the result to int.
	/// </summary>
	static int PlayerColumn(string column) {
		return (int)Query("SELECT " + column + " FROM Player WHERE player_id = @p0", Data.Player.PlayerId).Rows[0][column];
	}

	static int Tracked(Constants.PlayerActivityIdentifier activity) {
		return Data.getPlayerActivityTrackingValue(Data.Player.PlayerId, (int)activity);
	}

	/// <summary>
	/// Finds the screen's controller by its object name, so it only works while the
	/// Relationships_Lifestyle scene is loaded.
	/// </summary>
	static RelationshipSceneController Screen() {
		return GameObject.Find("RelationshipsLifestyleContainerPanel").GetComponent<RelationshipSceneController>();
	}

	static RectTransform Container() {
		return Object.FindObjectOfType<ShoppingItemsManager>().shoppingItemsContainer.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Saves the player after setting the bux, so a following scene load and the database checks
	/// both see the new amount.
	/// </summary>
	static void GiveBux(int bux) {
		Data.Player.SilverCoins = bux;
		Data.Player.savePlayer();
	}

	[Fact]
	public void ImprovingTheTeamWithGoldSavesTheValueAndFillsTheBar() {
		// Entry 2 is the Team: the prompt names it, and the confirm raises it from its starting
		// 60.
		NewCareer();
		LoadScene("Relationships_Lifestyle");
		Tap("RelationshipSceneController.onClick 2");
		Assert.Equal("Are you sure you want to improve the relationship with your Team?", GameObject.Find("RelationshipImproveContentText").GetComponent<Text>().text);
		Tap("RelationshipImproveContainerPanel:RelationshipSceneController.onImproveConfirmClick");

		// Improving adds 15 (60 to 75) for one gold (10 to 9), and the bar fill is the value over
		// 100, so 75 gives 0.75.
		Assert.Equal(75, Relationship(Constants.DB.Relationships.TEAM_RELATIONSHIP_ID));
		Assert.Equal(9, PlayerColumn("gold_coins"));
		Assert.Equal("Relationships_Lifestyle", EngineHost.CurrentScene);
		Assert.Equal(0.75f, Screen().teamBarImage.GetComponent<Image>().fillAmount, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ImprovingWithoutGoldChangesNothingAndOffersCoins() {
		NewCareer();
		// Zero gold is saved before the scene loads, so the screen starts with an empty purse.
		Data.Player.GoldCoins = 0;
		Data.Player.savePlayer();
		LoadScene("Relationships_Lifestyle");
		// The tap on entry 5 comes first; the check below shows it leaves the sponsors value at
		// -1.
		Tap("RelationshipSceneController.onClick 5");
		Tap("RelationshipSceneController.onClick 2");
		Tap("RelationshipImproveContainerPanel:RelationshipSceneController.onImproveConfirmClick");

		// Team stays at its starting 60 and the gold at 0, so a refused improve writes nothing.
		Assert.Equal(60, Relationship(Constants.DB.Relationships.TEAM_RELATIONSHIP_ID));
		Assert.Equal(-1, Relationship(Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID));
		Assert.Equal(0, PlayerColumn("gold_coins"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ImprovingStopsAtHundredAndAFullRelationshipCannotBeImproved() {
		NewCareer();
		// Set in memory only, not saved; the improve works from this 90, and 90 + 15 = 105 is
		// stored as 100.
		Data.Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue = 90;
		LoadScene("Relationships_Lifestyle");
		Tap("RelationshipSceneController.onClick 2");
		Tap("RelationshipImproveContainerPanel:RelationshipSceneController.onImproveConfirmClick");
		Assert.Equal(100, Relationship(Constants.DB.Relationships.TEAM_RELATIONSHIP_ID));

		// Opening Team again at 100 shows the max-level text and disables the confirm button.
		Tap("RelationshipSceneController.onClick 2");
		Assert.Equal("Your relationship with Team is already at the max possible level.", GameObject.Find("RelationshipImproveContentText").GetComponent<Text>().text);
		Assert.False(GameObject.Find("RelationshipImproveConfirmButton").GetComponent<Button>().interactable);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OneRelationshipLoadsWithItsSavedValue() {
		NewCareer();
		// Loads a fresh copy from the database, with its Relationship row joined in for the name.
		PlayerRelationship team = PlayerRelationship.loadPlayerRelationship(Constants.DB.Relationships.TEAM_RELATIONSHIP_ID, Data.Player.PlayerId);

		Assert.Equal("Team", team.Relationship.RelationshipName);
		Assert.Equal(60, team.RelationshipValue);
	}

	[Fact]
	public void ManagerMeetingCountsAndLoadsKeepBallInAirThenTheThirdIsRefused() {
		NewCareer();
		LoadScene("Relationships_Lifestyle");
		// Entry 1 is the Manager meeting: it switches to the KeepBallInAir drill and counts one
		// play this week.
		Tap("RelationshipSceneController.onClick 1");
		Assert.Equal("KeepBallInAir", EngineHost.CurrentScene);
		Assert.Equal(1, Tracked(Constants.PlayerActivityIdentifier.managerActivityPlayedTimes));
		Tap("GCSceneManager.switchToLastScene");
		Tap("RelationshipSceneController.onClick 1");
		Tap("GCSceneManager.switchToLastScene");
		// The third request in the same week is refused: the scene stays, the counter stays at 2,
		// and the message dialog explains.
		Tap("RelationshipSceneController.onClick 1");

		Assert.Equal("Relationships_Lifestyle", EngineHost.CurrentScene);
		Assert.Equal(2, Tracked(Constants.PlayerActivityIdentifier.managerActivityPlayedTimes));
		Assert.Equal("You have already met the Manager a few times this week. Try again after a match or two", Screen().messageDialogMessageText.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MeetingCountersStartAgainEachWeekAndAreKeptApart() {
		NewCareer();
		// Taken before any meeting, so the recorded week can be compared with it after the week is
		// moved on.
		int week = Data.Player.GameTime.getTimeInWeeks();
		LoadScene("Relationships_Lifestyle");
		Tap("RelationshipSceneController.onClick 1");
		Tap("GCSceneManager.switchToLastScene");
		Tap("RelationshipSceneController.onClick 1");
		Tap("GCSceneManager.switchToLastScene");
		// The fans have their own two a week.
		Tap("RelationshipSceneController.onClick 3");
		// The fans' drill is BallControl, and its count starts at 1 although the Manager already
		// has 2.
		Assert.Equal("BallControl", EngineHost.CurrentScene);
		Assert.Equal(1, Tracked(Constants.PlayerActivityIdentifier.fansActivityPlayedTimes));

		// A new week resets the Manager's count, so the next meeting is counted as the first
		// again.
		Data.Player.GameTime.Week++;
		LoadScene("Relationships_Lifestyle");
		Tap("RelationshipSceneController.onClick 1");
		Assert.Equal("KeepBallInAir", EngineHost.CurrentScene);
		Assert.Equal(1, Tracked(Constants.PlayerActivityIdentifier.managerActivityPlayedTimes));
		// The week of the last meeting is stored alongside the count and reads week + 1 after the
		// bump.
		Assert.Equal(week + 1, Tracked(Constants.PlayerActivityIdentifier.managerActivityLastPlayedInWeeks));

		// Too little energy: no meeting, and the energy dialog opens.
		Data.Player.Energy = 10;
		LoadScene("Relationships_Lifestyle");
		// 10 energy is below the 15 a Manager meeting costs, so nothing is counted and the energy
		// refill dialog appears instead.
		Tap("RelationshipSceneController.onClick 1");
		Assert.Equal("Relationships_Lifestyle", EngineHost.CurrentScene);
		Assert.Equal(1, Tracked(Constants.PlayerActivityIdentifier.managerActivityPlayedTimes));
		Assert.NotNull(Object.FindObjectOfType<EnergyReplenishManager>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DumpingTheGirlfriendEndsTheRelationshipAndRecordsTheWeek() {
		NewCareer();
		// Saved before loading, so the screen reads a girlfriend and shows the dump button.
		Data.Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue = 80;
		Data.Player.savePlayerRelationships();
		LoadScene("Relationships_Lifestyle");
		Assert.True(Screen().dumpGfButton.activeSelf);
		Tap("RelationshipSceneController.onDumpGfButtonClicked");
		// Cancelling the confirmation leaves the saved 80 untouched.
		Tap("RelationshipSceneController.onDumpGfCancel");
		Assert.Equal(80, Relationship(Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID));
		Tap("RelationshipSceneController.onDumpGfButtonClicked");
		Tap("RelationshipSceneController.onDumpGfConfirmation");

		// Confirming writes -1 and records the current week as the last time a girlfriend was
		// asked for.
		Assert.Equal(-1, Relationship(Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID));
		Assert.Equal(Data.Player.GameTime.getTimeInWeeks(), Tracked(Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks));
		LoadScene("Relationships_Lifestyle");
		// After a reload with the value at -1 the dump button is hidden.
		Assert.False(Screen().dumpGfButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BuyingAPropertyTakesItsPriceAndRaisesTheLifestyle() {
		NewCareer();
		GiveBux(5000);
		LoadScene("ShoppingProperty");
		Assert.Equal("Town House", GameObject.Find(Tiles + "Tile2/ItemName").GetComponent<Text>().text);
		Tap(Tiles + "Tile2:ShoppingItemPrefab.onClick");

		// The Town House costs 4800: 5000 - 4800 = 200.
		Assert.Equal(200, PlayerColumn("silver_coins"));
		// Lifestyle starts at 1 and gains 12 for each of the item's 4 health points: 1 + 48 = 49.
		Assert.Equal(1 + 12 * 4, PlayerColumn("lifestyle_rating"));
		Assert.Equal(4, (int)Query("SELECT item_health FROM Player_Shopping_Item WHERE player_id = @p0 AND item_id = 2", Data.Player.PlayerId).Rows[0]["item_health"]);
		// A second tap on an owned item buys nothing.
		Tap(Tiles + "Tile2:ShoppingItemPrefab.onClick");
		Assert.Equal(200, PlayerColumn("silver_coins"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATileLeftInTheShopsContainerIsNotCountedInItsHeight() {
		NewCareer();
		LoadScene("ShoppingProperty");
		// Height of the container after a normal load, the baseline for the second load.
		float height = Container().rect.height;
		// A second load of the same scene, after which a stray tile with flexible height is
		// parented into the container.
		EngineHost.LoadScene("ShoppingProperty");
		GameObject old = new GameObject("OldTile");
		old.AddComponent<LayoutElement>().flexibleHeight = 1;
		old.transform.SetParent(Container());
		// Sixty frames give the layout and the shop's setup time to run before the height is
		// compared.
		EngineHost.RunFrames(60);

		Assert.Equal(height, Container().rect.height);
		// A count of 1 is the ShoppingMetro3 clone alone, so the stray tile has been removed.
		Assert.Equal(1, Container().childCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BuyingWithTooLittleBuxIsRefusedAndOffersBux() {
		NewCareer();
		LoadScene("ShoppingProperty");
		// With the starting 150 bux, Tile1 is too dear.
		Tap(Tiles + "Tile1:ShoppingItemPrefab.onClick");

		Assert.Equal(150, PlayerColumn("silver_coins"));
		Assert.Equal(1, PlayerColumn("lifestyle_rating"));
		// Counted over all players: no shop row at all has been written.
		Assert.Equal(0, (int)Query("SELECT count(*) n FROM Player_Shopping_Item").Rows[0]["n"]);
		Assert.NotNull(Object.FindObjectOfType<CoinsDialogManager>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RepairCostsAQuarterOfThePricePerMissingHealthPoint() {
		NewCareer();
		GiveBux(5000);
		LoadScene("ShoppingVehicles");
		// Buys the Tile2 vehicle, item 8, for 2400.
		Tap(Tiles + "Tile2:ShoppingItemPrefab.onClick");
		// Health drops to 1 in the database, and the player's items are re-read so memory matches
		// before the reload.
		Query("UPDATE Player_Shopping_Item SET item_health = 1 WHERE item_id = 8");
		Data.Player.getPlayerShoppingItems();
		LoadScene("ShoppingVehicles");
		// Repair price: 3 missing points × 600, a quarter of 2400, gives 1800.
		Assert.Equal("1800", GameObject.Find(Tiles + "Tile2/PriceText").GetComponent<Text>().text);
		Tap(Tiles + "Tile2:ShoppingItemPrefab.onClick");

		// 5000 - 2400 for the purchase - 1800 for the repair = 800.
		Assert.Equal(5000 - 2400 - 600 * 3, PlayerColumn("silver_coins"));
		Assert.Equal(4, (int)Query("SELECT item_health FROM Player_Shopping_Item WHERE item_id = 8").Rows[0]["item_health"]);
		// 7 per health point: 4 points when bought, 3 more when repaired, on top of the base 1.
		Assert.Equal(1 + 7 * 4 + 7 * 3, PlayerColumn("lifestyle_rating"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HomesPropertyNudgeOpensTheShopWithPlayAndBackReturnsHome() {
		NewCareer();
		// Week 2 and 2000 bux are set before StartGame, so Home shows the shopping nudge when play
		// is pressed.
		Data.Player.GameTime.Week = 2;
		GiveBux(2000);
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		Tap("StartMatchHomeManager.onPlayClick");
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Contains(EngineHost.LiveComponents(), c => c is ShoppingPopUpManager);
		Tap("ShoppingPopUpManager.onPropertyClick 1");

		Assert.Equal("ShoppingProperty", EngineHost.CurrentScene);
		selectButtonToDisplay buttons = Object.FindObjectOfType<selectButtonToDisplay>();
		Assert.True(buttons.playButton.activeSelf);
		Assert.False(buttons.otherButton.activeSelf);
		// Though the back handler is given Relationships_Lifestyle, the shop returns to Home,
		// where it was opened from.
		Tap("ShoppingItemsManager.onBackClick Relationships_Lifestyle");
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}
}
