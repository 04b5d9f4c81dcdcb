using UnityEngine;

/// <summary>
/// The trajectory-ball panel, shown after the kick drag (GameActivitiesManager.dragEnd). A
/// close-up of the ball comes in and waits for the player's tap. Its BallType decides how it
/// comes in: a still ball for shots and set pieces, rolling in from the side for passes, and
/// dropping in through the air for headers. The tap point sets the strike: off centre curls the
/// ball and low lifts it. The tap and the ball's rectangle on screen go to
/// GameActivitiesManager.onTrajectoryBallClicked, and a tap off the ball is a kick with no power.
/// </summary>
public class BallMovement : MonoBehaviour
{
    #region Unity Editor Properties

    // The close-up ball. Without it, the tap is judged against this object's position.
    public GameObject trajectoryBall;
    // The ball's radius in world units, used when it has no CircleCollider2D.
    public float ballRadius = 0.5f;
    // Seconds a moving ball takes to reach the strike spot.
    public float entryTime = 0.5f;
    // How far to the side a moving ball starts, and how high an air ball starts above the spot.
    public float entryDistance = 3f;
    public float entryHeight = 2f;
    // The extra rise of an air ball's path at mid-flight.
    public float arcHeight = 1f;
    // Degrees per second that a rolling ball turns.
    public float spin = 540f;

    #endregion Unity Editor Properties

    /// <summary>
    /// The drill or chance being played. GameActivitiesManager sets it.
    /// </summary>
    public GameObject currentActivityObject { get; set; }

    private GameActivitiesManager activitiesScript;
    private MyMatchData.BallBehavior ballBehavior;
    private Vector3 restPosition;
    private bool restPositionTaken;
    private float entryTimer;
    private bool waitingForTap;

    /// <summary>
    /// Picks how the ball of a new match chance comes in. The choice is kept in MyMatchData, so a
    /// replay of the chance shows the same ball.
    /// </summary>
    public void initializeBallBehavior()
    {
        BallManager.BallType ballType = BallManager.BallType.NONE;
        Constants.BallDirection ballDirection = (CommonUtils.getNextRandomInt(0, 2) == 0) ? 
            Constants.BallDirection.FROM_LEFT : Constants.BallDirection.FROM_RIGHT;

        GameObject ball = (this.currentActivityObject != null) ? 
            UtilsGeneral.findChildByTag(this.currentActivityObject, Constants.GameObjectTag.ACTIVITY_BALL) : null;
        BallManager ballManager = (ball != null) ? ball.GetComponent<BallManager>() : null;
        if (ballManager != null)
        {
            ballType = ballManager.ballType;
            if (ballManager.ballDirection == BallManager.BallDirection.LEFT)
            {
                ballDirection = Constants.BallDirection.FROM_LEFT;
            }
            else if (ballManager.ballDirection == BallManager.BallDirection.RIGHT)
            {
                ballDirection = Constants.BallDirection.FROM_RIGHT;
            }
        }

        this.ballBehavior = this.makeBallBehavior(this.resolveBallType(ballType), ballDirection);
        MyMatchData matchData = GameStateManager.instance.getGameData().MyMatchData;
        if (matchData != null)
        {
            matchData.matchBallBehavior = this.ballBehavior;
        }
    }

    /// <summary>
    /// Shows the ball for a drill or tutorial kick. A ball with no type gets one here, and it is
    /// written back through ballType so later kicks of the same ball keep it.
    /// </summary>
    public void showTrajectoryBall(ref BallManager.BallType ballType, Constants.BallDirection ballDirection)
    {
        ballType = this.resolveBallType(ballType);
        this.showBall(this.makeBallBehavior(ballType, ballDirection));
    }

    public void showTrajectoryForMatchBall()
    {
        MyMatchData matchData = GameStateManager.instance.getGameData().MyMatchData;
        this.showBall((matchData != null) ? matchData.matchBallBehavior : this.ballBehavior);
    }

    /// <summary>
    /// GameActivitiesManager calls this once the tap has been turned into a kick.
    /// </summary>
    public void onTrajectoryBallEnd()
    {
        this.waitingForTap = false;
        this.entryTimer = 0f;

        // GameActivitiesManager hides the kick panel itself. Here the ball goes back to its spot
        // and is hidden until the next kick.
        if (this.trajectoryBall != null)
        {
            if (this.restPositionTaken)
            {
                this.trajectoryBall.transform.position = this.restPosition;
            }
            this.trajectoryBall.transform.rotation = Quaternion.identity;
            this.trajectoryBall.SetActive(false);
        }
    }

    #region Input

    /// <summary>
    /// Pointer-down on the panel. Only the first tap on a shown ball counts.
    /// </summary>
    public void onBallTap()
    {
        GameActivitiesManager activities = this.getActivities();
        if (!this.waitingForTap || Input.touches.Length == 0 || activities == null)
        {
            return;
        }

        Vector3 tapPosition = Input.touches[0].position;
        float minX, maxX, minY, maxY;
        this.getBallScreenRect(out minX, out maxX, out minY, out maxY);
        bool ballClicked = tapPosition.x >= minX && tapPosition.x <= maxX && 
                           tapPosition.y >= minY && tapPosition.y <= maxY;

        // The ball stops where it was struck.
        this.waitingForTap = false;
        activities.onTrajectoryBallClicked(tapPosition, minX, maxX, minY, maxY, ballClicked);
    }

    /// <summary>
    /// Drag over the panel, which previews the kick that a tap there would give. The preview is
    /// written onto the current tutorial step, so it is only sent while a step is running (the
    /// tutorial and testing scenes).
    /// </summary>
    public void onBallDrag()
    {
        GameActivitiesManager activities = this.getActivities();
        if (!this.waitingForTap || Input.touches.Length == 0 || activities == null || 
            GameStateManager.instance.getGameData().currentMatchActivityTutorialStep == null)
        {
            return;
        }

        float minX, maxX, minY, maxY;
        this.getBallScreenRect(out minX, out maxX, out minY, out maxY);
        activities.onTrajectoryBallDrag(Input.touches[0].position, minX, maxX, minY, maxY);
    }

    #endregion Input

    private void Update()
    {
        if (this.waitingForTap && this.entryTimer < this.entryTime)
        {
            this.entryTimer += Time.deltaTime;
            this.placeBall();
        }
    }

    private void showBall(MyMatchData.BallBehavior behavior)
    {
        this.ballBehavior = behavior;

        // GameActivitiesManager hides the kick panel after each kick.
        GameActivitiesManager activities = this.getActivities();
        if (activities != null && activities.ballKickPanel != null)
        {
            activities.ballKickPanel.SetActive(true);
        }
        this.gameObject.SetActive(true);

        if (this.trajectoryBall != null)
        {
            // The ball's place in the scene is the strike spot.
            if (!this.restPositionTaken)
            {
                this.restPosition = this.trajectoryBall.transform.position;
                this.restPositionTaken = true;
            }
            this.trajectoryBall.SetActive(true);
        }

        this.entryTimer = 0f;
        this.placeBall();
        this.waitingForTap = true;
    }

    /// <summary>
    /// Moves the ball along its way in. It starts at the starting offset from the strike spot,
    /// moves along the translation, and arcs upward by the gravity scale. It reaches the spot
    /// after entryTime.
    /// </summary>
    private void placeBall()
    {
        float t = (this.entryTimer < this.entryTime) ? this.entryTimer : this.entryTime;
        float s = (this.entryTime > 0f) ? t / this.entryTime : 1f;

        Vector3 offset = new Vector3(
            this.ballBehavior.matchBallStartingX + this.ballBehavior.matchBallTranslationForce.x * t,
            this.ballBehavior.matchBallStartingY + this.ballBehavior.matchBallTranslationForce.y * t + 
                this.arcHeight * this.ballBehavior.matchBallGravityScale * 4f * s * (1f - s),
            0f);

        // Without its own ball object the panel is not moved.
        if (this.trajectoryBall != null)
        {
            this.trajectoryBall.transform.position = this.restPosition + offset;
            this.trajectoryBall.transform.rotation = Quaternion.Euler(0f, 0f, this.ballBehavior.matchBallRotation * t);
        }
    }

    private MyMatchData.BallBehavior makeBallBehavior(BallManager.BallType ballType, Constants.BallDirection ballDirection)
    {
        MyMatchData.BallBehavior behavior = new MyMatchData.BallBehavior();
        behavior.matchBallTrajectory = ballType;
        behavior.matchBallDirection = ballDirection;

        // A ball from the left starts at negative x and turns clockwise as it rolls right.
        float side = (ballDirection == Constants.BallDirection.FROM_LEFT) ? -1f : 1f;
        if (ballType == BallManager.BallType.PASSING)
        {
            behavior.matchBallStartingX = side * this.entryDistance;
            behavior.matchBallRotation = side * this.spin;
        }
        else if (ballType == BallManager.BallType.HEADING)
        {
            behavior.matchBallStartingX = side * this.entryDistance;
            behavior.matchBallStartingY = this.entryHeight;
            behavior.matchBallGravityScale = 1f;
            behavior.matchBallRotation = side * this.spin / 2f;
        }
        // Every other type is a still ball that is already on the spot.

        float time = (this.entryTime > 0f) ? this.entryTime : 1f;
        behavior.matchBallTranslationForce = new Vector2(-behavior.matchBallStartingX / time, -behavior.matchBallStartingY / time);
        return behavior;
    }

    /// <summary>
    /// NONE is resolved from the names of the drill or chance and its parent (a drill sits under
    /// its skill, e.g. "Power/Activity1"). When no name matches, a random kicked type is used.
    /// </summary>
    private BallManager.BallType resolveBallType(BallManager.BallType ballType)
    {
        if (ballType != BallManager.BallType.NONE)
        {
            return ballType;
        }

        if (this.currentActivityObject != null)
        {
            string names = this.currentActivityObject.name;
            if (this.currentActivityObject.transform.parent != null)
            {
                names += "/" + this.currentActivityObject.transform.parent.name;
            }
            names = names.ToUpperInvariant();

            if (names.Contains("HEAD")) return BallManager.BallType.HEADING;
            if (names.Contains("PASS")) return BallManager.BallType.PASSING;
            if (names.Contains("POWER")) return BallManager.BallType.POWER;
            if (names.Contains("DRIB")) return BallManager.BallType.DRIBBLING;
            if (names.Contains("DEFENDING")) return BallManager.BallType.DEFENDING;
            if (names.Contains("PEN")) return BallManager.BallType.PENALTY;
            if (names.Contains("FK")) return BallManager.BallType.FREE_KICK;
        }

        BallManager.BallType[] kicked = { BallManager.BallType.POWER, BallManager.BallType.PASSING, BallManager.BallType.HEADING };
        return kicked[CommonUtils.getNextRandomInt(0, kicked.Length)];
    }

    /// <summary>
    /// The ball's square on screen. The main camera draws it, as MatchActivityTutorialManager
    /// assumes when it places the tap hand.
    /// </summary>
    private void getBallScreenRect(out float minX, out float maxX, out float minY, out float maxY)
    {
        GameObject ball = this.getTrajectoryBall();
        float radius = this.ballRadius;
        CircleCollider2D circle = ball.GetComponent<CircleCollider2D>();
        if (circle != null && circle.radius > 0f)
        {
            radius = circle.radius;
        }

        Vector3 centre = ball.transform.position;
        float screenRadius = radius;
        Camera mainCamera = Camera.main;
        if (mainCamera != null)
        {
            Vector3 edge = mainCamera.WorldToScreenPoint(centre + new Vector3(radius, 0f, 0f));
            centre = mainCamera.WorldToScreenPoint(centre);
            screenRadius = Mathf.Abs(edge.x - centre.x);
        }
        if (screenRadius <= 0f)
        {
            screenRadius = radius;
        }

        minX = centre.x - screenRadius;
        maxX = centre.x + screenRadius;
        minY = centre.y - screenRadius;
        maxY = centre.y + screenRadius;
    }

    private GameObject getTrajectoryBall()
    {
        return (this.trajectoryBall != null) ? this.trajectoryBall : this.gameObject;
    }

    private GameActivitiesManager getActivities()
    {
        if (this.activitiesScript == null)
        {
            this.activitiesScript = Object.FindObjectOfType<GameActivitiesManager>();
        }
        return this.activitiesScript;
    }
}
