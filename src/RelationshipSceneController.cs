/*
 * Drives the relationships and lifestyle screen. It draws each relationship, lifestyle and
 * happiness bar from the player data, and it sends a tap on a relationship either to a mini-game
 * scene or to a gold-coin improve dialog. It also handles dumping the girlfriend. The name check
 * in Start lets the script sit on other objects without drawing bars, and onImproveConfirmClick
 * closes a DialogManager on its own object. onClick stores the tapped id in a static field that
 * onImproveConfirmClick reads later, even when the two run on different instances. The message and
 * dump dialogs are shown and hidden by moving them to the end or the start of their sibling order.
 */
using System;
using UnityEngine;

public class RelationshipSceneController : MonoBehaviour
{
    public GameObject managerBarImage;
    public GameObject teamBarImage;
    public GameObject fansBarImage;
    public GameObject girlfriendBarImage;
    public GameObject girlfriendBarMask;
    public GameObject sponsorsBarImage;
    public GameObject sponsorsBarMask;
    public GameObject lifestyleBarImage;
    public GameObject happinessBarImage;
    public GameObject messageDialog;
    public GameObject dumpGfButton;
    public GameObject dumpGFConfirmationDialog;
    public UnityEngine.UI.Text messageDialogMessageText;


    /// <summary>
    /// Static, so every instance shares the dialog text, button and id that onClick and
    /// initImproveDialog set.
    /// </summary>
    private static GameObject relationshipImproveContentText;
    private static GameObject relationshipImprovePriceText;
    private static GameObject relationshipImproveConfirmButton;
    private static int relationshipImproveId;

    /// <summary>
    /// True only while the first-launch tutorial started in Start is running.
    /// </summary>
    private bool tutorialInProgress = false;

    public TutorialController tutorialFirstLaunch;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        if (tutorialFirstLaunch != null)
        {
            // Appends the player id so each player has their own tutorial completion. It must run
            // before the isCompleted check below.
            tutorialFirstLaunch.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId;
        }

        if (tutorialFirstLaunch != null && !tutorialFirstLaunch.isCompleted())
        {
            tutorialFirstLaunch.startTutorial(new TutorialFinishedDelegate(tutorialFinishedDelegate));
            tutorialInProgress = true;
        }
        else
        {
            // When no tutorial runs, the finish handler is called directly, which keeps
            // tutorialInProgress false.
            tutorialFinishedDelegate();
        }

        if (gameObject.name.Equals("RelationshipsLifestyleContainerPanel"))
        {
            // A value of -1 marks no girlfriend, so the bar is masked and the dump button hidden.
            // Any other value shows the button.
            if (GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue != -1)
            {
                dumpGfButton.SetActive(true);
            }
            else
            {
                girlfriendBarMask.SetActive(true);
                dumpGfButton.SetActive(false);
            }

            // The cast applies to the value before the division, so 65 gives 0.65 instead of the
            // integer result 0. A -1 gives -0.01, which Unity's Image clamps to an empty bar.
            managerBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue / 100;
            managerBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            LoggingUtils.Log(managerBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount);

            LoggingUtils.Log("MgrRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.managerRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue);

            teamBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue / 100;
            teamBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            LoggingUtils.Log(teamBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount);

            LoggingUtils.Log("TeamRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.teamRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue);

            fansBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue / 100;
            fansBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            LoggingUtils.Log(fansBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount);

            LoggingUtils.Log("FansRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.fanRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue);

            girlfriendBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue / 100;
            girlfriendBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
            LoggingUtils.Log("GfRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.gfRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue);

            sponsorsBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID].RelationshipValue / 100;
            sponsorsBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
            // Only -1 turns the sponsors mask on. Other values leave the mask as it is set in the
            // scene.
            if (GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID].RelationshipValue == -1)
            {
                sponsorsBarMask.SetActive(true);
            }
            LoggingUtils.Log("SponsorRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.sponsorRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID].RelationshipValue);

            // Lifestyle is scaled by its own maximum rather than by 100, while happiness below
            // uses 100.
            lifestyleBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float) GameStateManager.instance.getGameData().Player.LifestyleRating / Constants.MaxThreshold.Player.LIFESTYLE_RATING;
            lifestyleBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            LoggingUtils.Log("Lifestyle Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.lifestyleRating) + ", Now: " + GameStateManager.instance.getGameData().Player.LifestyleRating);

            happinessBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)GameStateManager.instance.getGameData().Player.Happiness / 100;
            happinessBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            LoggingUtils.Log("Happiness Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.happinessRating) + ", Now: " + GameStateManager.instance.getGameData().Player.Happiness);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// Values below 0 mean the relationship is not available, so the tap does nothing. At exactly
    /// 100 the dialog opens in its already-full state. The manager and the fans open a mini-game
    /// scene, and every other relationship opens the gold-coin improve dialog.
    /// </summary>
    public void onClick(int relationshipId)
    {
        // Open Confirmation Dialog
        LoggingUtils.Log("BEFORE");
        LoggingUtils.Log("  Energy: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("  Relationship: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue);
        if (GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue >= 0)
        {
            // Stored in the static field before any dialog opens, so onImproveConfirmClick can
            // read it.
            relationshipImproveId = relationshipId;
            LoggingUtils.Log("relationsh: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue + ", " + 100);
            if (GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].RelationshipValue == 100)
            {
                initImproveDialog(GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].Relationship.RelationshipName, true);
            }
            else if (relationshipId == Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID)
            {
                // At least 15 energy is needed to enter, but this method does not subtract it.
                // With less energy, spendEnergy(15) is called instead and no scene opens.
                if (GameStateManager.instance.getGameData().Player.Energy >= 15)
                {
                    // Weekly limit: two tracking values hold the week of the last game and how
                    // many games were played that week. In the same week with fewer than 2 plays,
                    // the count goes up by one and the game opens. An earlier stored week resets
                    // to this week with a count of 1. Any other case shows the limit message.
                    // Example: week 10 with count 1 becomes count 2 and plays, the next tap in
                    // week 10 shows the message, and a tap in week 11 sets week 11 with count 1.
                    if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityLastPlayedInWeeks) == GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() &&
                        GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityPlayedTimes) < 2)
                    {

                        int counterValue = GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityPlayedTimes) + 1;
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityPlayedTimes, counterValue);
                        // The tracking change is saved before the scene switch, so it survives
                        // leaving this scene.
                        GameStateManager.instance.saveGameState();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayerRelationshipActivity:Manager");
                        GCSceneManager.switchSceneStatic("KeepBallInAir");
                    }
                    else if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityLastPlayedInWeeks) < GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks())
                    {
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityLastPlayedInWeeks, GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks());
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.managerActivityPlayedTimes, 1);
                        GameStateManager.instance.saveGameState();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayerRelationshipActivity:Manager");
                        GCSceneManager.switchSceneStatic("KeepBallInAir");
                    }
                    else
                    {
                        showNoActivityMessageDialog("You have already met the Manager a few times this week. Try again after a match or two");
                    }
                }
                else
                {
                    GameStateManager.instance.getGameData().Player.spendEnergy(15);
                }
            }
            else if (relationshipId == Constants.DB.Relationships.FANS_RELATIONSHIP_ID)
            {
                // Same energy rule and weekly limit as the manager branch, using the fans tracking
                // values and the BallControl scene.
                if (GameStateManager.instance.getGameData().Player.Energy >= 15)
                {
                    if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityLastPlayedInWeeks) == GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() &&
                        GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityPlayedTimes) < 2)
                    {

                        int counterValue = GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityPlayedTimes) + 1;
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityPlayedTimes, counterValue);
                        GameStateManager.instance.saveGameState();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayerRelationshipActivity:Fans");
                        GCSceneManager.switchSceneStatic("BallControl");
                    }
                    else if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityLastPlayedInWeeks) < GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks())
                    {
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityLastPlayedInWeeks, GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks());
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.fansActivityPlayedTimes, 1);
                        GameStateManager.instance.saveGameState();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayerRelationshipActivity:Fans");
                        GCSceneManager.switchSceneStatic("BallControl");
                    }
                    else
                    {
                        showNoActivityMessageDialog("You have been on too many exhibitions already this week. Try again after a match or two");
                    }
                }
                else
                {
                    GameStateManager.instance.getGameData().Player.spendEnergy(15);
                }
            }
            else
            {
                // Any other relationship goes straight to the improve dialog, with one analytics
                // event per relationship name.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayerRelationshipActivity:" + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].Relationship.RelationshipName);
                initImproveDialog(GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipId].Relationship.RelationshipName, false);
            }
        }
    }

    /// <summary>
    /// Instantiates the dialog prefab first, because the GameObject.Find calls below only see
    /// objects already in the scene. The full state shows a price of 0 and disables confirm.
    /// Otherwise the price shown is 1, the gold amount onImproveConfirmClick spends.
    /// </summary>
    private void initImproveDialog(string relationship, bool isAlreadyFull)
    {
        GCSceneManager.initDialogFromResources("RelationshipImproveContainerPanel", true);

        relationshipImproveContentText = GameObject.Find("RelationshipImproveContentText");
        relationshipImprovePriceText = GameObject.Find("RelationshipImprovePriceText");
        relationshipImproveConfirmButton = GameObject.Find("RelationshipImproveConfirmButton");

        if (isAlreadyFull)
        {
            relationshipImproveContentText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString("Your relationship with {0} is already at the max possible level.", relationship);
            relationshipImprovePriceText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(0.ToString());
            relationshipImproveConfirmButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        else
        {
            relationshipImproveContentText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString("Are you sure you want to improve the relationship with your {0}?", relationship);
            relationshipImprovePriceText.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(1.ToString());
            relationshipImproveConfirmButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }

    public void onImproveConfirmClick()
    {
        // spendGoldCoins returns whether the gold was spent, and only then is the relationship
        // raised by 15 and saved.
        if (GameStateManager.instance.getGameData().Player.spendGoldCoins(1, "REPLENISH", "rel_" + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipImproveId].Relationship.RelationshipName))
        {
            // The RelationshipValue setter caps the value at 100, so 90 becomes 100.
            GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipImproveId].RelationshipValue += 15;
            GameStateManager.instance.getGameData().Player.savePlayerRelationships();
            GameStateManager.instance.getGameData().Player.savePlayer();
        }
        LoggingUtils.Log("AFTER");
        LoggingUtils.Log("  Energy: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("  Relationship: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipImproveId].RelationshipValue);
        // Close Dialog and reinit levels
        this.gameObject.GetComponent<DialogManager>().closeButtonClicked();
        GCSceneManager.switchSceneStatic(Application.loadedLevelName);
    }

    public void onDumpGfButtonClicked()
    {
        // Moving to the last sibling draws the confirmation dialog above the other panels.
        // SetAsFirstSibling in the confirm and cancel handlers puts it back behind them.
        dumpGFConfirmationDialog.transform.SetAsLastSibling();
    }

    public void onDumpGfConfirmation()
    {
        // Sets -1, the no-girlfriend value that Start also checks, before relationships and player
        // are saved.
        GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue = -1;
        GameStateManager.instance.getGameData().Player.savePlayerRelationships();
        GameStateManager.instance.getGameData().Player.savePlayer();
        // Records the current week as the last time the player asked for a girlfriend.
        // saveGameState below stores it.
        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks, GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks());
        // Redraws the bar in place instead of reloading the scene, so -1 shows as an empty bar.
        girlfriendBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue / 100;
        girlfriendBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
        // As in Start, -1 masks the bar and hides the dump button.
        girlfriendBarMask.SetActive(true);
        dumpGfButton.SetActive(false);
        LoggingUtils.Log("GfRel Rating prev: " + GameStateManager.instance.getGameData().getStatusBarsPreviousValue(Constants.StatusKeys.gfRelationship) + ", Now: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue);
        GameStateManager.instance.saveGameState();
        // The dialog goes back behind the other panels only after the state is saved.
        dumpGFConfirmationDialog.transform.SetAsFirstSibling();
    }

    public void onDumpGfCancel()
    {
        dumpGFConfirmationDialog.transform.SetAsFirstSibling();
    }

    private void showNoActivityMessageDialog(string message)
    {
        // One dialog serves every limit message: its text is swapped before it is raised.
        messageDialogMessageText.text = message;
        messageDialog.transform.SetAsLastSibling();
    }

    public void onDialogPanelCancel()
    {
        messageDialog.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Passed to the tutorial as its finish callback, and called directly by Start when no tutorial
    /// runs.
    /// </summary>
    public void tutorialFinishedDelegate()
    {
        tutorialInProgress = false;
    }

}
