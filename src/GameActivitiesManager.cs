/*
 * Runs the interactive football mini-games: skill activities chosen by skill name and level,
 * in-match activities drawn at random from prefab groups, and tutorial activities handed in from
 * outside. Setup goes through activtyStartup and init. In match mode init builds a cloned activity
 * and takes wind from match data; otherwise it sets up a skill activity with random wind. Touch
 * handlers on the drag panels turn a swipe into a power and a direction. The trajectory-ball click
 * routine adds lift and curl and launches the ball, and FixedUpdate then applies curl and wind,
 * moves the goalie and detects when the ball stops. OnBallCollisionEnter decides the outcome from
 * the tag of the collider hit. The result is then handed to match simulation, tutorial flow or
 * skill progress. The goalScored flag is shared by every path as a latch meaning "outcome already
 * decided", and onReset clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class GameActivitiesManager : MonoBehaviour
{
    #region Unity Editor Properties

    /// <summary>
    /// Name of a child group under this object, used to pick match activities after the opening
    /// weeks and written into analytics keys.
    /// </summary>
    public string activityLevel = "VERYEASY";
    /// <summary>
    /// Overwritten with the skill name in skill mode. It is compared against "Passing", "Power",
    /// "Heading", "Dribbling", "Defending" and "PEN" to choose panels, power formulas and
    /// commentary.
    /// </summary>
    public string activityType = "Passing";
    public int activityId = 1;

    /// <summary>
    /// Launch speed set by the drag handlers. The click routine multiplies it with direction to get
    /// the ball's launch velocity.
    /// </summary>
    public float power = 10f;
    /// <summary>
    /// Launch direction on the pitch plane, taken from the swipe in dragEnd and then tilted by the
    /// click routine.
    /// </summary>
    public Vector3 direction = new Vector3(0f,0f,1f);
    /// <summary>
    /// Grown by the shoe swing percentage in initializeMatchActivity and
    /// initializeTutorialActivity.
    /// </summary>
    public int torquePower = 5;
    /// <summary>
    /// Sideways force per unit of forward speed that FixedUpdate adds while the ball flies. The
    /// click routine sets it from how far off-centre the ball was tapped.
    /// </summary>
    public Vector3 torqueDirection = new Vector3(0f,0f,0f);
    /// <summary>
    /// Selects the match path in init, collision handling, stop detection and end-of-activity flow.
    /// </summary>
    public bool isMatchActivity = false;
    /// <summary>
    /// Makes collision and stop handling behave like match mode, but without writing commentary or
    /// match data.
    /// </summary>
    public bool isTutorialActivity = false;

    public GameObject commentaryPanel;

    #endregion Unity Editor Properties

    #region Class Members

    /// <summary>
    /// Clone of the match or tutorial activity prefab now being played. Replays rebuild it from its
    /// uncloned sibling.
    /// </summary>
    private GameObject matchActivityGO;
	/// <summary>
	/// Panel that onReset switches back on, so the right input surface returns after each try.
	/// </summary>
	private GameObject currentlyUsedDragPanel;

    /// <summary>
    /// Launch velocity of the current shot. FixedUpdate uses its normalised form to measure how
    /// much of the present velocity is still along the shot.
    /// </summary>
    private Vector3 initialVelocityVector = new Vector3(1f, 1f, 1f);
    private const float GOALIE_JUMP_MAX = 2f;
    private const string ACTIVITY_BALL_NAME = "Ball";
    /// <summary>
    /// Number of lives in a skill activity. A try count reaching it ends the activity, and it also
    /// bounds the indexes into lifeCancelObjects.
    /// </summary>
    private const int TOTAL_TRIES = 3;

    private Color32 WHITE = new Color32 (255, 255, 255, 255);
    private Color32 YELLOW = new Color32 (255, 255, 0, 255);
    /// <summary>
    /// The kick arrow is tinted from WHITE toward this colour as the drag grows.
    /// </summary>
    private Color32 DullYELLOW = new Color32 (255, 234, 64, 255);

	/// <summary>
	/// Outcome handed to the match simulator. It starts each activity as FAILURE and is raised by
	/// collision handling.
	/// </summary>
	public MyMatchData.ActivityResult matchActivityResult;

    public MyMatchData.ActivityType matchActivityType;

    public GameObject freeReplayActivityPanel;
    public GameObject replayActivityPanel;
    public UnityEngine.UI.Text replayActivityPanelPriceButtonText;

    /// <summary>
    /// Filled in initializeActivity with obstacles whose ObstacleManager reports isMoving. They are
    /// frozen when a drag ends and restarted when the ball is launched.
    /// </summary>
    private List<GameObject> movingObstacles = new List<GameObject>();

    /// <summary>
    /// Holds the activity's players. Its first child, or the second when the first is tagged
    /// Goalie, carries the PlayerManager that starts, stops and resets them.
    /// </summary>
    private Transform matchActivityPlayerContainerPanel;

    /// <summary>
    /// Lerp fraction per physics step for the goalie's normal tracking; the value comes from the
    /// ball's BallManager.
    /// </summary>
    private float goalieSpeed = 0.05f;
    /// <summary>
    /// Lerp fraction per physics step while the goalie is diving.
    /// </summary>
    private float goalieDiveSpeed = 0.1f;
    /// <summary>
    /// Seconds since launch. The goalie does not move until it passes 0.3.
    /// </summary>
    private float goalieReactionTime;
    public HUDPanelController hudScript;
    public Transform hudPanel;

    public float dribbleSpeed = 0.2f;

    public GameObject BallToCalculateLandingSpot;

    private PlayerSkillActivity playerSkillActivity;
    /// <summary>
    /// Failed tries so far in a skill activity. STARS_PER_SKILL_LEVEL minus this gives the stars
    /// earned, and minus one gives the life icon to cross out.
    /// </summary>
    private int currentTry;
    /// <summary>
    /// Stops the dribble timer and target checks from firing a win or loss a second time.
    /// </summary>
    private bool activityFinished;
    private Camera activityCamera;
    private GameObject currentActivity;
    private GameObject activityBall;
    private Vector3 ballInitialPosition;
    /// <summary>
    /// Latch meaning the result is settled. It stops FixedUpdate early and blocks most collision
    /// branches from scoring again until onReset clears it.
    /// </summary>
    private bool goalScored;
    /// <summary>
    /// Set when a team-mate receives the pass and shoots on. Later goals then count as assists, and
    /// failures show the pass text instead of the fail text.
    /// </summary>
    private bool isAssist;
    /// <summary>
    /// True while a launched ball is being tracked. FixedUpdate applies curl and wind and watches
    /// for the ball to stop only while it is set.
    /// </summary>
    private bool startRot;

    public GameObject goalie;
    public GameObject goalPost;
    private Vector3 goalieInitialPosition;
    /// <summary>
    /// Goalie movement flags: dive locks the motion to one side, goalieBall marks a caught ball,
    /// diveComplete and goalieJump pause tracking until the matching animation events or
    /// goalieReset clear them.
    /// </summary>
    private bool dive;
    private bool goalieBall;
    private bool diveComplete;
    private bool diveRight;
    private bool goalieJump;

    private BallManager activityBallManager;
    private Rigidbody activityBallRigidbody;
    /// <summary>
    /// Passed by reference to showTrajectoryBall, which may change it for later tries.
    /// </summary>
    private BallManager.BallType nonmatchBallTrajectoryType;

    public GameObject trajectoryBallPanel;
    public BallMovement ballTrajectoryScript;
    public GameObject ballKickPanel;
    public GameObject DragPanel;
    public GameObject swingBall;
    public GameObject swingBallClickListener;
    public GameObject swingBallShadow;
    public GameObject bangPrefab;
    public GameObject markerPrefab;

    private Vector3 swingBallInitialLocalPos;
    private Quaternion swingBallInitialRot;
    private Vector3 swingBallFrom;
    private Vector3 swingBallTo;
    private Vector2 swingBallDeadBallPos;

    /// <summary>
    /// Touch positions with screen y moved into z and y zeroed. Screen x then maps to pitch x and
    /// screen y to pitch z, so differences can be used as pitch directions.
    /// </summary>
    private Vector3 firstPos;
    private Vector3 secondPos;
    /// <summary>
    /// Longest drag in pixels during the current gesture, never below 60. The drag length is
    /// divided by it to get a 0–1 shot scale.
    /// </summary>
    private float maxMagnitude;
    private Vector3 shootDirection;
    private float shootPower;
    /// <summary>
    /// Whether the trajectory ball was actually tapped. The goalie only reacts to a struck ball.
    /// </summary>
    private bool swingBallClicked;

    public GameObject goalCollisionAnimObject;
    public GameObject goalTextFxAnimObject;
    public GameObject passTextFxAnimObject;
    public GameObject assistTextFxAnimObject;
    public GameObject failTextFxAnimObject;
    public GameObject goalieFailedTextAnimObj;
    public GameObject passSimpleTextFxAnimObject;
    public GameObject offsideTextFxAnimObject;
    /// <summary>
    /// One cross-out object per life, indexed by currentTry minus one.
    /// </summary>
    public GameObject[] lifeCancelObjects;
    public GameObject goalPostBackNet;

    /// <summary>
    /// Wind direction on the pitch, with x and z in -1..1 and not normalised. In flight it is
    /// multiplied into the wind force.
    /// </summary>
    private Vector3 airDirection;
    public GameObject airDirectionArrow;
    public Text windSpeedText;
    public GameObject windPanel;

    public GameObject dribbleDragPanel;
    public float dragStartTime;
    public float dragEndTime;
    /// <summary>
    /// Default length of the dribble timer. initializeActivity replaces it with the value from the
    /// activity's BallManager.
    /// </summary>
    private float dribbleActivityTotalTime = 10f;
    private float dribbleActivityRemainingTime;
    public Image dribbleTimeBarImage;
    private int totalDribbleTargets;
    /// <summary>
    /// Dribble targets touched in numeric order so far. The activity is won when this equals
    /// totalDribbleTargets.
    /// </summary>
    private int targetsAchieved;
    /// <summary>
    /// Cones knocked over. Each one costs a life, and the count is copied into currentTry.
    /// </summary>
    private int conesDisturbed;
    /// <summary>
    /// Lets Update run the dribble countdown. It is set by the first dribble or defending drag.
    /// </summary>
    private bool timerStart;

    public GameObject defendingDragPanel;
    /// <summary>
    /// Set only when a defending drag begins on or near the ball. Drags that start elsewhere are
    /// ignored at drag end.
    /// </summary>
    private bool defendingDragOnBall;
    public GameObject countDownPanel;
    private Vector3 defendingKickDirection;
    private float defendingBallSpeed;
    /// <summary>
    /// Holds the defending team-mates. Its first child's PlayerManager starts, stops and resets
    /// them.
    /// </summary>
    private Transform defendingTeamMateContianerPanel;

    public GameObject kickDirectionArrow;
    public GameObject ballIndicator;
    public GameObject dragStartIndicator;
    public LineRenderer ballTrajectoryLineRenderer;
    public SpriteRenderer ballTrajectorySpriteRenderer;

    /// <summary>
    /// Shoe bonuses in percent, read from the player's bought shoes or fixed at 10 for tutorials.
    /// </summary>
    private int shoesPaceFactor;
    private int shoesPowerFactor;
    private int shoesSwingFactor;
    /// <summary>
    /// Player's power skill value. dragEnd divides it by the power factor to scale shot power.
    /// </summary>
    public int powerSkill;
    private int dribbleSkill;
    private int passSkill;
    private float windSpeed;

    /// <summary>
    /// Keys of the form "group,type,name" for match activities already picked. Later random picks
    /// skip them so an activity does not repeat within this manager's lifetime.
    /// </summary>
    private List<string> activitiesPlayed;
    #endregion Class Members

    #region Start, Update and helper methods

    /// <summary>
    /// Sets up a skill activity. It reads the selected player skill activity, switches on the child
    /// named "Activity" plus the level under the group named after the skill, and binds the ball,
    /// camera and drag panel that the other handlers use.
    /// </summary>
    private void initializeActivity()
    {
        this.playerSkillActivity = GameStateManager.instance.getGameData().getPlayerSkillActivity();
        this.activityType = this.playerSkillActivity.SkillActivity.Skill.SkillName;
        this.activityId = this.playerSkillActivity.SkillActivity.Level;

        // The hierarchy must contain a child named after the skill and under it one named
        // "Activity<level>"; both lookups are dereferenced without a null check.
        Transform activityParentGO = this.transform.FindChild(this.activityType);

        this.currentActivity = activityParentGO.FindChild("Activity" + this.activityId).gameObject;

        // Published in game data so other screens can reach the activity now shown.
        GameStateManager.instance.getGameData().skillTutorialActivityGO = this.currentActivity;

        // Ball Trajectory Script 
        ballTrajectoryScript.currentActivityObject = this.currentActivity;

        //Set obstacles
        Transform obstacles = this.currentActivity.transform.FindChild("Obstacles");
        if (obstacles != null)
        {
            foreach (Transform obstacle in obstacles)
            {
                // Every child of "Obstacles" must carry an ObstacleManager. Only those that move
                // are kept, so stopMovingObstacles and startMovingObstacles leave static ones
                // alone.
                if (obstacle.GetComponent<ObstacleManager>().isMoving)
                {
                    this.movingObstacles.Add(obstacle.gameObject);
                }
            }
        }
        
        // Only Power and Heading use a goalie and goal. Other skills hide them, but the goalie
        // object stays referenced, so goalie calls elsewhere still find it.
        if (this.activityType.Equals("Power") || 
            this.activityType.Equals("Heading"))
        {
            this.goalie.SetActive(true);
            this.goalPost.SetActive(true);
            // Saved so goalieReset can put the keeper back after every try.
            this.goalieInitialPosition = this.goalie.transform.position;
        }
        else
        {
            this.goalie.SetActive(false);
            this.goalPost.SetActive(false);
        }

        this.currentActivity.SetActive (true);
		this.activityBall = this.currentActivity.transform.FindChild (GameActivitiesManager.ACTIVITY_BALL_NAME).gameObject;
		this.activityBallManager = this.activityBall.GetComponent<BallManager> ();
		this.activityBallRigidbody = this.activityBall.GetComponent<Rigidbody> ();
		// Raising the sleep threshold lets the rigidbody go to sleep at a higher energy, so a
		// rolling ball comes to rest sooner.
		this.activityBallRigidbody.sleepThreshold = 0.4f;

		// Each reset puts the ball back here.
		this.ballInitialPosition = this.activityBall.transform.position;
        this.nonmatchBallTrajectoryType = this.activityBallManager.ballType;

        this.goalieSpeed = this.activityBallManager.goalieSpeed;
        this.goalieDiveSpeed = this.activityBallManager.goalieDiveSpeed;
        // The chained assignment sets both remaining and total time to the activity's value, so
        // the time bar starts full.
        dribbleActivityRemainingTime = dribbleActivityTotalTime = this.activityBallManager.dribbleActivityTotalTime;
        defendingBallSpeed = this.activityBallManager.defendingBallSpeed;
        defendingKickDirection = this.activityBallManager.defendingKickDirection;
        
		GameObject cameraObjectGO = UtilsGeneral.findChildByTag (this.currentActivity, "MainCamera");
		if (cameraObjectGO != null) {
			this.activityCamera = cameraObjectGO.transform.GetComponent<Camera> ();
		}

        this.currentlyUsedDragPanel = this.DragPanel;

        // Each skill type uses a different input surface. currentlyUsedDragPanel records which one
        // onReset must switch back on.
        if (this.activityType.Equals("Dribbling"))
		{
			this.dribbleDragPanel.SetActive(true);
            this.windPanel.SetActive(false);
            this.DragPanel.SetActive (false);
			// The number of children under "DribbleTargets" is the number of targets needed to
			// win.
			this.totalDribbleTargets = this.currentActivity.transform.FindChild ("DribbleTargets").childCount;
			this.currentlyUsedDragPanel = this.dribbleDragPanel;
		} 
        else if (this.activityType.Equals("Power") || 
                 this.activityType.Equals("Passing") || 
                 this.activityType.Equals("Heading"))
        {
			this.DragPanel.SetActive (true);
			this.currentlyUsedDragPanel = this.DragPanel;
			this.dribbleDragPanel.SetActive (false);
            this.windPanel.SetActive(true);
		} 
        else if (this.activityType.Equals("Defending"))
		{
			this.defendingTeamMateContianerPanel = this.currentActivity.transform.FindChild ("TeamMates");
			this.DragPanel.SetActive (false);
			this.dribbleDragPanel.SetActive (false);
            this.windPanel.SetActive(true);
            this.defendingDragPanel.SetActive(false);
			this.currentlyUsedDragPanel = this.defendingDragPanel;
			// Defending uses a lower sleep threshold than the 0.4 set above, so the ball keeps
			// moving to a lower speed before it sleeps.
			this.activityBallRigidbody.sleepThreshold = 0.26666668f;
			// On defending levels above one the countdown animation starts at once. Level one does
			// not trigger it here.
			if(this.activityId != 1)
			{
				this.countDownPanel.GetComponent<Animator>().SetTrigger("start");
			}

        }

        // Dribbling levels up to 3 hide the time bar. onDribbleDragStart uses the same test to
        // keep the timer off, so these levels have no time limit.
        if(this.playerSkillActivity != null && 
           this.playerSkillActivity.SkillActivity.Skill.SkillId == Constants.DB.Skills.DRIBBLING_SKILL_ID && 
           this.playerSkillActivity.SkillActivity.Level <= 3)
        {
            this.dribbleTimeBarImage.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.dribbleTimeBarImage.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts a defending try. It enables the defending drag panel, launches the ball along the
    /// activity's kick direction at its configured speed, and sets startRot so FixedUpdate watches
    /// for the ball stopping.
    /// </summary>
    public void startDefendingActivity()
	{
		this.defendingDragPanel.SetActive(true);
		this.activityBallRigidbody.velocity = this.defendingKickDirection * this.defendingBallSpeed;
		this.startRot = true;
	}

    /// <summary>
    /// Builds the match activity to play. With no argument it draws a random unplayed template from
    /// the current group and clones it. When given the clone being replayed, it finds that clone's
    /// template sibling, destroys the clone and clones the template again. It then binds ball,
    /// goalie, camera and panels and records analytics.
    /// </summary>
    private void initializeMatchActivity(GameObject matchActivityToShow = null, bool isReplay = false)
	{
        this.isAssist = false;
        this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;

        // The commentary dialog is hidden while the activity is on screen;
        // onContinueMatchButtonClicked shows it again.
        GCSceneManager.ShowDialog(commentaryPanel, false);

        // Cleared here and set again by the pass and failure outcomes that feed the next match
        // chance.
        GameStateManager.instance.getGameData().MyMatchData.nextChanceBias = 0;

        this.shoesPaceFactor = 0;
        this.shoesPowerFactor = 0;
        this.shoesSwingFactor = 0;

        //first shoes item of player is the best one for now
        PlayerStoreItem playerItem = 
            PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, 
                ItemCategories.shoes);

        if (playerItem != null)
        {
            this.shoesPaceFactor = playerItem.ItemProperties["speed"];
            this.shoesPowerFactor = playerItem.ItemProperties["power"];
            this.shoesSwingFactor = playerItem.ItemProperties["swing"];
        }
        
        // The increase is floored to a whole number before being added, so with dribbleSpeed 0.2 a
        // combined factor below 5 adds nothing. Because of the +=, each call builds on the value
        // left by the previous one.
        this.dribbleSpeed += (int)System.Math.Floor((dribbleSkill / GameStateManager.instance.getGameData().MyMatchData.maxDribblingSkillLevel + this.shoesPaceFactor / 100f) * this.dribbleSpeed);

		// For example torquePower 5 with a 20 percent swing bonus gives floor(1.0) = 1, so it
		// becomes 6. It also compounds across calls.
		this.torquePower += (int)System.Math.Floor ((this.shoesSwingFactor/100f) * this.torquePower);

		GameObject activityGO;
        string activityKey;
        // While the player's game time is at most three weeks, match activities come from the
        // "VERYEASYINIT" group instead of the configured level.
        if (isMatchActivity && GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() <= 3)
		{
			activityGO = this.transform.FindChild("VERYEASYINIT").gameObject.transform.FindChild(this.activityType).gameObject;
            // Prefix for activitiesPlayed keys. The same template name under different groups is
            // therefore tracked separately.
            activityKey = "VERYEASYINIT," + this.activityType + ",";
		}
		else
		{
			activityGO = this.transform.FindChild(this.activityLevel).gameObject.transform.FindChild(this.activityType).gameObject;
            activityKey = this.activityLevel + "," + this.activityType + ",";
		}

        if (matchActivityToShow == null)
        {
            // Picks a random child of the group as a candidate template.
            GameObject matchActivityGOToFind = activityGO.transform.GetChild(CommonUtils.getNextRandomInt(0, activityGO.transform.childCount)).gameObject;
            if(GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() <= 3 && isMatchActivity)
            {
                //In the opening weeks dribbling activities are not shown
                while(matchActivityGOToFind.name.Contains("_DRIB") || this.activitiesPlayed.Contains(activityKey + matchActivityGOToFind.name))
                {
                    matchActivityGOToFind = activityGO.transform.GetChild(CommonUtils.getNextRandomInt(0, activityGO.transform.childCount)).gameObject;
                }
            }

            // Redraws until the candidate's key has not been played before. The group needs at
            // least one unplayed child for this loop to finish.
            while(this.activitiesPlayed.Contains(activityKey + matchActivityGOToFind.name))
            {
                matchActivityGOToFind = activityGO.transform.GetChild(CommonUtils.getNextRandomInt(0, activityGO.transform.childCount)).gameObject;
            }
            // Recorded now so the next random pick avoids this template.
            this.activitiesPlayed.Add(activityKey + matchActivityGOToFind.name);

            // The template is left untouched and a clone under the same parent is what gets
            // played. Unity appends "(Clone)" to the clone's name, which the replay path and the
            // analytics rely on.
            this.matchActivityGO = GameObject.Instantiate(matchActivityGOToFind);
            this.matchActivityGO.transform.SetParent(matchActivityGOToFind.transform.parent);
        }
        else
        {
            // Strips the "(Clone)" suffix to find the untouched template sibling, so "X(Clone)"
            // leads back to "X". The old clone is then destroyed and a fresh copy made.
            GameObject matchActivityGOToFind = matchActivityToShow.transform.parent.FindChild(matchActivityToShow.name.Substring(0, matchActivityToShow.name.Length - "(Clone)".Length)).gameObject;
            GameObject.Destroy(matchActivityToShow);

            this.matchActivityGO = GameObject.Instantiate(matchActivityGOToFind);
            this.matchActivityGO.transform.SetParent(matchActivityGOToFind.transform.parent);
        }

        this.matchActivityPlayerContainerPanel = UtilsGeneral.findChildByTag (this.matchActivityGO, "PlayerContainerPanel").transform;
        if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
        {
            // The player PlayerManager sits on the first child unless that child is the goalie, in
            // which case it is on the second. The same rule is repeated wherever players are
            // started or stopped.
            if(!this.matchActivityPlayerContainerPanel.GetChild (0).tag.Equals("Goalie"))
            {
                this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().resetAll();
            }
            else if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
            {
                this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().resetAll();
            }
        }

		this.matchActivityGO.SetActive(true);
        
        // Ball Trajectory Script 
        ballTrajectoryScript.currentActivityObject = this.matchActivityGO;

		this.activityBall = UtilsGeneral.findChildByTag (this.matchActivityGO, "ActivityBall");
		this.activityBallManager = this.activityBall.GetComponent<BallManager> ();
		this.activityBallRigidbody = this.activityBall.GetComponent<Rigidbody> ();

        // The goalie reference is only replaced when the new activity has one. Otherwise the
        // previous goalie object stays referenced.
        GameObject goalie = UtilsGeneral.findChildByTag(this.matchActivityPlayerContainerPanel.gameObject, "Goalie");
        if(goalie != null)
        {
            this.goalie = goalie;   
        }

		this.activityBallRigidbody.sleepThreshold = 0.4f;

		// Start positions are only captured on a fresh pick. A replay keeps the positions recorded
		// when the activity was first loaded.
		if (matchActivityToShow == null) 
        {
			this.ballInitialPosition = this.activityBall.transform.position;
			if (this.goalie != null) 
            {
				this.goalieInitialPosition = this.goalie.transform.position;
			}
		}

        this.goalieSpeed = this.activityBallManager.goalieSpeed;
        this.goalieDiveSpeed = this.activityBallManager.goalieDiveSpeed;
        this.defendingBallSpeed = this.activityBallManager.defendingBallSpeed;
        this.defendingKickDirection = this.activityBallManager.defendingKickDirection;

        GameObject cameraObjectGO = UtilsGeneral.findChildByTag (this.matchActivityGO, "MainCamera");
        if (cameraObjectGO != null) 
        {
			this.activityCamera = cameraObjectGO.transform.GetComponent<Camera> ();
		}

        // The normal kick panel is the default. Activities whose name contains "_DRIB" switch to
        // the dribble panel, which also hides the wind display.
        this.currentlyUsedDragPanel = this.DragPanel;
        this.currentlyUsedDragPanel.SetActive(true);

		this.dribbleDragPanel.SetActive(false);
		this.defendingDragPanel.SetActive(false);

        if(this.matchActivityGO.name.Contains("_DRIB"))
		{
			this.dribbleDragPanel.SetActive(true);
            this.windPanel.SetActive(false);
            this.DragPanel.SetActive (false);
			this.defendingDragPanel.SetActive (false);
            this.currentlyUsedDragPanel = this.dribbleDragPanel;
			this.totalDribbleTargets = this.matchActivityGO.transform.FindChild ("DribbleTargets").childCount;
		} 
        else
        {
            this.windPanel.SetActive(true);
        }

        //Analytics to record match activity play
        if (this.activityLevel != null && this.matchActivityGO != null)
        {
            // Analytics uses the template name, so the "(Clone)" suffix is removed when present.
            string matchActivityGoName = (this.matchActivityGO.name.Contains("(Clone)")) ? 
                this.matchActivityGO.name.Substring(0, this.matchActivityGO.name.Length - "(Clone)".Length) : this.matchActivityGO.name;
            if (isReplay)
            {
                GameAnalytics.NewDesignEvent("PlayerMatchActivity:" + this.activityLevel + ":" + this.activityType + ":" + matchActivityGoName + ":Fail_Replay");
                // The replay count feeds the replay price exponent. It goes up by one per paid
                // replay and is capped at 3, so a fourth replay costs the same as the third.
                GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount = 
                    System.Math.Min(++GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount, 3);
            }
            else
            {
                GameAnalytics.NewDesignEvent("PlayerMatchActivity:" + this.activityLevel + ":" + this.activityType + ":" + matchActivityGoName);
                // A fresh activity resets the replay count to 1 and re-initialises the trajectory
                // script's ball behaviour. Replays skip both.
                GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount = 1;
                this.ballTrajectoryScript.initializeBallBehavior();
            }
        }
    }

    /// <summary>
    /// Sets the wind for a match activity. The match data holds wind speed and direction for the
    /// whole match. A negative speed means none has been rolled yet, so one is rolled and stored.
    /// Otherwise the stored direction is reused, reversed in the second half unless a substitution
    /// has been used.
    /// </summary>
    private void initializeMatchWindFactor()
    {
        // In the first week the speed is forced to 0. That is not negative, so no random wind is
        // rolled, and 0 also turns off the wind force in FixedUpdate.
        if(GameStateManager.instance.getGameData().isFirstWeek())
        {
            //In week 1 there is no wind
            GameStateManager.instance.getGameData().MyMatchData.windSpeed = 0;
        }

        if(GameStateManager.instance.getGameData().MyMatchData.windSpeed >= 0)
        {
            //wind at the halftime change its direction, once the substitution is made the directions reverts back
            if(GameStateManager.instance.getGameData().MyMatchData.isFirstHalf || GameStateManager.instance.getGameData().MyMatchData.isSubUsed)
            {
                this.airDirection = GameStateManager.instance.getGameData().MyMatchData.windDirection;
            }
            else
            {
                this.airDirection = GameStateManager.instance.getGameData().MyMatchData.windDirection * -1;
            }
        }
        else
        {
            //wind factor
            GameStateManager.instance.getGameData().MyMatchData.windSpeed = 
                CommonUtils.getNextRandomInt(0, (int)UtilsGeneral.normalize(0f, 25f, 10f, 30f, GameStateManager.instance.getGameData().Player.StarRating))/ 100f;

            // Each component is a random tenth in the -1 to 1 range. The vector is not normalised,
            // so diagonal wind pushes harder than wind along one axis.
            float randomX = CommonUtils.getNextRandomInt(-10, 10)/10f;
            float randomZ = CommonUtils.getNextRandomInt(-10, 10)/10f;
            this.airDirection = new Vector3(randomX, 0, randomZ);
            GameStateManager.instance.getGameData().MyMatchData.windDirection = this.airDirection;
        }

        //to display on arrow
        float rad = Mathf.Atan2(0 * airDirection.z - 1 * airDirection.x, 0 * airDirection.x + 1 * airDirection.z);
        float angle = Mathf.Rad2Deg * rad;
        this.airDirectionArrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // The stored speed is shown times 100 with no decimals, so 0.2 appears as "20 Km/Hr".
        this.windSpeedText.text = LanguageManager.instance.formatString("{0} Km/Hr", 
            (GameStateManager.instance.getGameData().MyMatchData.windSpeed*100).ToString("F0"));
    }

    /// <summary>
    /// Rolls a random wind for skill activities. It uses the same direction and speed formulas as
    /// the match version but keeps the speed in this object's windSpeed instead of match data.
    /// </summary>
    private void initializeWindFactor()
    {
        float randomX = CommonUtils.getNextRandomInt(-10, 10)/10f;
        float randomZ = CommonUtils.getNextRandomInt(-10, 10)/10f;
        this.airDirection = new Vector3(randomX, 0, randomZ);
        //to display on arrow
        float rad = Mathf.Atan2(0 * airDirection.z - 1 * airDirection.x, 0 * airDirection.x + 1 * airDirection.z);
        float angle = Mathf.Rad2Deg * rad;
        this.airDirectionArrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        this.windSpeed = CommonUtils.getNextRandomInt(0, (int)UtilsGeneral.normalize(0f, 25f, 10f, 30f, GameStateManager.instance.getGameData().Player.StarRating))/ 100f;
        this.windSpeedText.text = LanguageManager.instance.formatString("{0} Km/Hr", (this.windSpeed*100).ToString("F0"));
    }

    /// <summary>
    /// When the previous scene was "UserInfoScreen" nothing is set up here, and activtyStartup has
    /// to be called from outside.
    /// </summary>
    private void Start () 
	{
        if(!GameStateManager.instance.getLastLoadedLevel().Equals("UserInfoScreen"))
        {
            this.activtyStartup();
        }
    }

    /// <summary>
    /// Captures the swing ball's starting pose and reads the player's power, passing and dribbling
    /// skills. It then runs init everywhere except the "Match", "Tutorial" and "Tutorial1" scenes,
    /// which set up their activities through other calls.
    /// </summary>
    public void activtyStartup()
    {
        this.swingBallInitialLocalPos = this.swingBall.transform.localPosition;
        this.swingBallInitialRot = this.swingBall.transform.rotation;

        if (GameStateManager.instance.getGameData() != null && GameStateManager.instance.getGameData().Player != null)
        {
            this.powerSkill = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue;
            this.passSkill = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue;
            this.dribbleSkill = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue;
        }

        if (!SceneManager.GetActiveScene().name.Equals("Match"))
        {
            if (!SceneManager.GetActiveScene().name.Equals("Tutorial"))
            {
                if (!SceneManager.GetActiveScene().name.Equals("Tutorial1"))
                {
                    this.init();
                }
            }
        }

        // Each startup begins with an empty history of played match activities.
        this.activitiesPlayed = new List<string>();
    }

    /// <summary>
    /// Common entry point that clears the landing marker and click flag, then builds either a match
    /// activity, resets it and applies match wind, or a skill activity with random wind.
    /// </summary>
    public void init()
    {
        this.resetLandingPoint();
        this.generalReset();

        //This method is used for match activity, skill activities and activity in tutorial very first weeks
        if(this.isMatchActivity)
        {
            this.initializeMatchActivity(null, false);
            this.onReset();
        
            this.initializeMatchWindFactor();
        }
        else
        {
            this.initializeActivity();
            this.initializeWindFactor();
        }
    }

    /// <summary>
    /// Runs the dribble countdown. The time bar fill is remaining over total, so 2.5 s left of 10 s
    /// shows 0.25. On reaching zero the activity is lost, and activityFinished stops this from
    /// firing again.
    /// </summary>
    private void Update()
    {
        if (this.activityType.Equals("Dribbling") && 
            !activityFinished && 
            this.timerStart)
        {
            this.dribbleActivityRemainingTime -= Time.deltaTime;
            dribbleTimeBarImage.fillAmount = this.dribbleActivityRemainingTime/dribbleActivityTotalTime;

            if (this.dribbleActivityRemainingTime <= 0)
            {
                this.dribbleActivityLost();
                this.activityFinished = true;
            }
        }
    }

    /// <summary>
    /// Physics step handling, in order: bail out once the result is settled, move the ball marker,
    /// fail a ball that leaves the camera view, recover a ball that falls below the pitch, handle a
    /// ball in flight, then move the goalie.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.goalScored)
        {
            return;
        }

        // The ground marker is placed under a stationary ball, but it is switched off straight
        // after, so it stays hidden on each step.
        if (this.activityBall != null && this.activityBallRigidbody.velocity.magnitude == 0f)
        {
            this.ballIndicator.transform.position = new Vector3(this.activityBall.transform.position.x, 0.01f, this.activityBall.transform.position.z);
        }
        this.ballIndicator.SetActive(false);

        // The camera view is found by converting the screen corners to viewport space. In match
        // and tutorial mode, a ball outside these bounds ends the activity as a failure.
        if ((this.isMatchActivity || this.isTutorialActivity) && this.activityCamera != null && this.activityBall != null)
        {
            Vector3 ballViewportPos = this.activityCamera.WorldToViewportPoint(this.activityBall.transform.position);
            Vector3 viewportMin = this.activityCamera.ScreenToViewportPoint(new Vector3(0f, 0f, 0f));
            Vector3 viewportMax = this.activityCamera.ScreenToViewportPoint(new Vector3(Screen.width, Screen.height, 0f));
            if (ballViewportPos.x > viewportMax.x || ballViewportPos.x < viewportMin.x || 
                ballViewportPos.y < viewportMin.y || ballViewportPos.y > viewportMax.y)
            {
                LoggingUtils.Log("Ball Out of Camera View: " + ballViewportPos);
                this.goalScored = true;
                this.activityBallManager.stopBall(false);
                if (this.isMatchActivity)
                {
                    GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Fail;
                }
                this.matchActivityEnd();
                return;
            }
        }

        // A ball below y = 0 has left the pitch. Match and tutorial replay the same activity at no
        // cost, Defending restarts its try, and other skills reset without the life animation.
        if (this.activityBall != null && this.activityBall.transform.position.y < 0f)
        {
            if (this.isMatchActivity || this.isTutorialActivity)
            {
                this.matchActivityRestartWithoutCost();
            }
            else if (this.activityType.Equals("Defending"))
            {
                this.defendingReset();
            }
            else
            {
                this.onReset(false);
            }
        }

        if (this.startRot)
        {
            // The ball counts as stopped when its speed drops under the stop threshold while the
            // player is not running.
            if (this.activityBallRigidbody.velocity.magnitude < Constants.Simulation.BALL_STOP_THRESHOLD_VELOCITY && !GameStateManager.instance.getGameData().isMyPlayerRunning)
            {
                this.startRot = false;
                this.activityBallManager.stopBall(false);
                if (this.isMatchActivity)
                {
                    // In match mode a stop without an assist is a failure, while a stop after an
                    // assist only shows the pass text.
                    if (!this.isAssist)
                    {
                        this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
                        GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Fail;
                        this.failTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    }
                    else
                    {
                        this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    }
                }
                else if (this.isTutorialActivity)
                {
                    this.matchActivityEnd();
                }
                else
                {
                    // In skill mode a stop costs a try. When the count reaches TOTAL_TRIES the
                    // last life is crossed out and activityEnd scores the activity.
                    this.incrementTry();
                    if (this.currentTry == TOTAL_TRIES)
                    {
                        this.cancelLife();
                        StartCoroutine(this.activityEnd());
                        return;
                    }

                    if (this.activityType.Equals("Defending"))
                    {
                        this.defendingReset();
                    }
                    else if (!this.goalieBall)
                    {
                        this.goalie.GetComponent<Animator>().SetTrigger("stop");
                        this.resetSkillActivity();
                    }
                }
            }
            else
            {
                if (this.activityBallRigidbody.velocity.magnitude < Constants.Simulation.BALL_SLOW_DOWN_THRESHOLD_VELOCITY)
                {
                    // Below the slow-down threshold the ball is damped with a factor of 0.9 on
                    // every step until it counts as stopped.
                    this.activityBallManager.slowDownBall(0.9f);
                }

                // Forward speed is the current velocity scaled component-wise by the normalised
                // launch vector. Launch (0,0,10) and velocity (2,1,8) give (0,0,8), so 8. Curl
                // then grows with forward speed.
                float forwardSpeed = Vector3.Scale(Vector3.Normalize(this.initialVelocityVector), this.activityBallRigidbody.velocity).magnitude;
                this.activityBallRigidbody.AddForce(this.torqueDirection * forwardSpeed * 0.75f);

                // Match activities take the wind speed from match data each step. Skill and
                // tutorial activities keep the value rolled locally.
                if (!this.isTutorialActivity && this.isMatchActivity)
                {
                    this.windSpeed = GameStateManager.instance.getGameData().MyMatchData.windSpeed;
                }

                // Wind only acts once the ball is above 0.135, that is in the air. The multiplier
                // falls from 3 to 2 as wind speed rises from 0.01 to 0.4, so speed 0.01 gives a
                // factor of 0.03 and 0.4 gives 0.8.
                if (this.activityBall.transform.position.y > 0.135f && this.windSpeed > 0f)
                {
                    this.activityBallRigidbody.AddForce(this.airDirection * forwardSpeed * UtilsGeneral.normalize(0.01f, 0.4f, 3f, 2f, this.windSpeed) * this.windSpeed);
                }
            }
        }

        // Reset to 0 at launch. The goalie only starts reacting 0.3 s later, and only to a ball
        // that was actually struck.
        this.goalieReactionTime += Time.fixedDeltaTime;
        if (this.goalie != null && this.activityBall != null && this.goalie.activeInHierarchy && this.goalieReactionTime > 0.3f &&
            this.swingBallClicked && !this.diveComplete && !this.goalieJump && !this.goalieBall)
        {
            Vector3 goaliePosition = this.goalie.transform.position;
            Vector3 ballPosition = this.activityBall.transform.position;
            // The goalie keeps its own height and depth and only follows the ball sideways.
            Vector3 goalieTarget = new Vector3(ballPosition.x, goaliePosition.y, goaliePosition.z);
            Vector3 goalieNewPosition;

            // A dive starts when the ball is within 2.5 units, more than 0.5 to the side and less
            // than 1 away in depth. The side is chosen from the sign of the first lerp step.
            if (Vector3.Distance(goaliePosition, ballPosition) < 2.5f && 
                Mathf.Abs(goaliePosition.x - ballPosition.x) > 0.5f && 
                Mathf.Abs(goaliePosition.z - ballPosition.z) < 1f && 
                !this.dive)
            {
                goalieNewPosition = Vector3.Lerp(goaliePosition, goalieTarget, this.goalieDiveSpeed);
                if (goaliePosition.x - goalieNewPosition.x < 0f)
                {
                    this.goalie.GetComponent<Animator>().SetTrigger("diveRight");
                    this.diveRight = true;
                }
                else
                {
                    this.goalie.GetComponent<Animator>().SetTrigger("diveLeft");
                    this.diveRight = false;
                }
                this.dive = true;
            }
            else if (this.dive)
            {
                goalieNewPosition = Vector3.Lerp(goaliePosition, goalieTarget, this.goalieDiveSpeed);
            }
            else
            {
                // When the ball is roughly in line (less than 0.5 to the side, less than 2 in
                // depth) and more than 1.5 above the goalie, the jump animation plays. That pauses
                // tracking until jumpAnimationEnds.
                if (Mathf.Abs(goaliePosition.z - ballPosition.z) < 2f && 
                    Mathf.Abs(goaliePosition.x - ballPosition.x) < 0.5f && 
                    ballPosition.y - goaliePosition.y > 1.5f)
                {
                    this.goalieJump = true;
                    this.goalie.GetComponent<Animator>().SetTrigger("jump");
                }
                goalieNewPosition = Vector3.Lerp(goaliePosition, goalieTarget, this.goalieSpeed);
            }

            // Positions beyond 1.8 from the centre are rejected so the goalie stays in the goal
            // mouth. During a dive only moves in the dive's direction are accepted.
            if (Mathf.Abs(goalieNewPosition.x) <= 1.8f)
            {
                if (!this.dive || 
                    (this.diveRight && goalieNewPosition.x > goaliePosition.x) || 
                    (!this.diveRight && goalieNewPosition.x < goaliePosition.x))
                {
                    this.goalie.transform.position = goalieNewPosition;
                }
            }
        }
    }

    /// <summary>
    /// Resets the try and plays the life cross-out when tries remain.
    /// </summary>
    public void resetSkillActivity()
    {
        this.onReset(true);
    }

	/// <summary>
	/// Drag length in pixels between the start and the latest touch.
	/// </summary>
	public float getShootPower()
	{
		return (this.firstPos - this.secondPos).magnitude;
	}

    /// <summary>
    /// Drag length as a 0–1 fraction of the gesture's longest drag, with 60 pixels as the smallest
    /// divisor.
    /// </summary>
    public float getShootScale()
	{
        if (maxMagnitude < 60)
        {
            maxMagnitude = 60;
        }

		return UtilsGeneral.normalize (0f, this.maxMagnitude, 0f, 1f, (this.firstPos - this.secondPos).magnitude);
	}

	private void stopMovingObstacles()
	{
		foreach (GameObject movingObstacle in this.movingObstacles)
        {
            movingObstacle.GetComponent<ObstacleManager>().isMoving = false;
        }
	}

	private void startMovingObstacles()
	{
		foreach (GameObject movingObstacle in this.movingObstacles)
        {
            movingObstacle.GetComponent<ObstacleManager>().isMoving = true;
        }
	}

    /// <summary>
    /// Places the start marker at the touch point, projected into the world at the ball's screen
    /// depth and lifted to height 1.
    /// </summary>
    private void setDragStartIndicatorActive(bool setActive, Vector3 startPos)
	{
		this.dragStartIndicator.SetActive(setActive);
		if(setActive)
		{
            Vector3 worldStartPos = this.activityCamera.ScreenToWorldPoint(new Vector3(startPos.x, startPos.y, 
                this.activityCamera.WorldToScreenPoint(this.activityBall.transform.position).z));
            worldStartPos.y = 1f;
            this.dragStartIndicator.transform.position = worldStartPos;
		}
	}

	/// <summary>
	/// Begins a kick drag. It records the first touch, hides tutorial help and shows the start
	/// marker and a small white arrow at the ball. It also tells the opposing players to start
	/// charging.
	/// </summary>
	public void dragStart()
	{
		this.firstPos = Input.touches [0].position;
        if(GameStateManager.instance.getGameData().currentMatchActivityTutorialStep != null && GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialActivityHelp != null)
        {
            GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialActivityHelp.SetActive(false);
        }

        setDragStartIndicatorActive(true, this.firstPos);

		// Resets the longest-drag tracking for the new gesture.
		this.maxMagnitude = 0f;

		// y is copied into z before being zeroed. Reversing the two steps would lose the vertical
		// screen position.
		this.firstPos.z = this.firstPos.y;
		this.firstPos.y = 0;

		Vector3 ballPosition = this.activityBall.transform.position;
		ballPosition.y = 0.1f;

		this.kickDirectionArrow.SetActive(true);
		this.kickDirectionArrow.transform.position = new Vector3 (ballPosition.x, 0.251f, ballPosition.z);
		this.kickDirectionArrow.transform.localScale = new Vector3 (0.3f, 0.2f, 0.4f);
		this.kickDirectionArrow.GetComponent<SpriteRenderer> ().color = WHITE;

        if (this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
        {
            if (!this.matchActivityPlayerContainerPanel.GetChild(0).tag.Equals("Goalie"))
            {
                this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().startChargingDefenders();
            }
            else if (this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
            {
                this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().startChargingDefenders();
            }
        }
    }

	/// <summary>
	/// Updates the aim while dragging. The shot points from the current touch back toward the
	/// start, so pulling down aims up the screen. The arrow's colour and length follow the drag as
	/// a share of the longest drag.
	/// </summary>
	public void onDrag()
	{
		this.secondPos = Input.touches [0].position;

		this.secondPos.z = this.secondPos.y;
		this.secondPos.y = 0;

		this.shootDirection = (this.firstPos - this.secondPos).normalized;
		this.shootPower = (this.firstPos - this.secondPos).magnitude;
		
        // The first drag update sets the divisor to 60, and later ones raise it to the longest
        // drag seen. A 90 pixel drag with a longest of 120 gives a scale of 0.75 and an arrow
        // length of 0.3.
        if(maxMagnitude < 60)
		{
			maxMagnitude = 60;
		}
        else if(maxMagnitude < (firstPos - secondPos).magnitude)
        {
            maxMagnitude = (firstPos - secondPos).magnitude;
        }

		float shootScale = UtilsGeneral.normalize (0f, this.maxMagnitude, 0f, 1f, this.shootPower);

		this.kickDirectionArrow.GetComponent<SpriteRenderer> ().color = Color32.Lerp (WHITE, DullYELLOW, shootScale);

		shootScale = shootScale * 0.4f;

        float rad = Mathf.Atan2(0 * shootDirection.z - 1 * shootDirection.x, 0 * shootDirection.x + 1 * shootDirection.z);
        float angle = Mathf.Rad2Deg * rad;

        // The 97 degree tilt lays the arrow sprite on the pitch, and the negated angle turns it to
        // the aim.
        this.kickDirectionArrow.transform.rotation = Quaternion.Euler (new Vector3(97 , -angle, 0));
        this.kickDirectionArrow.transform.localScale = new Vector3 (0.3f, shootScale, 0.4f);
	}

	/// <summary>
	/// Ends a kick drag and fixes the shot. It computes direction and power from the final swipe,
	/// freezes obstacles and players, hides the arrow, and shows the trajectory ball that the
	/// player taps to kick.
	/// </summary>
	public void dragEnd()
	{
		this.secondPos = Input.touches [0].position;
		this.secondPos.z = this.secondPos.y;

        setDragStartIndicatorActive(false, Vector3.zero);

		this.secondPos.y = 0;
		this.stopMovingObstacles();
        this.DragPanel.SetActive(false);

        this.shootDirection = (this.firstPos - this.secondPos).normalized;

        this.shootPower = (this.firstPos - this.secondPos).magnitude;
        float powerFactor = 0f;

        if (this.isTutorialActivity)
        {
            // Tutorial shots use the swipe direction as it is and a fixed power divisor of 45.
            this.direction = this.shootDirection;
            powerFactor = 45f;
        }
        else
        {
            float directionFactor = 1 - (this.passSkill / GameStateManager.instance.getGameData().MyMatchData.maxPassSkillLevel);
            float randomYRotationAngle = UnityEngine.Random.Range(-Constants.Simulation.MAX_INACCURACY_ANGLE, Constants.Simulation.MAX_INACCURACY_ANGLE);
            this.direction = Quaternion.Euler(0, (directionFactor * randomYRotationAngle), 0) * this.shootDirection;
            this.direction = this.shootDirection;

            // Outside tutorials the power skill is divided by the match data's maximum power skill
            // level.
            powerFactor = GameStateManager.instance.getGameData().MyMatchData.maxPowerSkillLevel;
        }
        

        float shootScale = UtilsGeneral.normalize (0f, this.maxMagnitude, 0f, 1f, this.shootPower);
		float arrowScale = shootScale * 0.4f + 0.2f;

        // Heading power runs from 3 to 7 with drag scale, and tutorial SWING activities from 6 to
        // 8. Otherwise it is 6 plus scale × 4 × skill / divisor, so skill 50 of 100 at full drag
        // gives 8.
        if (activityType == "Heading")
        {
            this.power = shootScale * 4f + 3f;
        }
        else if (this.isTutorialActivity && this.matchActivityGO.name.Contains("SWING"))
        {
            this.power = shootScale * 2f + 6f;
        }
        else
        {
            float from = 4;
            float to = 6;
            this.power = shootScale * (from * this.powerSkill / powerFactor) + to;
        }

        // A skill bonus is added, and then the shoe power percentage is applied on top. 8 with 10
        // percent shoes gains 0.8.
        this.power += (this.powerSkill / powerFactor) * Constants.Activity.BallPowerDefaults.SKILL_FACTOR;
        this.power += (this.shoesPowerFactor / 100f) * this.power;

		// The arrow's final length runs from 0.2 to 0.6 with drag scale.
		this.kickDirectionArrow.transform.localScale = new Vector3 (0.3f, arrowScale, 0.4f);
		this.kickDirectionArrow.GetComponent<SpriteRenderer> ().color = Color32.Lerp (WHITE, DullYELLOW, shootScale);

		this.kickDirectionArrow.SetActive (false);

		this.stopAllMatchPlayers ();

        if (!this.isMatchActivity)
		{
			if (this.isTutorialActivity)
			{
				GameAnalytics.NewDesignEvent ("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Power:" + (int)System.Math.Round(this.power));
			}

            Constants.BallDirection ballDir;

            // A ball with no set side gets a random left or right, stored on its BallManager so
            // later tries use the same side.
            if (this.activityBall.GetComponent<BallManager>().ballDirection == BallManager.BallDirection.NONE)
            {
                if (CommonUtils.getNextRandomInt(0, 2) == 0)
                {
                    this.activityBall.GetComponent<BallManager>().ballDirection = BallManager.BallDirection.LEFT;
                    ballDir = Constants.BallDirection.FROM_LEFT;
                }
                else
                {
                    this.activityBall.GetComponent<BallManager>().ballDirection = BallManager.BallDirection.RIGHT;
                    ballDir = Constants.BallDirection.FROM_RIGHT;
                }
            }
            else if(this.activityBall.GetComponent<BallManager>().ballDirection == BallManager.BallDirection.LEFT)
            {
                ballDir = Constants.BallDirection.FROM_LEFT;
            }
            else
            {
                ballDir = Constants.BallDirection.FROM_RIGHT;
            }

            // Non-match activities show the trajectory ball with the chosen side. Match activities
            // use the match variant.
            ballTrajectoryScript.showTrajectoryBall(ref this.nonmatchBallTrajectoryType, ballDir);
		}
		else
		{
			ballTrajectoryScript.showTrajectoryForMatchBall ();
		}

	}

	/// <summary>
	/// Begins a dribble drag. It records the start point and time, starts the timer except on
	/// dribbling levels up to 3, and starts the match players running.
	/// </summary>
	public void onDribbleDragStart()
	{
		LoggingUtils.Log ("Drag Start");
		this.firstPos = Input.touches [0].position;
        if (GameStateManager.instance.getGameData().currentMatchActivityTutorialStep != null && GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialActivityHelp != null)
        {
            GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialActivityHelp.SetActive(false);
        }

        this.firstPos.z = this.firstPos.y;
		this.firstPos.y = 0;

		dragStartTime = Time.time;

        if(this.playerSkillActivity != null && 
           this.playerSkillActivity.SkillActivity.Skill.SkillId == Constants.DB.Skills.DRIBBLING_SKILL_ID && 
           this.playerSkillActivity.SkillActivity.Level <= 3)
        {
            this.timerStart = false;
        }
        else
        {
            this.timerStart = true;
        }
        
        if(this.isMatchActivity && this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
        {
            if(!this.matchActivityPlayerContainerPanel.GetChild(0).tag.Equals("Goalie"))
            {
                this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().startAllPlayers();
            }
            else if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
            {
                this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().startAllPlayers();
            }
        }
	}

	/// <summary>
	/// While dragging, the shot points toward the drag. Its strength is the drag length measured in
	/// screen widths on both axes.
	/// </summary>
	public void onDribbleDrag()
	{
		LoggingUtils.Log ("Dragging");
		this.secondPos = Input.touches [0].position;
		this.secondPos.z = this.secondPos.y;
		this.secondPos.y = 0;

		this.shootDirection = (this.secondPos - this.firstPos).normalized;

		Vector3 dragVect = this.firstPos - this.secondPos;
		this.shootPower = (float)System.Math.Sqrt (System.Math.Pow (dragVect.x/Screen.width,2) + System.Math.Pow (dragVect.z/Screen.width, 2));
	}

	/// <summary>
	/// Ends a dribble drag by pushing the ball toward the drag. The push combines drag length, drag
	/// speed, dribble skill and shoe pace.
	/// </summary>
	public void onDribbleDragEnd()
	{
		LoggingUtils.Log ("Drag End");

		this.dragEndTime = Time.time;

		this.secondPos = Input.touches [0].position;
		this.secondPos.z = this.secondPos.y;
		this.secondPos.y = 0;

		Vector3 dragVect = this.secondPos - this.firstPos;
		this.shootDirection = (this.secondPos - this.firstPos).normalized;

		// x is measured in half screen widths and z in half screen heights, so a horizontal drag
		// across half the width gives 1. That value is then mapped from 0–1 onto 20–45.
		this.shootPower = new Vector3(dragVect.x/(Screen.width/2), 0, dragVect.z/(Screen.height/2)).magnitude;
		this.power = UtilsGeneral.normalize (0f, 1f, 20f, 45f, this.shootPower);

        float dragTime = this.dragEndTime - this.dragStartTime;

        // Drag time is kept within 0.01–0.99 s. Faster flicks give more force: 1 - dragTime is mapped
        // onto 5–45, so a 0.25 s flick feeds in 0.75.
        if (dragTime > 0.99f)
        {
            dragTime = 0.99f;
        }
        else if(dragTime < 0.01f)
        {
            dragTime = 0.01f;
        }

        float dragTimeFactor = UtilsGeneral.normalize (0f,1f,5f,45f,1 - dragTime);

        // Adds half the floored product of the combined skill and pace factor with the summed
        // forces. With a factor of 0.1, time factor 35 and power 30 the product is floor(6.5) = 6,
        // adding 3.
        dragTimeFactor += (float)System.Math.Floor ((dribbleSkill / GameStateManager.instance.getGameData().MyMatchData.maxDribblingSkillLevel + this.shoesPaceFactor / 100f) * (dragTimeFactor + this.power)) * 0.5f;

		if (this.activityBall != null) 
        {
			// The force is added once, in the default force mode, for a single push per swipe.
			this.activityBallRigidbody.AddForce (this.shootDirection * dragTimeFactor);
        }
	}

	/// <summary>
	/// Begins a defending drag only when the touch lands on the ball's screen bounds, padded on
	/// every side by 15 percent of the screen width. Touches elsewhere leave the drag inactive.
	/// </summary>
	public void onDefendingDragStart()
	{
		if (!this.defendingDragOnBall) 
        {
			Renderer rend = this.activityBall.GetComponent<Renderer>();
			this.firstPos = Input.touches [0].position;
			Vector3 camMin = this.activityCamera.WorldToScreenPoint(rend.bounds.min);
			Vector3 camMax = this.activityCamera.WorldToScreenPoint(rend.bounds.max);
			float ballMinX = camMin.x - Screen.width * 0.15f;
			float ballMinY = camMin.y - Screen.width * 0.15f;
			float ballMaxX = camMax.x + Screen.width * 0.15f;
			float ballMaxY = camMax.y + Screen.width * 0.15f;
			if (this.firstPos.x >= ballMinX && this.firstPos.x <= ballMaxX 
				&& this.firstPos.y >= ballMinY && this.firstPos.y <= ballMaxY) 
                {
				this.defendingDragOnBall = true;
			}

			this.firstPos.z = this.firstPos.y;
			this.firstPos.y = 0;

			dragStartTime = Time.time;

			this.timerStart = true;
		}
	}

	public void onDefendingDrag()
	{

	}

	/// <summary>
	/// Ends a defending drag that began on the ball. The ball gets an impulse toward the drag, and
	/// the team-mates start moving.
	/// </summary>
	public void onDefendingDragEnd()
	{
		if (this.defendingDragOnBall) 
        {
			this.dragEndTime = Time.time;

			this.secondPos = Input.touches [0].position;
			this.secondPos.z = this.secondPos.y;
			this.secondPos.y = 0;
			this.shootDirection = -(this.firstPos - this.secondPos).normalized;

			this.shootPower = (this.firstPos - this.secondPos).magnitude;

			// The drag length is capped at 100 pixels and scaled to 0–1, so power runs from 4 to
			// 9.
			float shootScale = this.shootPower > 100 ? 100 : this.shootPower;
			shootScale = shootScale/100f; 

			this.power = shootScale * 5f + 4f;


			// Drag time is capped at 0.9 s and turned into a multiplier of (1 − t) × 2.25. A 0.1 s
			// flick gives 2.025, and 0.9 s or longer gives 0.225.
			float dragTime = this.dragEndTime - this.dragStartTime > 0.9f ? 0.9f : this.dragEndTime - this.dragStartTime;
			dragTime = (1f-dragTime) * 2.25f;
			    
            LoggingUtils.Log(dragTime);
			this.activityBallRigidbody.AddForce (this.shootDirection * this.power * dragTime, ForceMode.Impulse);
			this.defendingDragPanel.SetActive (false);
			this.defendingDragOnBall = false;

			if (this.defendingTeamMateContianerPanel.childCount > 0) 
            {
				this.defendingTeamMateContianerPanel.GetChild (0).GetComponent<PlayerManager> ().startAllPlayers ();
			}
		}
	}

	/// <summary>
	/// Starts the kick routine for a tap on the trajectory ball and hides the tutorial ball text.
	/// </summary>
	public void onTrajectoryBallClicked(Vector3 clickPosition, float minX, float maxX, float minY, float maxY, bool ballClicked)
	{
		StartCoroutine (onTrajectoryBallClickedRoutine(clickPosition, minX, maxX, minY, maxY, ballClicked));

        if (GameStateManager.instance.getGameData().currentMatchActivityTutorialStep != null && GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialBallTextBox != null)
        {
            GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialBallTextBox.SetActive(false);
        }
	}

	/// <summary>
	/// Previews the shot for a touch on the trajectory ball. It works on local copies of power and
	/// direction and only writes the result into the current tutorial step's ball text, so the step
	/// must exist.
	/// </summary>
	public void onTrajectoryBallDrag(Vector3 clickPosition, float minX, float maxX, float minY, float maxY)
	{
		float power = this.power;
		Vector3 direction = this.direction;

		// The offset from the ball rectangle's centre is scaled to -1..1 and negated, so a touch
		// at the right edge gives -1 and one at the bottom edge gives +1.
		float normalizedX = -(clickPosition.x - (maxX + minX)/2f)/((maxX - minX)/2f);
		float normalizedY = -(clickPosition.y - (maxY + minY)/2f)/((maxY - minY)/2f);

		// Off-centre touches cost power, down to 0.8 times at the edge.
		power = power * UtilsGeneral.normalize (0f, 1f, 1f, 0.8f, Mathf.Abs (normalizedX));

		Vector3 normalToDirection = (normalizedX < 0f) ? Vector3.Cross (direction, new Vector3 (direction.x, 1, direction.z)) : 
			Vector3.Cross (new Vector3 (direction.x, 1, direction.z), direction);
		
		// A positive y offset tilts the shot by up to 75 degrees and raises power by up to 1.5
		// times. A negative one tilts it the other way by up to 45 degrees and lowers power to 0.8
		// times.
		if(normalizedY > 0f)
		{
			direction = Quaternion.AngleAxis (normalizedY * 75f, normalToDirection) * direction;
			power = power * UtilsGeneral.normalize (0f, 1f, 1f, 1.5f, normalizedY);
		}
		else
		{
			direction = Quaternion.AngleAxis (normalizedY * 45f, normalToDirection) * direction;
			power = power * UtilsGeneral.normalize (0f, 1f, 1f, 0.8f, Mathf.Abs (normalizedY));
		}

		// Heading shots get more height and less depth.
		if (activityType == "Heading") 
		{
			direction.y = direction.y * 1.25f;
			direction.z = direction.z / 1.25f;
		}

		direction.x *= 1.1f;
		direction.z *= 1.1f;

		direction *= power;

		LoggingUtils.Log ("POWER: " + power);
		LoggingUtils.Log ("VEL VECTOR: " + direction);

        GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialTextBall = ( "POWER: " + power);
        GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialTextBall += ("\nVEL VECTOR: " + direction + " (" + direction.magnitude + ")");
        GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.setTextBall();
    }

	/// <summary>
	/// Carries out the kick after a tap. It works out lift, curl and power from where the ball was
	/// hit, runs the landing-spot preview and the hit effects, then launches the ball and restarts
	/// obstacles, players and the goalie timer. A miss launches the ball with zero power.
	/// </summary>
	IEnumerator onTrajectoryBallClickedRoutine(Vector3 clickPosition, float minX, float maxX, float minY, float maxY, bool ballClicked)
	{
        if (!ballClicked)
        {
			this.power = 0;
        }

		// Waits one frame before reading power or launching.
		yield return null;

		if(this.activityBall.GetComponent<TrailRenderer>() != null)
        {
			this.activityBall.GetComponent<TrailRenderer>().enabled = true;
        }

        if (this.power > 0)
        {
            // Same centre-relative -1..1 offsets as in onTrajectoryBallDrag.
            float normalizedX = -(clickPosition.x - (maxX + minX) / 2f) / ((maxX - minX) / 2f);
            float normalizedY = -(clickPosition.y - (maxY + minY) / 2f) / ((maxY - minY) / 2f);

            this.power = this.power * UtilsGeneral.normalize(0f, 1f, 1f, 0.8f, Mathf.Abs(normalizedX));

            Vector3 normalToDirection = (normalizedX < 0f) ? Vector3.Cross(this.direction, new Vector3(Mathf.Abs(this.direction.x), 1, this.direction.z)) :
                Vector3.Cross(new Vector3(Mathf.Abs(this.direction.x), 1, this.direction.z), this.direction);

            // Curl strength equals how far off-centre the ball was hit. A centre hit gives no
            // curl, and an edge hit gives up to a unit sideways vector.
            this.torqueDirection = Vector3.ClampMagnitude(normalToDirection, Mathf.Abs(normalizedX));

            if (normalizedY > 0f)
            {
                LoggingUtils.Log("Power_1: " + this.power);
                LoggingUtils.Log("Direction_1: " + this.direction);
                LoggingUtils.Log("Norm Y: " + normalizedY);
                float xD = (normalToDirection.x > 0f) ? -normalToDirection.x : normalToDirection.x;
                Vector3 normalD = new Vector3(xD, 0f, normalToDirection.z);
                // The tilt axis is the horizontal part of the normal with its x made non-positive.
                // A hit off centre toward the bottom lifts the shot by up to 75 degrees and raises
                // power by up to 1.5 times.
                this.direction = Quaternion.AngleAxis(normalizedY * 75f, normalD) * this.direction;
                this.power = this.power * UtilsGeneral.normalize(0f, 1f, 1f, 1.5f, normalizedY);
                LoggingUtils.Log("Power_2: " + this.power + " :: Factor: " + UtilsGeneral.normalize(0f, 1f, 1f, 1.5f, normalizedY));
                LoggingUtils.Log("Direction_2: " + this.direction + " :: Angle: " + normalizedY * 75f);
            }
            else
            {
                float xD = (normalToDirection.x > 0f) ? normalToDirection.x : -normalToDirection.x;
                Vector3 normalD = new Vector3(xD, normalToDirection.y, normalToDirection.z);
                // A hit off centre toward the top tilts the shot by up to 45 degrees the other way
                // and lowers power, down to half at the edge.
                this.direction = Quaternion.AngleAxis(normalizedY * 45f, normalD) * this.direction;
                this.power = this.power * UtilsGeneral.normalize(0f, 1f, 1f, 0.5f, Mathf.Abs(normalizedY));
            }

            if (this.activityType == "Heading")
            {
                this.direction.y = this.direction.y * 1.25f;
                this.direction.z = this.direction.z / 1.25f;
            }

            // The planned velocity is handed to the landing-spot simulator with the current curl,
            // wind and mode, so the marker matches the real flight.
            Vector3 velocityDummy = this.direction * this.power;
            if(this.BallToCalculateLandingSpot != null)
            {
                this.BallToCalculateLandingSpot.SetActive(true);
                LandingSpotCalculation script = this.BallToCalculateLandingSpot.GetComponent<LandingSpotCalculation>();
                script.moveBall(activityBall, torqueDirection, velocityDummy, ballTrajectorySpriteRenderer, activityBall.transform.position, airDirection, windSpeed, isMatchActivity);
            }

            // The hit effect is drawn at 15 times the ball rectangle and the marker at 2 times;
            // both are removed after 0.8 s.
            Rect ballRect = new Rect(minX, maxY, maxX - minX, maxY - minY);
            GameObject bangObj = Instantiate(bangPrefab);
            bangObj.transform.SetParent(this.trajectoryBallPanel.transform.parent);
            bangObj.transform.position = clickPosition;
            bangObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ballRect.width * 15);
            bangObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ballRect.height * 15);
            bangObj.GetComponent<Animator>().SetTrigger("start");
            GameObject markerObj = Instantiate(markerPrefab);
            markerObj.transform.SetParent(this.trajectoryBallPanel.transform.parent);
            markerObj.transform.position = clickPosition;
            markerObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ballRect.width * 2);
            markerObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ballRect.height * 2);
            markerObj.GetComponent<Animator>().SetTrigger("start");
            yield return new WaitForSeconds(0.8f);
            Destroy(bangObj);
            Destroy(markerObj);

            yield return null;

            if(this.BallToCalculateLandingSpot != null)
            {
                // Waits until the landing-spot simulator has switched itself off, so the real ball
                // does not launch before the preview is finished.
                while(this.BallToCalculateLandingSpot.active)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            #region Tutorial Analytics
            if (this.isTutorialActivity)
            {
                GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Tap:" + this.getTapPosition(clickPosition, minX, maxX, minY, maxY));
            }
            #endregion
        }

        this.ballTrajectoryScript.onTrajectoryBallEnd();
        this.ballKickPanel.SetActive(false);
        // Records whether the ball was actually hit. The goalie tracks only when it was.
        this.swingBallClicked = ballClicked;

        
        yield return null;

        

        this.startMovingObstacles();

        if (this.isMatchActivity || this.isTutorialActivity)
        {
            if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
            {
                if(!this.matchActivityPlayerContainerPanel.GetChild(0).tag.Equals("Goalie"))
                {
                    this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().startAllPlayers();
                }
                else if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
                {
                    this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().startAllPlayers();
                }
            }
        }

        // The launch velocity is also kept in initialVelocityVector, which FixedUpdate uses to
        // measure forward speed. Gravity is turned on here because Heading resets turn it off.
        this.activityBallRigidbody.velocity = this.direction * this.power;
		this.initialVelocityVector = this.direction * this.power;
        this.activityBallRigidbody.useGravity = true;
        this.startRot = true;

        if (this.power > 0f)
        {
            MasterAudio.PlaySound("ball_kick");
        }

        // Starts the goalie's 0.3 s reaction delay.
        this.goalieReactionTime = 0;
        yield return null;
	}

    /// <summary>
    /// Names the cell of a 3 × 3 grid over the ball that was tapped, for tutorial analytics.
    /// Columns are tried left to right and rows bottom to top, and the first cell whose upper edges
    /// lie beyond the tap wins. A tap at or past the right or top edge gives an empty string.
    /// </summary>
    private string getTapPosition(Vector3 clickPosition, float minX, float maxX, float minY, float maxY)
    {
        float horizontalDiv = (maxX - minX)/3;
        float verticalDiv = (maxY - minY)/3;

        string tapPosition = string.Empty;
        for (int horizontalVal = 1; horizontalVal <= 3; horizontalVal++)
        {
            if (!tapPosition.Equals(string.Empty))
            {
                break;
            }

            for (int verticalVal = 1; verticalVal <= 3; verticalVal++)
            {
                if(clickPosition.x < minX + horizontalVal * horizontalDiv && clickPosition.y < minY + verticalVal * verticalDiv)
                {
                    tapPosition = ((Constants.HorizontalPosition) horizontalVal).ToString() + ((Constants.VerticalPosition) verticalVal).ToString();
                    break;
                }
            }
        }
        
        return tapPosition;
    }

	/// <summary>
	/// Draws the predicted path with one vertex per whole second of flight, stopping at the first
	/// point below the ground. Vertices after that one are not set by this call.
	/// </summary>
	private void showBallTrajectory(Vector3 velocity, Vector3 startPoint, int vertexCount)
	{
		this.ballTrajectoryLineRenderer.enabled = true;
		this.ballTrajectoryLineRenderer.SetVertexCount(vertexCount);

		for (int i = 0; i < vertexCount; i++) 
        {
			Vector3 pointPos = PathPoint (startPoint, velocity, i);
			if (pointPos.y < 0)
				break;
			this.ballTrajectoryLineRenderer.SetPosition (i, pointPos);
		}
	}

	/// <summary>
	/// Finds the landing point by stepping time in 0.035 s steps until the predicted height drops
	/// below zero, then shows the marker just above the pitch.
	/// </summary>
	private void showBallLandingPoint(Vector3 velocity, Vector3 startPoint)
	{
        float t = 0.035f;
		Vector3 landingPoint = PathPoint (startPoint, velocity, t);
		while (landingPoint.y >= 0) 
        {
            t += 0.035f;
			landingPoint = PathPoint (startPoint, velocity, t);
		}

        landingPoint.y = 0.01f;
		if (this.ballTrajectorySpriteRenderer != null) 
        {
			this.ballTrajectorySpriteRenderer.enabled = true;
			this.ballTrajectorySpriteRenderer.transform.position = landingPoint;
		}
	}

    private void resetLandingPoint()
    {
        if (this.ballTrajectorySpriteRenderer != null)
        {
            this.ballTrajectorySpriteRenderer.transform.position = Vector3.zero;
            this.ballTrajectorySpriteRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Projectile position p + v·t + ½·g·t², reduced along the start velocity by the body's drag
    /// and angular drag, each as ½·k·v·t². With no drag, v = (0,5,10), t = 1 and g = -9.81, the
    /// offset is (0, 0.095, 10).
    /// </summary>
    private Vector3 PathPoint(Vector3 startP, Vector3 startVel, float t)
	{
		return ((startP + startVel*t + 0.5f*Physics.gravity*t*t) 
				- (startVel * this.activityBallRigidbody.drag * 0.5f * t * t) 
				- (startVel * this.activityBallRigidbody.angularDrag * 0.5f * t * t));
	}
    #endregion Start, Update and helper methods

    #region Button Clicks
	/// <summary>
	/// Gives the player coins equal to the current replay price and then goes through the paid
	/// replay, so the replay costs nothing. The price is the base replay price raised to the replay
	/// count: P, then P², then P³.
	/// </summary>
	public void onFreeReplayButtonClicked()
	{
        int itemsPrice = (int)(System.Math.Pow(Constants.Simulation.MATCH_ACTIVITY_REPLAY_PRICE, GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount));
        GameStateManager.instance.getGameData().Player.bumpGoldCoins(itemsPrice, "FREEBIE", 
            "COUNT:" + GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount);

        this.freeReplayActivityPanel.SetActive(false);
		this.onReplayButtonClicked ();
	}

	/// <summary>
	/// Charges the replay price. Only if the payment succeeds does it refresh and hide the HUD and
	/// rebuild the same activity as a replay; otherwise nothing changes.
	/// </summary>
	public void onReplayButtonClicked()
	{
        int itemsPrice = (int)(System.Math.Pow(Constants.Simulation.MATCH_ACTIVITY_REPLAY_PRICE, GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount));

        if (GameStateManager.instance.getGameData().Player.spendGoldCoins(itemsPrice, "REPLAY",
            string.Format("S{0}_W{1}", GameStateManager.instance.getGameData().Player.GameTime.Year, GameStateManager.instance.getGameData().Player.GameTime.Week)))
        {
            if(this.hudScript != null)
            {
                this.hudScript.setData();
            }

            if(this.hudPanel != null)
            {
                this.hudPanel.SetAsFirstSibling();
                this.hudPanel.gameObject.SetActive(false);
            }
            
            this.replayActivityPanel.SetActive(false);
            this.initializeMatchActivity(this.matchActivityGO, true);
            this.onReset();
        }
	}

    /// <summary>
    /// The free replay runs as the callback of a rewarded ad.
    /// </summary>
    public void onWatchVideoButtonClicked()
    {
        AdvertisementManager.instance.showRewardedInterstitial(this.onFreeReplayButtonClicked);
    }

    /// <summary>
    /// Replaces the commentary event set during play with a more specific one, checked in this
    /// order: dribble failure, failed assist, free-kick goal, penalty goal, penalty failure. If
    /// none apply, the earlier event stays.
    /// </summary>
    private void refineCommentaryEvent()
    {
        if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE &&
            this.matchActivityGO.name.Contains("DRIB"))
        {
            GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.DribbleFail;
        }
        else if (GameStateManager.instance.getGameData().MyMatchData.activityData.assistFailed)
        {
            GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.AssistFailed;
        }
        else if (this.matchActivityResult == MyMatchData.ActivityResult.GOAL &&
            this.matchActivityGO.name.Contains("FK"))
        {
            GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.FkGoal;
        }
        else if(this.matchActivityResult == MyMatchData.ActivityResult.GOAL && this.activityType.Equals("PEN"))
        {
            GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.PenGoal;
        }
        else if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE && this.activityType.Equals("PEN"))
        {
            GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.PenFail;
        }
    }

	/// <summary>
	/// Hands a finished match activity back to the simulator. It hides the HUD and replay panel and
	/// the activity, shows commentary, destroys the clone when it has siblings, and resets. It then
	/// normalises the result, sets chance bias and assist flags, and reports the result.
	/// </summary>
	public void onContinueMatchButtonClicked()
	{
        if (this.hudPanel != null)
        {
            this.hudPanel.SetAsFirstSibling();
            this.hudPanel.gameObject.SetActive(false);
        }

		this.replayActivityPanel.SetActive(false);

        if (this.matchActivityGO != null)
        {
            this.matchActivityGO.SetActive(false);
        }

        GCSceneManager.ShowDialog(this.commentaryPanel, true);

        if (this.matchActivityGO != null && this.matchActivityGO.transform.parent.childCount > 1)
        {
            Destroy(this.matchActivityGO);
        }

		this.onReset ();

        if (this.commentaryPanel.GetComponent<MyMatchSimulator>() != null)
        {
			// Any result other than GOAL, ASSIST, PASS or FAILURE is reported as FAILURE.
			if(this.matchActivityResult != MyMatchData.ActivityResult.GOAL &&
				this.matchActivityResult != MyMatchData.ActivityResult.ASSIST &&
				this.matchActivityResult != MyMatchData.ActivityResult.PASS &&
				this.matchActivityResult != MyMatchData.ActivityResult.FAILURE)
			{
				this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
			}

            // Failing an activity whose goal is off screen sets the next chance bias to -1.
            if(this.matchActivityResult == MyMatchData.ActivityResult.FAILURE && !this.isAttackActivity())
            {
                GameStateManager.instance.getGameData().MyMatchData.nextChanceBias = -1;
            }

            // A PASS that followed an assist means the team-mate's shot did not score. That is
            // stored as a failed assist for refineCommentaryEvent on the next activity.
            if (this.matchActivityResult == MyMatchData.ActivityResult.PASS && this.isAssist)
            {
                GameStateManager.instance.getGameData().MyMatchData.activityData.assistFailed = true;
            }
            else
            {
                GameStateManager.instance.getGameData().MyMatchData.activityData.assistFailed = false;
            }

            //Analytics to record match activity play
            if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE && this.activityLevel != null && 
                this.activityType != null && this.matchActivityGO != null)
            {
                string matchActivityGoName = (this.matchActivityGO.name.Contains("(Clone)")) ? 
                    this.matchActivityGO.name.Substring(0, this.matchActivityGO.name.Length - "(Clone)".Length) : this.matchActivityGO.name;
                GameAnalytics.NewDesignEvent("PlayerMatchActivity:" + this.activityLevel + ":" + this.activityType + ":" + matchActivityGoName + ":Fail_Continue");
            }

            refineCommentaryEvent();

            this.commentaryPanel.GetComponent<MyMatchSimulator>().onActivityContinueClick(this.matchActivityType, this.matchActivityResult);
        }
	}

	/// <summary>
	/// Stops the activity's players through the first non-goalie child of the container.
	/// </summary>
	private void stopAllMatchPlayers()
	{
        if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
        {
            if(!this.matchActivityPlayerContainerPanel.GetChild(0).tag.Equals("Goalie"))
            {
                this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().stopAllPlayers();
            }
            else if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
            {
                this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().stopAllPlayers();
            }
        }
	}

	/// <summary>
	/// Replays the current match activity without charging, after the ball falls off the pitch. The
	/// template is rebuilt from the current clone, and because isReplay is false the replay count
	/// returns to 1.
	/// </summary>
	private void matchActivityRestartWithoutCost()
	{
		this.DragPanel.SetActive(false);
		this.dribbleDragPanel.SetActive(false);
        this.defendingDragPanel.SetActive(false);

        this.kickDirectionArrow.SetActive(false);

		this.stopAllMatchPlayers ();
		this.replayActivityPanel.SetActive(false);
		this.initializeMatchActivity(this.matchActivityGO);
		this.onReset ();
	}

	/// <summary>
	/// Closes a match or tutorial activity. The crowd boos on failure, or on a pass after an
	/// assist. A failure shows the free or paid replay panel and the HUD and logs analytics. A
	/// success moves straight on to the match or tutorial continue handler.
	/// </summary>
	private void matchActivityEnd()
	{
        GameStateManager.instance.getGameData().isMyPlayerRunning = false;
		this.DragPanel.SetActive(false);
		this.dribbleDragPanel.SetActive(false);
        this.defendingDragPanel.SetActive(false);

        this.kickDirectionArrow.SetActive(false);

        this.stopAllMatchPlayers ();
        if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE) 
        {
			MasterAudio.PlaySound ("crowd_boo");
		} 
        else if (matchActivityResult == MyMatchData.ActivityResult.PASS && this.isAssist) 
        {
			MasterAudio.PlaySound ("crowd_boo");
		}

        if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE)
        {
            if(this.isMatchActivity)
            {
                // Shows the price of the next replay, computed the same way as when it is charged.
                this.replayActivityPanelPriceButtonText.text = ((int)(System.Math.Pow(Constants.Simulation.MATCH_ACTIVITY_REPLAY_PRICE, GameStateManager.instance.getGameData().MyMatchData.matchActivityReplayCount))).ToString();

                //Analytics to record match activity play
                if (this.activityLevel != null && this.activityType != null && this.matchActivityGO != null)
                {
                    string matchActivityGoName = (this.matchActivityGO.name.Contains("(Clone)")) ? 
                        this.matchActivityGO.name.Substring(0, this.matchActivityGO.name.Length - "(Clone)".Length) : this.matchActivityGO.name;
                    GameAnalytics.NewDesignEvent("PlayerMatchActivity:" + this.activityLevel + ":" + this.activityType + ":" + matchActivityGoName + ":Fail");
                }
            }
            else
            {
                //Analytics to record match activity play
                if (this.activityLevel != null && this.matchActivityGO != null)
                {
                    GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Fail");
                }
            }

            // In the early free-replay weeks of a match, the free replay panel is shown instead of
            // the paid one.
            if (this.isMatchActivity && GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() <= Constants.Defaults.GameTime.FREE_REPLAY_WEEKS)
            {
                this.freeReplayActivityPanel.SetActive(true);
            }
            else
            {
                GameObject replayButtonsPanel = this.replayActivityPanel.transform.Find("ButtonsPanel").gameObject;
                Transform watchVideoButton = replayButtonsPanel.transform.Find("WatchVideoToReplay");
                // Without an available ad the watch-video button is hidden and the buttons panel
                // is made shorter. With one, the button is shown and the panel made taller.
                if (!AdvertisementManager.instance.isAdAvailable() && replayButtonsPanel != null && watchVideoButton != null)
                {
                    watchVideoButton.gameObject.SetActive(false);
                    replayButtonsPanel.GetComponent<RectTransform>().anchorMin = new Vector2(0.2f, 0.4f);
                    replayButtonsPanel.GetComponent<RectTransform>().anchorMax = new Vector2(0.8f, 0.6f);
                }
                else if (replayButtonsPanel != null && watchVideoButton != null)
                {
                    watchVideoButton.gameObject.SetActive(true);
                    replayButtonsPanel.GetComponent<RectTransform>().anchorMin = new Vector2(0.2f, 0.35f);
                    replayButtonsPanel.GetComponent<RectTransform>().anchorMax = new Vector2(0.8f, 0.65f);
                }

                this.replayActivityPanel.SetActive(true);
            }

            if (this.hudPanel != null)
            {
                this.hudPanel.SetAsLastSibling();
                this.hudPanel.gameObject.SetActive(true);
            }
		} 
        else if(this.isMatchActivity)
        {
            //Analytics to record match activity play
            if (this.activityLevel != null && this.activityType != null && this.matchActivityGO != null)
            {
                string matchActivityGoName = (this.matchActivityGO.name.Contains("(Clone)")) ? 
                    this.matchActivityGO.name.Substring(0, this.matchActivityGO.name.Length - "(Clone)".Length) : this.matchActivityGO.name;
                GameAnalytics.NewDesignEvent("PlayerMatchActivity:" + this.activityLevel + ":" + this.activityType + ":" + matchActivityGoName + ":Pass");
            }

            onContinueMatchButtonClicked ();
        } 
        else if(this.isTutorialActivity)
        {
            //Analytics to record match activity play
            if (this.activityLevel != null && this.matchActivityGO != null)
            {
                GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Pass");
            }

            onTutorialContinueButtonClicked ();
        }
	}

	/// <summary>
	/// Scores a skill activity one frame later. Stars are STARS_PER_SKILL_LEVEL minus failed tries,
	/// and only an improvement is saved. The skill value and rating rise by the gain, and any star
	/// unlocks the next level if it is still locked. It then waits and returns to the tutorial or
	/// to the previous scene.
	/// </summary>
	IEnumerator activityEnd()
	{
		yield return null;

        int stars = Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL - currentTry;
        // Going from a best of 1 star to 2 adds 1 to the skill value and to the skill rating.
        if (stars > playerSkillActivity.StarsAcheived)
        {
            GameStateManager.instance.getGameData().Player.PlayerSkills[playerSkillActivity.SkillActivity.Skill.SkillId].SkillValue += (stars - playerSkillActivity.StarsAcheived);
            GameStateManager.instance.getGameData().Player.PlayerSkills[playerSkillActivity.SkillActivity.Skill.SkillId].savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);
            GameStateManager.instance.getGameData().Player.SkillRating += (stars - playerSkillActivity.StarsAcheived);
            playerSkillActivity.StarsAcheived = stars;
            playerSkillActivity.savePlayerSkillActivity (GameStateManager.instance.getGameData().Player.PlayerId);
            GameStateManager.instance.getGameData().Player.savePlayer();
            GameAnalytics.NewDesignEvent("Skills:SkillId_" + playerSkillActivity.SkillActivity.Skill.SkillId.ToString() + ":Level_" + playerSkillActivity.SkillActivity.Level.ToString() + ":Stars_" + playerSkillActivity.StarsAcheived);
            if(stars >0)
            {
                SkillActivity nextSkillActivity = SkillActivity.loadSkillActivity(playerSkillActivity.SkillActivity.Skill.SkillId, playerSkillActivity.SkillActivity.Level + 1);

                if(nextSkillActivity != null)
                {
                    PlayerSkillActivity nextPlayerSkillActivity = PlayerSkillActivity.loadPlayerSkillActivity(GameStateManager.instance.getGameData().Player.PlayerId, nextSkillActivity.SkillActivityId);
                    // A value of -1 marks a locked level. Setting 0 unlocks it with no stars.
                    if(nextPlayerSkillActivity.StarsAcheived == -1)
                    {
                        //If there is a next activity and its not already unlocked then unlock it
                        nextPlayerSkillActivity.StarsAcheived = 0;
                        nextPlayerSkillActivity.savePlayerSkillActivity (GameStateManager.instance.getGameData().Player.PlayerId);
                    }
                }
            }
        }
        // A goal gets a longer pause (1.1 s instead of 0.5 s), giving its effects time to play
        // before leaving.
        if (this.goalScored)
        {
            yield return new WaitForSeconds(1.1f);
        }
        else
        {
            yield return new WaitForSeconds(.5f);
        }
        
        
        if (GameStateManager.instance.getLastLoadedLevel().Equals("UserInfoScreen"))
        {
            this.skillTutorialActivityEnd();
        }
        else
        {
            GCSceneManager.switchSceneStatic(GameStateManager.instance.getLastLoadedLevel());
        }
    }

    /// <summary>
    /// Finishes a skill activity run inside the user-info tutorial. Non-dribbling activities are
    /// hidden and reset without the life animation, and the tutorial manager on "Canvas" is told to
    /// move on.
    /// </summary>
    private void skillTutorialActivityEnd()
    {
        if (!this.activityType.Contains("Drib"))
        {
            this.currentActivity.SetActive(false);

            this.onReset(false);
        }

        GameObject.Find("Canvas").GetComponent<MatchActivityTutorialManager>().SetSkillActivity();
        GameStateManager.instance.getGameData().isTutorialActivityComplete = true;
        GameStateManager.instance.getGameData().isTutorialActivityReplay = false;
    }

	/// <summary>
	/// Scores a won dribble activity using the same star and unlock rules as activityEnd, without
	/// the analytics event or pause.
	/// </summary>
	private void dribbleActivityWon()
	{
        int stars = Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL - currentTry;
        if (stars > playerSkillActivity.StarsAcheived)
        {
            GameStateManager.instance.getGameData().Player.PlayerSkills[playerSkillActivity.SkillActivity.Skill.SkillId].SkillValue += (stars - playerSkillActivity.StarsAcheived);
            GameStateManager.instance.getGameData().Player.PlayerSkills[playerSkillActivity.SkillActivity.Skill.SkillId].savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);
            GameStateManager.instance.getGameData().Player.SkillRating += (stars - playerSkillActivity.StarsAcheived);
            playerSkillActivity.StarsAcheived = stars;
            playerSkillActivity.savePlayerSkillActivity (GameStateManager.instance.getGameData().Player.PlayerId);
            GameStateManager.instance.getGameData().Player.savePlayer();

            if(stars >0)
            {
                SkillActivity nextSkillActivity = SkillActivity.loadSkillActivity(playerSkillActivity.SkillActivity.Skill.SkillId, playerSkillActivity.SkillActivity.Level + 1);

                if(nextSkillActivity != null)
                {
                    PlayerSkillActivity nextPlayerSkillActivity = PlayerSkillActivity.loadPlayerSkillActivity(GameStateManager.instance.getGameData().Player.PlayerId, nextSkillActivity.SkillActivityId);
                    if(nextPlayerSkillActivity.StarsAcheived == -1)
                    {
                        //If there is a next activity and its not already unlocked then unlock it
                        nextPlayerSkillActivity.StarsAcheived = 0;
                        nextPlayerSkillActivity.savePlayerSkillActivity (GameStateManager.instance.getGameData().Player.PlayerId);
                    }
                }
            }
        }


        if (GameStateManager.instance.getLastLoadedLevel().Equals("UserInfoScreen"))
        {
            this.skillTutorialActivityEnd();
        }
        else
        {
            GCSceneManager.switchSceneStatic(GameStateManager.instance.getLastLoadedLevel());
        }
    }

	/// <summary>
	/// A lost dribble activity returns to the previous scene without changing stars.
	/// </summary>
	private void dribbleActivityLost()
	{
        GCSceneManager.switchSceneStatic(GameStateManager.instance.getLastLoadedLevel());
    }

	/// <summary>
	/// Decides what a ball collision means from the other collider's tag: goal, pass target,
	/// dribble target, cone, boundary, team-mate, player, opponent, offside, goalie, net or wall.
	/// Most branches act only while goalScored is clear and then set it. Being a coroutine, it can
	/// wait before showing a result.
	/// </summary>
	public IEnumerator OnBallCollisionEnter (Collider other)
	{
        float waitVal = 0.5f;

        if (other.tag.Equals ("Net") && !this.goalScored)
        {
            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- Goall...!!!");
            this.goalScored = true;
            stopAllMatchPlayers();
            this.goalCollisionAnimObject.GetComponent<Animator>().SetTrigger("start");
            if (this.isMatchActivity)
            {
                if (isAssist)
                {
                    this.assistTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    this.matchActivityResult = MyMatchData.ActivityResult.ASSIST;
                    GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Assist;
                }
                else
                {
                    this.goalTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    this.matchActivityResult = MyMatchData.ActivityResult.GOAL;
                    GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Goal;
                }
            }
            else if (this.isTutorialActivity)
            {
                if (isAssist)
                {
                    this.assistTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    this.matchActivityResult = MyMatchData.ActivityResult.ASSIST;
                }
                else
                {
                    this.goalTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    this.matchActivityResult = MyMatchData.ActivityResult.GOAL;
                }
            }
            else
            {
                this.goalTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
            }

            // Skill activities are scored right away. Match and tutorial activities end through
            // other handlers.
            if (!this.isMatchActivity && !this.isTutorialActivity)
            {
                StartCoroutine(this.activityEnd());
            }
        }
        else if (other.tag.Equals ("PassComp") && !this.goalScored)
        {
            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- Passsss...!!!");
            this.goalScored = true;
            this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
            this.matchActivityResult = MyMatchData.ActivityResult.PASS;

            // The reached pass target turns gold.
            other.gameObject.GetComponent<SpriteRenderer>().color = new Color32 (236, 182, 3, 255); //Gold color

            if (!this.isMatchActivity && !this.isTutorialActivity)
            {
                StartCoroutine(this.activityEnd());
            }
        }
        else if (other.tag.Equals ("DribbleTarget"))
        {
            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- DribbleTarget");
            if (this.isMatchActivity && !this.goalScored)
            {
                this.goalScored = true;
                this.matchActivityResult = MyMatchData.ActivityResult.PASS;
                GameStateManager.instance.getGameData().MyMatchData.lastPassDifficulty = PassingDifficulty.NORMAL;
                GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Dribble;
                this.matchActivityEnd();
            }
            else if (this.isTutorialActivity && !this.goalScored)
            {
                this.goalScored = true;
                this.matchActivityResult = MyMatchData.ActivityResult.PASS;
                this.matchActivityEnd();
            }
            else if(!this.isMatchActivity && !this.isTutorialActivity)
            {

                // Target objects must be named with whole numbers. Only the next number in
                // sequence counts: after 2, hitting 4 does nothing and hitting 3 counts.
                int targetNum = int.Parse(other.gameObject.name);

                if (targetNum == this.targetsAchieved + 1)
                {
                    this.targetsAchieved += 1;
                    other.gameObject.GetComponent<SpriteRenderer>().color = new Color32 (236, 182, 3, 255); //Gold color
                }

                LoggingUtils.Log("targets: " + targetsAchieved + ", total: " + this.totalDribbleTargets);
                if (this.targetsAchieved == this.totalDribbleTargets && !activityFinished)
                {
                    this.timerStart = false;
                    this.dribbleActivityWon();
                }
            }
        }
        else if(other.tag.Equals ("Cone"))
        {
            this.conesDisturbed+=1;
            // Untagging the cone makes it count only once, and the new rotation shows it knocked
            // over.
            other.tag = "Untagged";
            other.gameObject.transform.eulerAngles = new Vector3(85, -40, -150);
            other.gameObject.transform.GetChild(0).eulerAngles = other.gameObject.transform.eulerAngles + new Vector3(0, 0, -73);
            // The cone count doubles as the try count, so cancelLife crosses out the matching
            // life. The third cone loses the activity.
            this.currentTry = this.conesDisturbed;
            this.cancelLife();
            if(this.conesDisturbed == TOTAL_TRIES)
            {
                this.activityFinished = true;
                this.dribbleActivityLost();
            }
        }
        else if(other.tag.Equals ("Bound"))
        {
            // In Defending, a ball reaching the boundary costs a try. The last try ends the
            // activity, and otherwise the try restarts.
            if(this.activityType.Equals("Defending"))
            {
                this.incrementTry();
                if (this.currentTry == TOTAL_TRIES)
                {
                    this.cancelLife();
                    StartCoroutine(this.activityEnd());
                    yield return null;
                }
                else
                {
                    this.defendingReset();
                }
            }
        }
        else if(other.tag.Equals ("TeamMate") && !this.goalScored)
        {
            LoggingUtils.Log ("GameActivitiesManager:OnBallCollisionEnter() --- TeamMate Goallll!!!");
            other.gameObject.GetComponent<PlayerManager>().stopAllPlayers();
            this.activityBallManager.stopBall(false);
            this.goalScored = true;
            this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
            if (this.defendingTeamMateContianerPanel.childCount > 0) 
            {
                this.defendingTeamMateContianerPanel.GetChild (0).GetComponent<PlayerManager> ().stopAllPlayers ();
            }
            MasterAudio.PlaySound ("ball_collect");
            StartCoroutine(this.activityEnd());
        }
        else if (other.tag.Equals("Player") && !this.goalScored)
        {
            if(this.isMatchActivity || this.isTutorialActivity)
            {
                LoggingUtils.Log ("GameActivitiesManager:OnBallCollisionEnter() --- Pass - My Player...!!!");
                other.gameObject.GetComponent<PlayerManager>().isMoving = false;
                other.gameObject.GetComponent<PlayerManager>().stopAllPlayers();
                MasterAudio.PlaySound ("ball_collect");

                // When the goal is on screen the receiving player shoots on. The ball is sent to a
                // random point inside the goal line trigger at 1.25 times the pass power, and
                // isAssist makes a later goal count as an assist.
                if(this.isAttackActivity())
                {
                    this.activityBallManager.stopBall(false);
                    other.gameObject.GetComponent<BoxCollider>().enabled = false;
                    Bounds goalBounds = this.goalPost.transform.FindChild("GoalPostBackAndColliders/GoalLineTrigger").GetComponent<BoxCollider>().bounds;
                    Vector3 randomGoalPosition = new Vector3(UnityEngine.Random.Range(goalBounds.min.x, goalBounds.max.x), UnityEngine.Random.Range(goalBounds.min.y, goalBounds.max.y), UnityEngine.Random.Range(goalBounds.min.z, goalBounds.max.z));
                    Vector3 ballToGoal = randomGoalPosition - this.activityBall.transform.position;

                    other.gameObject.GetComponent<PlayerManager>().setDirectionAnim("turnUp");
                    other.gameObject.GetComponent<Animator>().SetTrigger("playerKick");
                    this.initialVelocityVector = ballToGoal.normalized * (this.power*1.25f);
                    this.activityBallRigidbody.velocity = this.initialVelocityVector;
                    this.startRot = true;

                    MasterAudio.PlaySound ("ball_kick");
                    this.isAssist = true;
                    other.gameObject.GetComponent<PlayerManager>().setDirectionAnim("turnUp");
                }
                else
                {
                    // Otherwise the pass is complete. The receiver's collider is switched off so
                    // it cannot fire again, and the ball is stopped. After 0.5 s the text depends
                    // on whether the receiver was a hard pass.
                    other.enabled = false;
                    this.activityBallManager.stopBall(true);
                    this.goalScored = true;
                    yield return new WaitForSeconds(waitVal);

                    if (other != null && 
                        other.GetComponent<PlayerManager>() != null && 
                        other.GetComponent<PlayerManager>().passingLevel == PassingDifficulty.HARD)
                    {
                        this.passTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    }
                    else
                    {
                        this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    }
                }

                if (this.isMatchActivity)
                {
                    PlayerManager pMan = other.GetComponent<PlayerManager>();
                    if (pMan != null)
                    {
                        // On a non-attack pass, a NORMAL receiver sets the next chance bias to 1
                        // and a HARD receiver to 2.
                        if (pMan.passingLevel == PassingDifficulty.NORMAL)
                        {
                            GameStateManager.instance.getGameData().MyMatchData.lastPassDifficulty = PassingDifficulty.NORMAL;
                            if(!this.isAttackActivity())
                            {
                                GameStateManager.instance.getGameData().MyMatchData.nextChanceBias = 1;
                            }
                        }
                        else if (pMan.passingLevel == PassingDifficulty.HARD)
                        {
                            GameStateManager.instance.getGameData().MyMatchData.lastPassDifficulty = PassingDifficulty.HARD;
                            if(!this.isAttackActivity())
                            {
                                GameStateManager.instance.getGameData().MyMatchData.nextChanceBias = 2;
                            }
                        }
                        else
                        {
                            GameStateManager.instance.getGameData().MyMatchData.lastPassDifficulty = PassingDifficulty.EASY;
                        }
                    }

                    GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Pass;
                }

                this.matchActivityResult = MyMatchData.ActivityResult.PASS;
                if (!this.isMatchActivity && !this.isTutorialActivity)
                {
                    StartCoroutine(this.activityEnd());
                }

                yield break;
            }
        }
        else if (other.tag.Equals("Opponent") && !this.goalScored)
        {
            if (this.isMatchActivity || this.isTutorialActivity)
            {
                LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- Opponent...!!!");

                other.gameObject.GetComponent<PlayerManager>().isMoving = false;
                other.gameObject.GetComponent<PlayerManager>().stopAllPlayers();

                MasterAudio.PlaySound("ball_collect");

                // A ball caught in the air is stopped and the result waits 0.5 s; a ball on the
                // ground is stopped at once.
                if (this.activityBallManager.isBallAboveTheGround())
                {
                    other.enabled = false;
                    this.activityBallManager.stopBall(true);
                    this.goalScored = true;

                    yield return new WaitForSeconds(waitVal);
                }
                else
                {
                    this.goalScored = true;
                    this.activityBallManager.stopBall(false);
                }

                if (!isAssist)
                {
                    this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
                    if (this.isMatchActivity)
                    {
                        GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.DefenderFail;
                    }
                    this.failTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                }
                else
                {
                    this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                }
                if (!this.isMatchActivity && !this.isTutorialActivity)
                {
                    StartCoroutine(this.activityEnd());
                }

                yield break;
            }
        }
        else if (other.tag.Equals("Offside") && !this.goalScored)
        {
            if (this.isMatchActivity || this.isTutorialActivity)
            {
                other.gameObject.GetComponent<PlayerManager>().isMoving = false;
                other.gameObject.GetComponent<PlayerManager>().stopAllPlayers();

                MasterAudio.PlaySound("ball_collect");

                other.enabled = false;
                this.activityBallManager.stopBall(true);

                this.goalScored = true;
                yield return new WaitForSeconds(waitVal);

                LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- Offside...!!!");

                this.offsideTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                if (!this.isAssist)
                {
                    this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
                    if (this.isMatchActivity)
                    {
                        GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.OffsideFail;
                    }
                }

                if (!this.isMatchActivity && !this.isTutorialActivity)
                {
                    StartCoroutine(this.activityEnd());
                }

                yield break;
            }
        }
        else if (other.tag.Equals("Goalie") && !this.goalScored)
        {
            this.activityBallManager.stopBall(false);
            this.stopAllMatchPlayers();

            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- Goalie Stops!!!");
            MasterAudio.PlaySound("ball_collect");

            // Marks the goalie as holding the ball, which stops goalie tracking. In skill mode
            // goalScored stays clear, so the stop detection in FixedUpdate still ends the try.
            if (this.goalie != null && this.activityBall != null) 
			{
				this.goalie.GetComponent<Animator>().SetBool("GoalieWithball",true);
				this.goalieBall = true;
			}

			if (this.isMatchActivity || this.isTutorialActivity)
			{
				this.goalScored = true;
				if (!isAssist)
				{
					this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
	                if (this.isMatchActivity)
	                {
	                    GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.GkFail;
	                }
	                this.goalieFailedTextAnimObj.GetComponent<Animator>().SetTrigger("start");
				}
				else
				{
					this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
				}
			}
        }
        else if (other.tag.Equals("NetCollider"))
        {
            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- NetCollider...!!!");
            // Hitting the net slows the ball to 0.15 and plays the net animation trigger named
            // "start" plus the hit collider's name.
            this.activityBallManager.slowDownBall(0.15f);
            if (this.goalPostBackNet != null && this.goalPostBackNet.GetComponent<Animator>() != null)
            {
                this.goalPostBackNet.GetComponent<Animator>().SetTrigger("start" + other.name);
            }
        }
        else if (other.tag.Equals("StadiumWalls") && !this.goalScored)
        {
            LoggingUtils.Log("GameActivitiesManager:OnBallCollisionEnter() --- StadiumWalls...!!!");

            if (this.isMatchActivity || this.isTutorialActivity)
            {
                this.goalScored = true;

                if (!this.isAssist)
                {
                    this.failTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                    if (this.isMatchActivity)
                    {
                        GameStateManager.instance.getGameData().MyMatchData.lastCommentaryEvent = MyMatchData.CommentaryEvent.Fail;
                    }
                }
                else
                {
                    this.passSimpleTextFxAnimObject.GetComponent<Animator>().SetTrigger("start");
                }
            }
        }
    }

	public void hideBAll()
	{
		this.activityBall.SetActive(false);
	}

	/// <summary>
	/// Ends a match or tutorial activity when called, and has no effect in skill mode.
	/// </summary>
	public void animationEndScript()
	{
		if(this.isMatchActivity || this.isTutorialActivity)
		{
			this.matchActivityEnd();
		}
	}

	/// <summary>
	/// Stops goalie tracking after the dive until goalieReset clears the flag.
	/// </summary>
	public void diveAnimationEnds()
	{
		this.diveComplete = true;
	}

	public void setGoalieUp()
    {
        this.goalie.GetComponent<Animator>().SetTrigger("stop");
	}

	/// <summary>
	/// Lets the goalie resume tracking after a jump.
	/// </summary>
	public void jumpAnimationEnds()
	{
		this.goalieJump = false;
	}

    public void setGoalieSpeed(float speed)
    {
        this.goalieSpeed = speed;
    }

    public void setGoalieDiveSpeed(float speed)
    {
        this.goalieDiveSpeed = speed;
    }
    #endregion Button Clicks

    #region Reset
    /// <summary>
    /// Counts a failed try. On level 1 of a skill activity the count stops at TOTAL_TRIES minus
    /// one: with currentTry at 2, isNotLastAllowedTry is false and the count stays 2.
    /// </summary>
    private void incrementTry()
	{
        PlayerSkillActivity playerSkillActivity = GameStateManager.instance.getGameData().getPlayerSkillActivity();
        bool isNotLastAllowedTry = (playerSkillActivity.SkillActivity.Level > 1) || (this.currentTry < TOTAL_TRIES - 1);

        if (isMatchActivity || isTutorialActivity || isNotLastAllowedTry)
        {
            this.currentTry++;
        }
        else
        {
            //For the first skill activity, player will only have 1 try to gain 1 star but if player fails then the activity will be repeated,
            //So on last try, never increase this.currentTry
            this.currentTry = TOTAL_TRIES - 1;
        }
    }

	/// <summary>
	/// Crosses out the life for the current try. currentTry must be from 1 to the number of life
	/// objects, and moving the parent to the last sibling draws it on top.
	/// </summary>
	private void cancelLife()
	{
		this.lifeCancelObjects[this.currentTry - 1].SetActive(true);
		this.lifeCancelObjects[this.currentTry - 1].transform.parent.SetAsLastSibling();
		this.lifeCancelObjects [this.currentTry - 1].GetComponent<Animator> ().SetTrigger ("start");
	}

	/// <summary>
	/// Returns the goalie to its start position and pose and clears every dive, jump and catch
	/// flag, so tracking works again on the next shot.
	/// </summary>
	private void goalieReset()
	{
		if (this.goalie != null) 
		{
			this.goalie.GetComponent<Animator> ().SetTrigger ("stop");
			this.dive = false;
			if(this.goalie.GetComponent<Animator>().GetBool("GoalieWithball"))
			{
				this.goalie.GetComponent<Animator>().SetBool("GoalieWithball",false);
			}
			this.goalie.transform.position = this.goalieInitialPosition;
		}
		this.goalieBall = false;
		this.goalieJump = false;
		this.diveComplete = false;
	}

    /// <summary>
    /// Prepares a new try. It clears the click flag and the result latch, returns the ball stopped
    /// to its start position with its trail hidden, resets the goalie, and crosses out a life for
    /// skill tries when asked. It also stops flight tracking and turns the input panel back on.
    /// </summary>
    public void onReset(bool cancelLifeAnimation = true)
    {
        resetLandingPoint();
        generalReset();

		this.goalScored = false;

		if (this.activityBall != null) 
        {
			if(this.activityBall.GetComponent<TrailRenderer>() != null)
            {
				this.activityBall.GetComponent<TrailRenderer>().enabled = false;
            }
			this.activityBallManager.stopBall (false);
			this.activityBall.transform.position = this.ballInitialPosition;
			this.activityBall.SetActive(true);
		}

		this.goalieReset ();

		if (!this.isMatchActivity && this.currentTry > 0 && cancelLifeAnimation) 
        {
			this.cancelLife ();
		}

		this.startRot = false;

        if(this.activityType == "Heading")
        {
            // Heading balls wait without gravity until the kick turns it back on.
            this.activityBallRigidbody.useGravity = false;
        }

		this.currentlyUsedDragPanel.SetActive(true);

        // Stopping by name only affects a coroutine started with the string "swingBallMovement".
        this.StopCoroutine("swingBallMovement");
	}

	private void generalReset()
	{
        this.swingBallClicked = false;        
	}

	/// <summary>
	/// Restarts a Defending try. The ball returns to its start, the team-mates are stopped and
	/// reset, a life is crossed out once tries have been used, and the drag panel stays hidden
	/// until the countdown restarts.
	/// </summary>
	public void defendingReset()
	{
		this.defendingDragOnBall = false;
		this.startRot = false;

		this.activityBall.transform.position = this.ballInitialPosition;
		this.activityBallManager.stopBall (false);

		if (this.defendingTeamMateContianerPanel.childCount > 0) 
        {
            this.defendingTeamMateContianerPanel.GetChild (0).GetComponent<PlayerManager> ().stopAllPlayers();
			this.defendingTeamMateContianerPanel.GetChild (0).GetComponent<PlayerManager> ().resetAll ();
		}

		if (this.currentTry > 0) 
        {
			this.cancelLife ();
		}
			
		this.defendingDragPanel.SetActive (false);
		this.countDownPanel.GetComponent<Animator> ().SetTrigger ("start");

	}
    #endregion Reset

    #region AttackActivityTutorial Variable and Functions
    /// <summary>
    /// Treats an activity as an attack when the goal's screen y lies below the top of the screen as
    /// seen by the activity's own camera. It decides whether a received pass turns into a shot and
    /// whether chance bias is changed.
    /// </summary>
    private bool isAttackActivity()
    {
        Vector3 goalScreenPos = this.matchActivityGO.GetComponent<ActivityManager>().activityCam.GetComponent<Camera>().WorldToScreenPoint(this.goalPost.transform.position);
        LoggingUtils.Log("Goal Position: " + goalScreenPos.x + ", " + goalScreenPos.y + ", " + goalScreenPos.z + "\nScreen: " + Screen.height + ", " + Screen.width);
        if (goalScreenPos.y < Screen.height)
        {
            return true;
        }

        return false;
    }
    #endregion AttackActivityTutorial Variable and Functions

    #region Tutorial Functions

    /// <summary>
    /// Sets up a tutorial activity passed in from outside, with fixed skill and shoe values of 10.
    /// It binds players, ball, goalie, camera and panels the same way as a match activity, and logs
    /// the start.
    /// </summary>
    public void initializeTutorialActivity(GameObject tutorialActivity)
	{
        this.isAssist = false;
        this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;

        this.shoesPaceFactor = 10;
        this.shoesPowerFactor = 10;
        this.shoesSwingFactor = 10;
        this.powerSkill = 10;
        this.dribbleSkill = 10;
        
        this.dribbleSpeed += (int)System.Math.Floor((dribbleSkill / 100f + this.shoesPaceFactor / 100f) * this.dribbleSpeed);

		// Power grows by floor(0.2 × power), so 10 becomes 12. Like the other bonuses it builds on
		// the previous value each call.
		this.power += (int)System.Math.Floor ((powerSkill/100f + this.shoesPowerFactor/100f) * this.power);
        this.torquePower += (int)System.Math.Floor((shoesSwingFactor / 100f) * this.torquePower);

		this.matchActivityGO = tutorialActivity;

		this.matchActivityPlayerContainerPanel = UtilsGeneral.findChildByTag (this.matchActivityGO, "PlayerContainerPanel").transform;
        if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 0)
        {
            if(!this.matchActivityPlayerContainerPanel.GetChild (0).tag.Equals("Goalie"))
            {
                this.matchActivityPlayerContainerPanel.GetChild(0).GetComponent<PlayerManager>().resetAll();
            }
            else if(this.matchActivityPlayerContainerPanel != null && this.matchActivityPlayerContainerPanel.childCount > 1)
            {
                this.matchActivityPlayerContainerPanel.GetChild(1).GetComponent<PlayerManager>().resetAll();
            }
        }

		this.matchActivityGO.SetActive(true);
        this.ballTrajectoryScript.currentActivityObject = this.matchActivityGO;

		this.activityBall = UtilsGeneral.findChildByTag (this.matchActivityGO, "ActivityBall");
		this.activityBallManager = this.activityBall.GetComponent<BallManager> ();
		this.activityBallRigidbody = this.activityBall.GetComponent<Rigidbody> ();

        GameObject goalie = UtilsGeneral.findChildByTag(this.matchActivityPlayerContainerPanel.gameObject, "Goalie");
        if(goalie != null)
        {
            this.goalie = goalie;   
        }

		this.activityBallRigidbody.sleepThreshold = 0.4f;

		if (this.matchActivityGO != null) 
        {
			this.ballInitialPosition = this.activityBall.transform.position;
			if (this.goalie != null) 
            {
				this.goalieInitialPosition = this.goalie.transform.position;
			}
		}

        this.nonmatchBallTrajectoryType = this.activityBallManager.ballType;
        this.goalieSpeed = this.activityBallManager.goalieSpeed;
        this.goalieDiveSpeed = this.activityBallManager.goalieDiveSpeed;
        this.defendingBallSpeed = this.activityBallManager.defendingBallSpeed;
        this.defendingKickDirection = this.activityBallManager.defendingKickDirection;

        GameObject cameraObjectGO = UtilsGeneral.findChildByTag (this.matchActivityGO, "MainCamera");
        if (cameraObjectGO != null) 
        {
			this.activityCamera = cameraObjectGO.transform.GetComponent<Camera> ();
		}

        this.currentlyUsedDragPanel = this.DragPanel;
		this.currentlyUsedDragPanel.SetActive (true);

		this.dribbleDragPanel.SetActive(false);
		this.defendingDragPanel.SetActive(false);

		if(this.matchActivityGO.name.Contains("DRIB"))
		{
			this.dribbleDragPanel.SetActive(true);
            this.windPanel.SetActive(false);
            this.DragPanel.SetActive (false);
			this.defendingDragPanel.SetActive (false);

			this.currentlyUsedDragPanel = this.dribbleDragPanel;
			this.totalDribbleTargets = this.matchActivityGO.transform.FindChild ("DribbleTargets").childCount;
		} 
        else
        {
            this.windPanel.SetActive(true);
        }

        //Analytics to record match activity play
        if (this.activityLevel != null && this.matchActivityGO != null)
        {
            GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name);
        }
    }

	/// <summary>
	/// Closes a passed or abandoned tutorial activity. It hides its text box and the activity,
	/// resets, logs a failure if there was one, marks the step complete and destroys the activity.
	/// </summary>
	public void onTutorialContinueButtonClicked()
	{
		this.replayActivityPanel.SetActive(false);
        GameStateManager.instance.getGameData().currentMatchActivityTutorialStep.tutorialTextBox.SetActive(false);

		if (this.matchActivityGO != null) 
        {
            this.matchActivityGO.SetActive(false);
        }

		this.onReset();

        if (this.matchActivityResult != MyMatchData.ActivityResult.GOAL && 
            this.matchActivityResult != MyMatchData.ActivityResult.ASSIST && 
            this.matchActivityResult != MyMatchData.ActivityResult.PASS &&
            this.matchActivityResult != MyMatchData.ActivityResult.FAILURE)
        {
            this.matchActivityResult = MyMatchData.ActivityResult.FAILURE;
        }

        if (this.matchActivityResult == MyMatchData.ActivityResult.FAILURE)
        {
            GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Fail_Continue");
        }

        GameStateManager.instance.getGameData().isTutorialActivityComplete = true;
        GameStateManager.instance.getGameData().isTutorialActivityReplay = false;
        
		Destroy (this.matchActivityGO);
	}

	/// <summary>
	/// Discards the tutorial activity and marks the step for replay instead of completion, so the
	/// tutorial flow can set it up again.
	/// </summary>
	public void onTutorialReplayButtonClicked()
	{
        GameAnalytics.NewDesignEvent("PlayerTutorialActivity:" + this.activityLevel + ":" + this.matchActivityGO.name + ":Fail_Replay");

        this.replayActivityPanel.SetActive(false);
		this.onReset();

        Destroy(this.matchActivityGO);

        GameStateManager.instance.getGameData().isTutorialActivityComplete = false;
        GameStateManager.instance.getGameData().isTutorialActivityReplay = true;
	}
    #endregion Tutorial Functions
}
