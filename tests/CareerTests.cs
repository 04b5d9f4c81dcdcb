/*
 * Drives the career flow through GameTest. Each test makes careers with NewCareer and restarts
 * with StartGame, which lands on the Careers scene. It then taps buttons and dialog choices by the
 * host's command strings and checks scene names, label texts and database rows. Count reads the
 * first row's n column as an int, so every counting query must alias its result n. Each test ends
 * by requiring that EngineHost recorded no exception.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CareerTests : GameTest {

	static string TextOf(string name) {
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static int Count(string sql, params object[] args) {
		return (int)Query(sql, args).Rows[0]["n"];
	}

	[Fact]
	public void SlotsShowSavedCareerAfterRestartAndLoadIt() {
		NewCareer("Sam");
		int id = Data.Player.PlayerId;
		// The restart goes back through the Initial scene, so the slots are read from the saved
		// data rather than from the live objects.
		StartGame();

		Assert.Equal("Careers", EngineHost.CurrentScene);
		Assert.Equal("Sam", TextOf("CareerText1"));
		Assert.Equal("Save Slot 2", TextOf("CareerText2"));
		Assert.Equal(1, Data.dealCalendarCounter);
		// The command names the object path, then after the colon the component and method whose
		// handler is run on it.
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Equal(id, Data.Player.PlayerId);
		Assert.Equal(1, Data.Player.GameTime.Year);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NewCareerRunsTheTutorialDrillsToWelcomeScreenAndHome() {
		// A first career played to Home and retired: the new career holds none of its match data.
		NewCareer("Sam");
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");
		LoadScene("Careers");
		// Suspend, then the dialog's second button, retires the first career (see the retire test
		// below), so the Careers scene moves on to the new-career screen.
		Tap("Canvas/SuspendButton1:CareerButtonController.onSuspendClick");
		Tap("DialogManager.secondButtonClicked");
		Tap("type playerCountryText England");
		// Without a name no career is made.
		Tap("UserInfoManager.onConfirmClick");
		Assert.Equal("UserInfoScreen", EngineHost.CurrentScene);
		Assert.Equal(0, Count("SELECT count(*) n FROM Player"));
		Tap("type playerNameText Sam");
		Tap("UserInfoManager.onConfirmClick");
		Assert.Equal("SkillActivity", EngineHost.CurrentScene);

		// The start button, then the contacts that end the Power, Passing and Dribbling drills.
		Tap("MatchActivityTutorialManager.SetSkillActivity");
		// Each contact calls BallManager.OnTriggerEnter on a drill's ball with the object it
		// reached; the two dribbling targets are touched in order.
		Tap("Activities/Power/Activity1/Ball:BallManager.OnTriggerEnter Activities/goalPost/GoalPostBackAndColliders/GoalLineTrigger");
		Tap("Activities/Passing/Activity1/Ball:BallManager.OnTriggerEnter Activities/Passing/Activity1/Target");
		Tap("Activities/Dribbling/Activity1/Ball:BallManager.OnTriggerEnter Activities/Dribbling/Activity1/DribbleTargets/1");
		Tap("Activities/Dribbling/Activity1/Ball:BallManager.OnTriggerEnter Activities/Dribbling/Activity1/DribbleTargets/2");

		Assert.Equal("WelcomeScreen", EngineHost.CurrentScene);
		int id = Data.Player.PlayerId;
		// The three drill rows with these ids must each hold 3 stars for the new player.
		Assert.Equal(3, Count("SELECT count(*) n FROM Player_Skill_Activity WHERE player_id = @p0 AND skill_activity_id IN (1, 16, 31) AND stars_achieved = 3", id));
		Assert.Equal((string)Query("SELECT T.team_name FROM Club_Contract C JOIN Team T ON T.team_id = C.team_id WHERE C.player_id = @p0", id).Rows[0]["team_name"], TextOf("clubName"));
		Assert.Equal("2 Yrs", TextOf("contractLength"));
		Assert.StartsWith("Last year position in League: ", TextOf("LastYearPositionInLeague"));
		// Every achievement row must have a matching row for this player.
		Assert.Equal(Count("SELECT count(*) n FROM Achievement"), Count("SELECT count(*) n FROM Player_Achievement WHERE player_id = @p0", id));
		Tap("GCSceneManager.switchScene Home");
		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RetireNoKeepsThePlayerAndYesDeletesAllItsRows() {
		NewCareer("Sam");
		int id = Data.Player.PlayerId;
		StartGame();

		Tap("Canvas/SuspendButton1:CareerButtonController.onSuspendClick");
		// The first button declines, so the career stays in slot 1 and stays active.
		Tap("DialogManager.firstButtonClicked");
		Assert.Equal("Sam", TextOf("CareerText1"));
		Assert.Single(Player.loadAllActivePlayers());

		Tap("Canvas/SuspendButton1:CareerButtonController.onSuspendClick");
		Tap("DialogManager.secondButtonClicked");
		// Every table whose create statement has "player_id " is checked, so a table added with
		// such a column is covered without being listed here.
		foreach (DataRow table in Query("SELECT name FROM sqlite_master WHERE type = 'table' AND sql LIKE '%player_id %'").Rows) {
			Assert.Equal(0, Count("SELECT count(*) n FROM " + table["name"] + " WHERE player_id = @p0", id));
		}
		// Match and Game_Time are counted on their own, and both must be empty too.
		Assert.Equal(0, Count("SELECT count(*) n FROM Match") + Count("SELECT count(*) n FROM Game_Time"));
		// Careers reloads and, with no career left, goes on to the new-career screen.
		Assert.Equal("UserInfoScreen", EngineHost.CurrentScene);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CareerWithoutFirstAchievementIsDroppedOnStart() {
		NewCareer("Sam");
		StartGame();
		// Ann is made by taps alone, without the newPlayerAchievements call that NewCareer adds,
		// so she lacks the first achievement.
		Tap("Canvas/CareerButton2:CareerButtonController.onClick");
		Tap("type playerNameText Ann");
		Tap("type playerCountryText Wales");
		Tap("UserInfoManager.onConfirmClick");
		int ann = Data.Player.PlayerId;
		// On this restart Ann's career is dropped: slot 2 goes back to its default label and her
		// League rows are removed.
		StartGame();

		Assert.Equal("Sam", TextOf("CareerText1"));
		Assert.Equal("Save Slot 2", TextOf("CareerText2"));
		Assert.Equal(0, Count("SELECT count(*) n FROM League WHERE player_id = @p0", ann));
		Assert.Single(Player.loadAllActivePlayers());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LoadingAFinishedSeasonStartsTheNextYear() {
		NewCareer("Sam");
		// Every match is marked completed before the restart, so the season is over when slot 1 is
		// loaded, and loading it moves the player and the current league on to year 2.
		Query("UPDATE Match SET is_completed = 1");
		StartGame();
		Tap("Canvas/CareerButton1:CareerButtonController.onClick");

		Assert.Equal("Home", EngineHost.CurrentScene);
		Assert.Equal(2, Data.Player.GameTime.Year);
		Assert.Equal(2, (int)Query("SELECT year FROM League WHERE is_current_league = 1").Rows[0]["year"]);
		Assert.Empty(EngineHost.Exceptions);
	}
}
