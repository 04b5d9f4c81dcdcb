using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The new-career screen: the player types a name and a country, and confirming creates the
/// career (the player and game time, skills, drills, relationships, store items, the first club
/// contract, the league and the cup), then goes on to the tutorial drills.
/// </summary>
public class UserInfoManager : MonoBehaviour {

	public static UserInfoManager instance { get; private set; }

	public Text playerNameText;
	public Text playerCountryText;

	void Awake() {
		instance = this;
	}

	public void generateLeagueScheduleDB(League league) {
		league.generateLeagueScheduleDB();
	}

	public void onConfirmClick() {
		string playerName = playerNameText.text.Trim();
		string playerCountry = playerCountryText.text.Trim();
		if (playerName.Length == 0 || playerCountry.Length == 0) {
			return;
		}

		Model.sqlDB.TransactionStart();
		Player player = new Player(playerName, Constants.Defaults.Player.AGE, playerCountry);
		player.insertNewPlayer();

		// Each skill keeps its own last trained time.
		foreach (Skill skill in Skill.loadAllSkills()) {
			GameTime lastTrainedTime = new GameTime(player.GameTime.Year, player.GameTime.Week);
			lastTrainedTime.insertNewTime();
			new PlayerSkill(skill, 0, lastTrainedTime).insertNewPlayerSkill(player.PlayerId);
		}
		// Level 1 of each skill is open with no stars, the rest are locked.
		foreach (SkillActivity skillActivity in SkillActivity.loadAllSkillActivities()) {
			new PlayerSkillActivity(skillActivity, skillActivity.Level == 1 ? 0 : -1).insertPlayerSkillActivity(player.PlayerId);
		}
		Dictionary<int, int> relationshipValues = new Dictionary<int, int> {
			{ Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID, Constants.Defaults.Player.MANAGER_RELATIONSHIP },
			{ Constants.DB.Relationships.TEAM_RELATIONSHIP_ID, Constants.Defaults.Player.TEAM_RELATIONSHIP },
			{ Constants.DB.Relationships.FANS_RELATIONSHIP_ID, Constants.Defaults.Player.FANS_RELATIONSHIP },
			{ Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID, Constants.Defaults.Player.GIRLFRIEND_RELATIONSHIP },
			{ Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID, Constants.Defaults.Player.SPONSORS_RELATIONSHIP },
		};
		foreach (Relationship relationship in Relationship.loadAllRelationships()) {
			new PlayerRelationship(relationship, relationshipValues[relationship.RelationshipId]).insertNewPlayerRelationship(player.PlayerId);
		}
		PlayerStoreItem.newPlayerStoreItems(player.PlayerId);

		// The career starts at the weakest club of the lowest division.
		Team team = Team.getNTeams(Model.getMaxValue("Team", "division"), 1, Constants.Country.ENGLAND)[0];
		team.insertNewPlayerTeam(player.PlayerId);
		new ClubContract(0, player, team, Constants.Defaults.Contract.MATCH_FEE, Constants.Defaults.Contract.GOAL_BONUS,
			Constants.Defaults.Contract.ASSIST_BONUS, Constants.Defaults.Contract.WIN_BONUS, Constants.Defaults.Contract.DURATION,
			player.GameTime.Year, Constants.Contract.ContractStatus.CURRENT).insertNewContract();
		League.newPlayerLeague(player, team);
		Cup.newPlayerCup(player, team);
		Model.sqlDB.TransactionCommit();

		GameStateManager.instance.getGameData().loadPlayer(player.PlayerId);
		GameStateManager.instance.saveGameState();
		GCSceneManager.switchSceneStatic("SkillActivity");
	}
}
