/*
 * Works through the shop: store items, coin packs, paid purchases, rewarded videos, energy refills
 * and the match-fitness panel, checking saved columns, matches remaining and dialog text. The
 * helpers run against the current career and read single values aliased as v, so one cast reads
 * any column.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest {

	int Pid => Data.Player.PlayerId;

	/// <summary>
	/// The column name is put into the SQL text; the tests pass only fixed names.
	/// </summary>
	int PlayerInt(string column) => (int)Query("SELECT " + column + " v FROM Player WHERE player_id = @p0", Pid).Rows[0]["v"];

	/// <summary>
	/// Looks up matches remaining by store item name through a join, so tests need not know item
	/// ids.
	/// </summary>
	int MatchesLeft(string item) => (int)Query("SELECT PSI.matches_remaining v FROM Player_Store_Item PSI JOIN Store_Item SI ON SI.item_id = PSI.item_id WHERE PSI.player_id = @p0 AND SI.item_name = @p1", Pid, item).Rows[0]["v"];

	static string TextOf(string path) => GameObject.Find(path).GetComponent<Text>().text;

	/// <summary>
	/// True while any live component sits on an object with that name, which is how an open dialog
	/// is detected.
	/// </summary>
	static bool Open(string name) => EngineHost.LiveComponents().Any(c => c.gameObject.name == name);

	/// <summary>
	/// Saves the player, so the values hold through dialog opens and database reads.
	/// </summary>
	void SetPlayer(int energy, int gold, float stars = 1) {
		Data.Player.Energy = energy;
		Data.Player.GoldCoins = gold;
		Data.Player.StarRating = stars;
		Data.Player.savePlayer();
	}

	/// <summary>
	/// A null dialog leaves the store open with no buy dialog.
	/// </summary>
	void Store(string dialog) {
		NewCareer();
		LoadScene("ShoppingStore");
		if (dialog != null) {
			Tap("HUDPanelController.openBuyDialog " + dialog);
		}
	}

	[Fact]
	public void HiringAnAgentSetsItsMatchesTakesTheGoldAndRebuildsTheDialog() {
		Store("HireAgentContainerPanel");
		Tap("basic_agent:StoreItemManager.onClickBuy");

		// The basic agent adds 10 matches and costs 5 of the starting 10 gold.
		Assert.Equal(10, MatchesLeft("basic_agent"));
		Assert.Equal(5, PlayerInt("gold_coins"));
		Assert.Equal("10", TextOf("basic_agent/MatchesRemainingPanel/PropertyValText"));
		// The rebuilt dialog shows the new count, hides the buy button and updates the HUD gold.
		Assert.False(GameObject.Find("basic_agent").transform.Find("BuyButton").gameObject.activeSelf);
		Assert.Equal("5", TextOf("HUDPanel/goldCurrencyText"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADialogOfOneItemWithOnePropertyOrOfNoneGetsAFiniteSpacing() {
		Store(null);
		// Item 5 keeps only its duration property, and the player's rows for items 6 and 7 are
		// removed, leaving one item with one property.
		Query("DELETE FROM Store_Item_Property WHERE item_id = 5 AND property_name <> 'duration'");
		Query("DELETE FROM Player_Store_Item WHERE player_id = @p0 AND item_id IN (6, 7)", Pid);
		Tap("HUDPanelController.openBuyDialog HireAgentContainerPanel");
		StoreDialogManager dialog = Object.FindObjectOfType<StoreDialogManager>();
		// InRange from 0 to float.MaxValue fails for NaN and for infinity, so the spacing must be
		// finite and not negative.
		Assert.InRange(dialog.itemsContainerPanel.GetComponent<HorizontalLayoutGroup>().spacing, 0f, float.MaxValue);
		Assert.InRange(GameObject.Find("basic_agent/PropertiesPanel").GetComponent<HorizontalLayoutGroup>().spacing, 0f, float.MaxValue);

		// With item 5 removed as well, init rebuilds a dialog that has no items.
		Query("DELETE FROM Player_Store_Item WHERE player_id = @p0 AND item_id = 5", Pid);
		dialog.init();
		Assert.InRange(dialog.itemsContainerPanel.GetComponent<HorizontalLayoutGroup>().spacing, 0f, float.MaxValue);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BuyingClearsTheCategoryLockedOrUnaffordableItemsAreNotBought() {
		Store(null);
		SetPlayer(100, 25, 3);
		Tap("HUDPanelController.openBuyDialog BuyShoesContainerPanel");
		// Star rating 3: shoes (locked up to 2) can be bought, premium_shoes (up to 3) not.
		Assert.Equal("Unlocks at Star Rating 3", TextOf("premium_shoes/UnlockPanel/PropertyText"));
		// premium_shoes is locked at star rating 3, so nothing is bought and the gold stays 25.
		Tap("premium_shoes:StoreItemManager.onClickBuy");
		Assert.Equal(0, MatchesLeft("premium_shoes"));
		Assert.Equal(25, PlayerInt("gold_coins"));

		Tap("basic_shoes:StoreItemManager.onClickBuy");
		Tap("shoes:StoreItemManager.onClickBuy");
		Assert.Equal(0, MatchesLeft("basic_shoes"));
		Assert.Equal(10, MatchesLeft("shoes"));
		// basic_shoes costs 5 and shoes 10: 25 - 15 = 10, and buying shoes clears basic_shoes in
		// the same category to 0.
		Assert.Equal(10, PlayerInt("gold_coins"));

		// Bought again, an item adds its duration.
		Tap("shoes:StoreItemManager.onClickBuy");
		Assert.Equal(20, MatchesLeft("shoes"));
		// A second pair of shoes adds another 10 matches for 10 gold, leaving 0.
		Assert.Equal(0, PlayerInt("gold_coins"));

		// Too little gold: nothing bought, the coins dialog opens.
		Tap("basic_shoes:StoreItemManager.onClickBuy");
		Assert.Equal(0, MatchesLeft("basic_shoes"));
		Assert.Equal(20, MatchesLeft("shoes"));
		Assert.True(Open("BuyCoinsContainerPanel"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnlyThePlayersOwnBoughtItemCountsInTheCategory() {
		Store("BuyShoesContainerPanel");
		Tap("basic_shoes:StoreItemManager.onClickBuy");
		// The first career's id, kept before a second career is created.
		int sam = Pid;
		StartGame();
		Tap("Canvas/CareerButton2:CareerButtonController.onClick");
		Tap("type playerNameText Ann");
		Tap("type playerCountryText Wales");
		Tap("UserInfoManager.onConfirmClick");

		// Each player's category check sees only that player's bought items.
		Assert.True(PlayerStoreItem.loadPlayerStoreItem(sam, "shoes").sameCategoryItemExists());
		Assert.False(PlayerStoreItem.loadPlayerStoreItem(Pid, "shoes").sameCategoryItemExists());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CoinPackShowsItsPriceAndIsRefusedUnpaid() {
		Store(null);
		Assert.Equal("10 COINS", TextOf("premiumcoinsmallCoinsText"));
		Assert.Equal("USD 0.99", TextOf("premiumcoinsmallPriceText"));
		Assert.Equal("10000 BUX", TextOf("coinhugeCoinsText"));
		Tap("premiumcoinsmall:StoreItemManager.onClickBuy");
		Tap("coinhuge:StoreItemManager.onClickBuy");

		Assert.Equal(10, PlayerInt("gold_coins"));
		Assert.Equal(150, PlayerInt("silver_coins"));
		// Payments are not accepted by default, so both packs are refused and no in-app purchase
		// is recorded.
		Assert.False(Data.isAnyInAppPurchaseDone());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PaidPurchasesCreditCoinsBundlesAndRemoveAds() {
		Store(null);
		// Reset in the finally block, so a failed check does not leave payments on for other
		// tests.
		OpenIAB.PaymentsAcceptedForTests = true;
		try {
			Tap("premiumcoinsmall:StoreItemManager.onClickBuy");
			Tap("coinsmall:StoreItemManager.onClickBuy");
			Assert.Equal(20, PlayerInt("gold_coins"));
			// premiumcoinsmall adds 10 gold (10 to 20), coinsmall adds 500 bux (150 to 650).
			Assert.Equal(650, PlayerInt("silver_coins"));

			// bundle_coins_bux: premiumcoinmedium (30 gold) and coinmedium (1500 bux); bundle_coins_double: two of 30 gold.
			StoreManager.instance.purchaseProduct(Item.bundle_coins_bux.ToString(), string.Empty);
			StoreManager.instance.purchaseProduct(Item.bundle_coins_double.ToString(), string.Empty);
			// 20 + 30 + 60 = 110 gold; 650 + 1500 = 2150 bux.
			Assert.Equal(110, PlayerInt("gold_coins"));
			Assert.Equal(2150, PlayerInt("silver_coins"));

			Assert.True(GameStateManager.instance.canShowAds());
			Tap("GCSceneManager.adEvent");
			Tap("ShowAdDialogManager.OnHideAds");
		} finally {
			OpenIAB.PaymentsAcceptedForTests = false;
		}
		Assert.False(GameStateManager.instance.canShowAds());
		StartGame();
		// After the restart the purchase is still recorded and ads stay off.
		Assert.True(Data.isItemPurchased(Item.bundle_coins_double));
		Assert.False(GameStateManager.instance.canShowAds());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RewardedVideoGivesAGoldCoinOrTenBux() {
		Store(null);
		// True gives one gold (10 to 11); false gives 10 bux (150 to 160).
		Tap("FreeCoins:StoreItemManager.onClickShowAd true");
		Tap("FreeBux:StoreItemManager.onClickShowAd false");

		Assert.Equal(11, PlayerInt("gold_coins"));
		Assert.Equal(160, PlayerInt("silver_coins"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PayingForEnergyTakesThePriceOfTheMissingEnergy() {
		Store(null);
		SetPlayer(35, 10);
		Tap("HUDPanelController.openBuyDialog BuyEnergyContainerPanel");
		// 35 energy means 65 missing, priced at 2 gold.
		Assert.Equal("2", TextOf("BuyEnergyContainerPanel/priceText"));
		Tap("EnergyReplenishManager.onConfirmClick false");

		Assert.Equal(100, PlayerInt("energy"));
		// Paying refills to 100 and takes 2 of the 10 gold; the dialog then closes.
		Assert.Equal(8, PlayerInt("gold_coins"));
		Assert.False(Open("BuyEnergyContainerPanel"));

		// With too little gold nothing is refilled.
		SetPlayer(35, 1);
		Tap("HUDPanelController.openBuyDialog BuyEnergyContainerPanel");
		Tap("EnergyReplenishManager.onConfirmClick false");
		Assert.Equal(35, PlayerInt("energy"));
		Assert.Equal(1, PlayerInt("gold_coins"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EnergyPriceFollowsTheMissingEnergy() {
		Store(null);
		// More than 50 missing costs 2, from 1 to 50 missing costs 1, and a full bar costs 0 with
		// the confirm button disabled.
		foreach (var (energy, price) in new[] { (0, 2), (49, 2), (50, 1), (99, 1), (100, 0) }) {
			SetPlayer(energy, 10);
			Tap("HUDPanelController.openBuyDialog BuyEnergyContainerPanel");
			Assert.Equal(price.ToString(), TextOf("BuyEnergyContainerPanel/priceText"));
			Assert.Equal(energy < 100, GameObject.Find("BuyEnergyContainerPanel/confirmButton").GetComponent<Button>().interactable);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void UnfitForTheMatchAVideoRefillsEnergyAndPlayIsPressedAgain() {
		NewCareer();
		SetPlayer(30, 10);
		LoadScene("Home");
		int presses = 0;
		// Counts presses of the play button, to prove the refill presses play again.
		GameObject.Find("NextMatchPanel/playButton").GetComponent<Button>().onClick.AddListener(() => presses++);
		Tap("StartMatchHomeManager.onPlayClick");
		Assert.True(Open("PlayerMatchFitnessPanelHomeNew"));
		Assert.Equal("Status: SUBSTITUTE - LOW ENERGY", TextOf("PlayerMatchFitnessPanelHomeNew/statusUIText"));
		Assert.True(GameObject.Find("PlayerMatchFitnessPanelHomeNew/FreeEnergyPanel").activeSelf);

		Tap("MatchStatusReportingManager.onFreeRestorClick");
		// The free video adds 50 energy (30 to 80) and costs no gold.
		Assert.Equal(80, PlayerInt("energy"));
		Assert.Equal(10, PlayerInt("gold_coins"));
		Assert.Equal(1, presses);
		Assert.False(Open("PlayerMatchFitnessPanelHomeNew"));
		Assert.Equal("MATCH FIT", TextOf("NextMatchPanel/matchFitText"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void UnhappyManagerOffersAMeetingTwiceAWeekAndWaitGoesToTheMatch() {
		NewCareer();
		// A relationship of 20 is low enough for the fitness panel to offer a Manager meeting.
		Data.Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue = 20;
		foreach (int meeting in new[] { 1, 2, 3 }) {
			LoadScene("Home");
			Tap("StartMatchHomeManager.onPlayClick");
			Assert.True(GameObject.Find("PlayerMatchFitnessPanelHomeNew/managerButton").activeSelf);
			// Full energy, so the free energy panel stays hidden.
			Assert.False(GameObject.Find("PlayerMatchFitnessPanelHomeNew").transform.Find("FreeEnergyPanel").gameObject.activeSelf);
			Tap("MatchStatusReportingManager.onManagerClicked");
			// The first two meetings open the drill; the third is refused and stays on Home.
			Assert.Equal(meeting < 3 ? "KeepBallInAir" : "Home", EngineHost.CurrentScene);
		}
		// Each of the week's two meetings costs 15 energy.
		Assert.Equal(70, Data.Player.Energy);
		// The tracked count for activity id 1 reads 2, the two meetings held.
		Assert.Equal(2, Data.getPlayerActivityTrackingValue(Pid, 1));

		Tap("StartMatchHomeManager.onPlayClick");
		// Choosing to wait starts the match anyway.
		Tap("MatchStatusReportingManager.onWaitClick");
		Assert.Equal("Match", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}
}
