/*
 * Receives animation events. One forwards the end of a game activity animation to
 * GameActivitiesManager when a target is assigned; the other plays the crowd cheer sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class AnimationEndController: MonoBehaviour
{
    public GameObject gameActivitiesManagerScript;

    public void onGameActivityAnimationEnd()
    {
        LoggingUtils.Log("onGameActivityAnimationEnd()");
        if (gameActivitiesManagerScript != null)
            gameActivitiesManagerScript.GetComponent<GameActivitiesManager>().animationEndScript();
    }

    public void crowdCheer()
    {
        MasterAudio.PlaySound("crowd_cheer");
    }

}
