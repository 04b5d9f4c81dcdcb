/*
 * Reads and writes Club_Contract rows and moves them between ContractStatus values. Queries are
 * built with string.Format, run through Model.sqlDB, and every row is mapped by the DataRow
 * constructor, which also loads the row's Player and Team. newClubContractOffer inserts an OFFERED
 * row derived from an earlier contract. negotiationSuccessful declines an offer and stores a
 * NEGOTIATED replacement in the game data. acceptClubContract closes all open offers, demotes the
 * CURRENT contract to PREVIOUS, promotes itself, and moves the player to the new team. When the
 * league changes, it also builds a new league and cup and simulates the match days already played.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// A player's contract with a club, kept as one row of Club_Contract. Status moves between the
/// ContractStatus values; a player has at most one CURRENT row at a time once
/// acceptClubContract has run.
/// </summary>
public class ClubContract {

	private int contractId;
	private Player player;
	private Team team;
	private int matchFee;
	private int goalBonus;
	private int assistBonus;
	private int winBonus;
	private int duration;
	private int startYear;
	/// <summary>
	/// Holds one of the Constants.Contract.ContractStatus values: OFFERED, NEGOTIATED, CURRENT,
	/// PREVIOUS or DECLINED, as used in this class.
	/// </summary>
	private int contractStatus;

	public ClubContract() {
	}

	public ClubContract(int contractId, Player player, Team team, int matchFee, int goalBonus, int assistBonus,
        int winBonus, int duration, int startYear, int contractStatus) {
		this.contractId = contractId;
		this.player = player;
		this.team = team;
		this.matchFee = matchFee;
		this.goalBonus = goalBonus;
		this.assistBonus = assistBonus;
		this.winBonus = winBonus;
		this.duration = duration;
		this.startYear = startYear;
		this.contractStatus = contractStatus;
	}

	/// <summary>
	/// Copies field by field, so the copy shares the same Player and Team objects as the source.
	/// newClubContractOffer then overwrites the team and the terms on the copy.
	/// </summary>
	public ClubContract(ClubContract clubContract) {
		this.contractId = clubContract.contractId;
		this.player = clubContract.player;
		this.team = clubContract.team;
		this.matchFee = clubContract.matchFee;
		this.goalBonus = clubContract.goalBonus;
		this.assistBonus = clubContract.assistBonus;
		this.winBonus = clubContract.winBonus;
		this.duration = clubContract.duration;
		this.startYear = clubContract.startYear;
		this.contractStatus = clubContract.contractStatus;
	}

	/// <summary>
	/// Calls Player.loadPlayer and Team.loadTeam for every row mapped, so loading a list of
	/// contracts also loads one player and one team per entry.
	/// </summary>
	public ClubContract(DataRow dataRow) {
		this.contractId = (int) dataRow["contract_id"];
		this.player = Player.loadPlayer((int) dataRow["player_id"]);
		this.team = Team.loadTeam((int) dataRow["team_id"]);
		this.matchFee = (int) dataRow["match_fee"];
		this.goalBonus = (int) dataRow["goal_bonus"];
		this.assistBonus = (int) dataRow["assist_bonus"];
		this.winBonus = (int) dataRow["win_bonus"];
		this.duration = (int) dataRow["duration"];
		this.startYear = (int) dataRow["start_year"];
		this.contractStatus = (int) dataRow["contract_status"];
	}

	public int ContractId {
		get {
			return this.contractId;
		}
		set {
			this.contractId = value;
		}
	}

	public Player Player {
		get {
			return this.player;
		}
		set {
			this.player = value;
		}
	}

	public Team Team {
		get {
			return this.team;
		}
		set {
			this.team = value;
		}
	}

	public int MatchFee {
		get {
			return this.matchFee;
		}
		set {
			this.matchFee = value;
		}
	}

	public int GoalBonus {
		get {
			return this.goalBonus;
		}
		set {
			this.goalBonus = value;
		}
	}

	public int AssistBonus {
		get {
			return this.assistBonus;
		}
		set {
			this.assistBonus = value;
		}
	}

	public int WinBonus {
		get {
			return this.winBonus;
		}
		set {
			this.winBonus = value;
		}
	}

	public int Duration {
		get {
			return this.duration;
		}
		set {
			this.duration = value;
		}
	}

	public int StartYear {
		get {
			return this.startYear;
		}
		set {
			this.startYear = value;
		}
	}

	public int ContractStatus {
		get {
			return this.contractStatus;
		}
		set {
			this.contractStatus = value;
		}
	}

	/// <summary>
	/// "Offered" here covers both OFFERED and NEGOTIATED rows, so a counter-offer still appears
	/// among the open offers.
	/// </summary>
	public static List<ClubContract> getAllOfferedContracts(int playerId) {
		List<ClubContract> clubContractList = new List<ClubContract> ();
		string query = string.Format ("SELECT * FROM Club_Contract where player_id = {0} AND " +
		"(contract_status = {1} OR contract_status = {2});",
			playerId, 
			Constants.Contract.ContractStatus.OFFERED,
			Constants.Contract.ContractStatus.NEGOTIATED);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in clubContracts.Rows) {
			clubContractList.Add (new ClubContract (dataRow));
		}
		return clubContractList;
	}

	public static int getAllOfferedContractsCount(int playerId) {
		string query = string.Format ("SELECT COUNT(*) contract_count FROM Club_Contract where player_id = {0} AND " +
		"(contract_status = {1} OR contract_status = {2});",
			playerId, 
			Constants.Contract.ContractStatus.OFFERED,
			Constants.Contract.ContractStatus.NEGOTIATED);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		// COUNT(*) yields one row even when nothing matches. The Rows.Count guard returns 0 if the
		// table comes back empty.
		return clubContracts.Rows.Count>0?(int) clubContracts.Rows[0]["contract_count"]:0;
	}

	/// <summary>
	/// Removes every contract row of the player, whatever its status.
	/// </summary>
	public static void deletePlayerContracts(int playerId) {
		string clubContractDeleteQuery = string.Format("DELETE FROM Club_Contract where player_id = {0};", playerId);
		Model.sqlDB.ExecuteNonQuery (clubContractDeleteQuery);
	}

    public static List<ClubContract> getAllOfferedContractsExceptMyTeam(int playerId, int myTeamId) {
		List<ClubContract> clubContractList = new List<ClubContract> ();
		// Placeholders are out of order: {2} is myTeamId and {3} is NEGOTIATED. Keep the argument
		// list aligned with them when editing the query.
		string query = string.Format ("SELECT * FROM Club_Contract where player_id = {0} AND (contract_status = {1} OR "+
            "contract_status = {3}) AND team_id <> {2};", playerId, Constants.Contract.ContractStatus.OFFERED, myTeamId, Constants.Contract.ContractStatus.NEGOTIATED);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in clubContracts.Rows) {
			clubContractList.Add (new ClubContract (dataRow));
		}
		return clubContractList;
	}

	public static List<ClubContract> getOfferedContractMyTeam(int playerId, int myTeamId) {
		List<ClubContract> clubContractList = new List<ClubContract> ();
		// Same query as above with team_id equal to the given team. The same placeholder order
		// applies: {2} is the team and {3} is NEGOTIATED.
		string query = string.Format ("SELECT * FROM Club_Contract where player_id = {0} AND (contract_status = {1} OR "+
            "contract_status = {3}) AND team_id = {2};", playerId, Constants.Contract.ContractStatus.OFFERED, myTeamId, Constants.Contract.ContractStatus.NEGOTIATED);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		foreach (DataRow dataRow in clubContracts.Rows) {
			clubContractList.Add (new ClubContract (dataRow));
		}
		return clubContractList;
	}

	/// <summary>
	/// Returns null when the player has no CURRENT row. If several exist, the first row returned is
	/// used. The newline and tabs inside the string are only whitespace in the SQL.
	/// </summary>
	public static ClubContract getCurrentContract(int playerId) {
	string query = string.Format ("SELECT * FROM Club_Contract\n\t\t\t\t\t\t\t\t\t\t" +
		"where contract_status = {0} AND player_id = {1};", Constants.Contract.ContractStatus.CURRENT, playerId);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		return clubContracts.Rows.Count>0?new ClubContract (clubContracts.Rows [0]):null;
	}

	/// <summary>
	/// Picks the row with the highest contract_id for the player, whatever its status, or null when
	/// the player has none.
	/// </summary>
	public static ClubContract getLastContract(int playerId) {
		string query = string.Format ("SELECT * FROM Club_Contract where player_id = {0} " +
			"ORDER BY contract_id DESC LIMIT 1;", playerId);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		return clubContracts.Rows.Count>0?new ClubContract (clubContracts.Rows [0]):null;
	}

	/// <summary>
	/// Same as the overload above, limited to one team.
	/// </summary>
	public static ClubContract getLastContract(int playerId, int teamId) {
		string query = string.Format ("SELECT * FROM Club_Contract where player_id = {0} AND team_id = {1} " +
			"ORDER BY contract_id DESC LIMIT 1;", playerId, teamId);
		DataTable clubContracts = Model.sqlDB.ExecuteQuery (query);
		return clubContracts.Rows.Count>0?new ClubContract (clubContracts.Rows [0]):null;
	}

	/// <summary>
	/// contract_id is not written, so the table supplies it and this object's contractId stays
	/// unchanged. newClubContractOffer reads the id back afterwards. Player and team must be set
	/// before calling.
	/// </summary>
	public void insertNewContract() {
		string insertClubContractQuery = string.Format ("INSERT INTO Club_Contract (player_id, team_id, " +
			"match_fee, goal_bonus, assist_bonus, win_bonus, duration, start_year, contract_status) " +
			"values({0},{1},{2},{3},{4},{5},{6},{7},{8});", 
			this.player.PlayerId, this.team.TeamId, this.matchFee, this.goalBonus, 
			this.assistBonus, this.winBonus, this.duration, this.startYear, this.contractStatus);
		Model.sqlDB.ExecuteNonQuery (insertClubContractQuery);
	}

	/// <summary>
	/// Only the database row changes; the in-memory contractStatus field keeps its old value. The
	/// WHERE clause matches both player and contract id, and every call logs the current stack
	/// trace.
	/// </summary>
	public void updateContractStatus(int contractStatus) {
		LoggingUtils.Log ("Update Contract:" + Environment.StackTrace);
		string updateContractQry = string.Format ("UPDATE Club_Contract SET contract_status={0} WHERE " +
			"player_id={1} AND contract_id={2};", 
			contractStatus,
			this.player.PlayerId, 
			this.contractId);
		Model.sqlDB.ExecuteNonQuery (updateContractQry);
	}

	/// <summary>
	/// Expects the contract to exist; a missing id makes Rows[0] throw.
	/// </summary>
	public static ClubContract loadContract(int contractId) {
		string query = string.Format ("SELECT * FROM Club_Contract where contract_id = {0};", contractId);
		DataTable contract = Model.sqlDB.ExecuteQuery (query);
		return new ClubContract (contract.Rows [0]);
	}

	public static ClubContract newClubContractOffer(ClubContract prevClubContract, int avgMatchRating, Team team) {
		// The raise rate is a random 0.5% to 2%, plus 2.5%, 5% or 7.5% for divisions 1, 2 and 3 of
		// the previous contract's team. Other divisions add nothing.
		float raiseRate = UnityEngine.Random.Range (0.005f, 0.02f);
        switch (prevClubContract.Team.Division) {
		case 1: raiseRate += 0.025f; break;
		case 2: raiseRate += 0.05f; break;
		case 3: raiseRate += 0.075f; break;
		default:
			break;
		}
		ClubContract clubContractOffer = new ClubContract(prevClubContract);
		clubContractOffer.team = team;
		// Example: a fee of 1000 at a rate of 0.06 becomes 1060. The bonuses are then ceil(1060 ×
		// 0.05) = 53 for goals and wins, and ceil(1060 × 0.02) = 22 for assists.
		clubContractOffer.matchFee = (int) Math.Ceiling(prevClubContract.matchFee*(1+raiseRate));
		clubContractOffer.goalBonus = (int) Math.Ceiling(clubContractOffer.matchFee*0.05f);
		clubContractOffer.assistBonus = (int) Math.Ceiling(clubContractOffer.matchFee*0.02f);
		clubContractOffer.winBonus = (int) Math.Ceiling(clubContractOffer.matchFee*0.05f);
		// The duration is a random value from CommonUtils.getNextRandomInt(1,5). The start year is
		// one after the previous contract's start year.
		clubContractOffer.duration = CommonUtils.getNextRandomInt(1,5);
		clubContractOffer.startYear = prevClubContract.startYear+1;
		clubContractOffer.contractStatus = Constants.Contract.ContractStatus.OFFERED;
		// The row is inserted as OFFERED. The new id is then read back as the largest contract_id
		// in the table, since insertNewContract does not return it.
		clubContractOffer.insertNewContract ();
		clubContractOffer.contractId = Model.getMaxValue ("Club_Contract", "contract_id");
		return clubContractOffer;
	}

    /// <summary>
    /// Returns rows of every status for the player, including DECLINED and PREVIOUS ones.
    /// </summary>
    public static List<ClubContract> getAllContracts(int playerId) {
        List<ClubContract> clubContractList = new List<ClubContract>();
        string query = string.Format("SELECT * FROM Club_Contract where player_id = {0};",
            playerId);
        DataTable clubContracts = Model.sqlDB.ExecuteQuery(query);
        foreach (DataRow dataRow in clubContracts.Rows) {
            clubContractList.Add(new ClubContract(dataRow));
        }
        return clubContractList;
    }

    /// <summary>
    /// One statement turns every OFFERED or NEGOTIATED row of the player into DECLINED. CURRENT and
    /// PREVIOUS rows are left alone.
    /// </summary>
    public static void rejectAllClubContracts(int playerId) {
		string updateClubContractNegotiationQry = string.Format("UPDATE Club_Contract SET "+
            "contract_status={0} WHERE player_id={1}  AND (contract_status = {2} OR contract_status = {3});", Constants.Contract.ContractStatus.DECLINED,
            playerId,Constants.Contract.ContractStatus.OFFERED,Constants.Contract.ContractStatus.NEGOTIATED);
		Model.sqlDB.ExecuteNonQuery(updateClubContractNegotiationQry);
	}

	/// <summary>
	/// Declines only this contract's row.
	/// </summary>
	public void rejectClubContract() {
		this.updateContractStatus(Constants.Contract.ContractStatus.DECLINED);
	}

	/// <summary>
	/// The previous offer is marked rejected and a fresh, higher offer for the same team replaces
	/// it, stored as NEGOTIATED. The average covers league plus cup matches already
	/// played by the player's team.
	/// </summary>
	public void negotiationSuccessful() {
		Cup currentCup = Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId);
		// With no current cup, no cup matches are counted.
		int myTeamCompletedCupMatchesCount = currentCup==null?0:currentCup.numberOfCompletedMatchesMyTeam();
		// Takes the "MATCH" entry of the player's average stats over all league and cup matches
		// played so far, rounds it up, and raises it to at least 1.
		int avgRating = (int) Math.Ceiling(GameStateManager.instance.getGameData().Player.
			getAvgPlayerMatchStats(League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId).
				numberOfCompletedMatchesMyTeam()+myTeamCompletedCupMatchesCount)["MATCH"]);
		if(avgRating<1) {
			avgRating = 1;
		}
		// The old offer is declined before the replacement is created, so only the new row stays
		// open for this team.
		this.updateContractStatus(Constants.Contract.ContractStatus.DECLINED);
		// The new offer is built from this contract, so its raise applies to this fee and its
		// start year is one later.
		ClubContract negotiatedClubContract = newClubContractOffer(this, avgRating, this.team);
		// newClubContractOffer inserts the row as OFFERED, and this call switches the row to
		// NEGOTIATED. The object stored in the game data still carries OFFERED in its own field,
		// because updateContractStatus changes only the database.
		negotiatedClubContract.updateContractStatus(Constants.Contract.ContractStatus.NEGOTIATED);
		GameStateManager.instance.getGameData().negotiatedContract = negotiatedClubContract;
	}

	/// <summary>
	/// A failed negotiation keeps the offer open at the same terms by marking it
	/// NEGOTIATED, which getAllOfferedContracts still returns.
	/// </summary>
	public void negotiationFailed() {
		this.updateContractStatus(Constants.Contract.ContractStatus.NEGOTIATED);
	}

	public void acceptClubContract() {
		// This also declines the contract being accepted if it is open. The order matters: it must
		// come before the CURRENT update on the final line of this block, or the accepted row
		// would end up DECLINED.
		List<ClubContract> offeredContracts = getAllOfferedContracts(player.PlayerId);
		foreach (ClubContract c in offeredContracts) {
			c.updateContractStatus(Constants.Contract.ContractStatus.DECLINED);
		}
		// Requires an existing CURRENT contract; a null result here would throw on the next call.
		ClubContract currentContract = getCurrentContract(player.PlayerId);
		currentContract.updateContractStatus(Constants.Contract.ContractStatus.PREVIOUS);
		this.updateContractStatus(Constants.Contract.ContractStatus.CURRENT);

        //Check if agent is bought and reward signing bonus
        PlayerStoreItem equippedAgent = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.agent);
        if(equippedAgent!=null) {
            GameStateManager.instance.getGameData().Player.bumpSilverCoins(this.MatchFee, "EARNING", "signing_bonus");
            GameStateManager.instance.getGameData().Player.savePlayer();
        }

        Team curTeam = Team.getCurrentPlayerTeam(player.PlayerId);
		// The player leaves the old team. An existing player-team row for the new team is
		// reactivated; otherwise a new one is inserted.
		curTeam.updateTeamStatus(player.PlayerId, false);
		if(Team.getPlayerTeam(player.PlayerId, team.TeamId)!=null) {
			team.updateTeamStatus(player.PlayerId, true);
		} else {
			team.insertNewPlayerTeam(player.PlayerId);
		}
		// Update league
		int playerId = GameStateManager.instance.getGameData().Player.PlayerId;
		// A new league is built when the new team has no league for this player, or when its
		// league differs from the old team's. The old team's league is read again after the team
		// switch above.
		if(team.getLeague(playerId)==null || curTeam.getLeague(playerId).LeagueId!=team.getLeague(playerId).LeagueId) {
			int numberOfCompletedMatches = curTeam.getLeague(playerId).numberOfCompletedMatches();
			int numOfRoundsCompleted = 0;
			if(numberOfCompletedMatches>0) {
				// Five matches a match day, rounded up so that a part-played day counts: 12 matches
				// gives 3.
				numOfRoundsCompleted = (int) Math.Ceiling((float) numberOfCompletedMatches/Constants.Simulation.MATCHES_PER_DAY);
			}
			// The old league is deactivated before the new league and cup are created.
			curTeam.getLeague(playerId).updateLeagueStatus(false);
			League playerLeague = League.newPlayerLeague(player, team, null);
			// Simulate matches in new league
			Cup playerCup = Cup.newPlayerCup(player, team);
			MatchEndSimulator matchEndSimulator = new MatchEndSimulator();
			// The loop steps by two match days. Example: 3 completed rounds simulate match days 0
			// and 2, with league and cup matches for each day.
			for(int matchDay=0 ; matchDay<numOfRoundsCompleted ; matchDay+=2) {
				matchEndSimulator.simulateLeagueMatchesOfCurrentGameDay(playerLeague, matchDay);
				matchEndSimulator.simulateCupMatchesOfCurrentGameDay(playerCup, matchDay);
				List<CupMatch> cupMatchList = CupMatch.getCupMatchesOnMatchDayFromDB(playerCup, matchDay);
				// When the day's first cup match is a second leg, that round is over. Its winners
				// are used to generate the next cup round's schedule.
				if(cupMatchList.Count>0 && cupMatchList[0].MatchLeg==2) {
					List<Team> winningTeams = playerCup.cupRoundWinningTeams(cupMatchList[0].CupRound);
					playerCup.generateCupSchedule(winningTeams);
				}
			}
		}
	}
}
