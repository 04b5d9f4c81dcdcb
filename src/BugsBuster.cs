using System;
using System.Reflection;


/// <summary>
/// Bug Buster controller
/// Runs all the bugfixes at the opening of the game, the results of which are cached into a gameData object.
/// The gameData object can have a key that maps to a name of the bugfixut that ran successfully once.
/// Each buster has a check to see if the bugfix function has already been run.
/// This class arranges bugBusters in a sequential order.
/// </summary>
public static class BugsBuster {

	/// <summary>
	/// Marks every fix as done, so none of them will ever run for this game data; Dictionary.Add
	/// throws if a key is already present.
	/// </summary>
	public static void bugFix_AddBustersToGameData() {
		GameStateManager.instance.getGameData ().bugFixes.Add ("bugFix_LeagueGeneration_1", true);
		GameStateManager.instance.getGameData ().bugFixes.Add ("bugFix_LeagueGeneration_2", true);
		GameStateManager.instance.getGameData ().bugFixes.Add ("bugFix_NoContractSelected", true);
		GameStateManager.instance.getGameData ().bugFixes.Add ("bugFix_DataCleanupForDeletedUsers", true);
		//add the next bugfix here to the list.
	}

	/// <summary>
	/// Controller function that calls all the busters sequentially
	/// </summary>
	public static void bugFix_Controller() {
		// Each fix checks its own key and records it before doing work, so a fix that throws
		// midway is still marked done and is not retried.
		bugFix_LeagueGeneration_1 ();
		bugFix_LeagueGeneration_2 ();
		bugFix_NoContractSelected ();
		bugFix_DataCleanupForDeletedUsers ();
		//add the next busters here
		GameStateManager.instance.saveGameState ();
	}

	#region bugbusters


	//some users had their leagues fail to load when the players car time fast forwarded a couple months and jumped a season
	private static void bugFix_LeagueGeneration_1() {
		// The key is the method's own name, so renaming a fix makes it run again for every saved
		// game.
		if (!GameStateManager.instance.getGameData ().bugFixes.ContainsKey (MethodBase.GetCurrentMethod().Name)) {
			GameStateManager.instance.getGameData ().bugFixes.Add (MethodBase.GetCurrentMethod().Name, true);
			Player player = GameStateManager.instance.getGameData ().Player;
			League league = League.loadCurrentLeague (player.PlayerId);
			//load current league if the league year is not the same as the player year, create new leagues
			if (league == null || (player.GameTime.Year > league.Year)) {
				League.newPlayerLeague (player, Team.getCurrentPlayerTeam (player.PlayerId), null);
				Cup.newPlayerCup (player, Team.getCurrentPlayerTeam (player.PlayerId));
			}
		}
	}

	/// <summary>
	/// players were stuck in a league because the car didn't resolve the league end and start a new one
	/// </summary>
	private static void bugFix_LeagueGeneration_2() {
		if (!GameStateManager.instance.getGameData ().bugFixes.ContainsKey (MethodBase.GetCurrentMethod().Name)) {
			GameStateManager.instance.getGameData ().bugFixes.Add (MethodBase.GetCurrentMethod().Name, true);
			Player player = GameStateManager.instance.getGameData ().Player;
			LeagueMatch lm = LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(player.PlayerId));
			//load current league  if no more matches
			if(lm == null) {
				CupMatch cp = CupMatch.getMyCupMatchOnMatchDayFromDB (Cup.loadCurrentCup (player.PlayerId));
				//load current cup match if there is no match today and
				if (cp== null) {
					League.newPlayerLeague (player, Team.getCurrentPlayerTeam (player.PlayerId), null);
					Cup.newPlayerCup (player, Team.getCurrentPlayerTeam (player.PlayerId));
				}
			}
		}
	}

	//Sometimes users would not have any club contract marked as is current so the app would throw an error.
	//Set whichever contract to current that was not completed
	//If every contract was completed then set the last completed contract to current.
	private static void bugFix_NoContractSelected() {
		if (!GameStateManager.instance.getGameData ().bugFixes.ContainsKey (MethodBase.GetCurrentMethod().Name)) {
			GameStateManager.instance.getGameData ().bugFixes.Add (MethodBase.GetCurrentMethod().Name, true);
			Player player = GameStateManager.instance.getGameData ().Player;
			ClubContract contract = ClubContract.getCurrentContract (player.PlayerId);
			// Nothing changes when a current contract exists or the player has no current team.
			if (contract == null) {
				Team team = Team.getCurrentPlayerTeam(player.PlayerId);
				if (team != null) {
					//Load last contract for same team, else last completed contract
					ClubContract lastSameTeamContract = ClubContract.getLastContract (player.PlayerId, team.TeamId);
					if (lastSameTeamContract == null) {
						lastSameTeamContract = ClubContract.getLastContract (player.PlayerId);
					}
					if (lastSameTeamContract != null) {
						// Status 1 marks the chosen contract as the current one.
						lastSameTeamContract.updateContractStatus (Constants.Contract.ContractStatus.CURRENT);
					}
				}
			}
		}
	}

	//Did not delete players correctly in the past. This should clean up any missing player ids from the database.
	private static void bugFix_DataCleanupForDeletedUsers() {
		if (!GameStateManager.instance.getGameData ().bugFixes.ContainsKey (MethodBase.GetCurrentMethod().Name)) {
			GameStateManager.instance.getGameData ().bugFixes.Add (MethodBase.GetCurrentMethod().Name, true);
			// Every id from 1 up to just below the next sequence number that is not an active
			// player is deleted cascading, including ids that were never used.
			int maxPlayerId = Model.nextSequenceNumber ("Player");
			var allPlayerIds = Player.loadAllActivePlayerIds ();
			for(int i=1;i < maxPlayerId; i++) {
				if (!allPlayerIds.Contains (i)) {
					Player.deletePlayerCascading (i);
				}
			}
		}
	}
	#endregion
}
