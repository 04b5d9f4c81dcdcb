using UnityEngine;

public class LandingSpotCalculation : MonoBehaviour
{
    public GameObject goalPost;
    private SpriteRenderer landingMarker;
    private GameObject ballRef;
    private Transform parent;
    private Vector3 initialPos;
    private Vector3 velocity;
    private Vector3 force;
    private bool isMatchActivity;
    private Vector3 airDirection;
    public static bool isSimulating = false;
    private float windSpeed;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name.Equals("Ground"))
        {
            // Only the horizontal distance from the start counts, so ground contact within 1 unit
            // of the launch point is ignored; a hit at x and z offsets of 0.5 gives about 0.71 and
            // the ball keeps rolling.
            if (Vector3.Distance(new Vector3(this.transform.position.x, initialPos.y, this.transform.position.z),
                    initialPos) > 1.0f && isSimulating == true)
            {
                ballRef.SetActive(true);

                landingMarker.transform.position = new Vector3(this.transform.position.x, 0.01f, this.transform.position.z);
                landingMarker.enabled = true;

                // isSimulating is static, so clearing it stops the simulation on every instance.
                isSimulating = false;
                goalPost.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Must run before FixedUpdate does anything, since it fills ballRef, landingMarker and the
    /// launch values that the physics step reads.
    /// </summary>
    public void moveBall(GameObject ball, Vector3 force1, Vector3 velocity1, SpriteRenderer ballRenderer,
        Vector3 ballInitialPos, Vector3 airDirection, float WindSpeed,
        bool IsMatchActivity)
    {
        windSpeed = WindSpeed;

        goalPost.SetActive(false);
        force = force1;
        ballRef = ball;
        ballRef.SetActive(false);
        initialPos = ballInitialPos;
        gameObject.transform.position = ballInitialPos;
        gameObject.GetComponent<Rigidbody>().velocity = velocity1;
        velocity = velocity1;
        this.airDirection = airDirection;
        isMatchActivity = IsMatchActivity;
        landingMarker = ballRenderer;
        isSimulating = true;
    }

    private void FixedUpdate()
    {
        if (gameObject.active && isSimulating == true)
        {
            // The simulation ends when the speed drops below 0.8, or when the ball is low (y below
            // 0.17) and between 0.5 and 0.7 units from the start along z.
            if (gameObject.GetComponent<Rigidbody>().velocity.magnitude < 0.8f
                || (Mathf.Abs(transform.position.z - initialPos.z) > 0.5f
                    && Mathf.Abs(transform.position.z - initialPos.z) < 0.7f && transform.position.y < 0.17f))
            {
                ballRef.SetActive(true);

                isSimulating = false;
                goalPost.SetActive(true);
                this.gameObject.SetActive(false);

                landingMarker.transform.position = new Vector3(this.transform.position.x, 0.01f, this.transform.position.z);
                landingMarker.enabled = true;
            }
            else
            {
                // Scales the current velocity component by component by the unit launch direction;
                // a launch along z with a current velocity of (2, 3, 4) gives (0, 0, 4), so
                // forwardSpeed is 4.
                float forwardSpeed = (Vector3.Scale(Vector3.Normalize(velocity), gameObject.GetComponent<Rigidbody>().velocity)).magnitude;
				gameObject.GetComponent<Rigidbody>().AddForce(force * forwardSpeed * 0.75f);


                if (isMatchActivity)
                {
                    windSpeed = GameStateManager.instance.getGameData().MyMatchData.windSpeed;
                }

                // Wind pushes only while the ball is above 0.135 and the wind speed is positive,
                // and its push grows with forwardSpeed.
                if (gameObject.transform.position.y > 0.135f && windSpeed > 0f)
                {
                    gameObject.GetComponent<Rigidbody>().AddForce(airDirection * forwardSpeed *
                                                                  UtilsGeneral.normalize(0.01f, 0.40f, 3.0f, 2.0f, windSpeed) * windSpeed);
                }
            }
        }
    }
}
