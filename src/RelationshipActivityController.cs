/*
 * Shows a random activity for a random one of the player's relationships and applies the player's
 * yes or no answer to it. Start finds the two text objects and calls loadNewActivity, which sets
 * relationshipId and relationshipActivity. processClick reads both of those, so it relies on Start
 * having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RelationshipActivityController : MonoBehaviour
{
    private GameObject activityText;
    private GameObject activityHeaderText;

    private int relationshipId;
    private RelationshipActivities relationshipActivity;

    // Use this for initialization
    void Start()
    {
        activityText = GameObject.Find("ActivityText");
        activityHeaderText = GameObject.Find("ActivityHeaderText");

        // This object is replaced by the one loadNewActivity picks on the next line.
        relationshipActivity = new RelationshipActivities();
        loadNewActivity();
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void loadNewActivity()
    {
        // The random value is used as an index into the keys, so it must fall in 0 to Count-1. The
        // player needs at least one relationship, and the chosen relationship at least one
        // activity, or the indexing here and below fails.
        relationshipId = GameStateManager.instance.getGameData().Player.PlayerRelationships.Keys.ElementAt(CommonUtils.getNextRandomInt(GameStateManager.instance.getGameData().Player.PlayerRelationships.Keys.Count));
        List<RelationshipActivities> allRelActivitiesOfRel = RelationshipActivities.loadRelationshipActivitiesOfRelationship(relationshipId);
        relationshipActivity = allRelActivitiesOfRel[CommonUtils.getNextRandomInt(allRelActivitiesOfRel.Count)];

        setUIElements(relationshipActivity.Title, relationshipActivity.Description);
    }

    /// <summary>
    /// The parameters shadow the fields of the same names, so the fields are reached through this.
    /// </summary>
    public void setUIElements(string activityHeaderText, string activityText)
    {
        this.activityHeaderText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(activityHeaderText);
        this.activityText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(activityText);
    }

    /* Updates player based on user input */
    public void processClick(int isPositiveClick)
    {
        LoggingUtils.Log("ENERGY B4: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("RELATIONSHIP B4: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue);
        // Only 1 counts as positive: it takes CoinExpense from Energy and adds Points. Any other
        // value subtracts Points and leaves energy alone.
        if (isPositiveClick == 1)
        {
            GameStateManager.instance.getGameData().Player.Energy -= relationshipActivity.CoinExpense;
            GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue += relationshipActivity.Points;
        }
        else
        {
            GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue -= relationshipActivity.Points;
        }

        // Both saves run after either branch, so the change is stored whichever answer was given.
        GameStateManager.instance.getGameData().Player.savePlayer();
        GameStateManager.instance.getGameData().Player.savePlayerRelationships();
        LoggingUtils.Log("ENERGY AFTER: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("RELATIONSHIP AFTER: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue);
    }
}
