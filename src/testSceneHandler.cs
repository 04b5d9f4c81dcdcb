/*
 * Launches the attached Rigidbody as a test shot each time the object is enabled, and relaunches
 * it from its start position once its speed drops below 0.8. powerSetUp builds the launch velocity
 * from a power skill and from a route counter that cycles through -1, 0 and 1 to spread shots over
 * angled lanes. In static mode the skill climbs by factor on every shot, capped at 45. Both
 * counters are static, so every instance shares them and they survive disable and enable unless
 * isReset is set.
 */
using UnityEngine;

public class testSceneHandler : MonoBehaviour {
    private float maxAllowedSkillLevel = 45;

    [Tooltip("if true: ball covers 3 different routes with angles (-angle,0,+angle)")]
    public bool wantAngleBehavior = false;

    [Range(0,1)]
    [Tooltip("angle if (wantAngleBehavior) is set to true")]
    public float angle = 0f;

    [Tooltip("if it is true and gameobject is re-enabled, it will reset all the variables to the values defined again")]
    public bool isReset; 
    
    [Tooltip("Additional power factor introduced due to shoes")]
    public float shoesPowerFactor = 0;

    public float powerSkill;
    private float power = 0;
    private static float powerSkillStatic = 0;
    private Vector3 velocity = new Vector3();
    [Range(-1, 1)]
    private static int ballRoute = -1;

    [Tooltip("if true: power will be incremented on its own by a factor of bool-factor till it reaches maximum value of 45 else: set power manually")]
    public bool useStaicPowerIncrement = true;
    [Tooltip("factor for power static")]
    public uint factor = 3;
    [Tooltip("shoot scale")]
    [Range(0, 1)]
    public float shootScale = 1f;

    private static Vector3 direction = new Vector3();
    private static Vector3 torqueDirection = new Vector3();
    private Vector3 ballInitialPosition = new Vector3(0.15f, 0.14f, -14.4f);

    void Start()
    {
        ballInitialPosition = transform.position;
    }

    public void powerSetUp()
    {
        
        if (useStaicPowerIncrement)
        {
            powerSkill = powerSkillStatic;
            // Each shot raises the shared value by factor for the next one, up to 45.
            powerSkillStatic = powerSkillStatic + factor > maxAllowedSkillLevel ? maxAllowedSkillLevel : powerSkillStatic + factor;
        }

        float powerRangeMax = 10;
        float powerRangeMin = 6;
        // Maps skill 0..45 linearly onto 6..10, and shootScale scales only the part above 6. For
        // example, skill 22.5 with scale 1 gives 4*0.5+6 = 8.
        power = shootScale * ( ( powerRangeMax - powerRangeMin ) * powerSkill / maxAllowedSkillLevel ) + powerRangeMin;
        direction.y = 0;
        direction.z = 1;
        // Uses the route before it advances, so successive shots take -angle, 0 and +angle.
        direction.x = testSceneHandler.ballRoute * angle;
        ballRoute = ballRoute == 1 ? -1 : ballRoute + 1;
        direction.x = wantAngleBehavior ? direction.x : 0;
        Vector3 crossDirection;
        // The route has already advanced here, so -1 means this shot used route 1.
        if (testSceneHandler.ballRoute == -1)
            crossDirection = Vector3.Cross(direction, new Vector3(Mathf.Abs(direction.x), 1, 1));
        else
            crossDirection = Vector3.Cross(new Vector3(Mathf.Abs(direction.x), 1, 1), direction);
        torqueDirection = Vector3.zero;
        // Adds up to SKILL_FACTOR at full skill, on top of the mapped power.
        power += (powerSkill / maxAllowedSkillLevel) * Constants.Activity.BallPowerDefaults.SKILL_FACTOR;
        // shoesPowerFactor is a percentage: a value of 20 raises power by 20%.
        power = power + shoesPowerFactor / 100 * power;
        // crossDirection.x is always -1 or 1 here, so the axis is always negative x, and the
        // 37.5-degree turn tilts every shot upward.
        float xDirection = crossDirection.x > 0 ? -crossDirection.x : crossDirection.x;
        Vector3 axis = new Vector3(xDirection, 0f, 0f);
        Quaternion deviationQ = Quaternion.AngleAxis(angle: 15.0f * 2.5f, axis: axis);  // axis must be in world space
        direction = deviationQ * direction;
        // Stored for HitTheBall. Because torqueDirection was zeroed above, its AddForce adds no
        // force.
        velocity = direction * power;
    }

    public void OnEnable()
    {
        // this sets the variables to initial values, once GameObject is Disabled and now Enabled
        if (isReset)
        {
            // Only the shared skill restarts at 0, while ballRoute keeps cycling.
            powerSkillStatic = 0;
            isReset = false;
        }
        powerSetUp();
        HitTheBall();
    }

    public void HitTheBall()
    {
        gameObject.GetComponent<Rigidbody>().velocity = velocity;
        gameObject.GetComponent<Rigidbody>().AddForce(torqueDirection * 11.82202f * 0.75f);
    }

    public void stopBall()
    {
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        // Zeroing both velocities and sleeping leaves the body fully at rest before it is moved
        // back.
        gameObject.GetComponent<Rigidbody>().Sleep();
    }

    public void onReset(bool cancelLifeAnimation = true)
    {
        stopBall();
        transform.position = ballInitialPosition;
        if (useStaicPowerIncrement)
        {
            // Calls OnEnable directly to fire the next shot. With static increment off, the ball
            // stays at its start position.
            OnEnable();
        }
    }

    void FixedUpdate()
    {
        if (gameObject.active)
        {
            // Below 0.8 the shot counts as finished and the ball is reset.
            if (gameObject.GetComponent<Rigidbody>().velocity.magnitude < 0.8f)
            {
                onReset(true);
            }
        }
    }
}
