using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// One career, mirrored from a row of the Player table, together with its game time (its own
/// Game_Time row) and the per-player relationships, skills, achievements and shopping items.
/// StarRating is stored multiplied by 100 (Constants.DB.STAR_RATING_DIVIDING_FACTOR), so 2.35
/// stars is the integer 235 and no culture-formatted float is written into SQL.
/// </summary>
public class Player {
	private int playerId;
	private string playerName;
	private int playerAge;
	private string playerCountry;
	private GameTime gameTime;
	private int energy;
	private int goldCoins;
	private int silverCoins;
	private float starRating;
	private int skillRating;
	private int lifestyleRating;
	private int happiness;
	private int playerFitness;
	private int numberOfSponsors;
	private bool isFreeStuffGiven;

	private Dictionary<int, PlayerRelationship> playerRelationships = new Dictionary<int, PlayerRelationship>();
	private Dictionary<int, PlayerSkill> playerSkills = new Dictionary<int, PlayerSkill>();
	private Dictionary<string, PlayerAchievement> playerAchievements = new Dictionary<string, PlayerAchievement>();
	private Dictionary<int, PlayerShoppingItem> playerShoppingItems = new Dictionary<int, PlayerShoppingItem>();

	// Prefabs opened from Resources/Prefabs when a spend finds too little, like
	// "BuyEnergyContainerPanel" in UtilsGeneral.spendPlayerEnergy.
	private const string BUY_GOLD_COINS_DIALOG = "BuyCoinsContainerPanel";
	private const string BUY_SILVER_COINS_DIALOG = "BuyBuxContainerPanel";

	private const string PLAYER_QUERY = @"SELECT P.*, GT.time_id, GT.year, GT.week
											FROM Player P
											JOIN Game_Time GT ON GT.time_id = P.game_time_id
										   WHERE ";

	/// <summary>
	/// A new career with the starting values of Constants.Defaults.Player, at year 1 week 1. Nothing
	/// is written until insertNewPlayer.
	/// </summary>
	public Player(string playerName, int playerAge, string playerCountry) {
		this.playerName = playerName;
		this.playerAge = playerAge;
		this.playerCountry = playerCountry;
		this.gameTime = new GameTime(Constants.Defaults.Player.GAME_TIME_YEAR, Constants.Defaults.Player.GAME_TIME_WEEK);
		this.energy = Constants.Defaults.Player.ENERGY;
		this.goldCoins = Constants.Defaults.Player.GOLD_COINS;
		this.silverCoins = Constants.Defaults.Player.SILVER_COINS;
		this.starRating = Constants.Defaults.Player.STAR_RATING;
		this.skillRating = Constants.Defaults.Player.SKILL_RATING;
		this.lifestyleRating = Constants.Defaults.Player.LIFESTYLE_RATING;
		this.happiness = Constants.Defaults.Player.HAPPINESS;
		this.playerFitness = Constants.PlayerFitness.PLAYING;
	}

	/// <summary>
	/// The row must carry the Player columns and the Game_Time columns (time_id, year, week) of the
	/// player's game_time_id.
	/// </summary>
	private Player(DataRow dataRow) {
		this.playerId = (int)dataRow["player_id"];
		this.playerName = (string)dataRow["player_name"];
		this.playerAge = (int)dataRow["player_age"];
		this.playerCountry = (string)dataRow["player_country"];
		this.gameTime = new GameTime(dataRow);
		this.energy = (int)dataRow["energy"];
		this.goldCoins = (int)dataRow["gold_coins"];
		this.silverCoins = (int)dataRow["silver_coins"];
		this.starRating = (int)dataRow["star_rating"] / Constants.DB.STAR_RATING_DIVIDING_FACTOR;
		this.skillRating = (int)dataRow["skill_rating"];
		this.lifestyleRating = (int)dataRow["lifestyle_rating"];
		this.happiness = (int)dataRow["happiness"];
		this.playerFitness = (int)dataRow["player_fitness"];
		this.numberOfSponsors = (int)dataRow["number_of_sponsors"];
		this.isFreeStuffGiven = (int)dataRow["is_free_stuff_given"] == 1;
	}

	#region properties
	public int PlayerId {
		get {
			return this.playerId;
		}
	}

	public string PlayerName {
		get {
			return this.playerName;
		}
	}

	public int PlayerAge {
		get {
			return this.playerAge;
		}
	}

	public string PlayerCountry {
		get {
			return this.playerCountry;
		}
	}

	public GameTime GameTime {
		get {
			return this.gameTime;
		}
	}

	/// <summary>
	/// Clamped to 0..100, as energy is also taken without a check. Like the other status values,
	/// the value before the change is kept for the HUD bar animation.
	/// </summary>
	public int Energy {
		get {
			return this.energy;
		}
		set {
			trackPreviousValue(Constants.StatusKeys.energy, this.energy);
			this.energy = Math.Max(0, Math.Min(value, Constants.MaxThreshold.Player.ENERGY));
		}
	}

	public int GoldCoins {
		get {
			return this.goldCoins;
		}
		set {
			this.goldCoins = value;
		}
	}

	public int SilverCoins {
		get {
			return this.silverCoins;
		}
		set {
			this.silverCoins = value;
		}
	}

	/// <summary>
	/// Fractional stars, 0..24 (Constants.MaxThreshold.Player.STAR_RATING).
	/// </summary>
	public float StarRating {
		get {
			return this.starRating;
		}
		set {
			trackPreviousValue(Constants.StatusKeys.starRating, this.starRating);
			this.starRating = value;
		}
	}

	/// <summary>
	/// The sum of the stars won in skill drills (up to 3 per drill); skill decay takes them back
	/// one by one.
	/// </summary>
	public int SkillRating {
		get {
			return this.skillRating;
		}
		set {
			trackPreviousValue(Constants.StatusKeys.skillRating, this.skillRating);
			this.skillRating = value;
		}
	}

	/// <summary>
	/// The lifestyle points of the items owned, times their health; item wear takes them off again.
	/// </summary>
	public int LifestyleRating {
		get {
			return this.lifestyleRating;
		}
		set {
			trackPreviousValue(Constants.StatusKeys.lifestyleRating, this.lifestyleRating);
			this.lifestyleRating = value;
		}
	}

	/// <summary>
	/// The rounded average of the player's relationships that exist (a value of -1 means none, as
	/// for a girlfriend or sponsors not yet found), so it moves with every relationship change; that
	/// is why PlayerRelationship.RelationshipValue records it before a change. With no relationships
	/// loaded, the stored value is returned. savePlayer writes the current value to the row.
	/// </summary>
	public int Happiness {
		get {
			int sum = 0;
			int count = 0;
			foreach (PlayerRelationship playerRelationship in this.playerRelationships.Values) {
				if (playerRelationship.RelationshipValue >= 0) {
					sum += playerRelationship.RelationshipValue;
					count++;
				}
			}
			if (count == 0) {
				return this.happiness;
			}
			return (int)Math.Round((double)sum / count, MidpointRounding.AwayFromZero);
		}
	}

	/// <summary>
	/// One of Constants.PlayerFitness, set by calculatePlayerMatchFitness.
	/// </summary>
	public int PlayerFitness {
		get {
			return this.playerFitness;
		}
	}

	public bool IsFreeStuffGiven {
		get {
			return this.isFreeStuffGiven;
		}
		set {
			this.isFreeStuffGiven = value;
		}
	}

	/// <summary>
	/// Keyed by relationship id (Constants.DB.Relationships).
	/// </summary>
	public Dictionary<int, PlayerRelationship> PlayerRelationships {
		get {
			return this.playerRelationships;
		}
	}

	/// <summary>
	/// Keyed by skill id (Constants.DB.Skills).
	/// </summary>
	public Dictionary<int, PlayerSkill> PlayerSkills {
		get {
			return this.playerSkills;
		}
	}

	/// <summary>
	/// Keyed by achievement name.
	/// </summary>
	public Dictionary<string, PlayerAchievement> PlayerAchievements {
		get {
			return this.playerAchievements;
		}
	}

	/// <summary>
	/// Keyed by shopping item id.
	/// </summary>
	public Dictionary<int, PlayerShoppingItem> PlayerShoppingItems {
		get {
			return this.playerShoppingItems;
		}
	}
	#endregion

	#region load, save and delete
	/// <summary>
	/// Loads the player with its game time, relationships, skills, achievements and shopping items.
	/// Returns null when no Player row has this id.
	/// </summary>
	public static Player loadPlayer(int playerId) {
		DataTable dataTable = Model.sqlDB.ExecuteQuery(PLAYER_QUERY + "P.player_id = @p0;", playerId);
		if (dataTable.Rows.Count == 0) {
			LoggingUtils.Log("Player.loadPlayer: no player with id " + playerId);
			return null;
		}
		return loadPlayerFromRow(dataTable.Rows[0]);
	}

	/// <summary>
	/// Every active player, fully loaded, oldest career first.
	/// </summary>
	public static List<Player> loadAllActivePlayers() {
		List<Player> players = new List<Player>();
		DataTable dataTable = Model.sqlDB.ExecuteQuery(PLAYER_QUERY + "P.is_active = 1 ORDER BY P.player_id;");
		foreach (DataRow dataRow in dataTable.Rows) {
			players.Add(loadPlayerFromRow(dataRow));
		}
		return players;
	}

	public static List<int> loadAllActivePlayerIds() {
		List<int> playerIds = new List<int>();
		DataTable dataTable = Model.sqlDB.ExecuteQuery("SELECT player_id FROM Player WHERE is_active = 1 ORDER BY player_id;");
		foreach (DataRow dataRow in dataTable.Rows) {
			playerIds.Add((int)dataRow["player_id"]);
		}
		return playerIds;
	}

	/// <summary>
	/// The id GameData.loadPlayer() loads when given no id: the most recently created active
	/// player, which is the one just made on the new-career screen. -1 when there is none.
	/// </summary>
	public static int getAvailablePlayerId() {
		DataTable dataTable = Model.sqlDB.ExecuteQuery("SELECT MAX(player_id) max FROM Player WHERE is_active = 1;");
		if (dataTable.Rows[0]["max"] == null) {
			return -1;
		}
		return (int)dataTable.Rows[0]["max"];
	}

	private static Player loadPlayerFromRow(DataRow dataRow) {
		Player player = new Player(dataRow);
		player.playerRelationships = PlayerRelationship.loadAllPlayerRelationships(player.playerId);
		player.playerSkills = PlayerSkill.loadAllPlayerSkills(player.playerId);
		player.playerAchievements = PlayerAchievement.loadAllPlayerAchievements(player.playerId);
		player.playerShoppingItems = PlayerShoppingItem.loadAllPlayerShoppingItems(player.playerId);
		return player;
	}

	/// <summary>
	/// Inserts the Player row of a new career, with its own Game_Time row first, and takes the
	/// largest player_id as its id. Relationships, skills and the rest are inserted through their
	/// own classes.
	/// </summary>
	public void insertNewPlayer() {
		this.gameTime.insertNewTime();
		Model.sqlDB.ExecuteNonQuery(@"INSERT INTO Player (player_name, player_age, player_country, game_time_id, energy, gold_coins, silver_coins,
										star_rating, skill_rating, lifestyle_rating, happiness, player_fitness, number_of_sponsors,
										is_free_stuff_given, is_active)
									  VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, 1);",
		                            this.playerName, this.playerAge, this.playerCountry, this.gameTime.TimeId, this.energy, this.goldCoins, this.silverCoins,
		                            storedStarRating(), this.skillRating, this.lifestyleRating, this.Happiness, this.playerFitness, this.numberOfSponsors,
		                            this.isFreeStuffGiven ? 1 : 0);
		this.playerId = Model.getMaxValue("Player", "player_id");
	}

	/// <summary>
	/// Writes the Player row and the player's game time. Relationships, skills, achievements and
	/// shopping items are saved through their own methods (savePlayerRelationships and so on).
	/// </summary>
	public void savePlayer() {
		this.gameTime.saveTime();
		Model.sqlDB.ExecuteNonQuery(@"UPDATE Player
										 SET player_name = @p0, player_age = @p1, player_country = @p2, game_time_id = @p3,
											 energy = @p4, gold_coins = @p5, silver_coins = @p6, star_rating = @p7,
											 skill_rating = @p8, lifestyle_rating = @p9, happiness = @p10, player_fitness = @p11,
											 number_of_sponsors = @p12, is_free_stuff_given = @p13
									   WHERE player_id = @p14;",
		                            this.playerName, this.playerAge, this.playerCountry, this.gameTime.TimeId,
		                            this.energy, this.goldCoins, this.silverCoins, storedStarRating(),
		                            this.skillRating, this.lifestyleRating, this.Happiness, this.playerFitness,
		                            this.numberOfSponsors, this.isFreeStuffGiven ? 1 : 0,
		                            this.playerId);
	}

	public void savePlayerRelationships() {
		foreach (PlayerRelationship playerRelationship in this.playerRelationships.Values) {
			playerRelationship.saveRelationship(this.playerId);
		}
	}

	/// <summary>
	/// Deletes the player and every row that belongs to it, in one transaction: the Game_Time rows of
	/// the player, its skills and its shopping items, the league and cup fixtures (Match rows before
	/// the League_Match / Cup_Match rows that find them), leagues, cups, contracts, match stats,
	/// achievements, relationships, skills, skill activities, shopping and store items, news and
	/// teams, then the Player row. An id with no rows is harmless (BugsBuster passes such ids).
	/// </summary>
	public static void deletePlayerCascading(int playerId) {
		Model.sqlDB.TransactionStart();
		try {
			// Game_Time rows are found through the rows that point at them, so they go first.
			Model.sqlDB.ExecuteNonQuery(@"DELETE FROM Game_Time
										   WHERE time_id IN (SELECT last_trained_time_id FROM Player_Skill WHERE player_id = @p0)
											  OR time_id IN (SELECT bought_time_id FROM Player_Shopping_Item WHERE player_id = @p0)
											  OR time_id IN (SELECT game_time_id FROM Player WHERE player_id = @p0);",
			                            playerId);

			Match.deletePlayerLeagueMatches(playerId);
			Match.deletePlayerCupMatches(playerId);
			LeagueMatch.deletePlayerLeagueMatches(playerId);
			CupMatch.deletePlayerCupMatches(playerId);
			LeagueTeam.deletePlayerLeagueTeams(playerId);
			League.deletePlayerLeagues(playerId);
			Cup.deletePlayerCups(playerId);

			ClubContract.deletePlayerContracts(playerId);
			PlayerMatchStats.deletePlayerMatchStats(playerId);
			PlayerAchievement.deletePlayerAchievements(playerId);
			PlayerRelationship.deletePlayerRelationships(playerId);
			PlayerSkill.deletePlayerSkills(playerId);
			PlayerSkillActivity.deletePlayerSkillActivities(playerId);
			PlayerShoppingItem.deletePlayerShoppingItems(playerId);
			PlayerStoreItem.deletePlayerStoreItems(playerId);
			NewsItem.deletePlayerNewsItems(playerId);
			Team.deletePlayerTeams(playerId);

			Model.sqlDB.ExecuteNonQuery("DELETE FROM Player WHERE player_id = @p0;", playerId);
			Model.sqlDB.TransactionCommit();
		} catch (Exception e) {
			LoggingUtils.LogException(e);
			Model.sqlDB.TransactionRollback();
			throw;
		}
	}
	#endregion

	#region coins and energy
	/// <summary>
	/// Adds gold coins, saves the player and refreshes the HUD. itemType/itemId name the source for
	/// analytics (Constants.Analytics.ItemType, e.g. "ACHIEVEMENT" and the achievement name).
	/// </summary>
	public void bumpGoldCoins(int amount, string itemType, string itemId) {
		this.GoldCoins += amount;
		savePlayer();
		trackCurrency(Constants.Analytics.CURRENCY_TYPE_GOLD, "Source", amount, itemType, itemId);
		HUDPanelController.setDataStatic();
	}

	/// <summary>
	/// Adds silver coins (bux), saves the player and refreshes the HUD.
	/// </summary>
	public void bumpSilverCoins(int amount, string itemType, string itemId) {
		this.SilverCoins += amount;
		savePlayer();
		trackCurrency(Constants.Analytics.CURRENCY_TYPE_BUX, "Source", amount, itemType, itemId);
		HUDPanelController.setDataStatic();
	}

	/// <summary>
	/// Spends gold coins and saves the player. With too few coins nothing is taken, the buy-coins
	/// dialog is opened and false is returned (the callers that only call this on a shortfall rely
	/// on that).
	/// </summary>
	public bool spendGoldCoins(int amount, string itemType, string itemId) {
		if (this.goldCoins < amount) {
			GCSceneManager.initDialogFromResources(BUY_GOLD_COINS_DIALOG, true);
			return false;
		}
		this.GoldCoins -= amount;
		savePlayer();
		trackCurrency(Constants.Analytics.CURRENCY_TYPE_GOLD, "Sink", amount, itemType, itemId);
		HUDPanelController.setDataStatic();
		return true;
	}

	/// <summary>
	/// Spends silver coins (bux) like spendGoldCoins; a shortfall opens the buy-bux dialog.
	/// </summary>
	public bool spendSilverCoins(int amount, string itemType = null, string itemId = null) {
		if (this.silverCoins < amount) {
			GCSceneManager.initDialogFromResources(BUY_SILVER_COINS_DIALOG, true);
			return false;
		}
		this.SilverCoins -= amount;
		savePlayer();
		trackCurrency(Constants.Analytics.CURRENCY_TYPE_BUX, "Sink", amount, itemType, itemId);
		HUDPanelController.setDataStatic();
		return true;
	}

	/// <summary>
	/// Spends energy through UtilsGeneral.spendPlayerEnergy: with too little nothing is taken and
	/// the BuyEnergyContainerPanel dialog opens (false); otherwise the player is saved and the HUD
	/// refreshed (true).
	/// </summary>
	public bool spendEnergy(int energy) {
		return UtilsGeneral.spendPlayerEnergy(energy);
	}

	private static void trackCurrency(string currency, string flow, int amount, string itemType, string itemId) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Currency:" + currency + ":" + flow + ":" + itemType + ":" + itemId, amount);
	}
	#endregion

	#region match fitness and stats
	/// <summary>
	/// Sets PlayerFitness from, in this order: energy below ENERGY_ZERO_THRESHOLD (25) gives
	/// ENERGY_ZERO, a manager relationship below MANAGER_HAPPINESS_THRESHOLD (30) gives
	/// MANAGER_UNHAPPY, energy below ENERGY_LOW_THRESHOLD (50) gives ENERGY_LOW, and an average
	/// match rating below MATCH_RATING_THRESHOLD (3) over the last N_LAST_MATCHES (10), once that
	/// many have been played, gives POOR_FORM. Otherwise PLAYING. 2 and 5 are substitutes, 3 and 4
	/// are not selected (UtilsGeneral.playerMatchFitText).
	/// </summary>
	public void calculatePlayerMatchFitness() {
		int managerRelationship = this.playerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue;

		if (this.energy < Constants.Simulation.MatchStartChecks.ENERGY_ZERO_THRESHOLD) {
			this.playerFitness = Constants.PlayerFitness.ENERGY_ZERO;
		}
		else if (managerRelationship != -1 && managerRelationship < Constants.Simulation.MatchStartChecks.MANAGER_HAPPINESS_THRESHOLD) {
			this.playerFitness = Constants.PlayerFitness.MANAGER_UNHAPPY;
		}
		else if (this.energy < Constants.Simulation.MatchStartChecks.ENERGY_LOW_THRESHOLD) {
			this.playerFitness = Constants.PlayerFitness.ENERGY_LOW;
		}
		else if (matchesPlayed() >= Constants.Simulation.MatchStartChecks.N_LAST_MATCHES
		         && getAvgPlayerMatchStats(Constants.Simulation.MatchStartChecks.N_LAST_MATCHES)[Constants.Activity.MatchRating.MATCH] < Constants.Simulation.MatchStartChecks.MATCH_RATING_THRESHOLD) {
			this.playerFitness = Constants.PlayerFitness.POOR_FORM;
		}
		else {
			this.playerFitness = Constants.PlayerFitness.PLAYING;
		}
	}

	/// <summary>
	/// Number of Player_Match_Stats rows of the player, one per match played.
	/// </summary>
	public int matchesPlayed() {
		DataTable dataTable = Model.sqlDB.ExecuteQuery("SELECT COUNT(*) match_count FROM Player_Match_Stats WHERE player_id = @p0;", this.playerId);
		return (int)dataTable.Rows[0]["match_count"];
	}

	/// <summary>
	/// Matches played in the league and cup of the given year.
	/// </summary>
	public int getMatchesPlayedInYear(int year) {
		DataTable dataTable = Model.sqlDB.ExecuteQuery(@"SELECT COUNT(*) match_count FROM Player_Match_Stats PMS
														 WHERE PMS.player_id = @p0
														   AND (PMS.match_id IN (SELECT LM.match_id FROM League_Match LM
																				   JOIN League L ON L.league_id = LM.league_id
																				  WHERE L.player_id = @p0 AND L.year = @p1)
																OR PMS.match_id IN (SELECT CM.match_id FROM Cup_Match CM
																					  JOIN Cup C ON C.cup_id = CM.cup_id
																					 WHERE C.player_id = @p0 AND C.year = @p1));",
		                                               this.playerId, year);
		return (int)dataTable.Rows[0]["match_count"];
	}

	/// <summary>
	/// Average match, manager, team and fans ratings over the player's last nPreviousMatches
	/// matches, keyed MATCH, MANAGER, TEAM and FANS (Constants.Activity.MatchRating). The LIMIT is
	/// applied in a subquery, so only those matches are averaged. With no matches every value is 0.
	/// </summary>
	public Dictionary<string, float> getAvgPlayerMatchStats(int nPreviousMatches) {
		DataTable dataTable = Model.sqlDB.ExecuteQuery(@"SELECT AVG(match_rating) match_rating, AVG(manager_rating) manager_rating,
															   AVG(team_rating) team_rating, AVG(fans_rating) fans_rating
														  FROM (SELECT match_rating, manager_rating, team_rating, fans_rating
																  FROM Player_Match_Stats
																 WHERE player_id = @p0
															  ORDER BY player_match_stat_id DESC
																 LIMIT @p1);",
		                                               this.playerId, nPreviousMatches);
		// AVG is a double, and NULL (Convert gives 0) when there are no matches.
		DataRow dataRow = dataTable.Rows[0];
		Dictionary<string, float> averages = new Dictionary<string, float>();
		averages[Constants.Activity.MatchRating.MATCH] = Convert.ToSingle(dataRow["match_rating"]);
		averages[Constants.Activity.MatchRating.MANAGER] = Convert.ToSingle(dataRow["manager_rating"]);
		averages[Constants.Activity.MatchRating.TEAM] = Convert.ToSingle(dataRow["team_rating"]);
		averages[Constants.Activity.MatchRating.FANS] = Convert.ToSingle(dataRow["fans_rating"]);
		return averages;
	}

	/// <summary>
	/// Career totals per club the player has played for (the side of each match that is one of the
	/// player's teams), ordered by the club last played for, so the current club comes last. The
	/// average match rating is rounded to one decimal.
	/// </summary>
	public List<PlayerStats> getPlayerTeamWiseStats() {
		List<PlayerStats> playerStats = new List<PlayerStats>();
		DataTable dataTable = Model.sqlDB.ExecuteQuery(@"SELECT T.team_id, T.team_name, T.team_name_abbreviated,
															   COUNT(*) total_matches, SUM(PMS.total_chances) total_chances,
															   SUM(PMS.goals) total_goals, SUM(PMS.passes) total_passes,
															   SUM(PMS.assists) total_assists, AVG(PMS.match_rating) avg_match_rating,
															   MAX(PMS.player_match_stat_id) last_stat_id
														  FROM Player_Match_Stats PMS
														  JOIN Match M ON M.match_id = PMS.match_id
														  JOIN Team T ON T.team_id = (CASE WHEN M.home_team_id IN (SELECT team_id FROM Player_Team WHERE player_id = @p0)
																						   THEN M.home_team_id ELSE M.away_team_id END)
														 WHERE PMS.player_id = @p0
													  GROUP BY T.team_id, T.team_name, T.team_name_abbreviated
													  ORDER BY last_stat_id;",
		                                               this.playerId);
		// A SUM or AVG of NULLs is NULL, which Convert gives as 0; AVG is a double.
		foreach (DataRow dataRow in dataTable.Rows) {
			float avgMatchRating = (float)Math.Round(Convert.ToSingle(dataRow["avg_match_rating"]), 1, MidpointRounding.AwayFromZero);
			playerStats.Add(new PlayerStats((int)dataRow["total_matches"], Convert.ToInt32(dataRow["total_chances"]), Convert.ToInt32(dataRow["total_goals"]),
			                                Convert.ToInt32(dataRow["total_passes"]), Convert.ToInt32(dataRow["total_assists"]), avgMatchRating,
			                                (int)dataRow["team_id"], (string)dataRow["team_name"], (string)dataRow["team_name_abbreviated"]));
		}
		return playerStats;
	}
	#endregion

	#region achievements and shopping
	/// <summary>
	/// Gives the player a NOT_ACHIEVED row for every Achievement it has no row for yet (the welcome
	/// screen calls this on every visit), then reloads PlayerAchievements.
	/// </summary>
	public void newPlayerAchievements() {
		Dictionary<string, PlayerAchievement> existing = PlayerAchievement.loadAllPlayerAchievements(this.playerId);
		HashSet<int> existingIds = new HashSet<int>();
		foreach (PlayerAchievement playerAchievement in existing.Values) {
			existingIds.Add(playerAchievement.Achievement.AchievementId);
		}
		foreach (Achievement achievement in Achievement.loadAllAchievements()) {
			if (!existingIds.Contains(achievement.AchievementId)) {
				PlayerAchievement playerAchievement = new PlayerAchievement(achievement, PlayerAchievement.PlayerAchievementStatus.NOT_ACHIEVED);
				playerAchievement.insertNewPlayerAchievement(this.playerId);
			}
		}
		this.playerAchievements = PlayerAchievement.loadAllPlayerAchievements(this.playerId);
	}

	/// <summary>
	/// Reloads the player's shopping items from the database into PlayerShoppingItems and returns
	/// them.
	/// </summary>
	public Dictionary<int, PlayerShoppingItem> getPlayerShoppingItems() {
		this.playerShoppingItems = PlayerShoppingItem.loadAllPlayerShoppingItems(this.playerId);
		return this.playerShoppingItems;
	}

	/// <summary>
	/// Records a newly bought item at full health (4), bought now: a Player_Shopping_Item row with
	/// its own Game_Time row, added to PlayerShoppingItems. The caller (ShoppingItemPrefab.onClick)
	/// spends the price in silver coins before and adds LifestylePoints x health to LifestyleRating
	/// after, so neither is done here; it also buys only items not owned yet.
	/// </summary>
	public void buyNewShoppingItem(ShoppingItem item) {
		GameTime boughtTime = new GameTime(this.gameTime.Year, this.gameTime.Week);
		PlayerShoppingItem playerShoppingItem = new PlayerShoppingItem(item, boughtTime, Constants.Defaults.ShoppingItem.ITEM_HEALTH);
		playerShoppingItem.insertNewPlayerShoppingItems(this.playerId);
		this.playerShoppingItems[item.ItemId] = playerShoppingItem;
	}
	#endregion

	#region relationships and sponsors
	/// <summary>
	/// At the end of a league, and when the player joins another club, the club relationships
	/// (manager, team, fans) start again from the new-player values (60, 60, 50). The girlfriend and
	/// sponsors are the player's own and are kept.
	/// </summary>
	public void resetPlayerRelationshipsAtLeagueEnd() {
		this.playerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue = Constants.Defaults.Player.MANAGER_RELATIONSHIP;
		this.playerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue = Constants.Defaults.Player.TEAM_RELATIONSHIP;
		this.playerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue = Constants.Defaults.Player.FANS_RELATIONSHIP;
		savePlayerRelationships();
	}

	public int getNumberOfSponsors() {
		return this.numberOfSponsors;
	}

	/// <summary>
	/// Runs every MATCHES_BEFORE_NEXT_SPONSOR_UPDATE (10) matches (Home calls it when
	/// GameData.sponsorsUpdateMatchesRemaining is 0 and MatchEndManager counts it down) and restarts
	/// that count. A player with at least SPONSOR_STAR_RATING_THRESHOLD (2) stars and
	/// SPONSOR_LIFESTYLE_THRESHOLD (80) lifestyle signs one more sponsor, up to
	/// MAX_NUMBER_OF_SPONSORS (5); each sponsor adds SPONSOR_RELATION_VALUE (20) to the Sponsors
	/// relationship (from -1 = none), so five fill its bar. A player below either threshold, or
	/// whose Sponsors relationship has fallen under SPONSOR_RELATION_VALUE, loses one sponsor and
	/// 20 of the relationship (-1 again when none is left). Shows the signed/lost news and returns
	/// true when the number changed.
	/// </summary>
	public bool updateSponsors() {
		GameStateManager.instance.getGameData().sponsorsUpdateMatchesRemaining = Constants.Relationships.Sponsor.MATCHES_BEFORE_NEXT_SPONSOR_UPDATE;
		GameStateManager.instance.saveGameState();
		PlayerRelationship sponsors = this.playerRelationships[Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID];
		bool isSponsorable = this.starRating >= Constants.Relationships.Sponsor.SPONSOR_STAR_RATING_THRESHOLD
			&& this.lifestyleRating >= Constants.Relationships.Sponsor.SPONSOR_LIFESTYLE_THRESHOLD;
		bool areSponsorsUnhappy = this.numberOfSponsors > 0 && sponsors.RelationshipValue < Constants.Relationships.Sponsor.SPONSOR_RELATION_VALUE;

		NewsItem.News_Title newsTitle;
		if (this.numberOfSponsors > 0 && (!isSponsorable || areSponsorsUnhappy)) {
			this.numberOfSponsors--;
			sponsors.RelationshipValue = this.numberOfSponsors == 0 ? -1
				: Math.Max(0, sponsors.RelationshipValue - Constants.Relationships.Sponsor.SPONSOR_RELATION_VALUE);
			newsTitle = NewsItem.News_Title.lost_a_sponsor_deal;
		}
		else if (isSponsorable && this.numberOfSponsors < Constants.Relationships.Sponsor.MAX_NUMBER_OF_SPONSORS) {
			this.numberOfSponsors++;
			sponsors.RelationshipValue = Math.Max(0, sponsors.RelationshipValue) + Constants.Relationships.Sponsor.SPONSOR_RELATION_VALUE;
			newsTitle = NewsItem.News_Title.signed_a_new_sponsor_deal;
		}
		else {
			return false;
		}

		sponsors.saveRelationship(this.playerId);
		savePlayer();
		NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(newsTitle, this.playerId));
		return true;
	}
	#endregion

	#region season end
	/// <summary>
	/// Starts the next season after the current one is complete. From the final table (points,
	/// goal difference, team score, as LeagueTable shows it) the player's club goes up a division
	/// when it finished in the top three and down one when in the bottom three, trading divisions
	/// with the lowest-rated club of the division above or the highest-rated club of the one below,
	/// so every division keeps its size; there is no move past the top or bottom division. Then the
	/// game time moves to the next year, week 1, a new current League (League.newPlayerLeague) and
	/// Cup (Cup.newPlayerCup) are made for that year, the club relationships are reset, and the news
	/// items are cleared so their season news can show again.
	/// </summary>
	public void generateNewLeague() {
		Team team = Team.getCurrentPlayerTeam(this.playerId);

		int oldYear = this.gameTime.Year;
		int oldWeek = this.gameTime.Week;
		// One transaction, so a failure leaves the finished season as it was.
		Model.sqlDB.TransactionStart();
		try {
			applyPromotionOrRelegation(team, League.loadCurrentLeague(this.playerId));

			this.gameTime.Year = oldYear + 1;
			this.gameTime.Week = Constants.Defaults.Player.GAME_TIME_WEEK;
			this.gameTime.saveTime();

			League.newPlayerLeague(this, team, null);
			Cup.newPlayerCup(this, team);

			resetPlayerRelationshipsAtLeagueEnd();
			NewsItem.deletePlayerNewsItems(this.playerId);
			savePlayer();
			Model.sqlDB.TransactionCommit();
		} catch (Exception e) {
			LoggingUtils.LogException(e);
			Model.sqlDB.TransactionRollback();
			this.gameTime.Year = oldYear;
			this.gameTime.Week = oldWeek;
			this.playerRelationships = PlayerRelationship.loadAllPlayerRelationships(this.playerId);
			throw;
		}
	}

	/// <summary>
	/// Moves the team (and the club it trades places with) to the new division, in the database and
	/// in the given Team object. Only clubs of the team's own country are considered.
	/// </summary>
	private void applyPromotionOrRelegation(Team team, League league) {
		List<LeagueTeam> table = LeagueTeam.getAllLeagueTeamsSortedWithTeamScore(league);
		int position = table.FindIndex(leagueTeam => leagueTeam.Team.TeamId == team.TeamId) + 1;

		int newDivision = team.Division;
		Team swapTeam = null;
		if (position <= PROMOTED_TEAMS && team.Division > 1) {
			// The lowest-rated club of the division above comes down.
			List<Team> teamsAbove = Team.getNTeams(team.Division - 1, 1, team.TeamCountry, false);
			if (teamsAbove.Count > 0) {
				newDivision = team.Division - 1;
				swapTeam = teamsAbove[0];
			}
		}
		else if (position > table.Count - PROMOTED_TEAMS) {
			// The highest-rated club of the division below goes up. The bottom division has none.
			List<Team> teamsBelow = Team.getNTeams(team.Division + 1, 1, team.TeamCountry, true);
			if (teamsBelow.Count > 0) {
				newDivision = team.Division + 1;
				swapTeam = teamsBelow[0];
			}
		}
		if (swapTeam == null) {
			return;
		}

		LoggingUtils.Log("Player.generateNewLeague: " + team.TeamName + " finished " + position + ", moves from division " + team.Division + " to " + newDivision);
		Model.sqlDB.ExecuteNonQuery("UPDATE Team SET division = @p0 WHERE team_id = @p1;", team.Division, swapTeam.TeamId);
		Model.sqlDB.ExecuteNonQuery("UPDATE Team SET division = @p0 WHERE team_id = @p1;", newDivision, team.TeamId);
		team.Division = newDivision;
	}

	// Up to three clubs change division at each end, as League.newPlayerLeague swaps in up to three
	// of its moreTeams.
	private const int PROMOTED_TEAMS = 3;
	#endregion

	#region helpers
	private int storedStarRating() {
		return (int)Math.Round(this.starRating * Constants.DB.STAR_RATING_DIVIDING_FACTOR, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Keeps the value before a change for the HUD bar animation, as PlayerRelationship and
	/// PlayerSkill do.
	/// </summary>
	private static void trackPreviousValue(Constants.StatusKeys key, float previousValue) {
		GameStateManager.instance.getGameData().statusBarsPreviousValue[key] = previousValue;
	}
	#endregion
}
