/*
 * Relays goalie calls to activitiesScript, which must be assigned before any public method runs.
 */
using UnityEngine;

public class GoalieManager : MonoBehaviour
{
    public GameActivitiesManager activitiesScript;

    void Start()
    {

    }
    void Update()
    {

    }

    public void diveAnimationEnds()
    {
        // Dive end is reported first, then the goalie is set up.
        activitiesScript.diveAnimationEnds();
        activitiesScript.setGoalieUp();
    }

    public void jumpAnimationEnds()
    {
        activitiesScript.jumpAnimationEnds();
    }

    public void resetSkillActivity()
    {
        // Skill resets are skipped during match activities.
        if (!activitiesScript.isMatchActivity)
        {
            activitiesScript.resetSkillActivity();
        }
    }

    public void hideBall()
    {
        activitiesScript.hideBAll();
    }


}
