using UnityEngine;

/// <summary>
/// The trajectory-ball panel that GameActivitiesManager.dragEnd opens after the kick drag: a
/// close-up of the ball comes in (still, rolling in from the side, or dropping in) and waits for
/// the player's tap. The tap and the ball's square on screen go to
/// GameActivitiesManager.onTrajectoryBallClicked; a tap off the ball is a kick with no power.
/// </summary>
public class BallMovement : MonoBehaviour
{
	#region Unity Editor Properties

	// The close-up ball; where it sits in the scene is the strike spot.
	public GameObject trajectoryBall;
	// Seconds a moving ball takes to reach the spot, and how far off it starts.
	public float entryTime = 0.5f;
	public float entryDistance = 3f;

	#endregion Unity Editor Properties

	/// <summary>
	/// The drill or chance being played; GameActivitiesManager sets it.
	/// </summary>
	public GameObject currentActivityObject { get; set; }

	private MyMatchData.BallBehavior ballBehavior;
	private Vector3 spot;
	private bool spotTaken;
	private float entryTimer;
	private bool waitingForTap;

	/// <summary>
	/// Picks the ball of a new match chance from the chance ball's BallManager (random where it
	/// sets none) and keeps it in MyMatchData, so a replay of the chance shows the same ball.
	/// </summary>
	public void initializeBallBehavior()
	{
		BallManager ballManager = UtilsGeneral.findChildByTag(this.currentActivityObject, Constants.GameObjectTag.ACTIVITY_BALL).GetComponent<BallManager>();
		Constants.BallDirection ballDirection = (ballManager.ballDirection == BallManager.BallDirection.LEFT) ? Constants.BallDirection.FROM_LEFT
			: (ballManager.ballDirection == BallManager.BallDirection.RIGHT) ? Constants.BallDirection.FROM_RIGHT
			: (CommonUtils.getNextRandomInt(0, 2) == 0) ? Constants.BallDirection.FROM_LEFT : Constants.BallDirection.FROM_RIGHT;

		this.ballBehavior = this.makeBallBehavior(this.resolveBallType(ballManager.ballType), ballDirection);
		GameStateManager.instance.getGameData().MyMatchData.matchBallBehavior = this.ballBehavior;
	}

	/// <summary>
	/// Shows the ball of a drill or tutorial kick. A ball with no type gets a random one, written
	/// back so later kicks of the same ball keep it.
	/// </summary>
	public void showTrajectoryBall(ref BallManager.BallType ballType, Constants.BallDirection ballDirection)
	{
		ballType = this.resolveBallType(ballType);
		this.showBall(this.makeBallBehavior(ballType, ballDirection));
	}

	public void showTrajectoryForMatchBall()
	{
		this.showBall(GameStateManager.instance.getGameData().MyMatchData.matchBallBehavior);
	}

	/// <summary>
	/// GameActivitiesManager calls this once the tap has become a kick, and then hides the panel.
	/// </summary>
	public void onTrajectoryBallEnd()
	{
		this.waitingForTap = false;
		this.trajectoryBall.transform.position = this.spot;
	}

	#region Input

	/// <summary>
	/// Pointer-down on the panel; only the first tap on a shown ball counts.
	/// </summary>
	public void onBallTap()
	{
		if (!this.waitingForTap)
		{
			return;
		}

		Vector3 tapPosition = Input.touches[0].position;
		float minX, maxX, minY, maxY;
		this.getBallScreenRect(out minX, out maxX, out minY, out maxY);
		bool ballClicked = tapPosition.x >= minX && tapPosition.x <= maxX && tapPosition.y >= minY && tapPosition.y <= maxY;

		this.waitingForTap = false;
		Object.FindObjectOfType<GameActivitiesManager>().onTrajectoryBallClicked(tapPosition, minX, maxX, minY, maxY, ballClicked);
	}

	#endregion Input

	/// <summary>
	/// A moving ball slides from its starting offset to the spot over entryTime.
	/// </summary>
	private void Update()
	{
		if (this.waitingForTap && this.entryTimer < this.entryTime)
		{
			this.entryTimer += Time.deltaTime;
			if (this.entryTimer > this.entryTime)
			{
				this.entryTimer = this.entryTime;
			}
			float left = 1f - this.entryTimer / this.entryTime;
			this.trajectoryBall.transform.position = this.spot + new Vector3(this.ballBehavior.matchBallStartingX, this.ballBehavior.matchBallStartingY, 0f) * left;
		}
	}

	private void showBall(MyMatchData.BallBehavior behavior)
	{
		GameObject ball = this.trajectoryBall;
		if (!this.spotTaken)
		{
			this.spot = ball.transform.position;
			this.spotTaken = true;
		}

		// GameActivitiesManager hides the kick panel after each kick.
		Object.FindObjectOfType<GameActivitiesManager>().ballKickPanel.SetActive(true);
		this.gameObject.SetActive(true);
		ball.SetActive(true);

		this.ballBehavior = behavior;
		this.entryTimer = 0f;
		ball.transform.position = this.spot + new Vector3(behavior.matchBallStartingX, behavior.matchBallStartingY, 0f);
		this.waitingForTap = true;
	}

	/// <summary>
	/// A pass rolls in from its side, a header drops in from above that side, a shot lies still.
	/// </summary>
	private MyMatchData.BallBehavior makeBallBehavior(BallManager.BallType ballType, Constants.BallDirection ballDirection)
	{
		MyMatchData.BallBehavior behavior = new MyMatchData.BallBehavior();
		behavior.matchBallTrajectory = ballType;
		behavior.matchBallDirection = ballDirection;
		if (ballType == BallManager.BallType.PASSING || ballType == BallManager.BallType.HEADING)
		{
			behavior.matchBallStartingX = (ballDirection == Constants.BallDirection.FROM_LEFT) ? -this.entryDistance : this.entryDistance;
		}
		if (ballType == BallManager.BallType.HEADING)
		{
			behavior.matchBallStartingY = this.entryDistance;
		}
		return behavior;
	}

	private BallManager.BallType resolveBallType(BallManager.BallType ballType)
	{
		return (ballType != BallManager.BallType.NONE) ? ballType : (BallManager.BallType)CommonUtils.getNextRandomInt(1, 4);
	}

	/// <summary>
	/// The ball's square on screen, as the main camera draws it (MatchActivityTutorialManager
	/// places the tap hand the same way).
	/// </summary>
	private void getBallScreenRect(out float minX, out float maxX, out float minY, out float maxY)
	{
		GameObject ball = this.trajectoryBall;
		float radius = ball.GetComponent<CircleCollider2D>().radius;
		Vector3 centre = Camera.main.WorldToScreenPoint(ball.transform.position);
		float screenRadius = Mathf.Abs(Camera.main.WorldToScreenPoint(ball.transform.position + new Vector3(radius, 0f, 0f)).x - centre.x);

		minX = centre.x - screenRadius;
		maxX = centre.x + screenRadius;
		minY = centre.y - screenRadius;
		maxY = centre.y + screenRadius;
	}
}
