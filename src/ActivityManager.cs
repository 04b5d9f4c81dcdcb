/*
 * Prepares an activity each time its object starts or is re-enabled. It finds the tagged ball and
 * player container among its children, records the camera and ball positions in a fresh
 * MatchActivity, and hands the ball to each player not tagged Goalie.
 */
using UnityEngine;

public class ActivityManager: MonoBehaviour
{

    const float ballYGround = 0.15f;
    const float ballYAir = 1.5f;
    const float playerY = 0.1f;

    MatchActivity matchActivity;

    [Range(0.0f, 1.0f)]
    public float difficulty;

    public bool isFreeKickOrPenalty;

    public GameObject activityCam;

    public GameObject ball;

    GameObject playerContainer;

    public Vector2 groundMinBound;
    public Vector2 groundMaxBound;

    // Use this for initialization
    void Start()
    {
        setUpActivity();
    }

    void OnEnable()
    {
        setUpActivity();
    }

    void setUpActivity()
    {
        // The public ball field is overwritten with the tagged child on every setup, so any value
        // assigned in the inspector is replaced.
        ball = UtilsGeneral.findChildByTag(gameObject, "ActivityBall");
        matchActivity = new MatchActivity();
        playerContainer = UtilsGeneral.findChildByTag(gameObject, "PlayerContainerPanel");

        matchActivity.CameraPosition = activityCam.transform.position;
        matchActivity.BallPosition = ball.transform.position;

        foreach (Transform tr in playerContainer.transform)
        {
            if (tr.tag.Equals("Goalie"))
            {
            }
            else
                tr.GetComponent<PlayerManager>().ball = ball;
        }

    }
}
