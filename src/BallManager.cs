using UnityEngine;

/// <summary>
/// Sits on the ball of a skill drill or match chance: holds the ball's tuning values, stops and
/// slows the ball, and hands every trigger contact to the scene's
/// GameActivitiesManager, which judges the contact by the other object's tag.
/// </summary>
public class BallManager : MonoBehaviour
{
	/// <summary>
	/// How the close-up trajectory ball comes in (BallMovement): still for shots, rolling for
	/// passes, through the air for headers. NONE gets one at the first kick.
	/// </summary>
	public enum BallType
	{
		NONE,
		POWER,
		PASSING,
		HEADING
	}

	/// <summary>
	/// The side the trajectory ball comes from; NONE gets a random side at the first kick.
	/// </summary>
	public enum BallDirection
	{
		NONE,
		LEFT,
		RIGHT
	}

	#region Unity Editor Properties

	public BallType ballType = BallType.NONE;
	public BallDirection ballDirection = BallDirection.NONE;

	// The goalie's Lerp steps for each physics step, tracking and diving.
	public float goalieSpeed = 0.05f;
	public float goalieDiveSpeed = 0.1f;

	// Seconds allowed in a timed dribbling drill.
	public float dribbleActivityTotalTime = 10f;

	// The opponent's pass in the Defending drill, which runs towards the player.
	public float defendingBallSpeed = 3f;
	public Vector3 defendingKickDirection = new Vector3(0f, 0f, -1f);

	// A ball lying on the pitch has its centre at about 0.15; above this it is in the air.
	public float groundLevel = 0.2f;

	#endregion Unity Editor Properties

	public void stopBall(bool sleep)
	{
		Rigidbody body = this.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		// A sleeping body stays where it is, so a ball caught in the air hangs there.
		if (sleep)
		{
			body.Sleep();
		}
	}

	public void slowDownBall(float factor)
	{
		Rigidbody body = this.GetComponent<Rigidbody>();
		body.velocity = body.velocity * factor;
	}

	public bool isBallAboveTheGround()
	{
		return this.transform.position.y > this.groundLevel;
	}

	/// <summary>
	/// PlayerManager calls this on every physics step while a player stands on the ball: the
	/// touch is the contact of the player's collider.
	/// </summary>
	public void ballTouching(BoxCollider playerCollider)
	{
		this.handContact(playerCollider);
	}

	private void OnTriggerEnter(Collider other)
	{
		this.handContact(other);
	}

	private void handContact(Collider other)
	{
		// As in the engine, a hidden ball and a switched-off collider (a player who already had
		// the ball) make no contact.
		if (!other.enabled || !this.gameObject.activeInHierarchy)
		{
			return;
		}

		// Run on the manager, so the result still plays out after the ball is hidden.
		GameActivitiesManager activitiesScript = Object.FindObjectOfType<GameActivitiesManager>();
		activitiesScript.StartCoroutine(activitiesScript.OnBallCollisionEnter(other));
	}
}
