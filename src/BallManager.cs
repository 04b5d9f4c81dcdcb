using UnityEngine;

/// <summary>
/// Sits on the ball of a skill drill or match chance. It holds the ball's tuning values, stops
/// and slows the ball, and hands every trigger and collision contact to the scene's
/// GameActivitiesManager, which judges the contact by the other object's tag.
/// </summary>
public class BallManager : MonoBehaviour
{
    /// <summary>
    /// The kind of ball. BallMovement uses it to decide how the close-up trajectory ball comes
    /// in: still for shots and set pieces, rolling for passes, through the air for headers. NONE
    /// is resolved when the ball is first kicked.
    /// </summary>
    public enum BallType
    {
        NONE,
        POWER,
        PASSING,
        DRIBBLING,
        DEFENDING,
        HEADING,
        FREE_KICK,
        PENALTY
    }

    /// <summary>
    /// The side the trajectory ball comes from. With NONE, GameActivitiesManager.dragEnd picks a
    /// random side on the first kick and stores it here.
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

    // These are the goalie's Lerp steps for each physics step, tracking and diving. The defaults
    // match GameActivitiesManager's own defaults.
    public float goalieSpeed = 0.05f;
    public float goalieDiveSpeed = 0.1f;

    // Seconds allowed in a timed dribbling drill.
    public float dribbleActivityTotalTime = 10f;

    // The opponent's pass in the Defending drill, which runs towards the player.
    public float defendingBallSpeed = 3f;
    public Vector3 defendingKickDirection = new Vector3(0f, 0f, -1f);

    // A ball lying on the pitch has its centre at about 0.15 (ActivityManager.ballYGround). Above
    // this height the ball counts as in the air.
    public float groundLevel = 0.2f;

    #endregion Unity Editor Properties

    private GameActivitiesManager activitiesScript;

    public void stopBall(bool sleep)
    {
        Rigidbody body = this.GetComponent<Rigidbody>();
        if (body == null)
        {
            return;
        }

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
        if (body != null)
        {
            body.velocity = body.velocity * factor;
        }
    }

    public bool isBallAboveTheGround()
    {
        return this.transform.position.y > this.groundLevel;
    }

    /// <summary>
    /// PlayerManager calls this on every physics step while a player stands on the ball. The touch
    /// is reported as the trigger contact of the player's collider. A collider that the drill has
    /// switched off, such as a player who already had the ball, gives no contact.
    /// </summary>
    public void ballTouching(BoxCollider playerCollider)
    {
        this.handContact(playerCollider);
    }

    // The engine calls these. They are public so that a host can deliver a contact.
    public void OnTriggerEnter(Collider other)
    {
        this.handContact(other);
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision != null && collision.gameObject != null)
        {
            this.handContact(collision.gameObject.GetComponent<Collider>());
        }
    }

    private void handContact(Collider other)
    {
        // As in the engine, an inactive ball and a disabled collider make no contact.
        if (other == null || !other.enabled || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (this.activitiesScript == null)
        {
            this.activitiesScript = Object.FindObjectOfType<GameActivitiesManager>();
        }

        if (this.activitiesScript != null)
        {
            // The coroutine runs on the manager, so the result still plays out after the ball is
            // hidden or the chance is destroyed.
            this.activitiesScript.StartCoroutine(this.activitiesScript.OnBallCollisionEnter(other));
        }
    }
}
