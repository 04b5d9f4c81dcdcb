/*
 * Exercises the skills overview and the training grid, playing drills through simulated kicks and
 * trigger taps and then reading stars and skill values back from the database. Stars are -1 for a
 * locked level and 0 for an unlocked one not yet played; a skill's value is the sum of its levels'
 * stars.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests : GameTest {

	/// <summary>
	/// A new career, then the Power training grid, as the skills screen's button switches to it.
	/// </summary>
	void OpenPowerGrid() {
		NewCareer();
		Tap("GCSceneManager.switchScene SkillTraining");
	}

	/// <summary>
	/// The kick drag, then a tap on the trajectory ball's centre (a tap off it kicks with no power,
	/// so the ball stays put: a miss). The landing-spot ghost ball of a real kick comes to rest.
	/// </summary>
	void Kick(bool onBall = true) {
		Tap("touch 100 400");
		Tap("GameActivitiesManager.dragStart");
		Tap("touch 100 250");
		Tap("GameActivitiesManager.onDrag");
		Tap("GameActivitiesManager.dragEnd");
		Tap(onBall ? "touch 0 0" : "touch 50 50");
		Tap("BallMovement.onBallTap");
		if (onBall) {
			Tap("BallToCalculateLandingSpot:Rigidbody.Sleep");
		}
	}

	/// <summary>
	/// Fires the ball's goal-line trigger directly, so a goal needs no real ball flight.
	/// </summary>
	void Goal(int level) {
		Tap("Activities/Power/Activity" + level + "/Ball:BallManager.OnTriggerEnter GoalLineTrigger");
	}

	/// <summary>
	/// Best stars saved for one skill activity: -1 locked, 0 unlocked and unplayed, else 1 to 3.
	/// </summary>
	static int Stars(int skillActivityId) {
		return (int)Query("SELECT stars_achieved FROM Player_Skill_Activity WHERE player_id = @p0 AND skill_activity_id = @p1",
			Data.Player.PlayerId, skillActivityId).Rows[0]["stars_achieved"];
	}

	/// <summary>
	/// Skill 1 is Power, the skill the Power grid trains.
	/// </summary>
	static int PowerValue() {
		return (int)Query("SELECT skill_value FROM Player_Skill WHERE player_id = @p0 AND skill_id = 1", Data.Player.PlayerId).Rows[0]["skill_value"];
	}

	[Fact]
	public void OverviewDrawsEachSkillBarAgainstThreeStarsALevel() {
		NewCareer();
		// Power 9, Dribbling 3 and Passing left at 0, with an overall rating of 13.
		Data.Player.PlayerSkills[1].SkillValue = 9;
		Data.Player.PlayerSkills[3].SkillValue = 3;
		Data.Player.SkillRating = 13;
		Tap("GCSceneManager.switchScene Skills");

		var skills = (SkillsSceneController)EngineHost.FindComponent("SkillsSceneController");
		// Each bar is the value over 45, the 15 levels of a grid × 3 stars.
		Assert.Equal(9 / 45f, skills.powerBarImage.GetComponent<Image>().fillAmount, 4);
		Assert.Equal(3 / 45f, skills.dribblingBarImage.GetComponent<Image>().fillAmount, 4);
		// An empty bar is drawn at the 0.06 floor (StatusBarController).
		Assert.Equal(0.06f, skills.passingBarImage.GetComponent<Image>().fillAmount, 4);
		Assert.Equal("9", skills.powerText.text);
		// The overall bar is the rating over 180, four times 45.
		Assert.Equal(13 / 180f, skills.skillsBarImage.GetComponent<Image>().fillAmount, 4);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GridCellOpensPowerLevelOneAndAGoalSavesStarsRaisesSkillAndUnlocksLevelTwo() {
		OpenPowerGrid();
		// Fifteen level cells in the Power grid.
		Assert.Equal(15, GameObject.Find("gridParentPanel").transform.childCount);
		int rating = Data.Player.SkillRating;
		Assert.Equal(-1, Stars(2));
		Tap("Power1:LevelCellController.onClick");

		Assert.Equal("SkillActivity", EngineHost.CurrentScene);
		// Starting a drill takes 10 bux (150 to 140) and 10 energy (100 to 90) and counts one
		// drill before the match.
		Assert.Equal(140, Data.Player.SilverCoins);
		Assert.Equal(90, Data.Player.Energy);
		Assert.Equal(1, Data.skillActivitiesCompletedBeforeMatch);
		Assert.Equal(1, Data.getPlayerSkillActivity().SkillActivity.Level);
		Assert.Equal("Power", Data.getPlayerSkillActivity().SkillActivity.Skill.SkillName);

		Kick();
		Goal(1);

		Assert.Equal("SkillTraining", EngineHost.CurrentScene);
		// A goal with no misses earns 3 stars and unlocks level 2 (-1 to 0), leaving level 3
		// locked.
		Assert.Equal(3, Stars(1));
		Assert.Equal(0, Stars(2));
		Assert.Equal(-1, Stars(3));
		// Power becomes the sum of its stars, 3, and the rating rises by the same 3, in memory and
		// in the database.
		Assert.Equal(3, PowerValue());
		Assert.Equal(rating + 3, Data.Player.SkillRating);
		Assert.Equal(rating + 3, (int)Query("SELECT skill_rating FROM Player WHERE player_id = @p0", Data.Player.PlayerId).Rows[0]["skill_rating"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EachMissCostsAStarAndLevelOneNeverRunsOutOfTries() {
		OpenPowerGrid();
		Tap("Power1:LevelCellController.onClick");
		Kick(false);
		Kick(false);
		Kick(false);
		// Three misses at level 1 do not end the drill.
		Assert.Equal("SkillActivity", EngineHost.CurrentScene);
		Kick();
		Goal(1);
		// Stars drop one per miss but stop at 1 at level 1: 3 - 3 would be 0, yet 1 is saved.
		Assert.Equal(1, Stars(1));
		Assert.Equal(0, Stars(2));

		Tap("Power2:LevelCellController.onClick");
		Kick(false);
		Kick();
		Goal(2);

		// One miss at level 2: 3 - 1 = 2 stars, and Power is 1 + 2 = 3.
		Assert.Equal(2, Stars(2));
		Assert.Equal(1 + 2, PowerValue());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThirdMissAboveLevelOneEndsTheDrillWithNothingGained() {
		NewCareer();
		// Setting 0 unlocks Power level 2 (id 2) and Defending level 2 (id 47) without playing
		// level 1.
		Query("UPDATE Player_Skill_Activity SET stars_achieved = 0 WHERE player_id = @p0 AND skill_activity_id IN (2, 47)", Data.Player.PlayerId);
		Tap("GCSceneManager.switchScene SkillTraining");
		Tap("Power2:LevelCellController.onClick");

		Kick(false);
		Kick(false);
		Assert.Equal("SkillActivity", EngineHost.CurrentScene);
		Kick(false);

		// The third miss above level 1 returns to the grid, saving no stars and no skill.
		Assert.Equal("SkillTraining", EngineHost.CurrentScene);
		Assert.Equal(0, Stars(2));
		Assert.Equal(-1, Stars(3));
		Assert.Equal(0, PowerValue());

		// In Defending a miss is the ball's contact with the bound; the teammate stands apart.
		Tap("GCSceneManager.switchScene SkillTraining4");
		Tap("Defending2:LevelCellController.onClick");
		string bound = "Activities/Defending/Activity2/Ball:BallManager.OnTriggerEnter Activities/Defending/Activity2/Bound";
		Tap(bound);
		Tap(bound);
		Assert.Equal("SkillActivity", EngineHost.CurrentScene);
		Tap(bound);

		Assert.Equal("SkillTraining4", EngineHost.CurrentScene);
		Assert.Equal(0, Stars(47));
		// PlayerSkills[4] is the Defending skill, which stays at 0 after the failed drill.
		Assert.Equal(0, Data.Player.PlayerSkills[4].SkillValue);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MyPlayerStoppedThenStartedRunsAgainTheSameWay() {
		NewCareer();
		Tap("GCSceneManager.switchScene SkillTraining4");
		Tap("Defending1:LevelCellController.onClick");
		// The drill's teammate wired as my player, the ball 2 in front of him (inside his run radius).
		var mate = GameObject.Find("Activities/Defending/Activity1/TeamMates/TeamMate1").GetComponent<PlayerManager>();
		mate.isPlayer = true;
		// The ball is placed 2 in front of the teammate, inside his run radius, so starting him
		// makes him run.
		mate.ball.transform.position = new Vector3(0, 0, 4);
		Animator animator = mate.GetComponent<Animator>();

		mate.startAllPlayers();
		// Three frames let the animator move into the run state.
		EngineHost.RunFrames(3);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("playerRunDown"));
		mate.stopAllPlayers();
		// Stopping switches the animator to turnDown straight away, before any frame runs.
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("turnDown"));
		mate.startAllPlayers();
		EngineHost.RunFrames(3);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("playerRunDown"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CellRefusesWithTooLittleBuxOrEnergyOrAfterTwoDrills() {
		OpenPowerGrid();
		// 9 bux is one short of the 10 a drill costs, so the cell refuses and nothing is charged.
		Data.Player.SilverCoins = 9;
		Tap("Power1:LevelCellController.onClick");
		Assert.Equal("SkillTraining", EngineHost.CurrentScene);
		Assert.Equal(9, Data.Player.SilverCoins);

		Data.Player.SilverCoins = 150;
		// 9 energy is one short of 10; neither bux nor the drill count change.
		Data.Player.Energy = 9;
		Tap("Power1:LevelCellController.onClick");
		Assert.Equal("SkillTraining", EngineHost.CurrentScene);
		Assert.Equal(9, Data.Player.Energy);
		Assert.Equal(150, Data.Player.SilverCoins);
		Assert.Equal(0, Data.skillActivitiesCompletedBeforeMatch);

		Data.Player.Energy = 100;
		// Two drills already done before the match; a third is refused with the limit message.
		Data.skillActivitiesCompletedBeforeMatch = 2;
		Tap("Power1:LevelCellController.onClick");
		Assert.Equal("SkillTraining", EngineHost.CurrentScene);
		Assert.Equal(150, Data.Player.SilverCoins);
		Assert.Contains(EngineHost.VisibleTexts(), t => t.Contains("more than 2 skill trainings"));
	}

	[Fact]
	public void TestingSceneTutorial1PlaysItsChanceThenLeaves() {
		NewCareer();
		Tap("GCSceneManager.switchScene Tutorial1");
		// The tutorial's label ends with "EASY-Shot1", the chance being played.
		Assert.Contains(EngineHost.VisibleTexts(), t => t.EndsWith("EASY-Shot1"));

		Kick();
		Tap("Shot1(Clone)/Ball:BallManager.OnTriggerEnter GoalLineTrigger");
		// The end of the goal animation is what leaves the scene and clears the tutorial step.
		Tap("goalTextFxAnimObject:AnimationEndController.onGameActivityAnimationEnd");

		Assert.NotEqual("Tutorial1", EngineHost.CurrentScene);
		Assert.Null(Data.currentMatchActivityTutorialStep);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BallRigShootsHarderEachTimeTheBallComesToRest() {
		StartGame();
		LoadScene("BallRig");
		Rigidbody ball = GameObject.Find("Ball").GetComponent<Rigidbody>();
		// The rig shoots the ball on load; each stop must bring a faster shot than the one before.
		float shot = ball.velocity.magnitude;
		for (int i = 0; i < 3; i++) {
			Tap("Ball:testSceneHandler.stopBall");
			Assert.True(ball.velocity.magnitude > shot);
			shot = ball.velocity.magnitude;
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
