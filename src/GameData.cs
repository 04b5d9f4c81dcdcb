/*
 * Holds one career's game state on top of BaseGameData: fields without JsonIgnore are the ones
 * Json.NET serializes, and JsonIgnore fields only live in memory for the current session.
 * loadPlayer sets the current Player, drops any earlier match data and restores that player's last
 * match-screen choices from PlayerPrefs. The activity-tracker and first-week helpers reach their
 * data through GameStateManager.instance.getGameData() rather than this, so they act on whatever
 * instance the manager returns. itemPurchased runs the base purchase logic, reports revenue when a
 * purchase record is given, then grants the bought item or each item in its bundle. setCustomValue
 * and getCustomValue keep int, bool and string values in PlayerPrefs under a prefixed key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using OnePF;
using GameAnalyticsSDK;

public class GameData : BaseGameData {

	// User defined variables

	//Daily reward time check
	public DateTime lastDailyRewardDateTime = DateTime.MinValue;
	
	//Deal Details
	public bool isDealShown = true;
	public string dealShownName = "CoinsBuxOfferContainerPanel";
	public string dealShownTitle = "LIMITED TIME OFFER";
	
	/// <summary>
	/// JsonIgnore keeps the match data and player out of the saved Json; loadPlayer or the property
	/// setters fill them at run time.
	/// </summary>
	[JsonIgnore]
	private MyMatchData myMatchData;
	
	[JsonIgnore]
	private Player player;
	
	
	//Last used match screen parameters
	public MyMatchData.WorkRate lastSelectedWorkRate = MyMatchData.WorkRate.MEDIUM;
	public MyMatchData.PlayingPosition lastSelectedPlayingPosition = MyMatchData.PlayingPosition.BOTH;
	public MyMatchData.GameSpeed lastSelectedGameSpeed = MyMatchData.GameSpeed.MEDIUM;
	
	//Skill activities
	[JsonIgnore]
	private PlayerSkillActivity playerSkillActivity;
	
	//Player activity value Tracker for in-match skill activities    key:pid , value:int
	public Dictionary<int, Dictionary<int, int>> playerActivityTracker = new Dictionary<int, Dictionary<int, int>>();
	
	//For battling skill deprecation
	public int sponsorsUpdateMatchesRemaining = 0;
	
	
	//Language
	public bool isLanguageChanged = false;
	
	//Bribe system related
	public int bribeAmount = 0;
	public bool isBribeAccepted = false;
	
	// deal details
	public bool isTimedDealActive = false; 
	public int newDealCounter = 0; // this is in number of weeks
	//for new deals calendar
	public int dealCalendarCounter = 0;  
	public DateTime dealStartTime;
	public List<DealCalendarEntry> dealCalendar;
	
	//NUDGE: Coin Balance related states
	public int consecutiveDaysPlayed;
	
	//NUDGE: Low Match Rating Popup
	[JsonIgnore]
	public bool isMatchRatingLow;
	
	//Battling
	public Dictionary<string, bool> bugFixes = new Dictionary<string, bool>();
	public bool skillDeprecatedBeforeMatch = false;
	public int skillActivitiesCompletedBeforeMatch = 0;
	
	//FEATURE: Stat levels
	[JsonIgnore]
	public bool skillDeprecationWarningGivenBeforeMatch = false;
	
	//News changes
	[JsonIgnore]
	public bool newsGivenOnStartMatchScreen = false;
	
	//  Managing Players Flow
	//If the player has negotiated the contract
	[JsonIgnore]
	public bool acceptedContract = false;
	//Determines if player renewed his contract or was upgraded
	[JsonIgnore]
	public bool renewedContract = false;
	//Value of previous or upgraded contract
	[JsonIgnore]
	public ClubContract negotiatedContract;
	//Determines if this should be shown as being renewed or upgraded
	[JsonIgnore]
	public bool isRenewRequest = false;
	
	//Tutorial
	[JsonIgnore]
	public bool isSkillTutorialNeeded = true;
	[JsonIgnore]
	public bool isTutorialActivityComplete = true;
	[JsonIgnore]
	public bool isMatchButtonTutorialActive = false;
	[JsonIgnore]
	public bool isMatchCommSpeedButtonTutorialShown = false;
	[JsonIgnore]
	public bool isMatchPositionButtonTutorialShown = false;
	[JsonIgnore]
	public bool isMatchWorkRateButtonTutorialShown = false;
	[JsonIgnore]
	public bool isTutorialActivityReplay = false;
	[JsonIgnore]
	public int nextTutorialActivityNumber = 0;
	[JsonIgnore]
	public GameObject skillTutorialActivityGO;
	[JsonIgnore]
	public MatchActivityTutorialStep currentMatchActivityTutorialStep;

    //Animation related
    [JsonIgnore]
    public Dictionary<Constants.StatusKeys, float> statusBarsPreviousValue = new Dictionary<Constants.StatusKeys, float>();

    // Match Screen Related
    [JsonIgnore]
    public Boolean isMyPlayerRunning = false;
    [JsonIgnore]
    public GameObject lastButtonClickedForEnergy = null;
    
    public GameData() : base() {
	}
	
	// Player Activity tracker methods
	/**
	 * Returns the latest value using which we would refresh the in-match skill activity button
	 * @param	playerId 
	 * @param   activityId
	 * @return
	 */
	public int getPlayerActivityTrackingValue(int playerId, int activityId) {
		// An unknown pair is seeded with 0 through updatePlayerActivityTrackingValue, so the next
		// read finds it. Example: with an empty tracker, asking for player 7, activity 3 stores
		// {7: {3: 0}} and returns 0.
		if(GameStateManager.instance.getGameData().playerActivityTracker.ContainsKey(playerId) && GameStateManager.instance.getGameData().playerActivityTracker[playerId].ContainsKey(activityId)) {
			return GameStateManager.instance.getGameData().playerActivityTracker[playerId][activityId];
		}
		updatePlayerActivityTrackingValue(playerId, activityId, 0);
		return 0;
	}
	
	 /// <summary>
	 /// Covers three cases: a new player gets a fresh inner dictionary holding just this activity,
	 /// a known player gets the new activity added, and an existing entry is overwritten.
	 /// </summary>
	 public void updatePlayerActivityTrackingValue(int playerId, int activityId, int value) {
		if(!GameStateManager.instance.getGameData().playerActivityTracker.ContainsKey(playerId)) {
			GameStateManager.instance.getGameData().playerActivityTracker.Add(playerId, new Dictionary<int, int>{{activityId, value}});
		} else if(!GameStateManager.instance.getGameData().playerActivityTracker[playerId].ContainsKey(activityId)) {
			GameStateManager.instance.getGameData().playerActivityTracker[playerId].Add(activityId, value);
		} else {
			GameStateManager.instance.getGameData().playerActivityTracker[playerId][activityId] = value;
		}
	}

	public bool isFirstWeek() {
		// True only in year 1 at week 0 or 1 of the player's game time; Player must already be
		// loaded.
		return GameStateManager.instance.getGameData().Player.GameTime.Year == 1 && GameStateManager.instance.getGameData().Player.GameTime.Week <= 1;
	}
	
	/// <summary>
	/// Both the property and its backing field carry JsonIgnore, so neither is written out.
	/// </summary>
	[JsonIgnore]
	public MyMatchData MyMatchData {
		get {
			return myMatchData;
		}
		set {
			myMatchData = value;
		}
	}
	
	[JsonIgnore]
	public Player Player {
		get {
			return player;
		}
		set {
			player = value;
		}
	}

    public float getStatusBarsPreviousValue(Constants.StatusKeys key)
    {
        // Returns -1 for a key with no recorded previous value.
        if (statusBarsPreviousValue.ContainsKey(key))
        {
            return statusBarsPreviousValue[key];
        }
        return -1;
    }

    public void clearStatusBarsPreviousValues()
    {
        // Replaces the dictionary instead of clearing it, so any reference held to the old
        // dictionary keeps its entries.
        statusBarsPreviousValue = new Dictionary<Constants.StatusKeys, float>();
    }

    #region Player Data related functions

    public void loadPlayer(int playerId = -1) {
		// The default of -1 lets Player.getAvailablePlayerId choose which player to load.
		if(playerId == -1) {
			playerId = Player.getAvailablePlayerId();
		}
		
		player = Player.loadPlayer(playerId);
		// Match data belongs to the career it was made for.
		myMatchData = null;

        // Runs after the player is set so the last match choices come from this player's own
        // PlayerPrefs keys.
        loadPlayerMatchVariables(playerId);
	}

	public void loadPlayerMatchVariables(int playerId)
	{
		// Each key is the constant with the player id appended, so every player keeps separate
		// choices; with nothing saved, 1 is cast to the enum.
		lastSelectedWorkRate = (MyMatchData.WorkRate)PlayerPrefs.GetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_WORK_RATE + playerId, 1);
		lastSelectedPlayingPosition = (MyMatchData.PlayingPosition)PlayerPrefs.GetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_PLAYING_POSITION + playerId, 1);
		lastSelectedGameSpeed = (MyMatchData.GameSpeed)PlayerPrefs.GetInt(Constants.Simulation.MatchVariables.LAST_SELECTED_GAME_SPEED + playerId, 1);
	}

	public PlayerSkillActivity getPlayerSkillActivity() {
		return playerSkillActivity;
	}
	
	public void setPlayerSkillActivity(PlayerSkillActivity playerSkillActivity) {
		this.playerSkillActivity = playerSkillActivity;
	}

	#endregion
	
	/// <summary>
	/// Hides the base method with new and only forwards to it.
	/// </summary>
	public new void loadGameData() {
		base.loadGameData();
	}

    private void sendBusinessAnalytics(StoreItem si, Purchase p)
    {

        // The price string is parsed as a float and turned into hundredths, e.g. "1.99" gives 199;
        // the int cast truncates any fraction left over.
        GameAnalytics.NewBusinessEventGooglePlay(si.currency_code, (int)(float.Parse(si.price) * 100), si.itemName, si.key.ToString(), "STORE", p.OriginalJson.ToString(), p.Signature.ToString());

    }

    // Mehods related to purchase of In-App Items
    public void itemPurchased(Item item, Purchase purchase = null) {		
		// Base purchase handling runs before analytics and granting the item.
		base.itemPurchased(item);

        LoggingUtils.Log("GameData::itemPurchased() - " + item.ToString());

        //Send Business Event Analytics
        StoreItem si = StoreManager.instance.getStoreItem(item);
        LoggingUtils.Log("GameData::itemPurchased() - StoreItem - " + si.key);

        // Revenue is reported only when a purchase record is passed; the default null skips it.
        if (purchase != null)
        {
            sendBusinessAnalytics(si, purchase);
        }


        // Consume Item
        PlayerStoreItem psi = PlayerStoreItem.loadPlayerStoreItem(GameStateManager.instance.getGameData().Player.PlayerId, si.key.ToString());
        List<PlayerStoreItem> psis;


        if (psi == null)
        {
            string bundleName = si.key.ToString();
            psi = PlayerStoreItem.loadStoreItem(-1, bundleName);
        }

        if (psi != null)
        {

            //Item bundle consuming
            if (psi.ItemCategory == ItemCategories.bundle.ToString())
            {
                psis = PlayerStoreItem.loadStoreItemsByBundle(si.key.ToString(), GameStateManager.instance.getGameData().Player.PlayerId);
                foreach (PlayerStoreItem tmp_psi in psis)
                {
                    consumeItem(tmp_psi, psi.ItemName);
                }
                GameAnalytics.NewDesignEvent("ItemBought:" + psi.ItemName);
            }
            else
            {
                consumeItem(psi);
            }
        }

	}

    /// <summary>
    /// A null item does nothing. The category picks the effect: premium coins add gold, coins add
    /// silver, shoes are bought and the player saved; any other category only logs and sends the
    /// analytics event.
    /// </summary>
    private void consumeItem(PlayerStoreItem item, string bundle = "")
    {
        // Consume Item
        if (item != null)
        {
            LoggingUtils.Log("ConsumeItem: " + item.ItemCategory.ToString());
            //Analytics Events
            if (bundle.Equals(string.Empty))
            {
                LoggingUtils.Log("ItemBought:" + item.ItemName);
                GameAnalytics.NewDesignEvent("ItemBought:" + item.ItemName);
            }
            else
            {
                LoggingUtils.Log("ItemBought:" + bundle + ":" + item.ItemName);
                GameAnalytics.NewDesignEvent("ItemBought:" + bundle + ":" + item.ItemName);
            }

            // GOLD COINS
            if (item.ItemCategory == ItemCategories.premiumcoins.ToString())
            {
                LoggingUtils.Log("gold coins bought");

                // The amount comes from ItemProperties under the category name, tagged with
                // "PURCHASE" and the item id as the source.
                GameStateManager.instance.getGameData().Player.bumpGoldCoins(
                    item.ItemProperties[ItemCategories.premiumcoins.ToString()], "PURCHASE",
                    item.ItemId.ToString());
            }

            //BUX
            else if (item.ItemCategory == ItemCategories.coins.ToString())
            {
                LoggingUtils.Log("bux bought");

                GameStateManager.instance.getGameData().Player.bumpSilverCoins(
                    item.ItemProperties[ItemCategories.coins.ToString()], "PURCHASE",
                    item.ItemId.ToString());
            }

            else if (item.ItemCategory == ItemCategories.shoes.ToString())
            {
                LoggingUtils.Log("shoes bought");
                item.buyItem();

                GameStateManager.instance.getGameData().Player.savePlayer();
            }
        }
    }

	/// <summary>
	/// Chooses the write by the value's runtime type, so value must not be null. Bools are stored
	/// as 0 or 1 ints; other types write nothing, but the game state is saved either way.
	/// </summary>
	public void setCustomValue(string key, object value) {
		
		if(value.GetType().Equals(typeof(int))) {
			PlayerPrefs.SetInt("NorvoRo:" + key, (int)value);
		}
		if(value.GetType().Equals(typeof(bool))) {
			PlayerPrefs.SetInt("NorvoRo:" + key, (bool)value==false?0:1);
		}
		if(value.GetType().Equals(typeof(string))) {
			PlayerPrefs.SetString("NorvoRo:" + key, value.ToString());
		}
		
		GameStateManager.instance.saveGameState();
	}
	
	/// <summary>
	/// Missing keys read back as 0, false or an empty string; an unsupported type returns null.
	/// Ints and bools share the same int storage, so a key saved as true reads as 1 when asked for
	/// as an int.
	/// </summary>
	public object getCustomValue(string key, Type valueType) {
		
		if(valueType.Equals(typeof(int))) {
			return PlayerPrefs.GetInt("NorvoRo:" + key, 0);
		}
		if(valueType.Equals(typeof(bool))) {
			return PlayerPrefs.GetInt("NorvoRo:" + key, 0)==0?false:true;
		}
		if(valueType.Equals(typeof(string))) {
			return PlayerPrefs.GetString("NorvoRo:" + key, string.Empty);
		}
		
		return null;
		
		
		
	}
	
}

/// <summary>
/// Serializable lets Unity serialize the public fields; chance starts at Low unless set.
/// </summary>
[System.Serializable]
public class DailyReward {
	
	public DailyRewardType type;
	public int minAmount;
	public int maxAmount;
	public DailyRewardChance chance = DailyRewardChance.Low;
}
