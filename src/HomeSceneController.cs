/*
 * Runs the home screen of a football career game. On each visit, Start decides which tutorial,
 * reward, offer, news or relationship prompt to show, fills the star and skill bars, and counts
 * pending club contracts; newsGiven keeps a visit from stacking several news-style dialogs. All
 * player and game state is read from GameStateManager, and the database writes Start makes sit
 * between one sqlDB TransactionStart and TransactionCommit. Relationship prompts run in two steps:
 * showDilemmaActivities or showRelationshipActivity picks activities into fields and fills a
 * panel, and a later UI call to onDilemmaActivitySelect or onRelationshipActivitySelect reads
 * those fields, so a show call must come first. Tutorials end through delegates that set or use
 * button_type and call navigateToMatch to lift the matching button above the navigation panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using OneSignalPush.MiniJSON;
using GameAnalyticsSDK;

public class HomeSceneController : MonoBehaviour
{
    /// <summary>
    /// Relationship ids used as keys into Player.PlayerRelationships by the news, hint and
    /// girlfriend checks below.
    /// </summary>
    private const int MANAGER_ID = 1;
    private const int TEAM_ID = 2;
    private const int FANS_ID = 3;
    private const int GIRLFRIEND_ID = 4;
    private const int SPONSOR_ID = 5;

    /// <summary>
    /// Being static, it keeps its value across scene loads. It is read by substring, so any text
    /// containing "shoes", "agent" or "trainer" picks the matching dialog in
    /// setShoppingItemsStatus. null means nothing is pending, and the empty string marks a visit
    /// where a dialog was already shown.
    /// </summary>
    public static String expiredItem = null;
    /// <summary>
    /// Amounts that magic adds to the player; coins is added to both gold and silver coins, and the
    /// rest go to energy, skill rating and star rating.
    /// </summary>
    public int coins;
    public int energy;
    public int skills;
    public int star;

    public GameObject playButton;

    /// <summary>
    /// The star bar's fill is the level progress from UtilsGeneral.getStarRatingLevelAndBarValue,
    /// and the text shows the star level.
    /// </summary>
    public GameObject starRatingBarImage;
    public GameObject starRatingLevelText;

    public GameObject powerSkillRatingBarImage;
    public GameObject passingSkillRatingBarImage;
    public GameObject dribblingSkillRatingBarImage;
    public GameObject defendingSkillRatingBarImage;

    /// <summary>
    /// Second copies of the power, passing and dribbling bars; Start fills them with the plain
    /// skill ratio and then raises them by the equipped shoes' boost percentage.
    /// </summary>
    public GameObject shoepowerSkillRatingBarImage;
    public GameObject shoepassingSkillRatingBarImage;
    public GameObject shoedribblingSkillRatingBarImage;
    public GameObject shoedefendingSkillRatingBarImage;

    /// <summary>
    /// Buttons that navigateToMatch moves under the Canvas and brings to the front when a tutorial
    /// finishes, chosen by button_type.
    /// </summary>
    public GameObject powerButton;
    public GameObject passingButton;
    public GameObject dribblingButton;
    public GameObject defendingButton;

    /// <summary>
    /// The two sides of the dilemma choice; showDilemmaActivities fills each with one activity's
    /// texts, background image and relationship bar.
    /// </summary>
    public GameObject relationshipActivityPanel1;
    public GameObject relationshipActivityPanel2;
    public GameObject activityStatusBar1;
    public GameObject activityStatusBar2;
    public GameObject dilemmaPanel;

    /// <summary>
    /// Panel parts for a single relationship activity, filled by showRelationshipActivity: its
    /// texts, the relationship bar, the player's energy bar and the panel brought to the front.
    /// </summary>
    public GameObject relationshipActivityActivityPanel;
    public GameObject relationshipActivityStatusBar;
    public GameObject relationshipActivityEnergyStatusBar;
    public GameObject relationshipActivityPanel;
    public GameObject propertyPanel;

    /// <summary>
    /// Set by the show methods and read by the select handlers and getStatusKey;
    /// relationshipActivity1 and relationshipActivity2 belong to the dilemma, and
    /// relationshipActivity to the single activity.
    /// </summary>
    private RelationshipActivities relationshipActivity, relationshipActivity1, relationshipActivity2;

    /// <summary>
    /// Each shows the matches remaining on the bought item, or a plain label when the player owns
    /// none in that category.
    /// </summary>
    public Text agentStatusText;
    public Text trainerStatusText;
    public Text shoesStatusText;

    public TutorialController tutorialFirstLaunch;
    /// <summary>
    /// checkMatchRatingForSkills searches this array by tutorialName for the exact names POWER,
    /// PASSING and DRIBBLING; an entry with any other name is never started from there.
    /// </summary>
    public TutorialController[] SkillActivityTutorial;
    public TutorialController tutorialAfterFirstLaunch;

    public GameObject matchNavigationPanel;
    public GameObject dailyRewardContainer;
    /// <summary>
    /// Badge for pending contract offers; Start only switches it on, and sets its CounterText child
    /// to the total.
    /// </summary>
    public GameObject contractCountImage;

    /// <summary>
    /// Set once a news item, girlfriend dialog or sponsor update has been shown on this visit, so
    /// later checks in Start skip their own dialogs.
    /// </summary>
    private bool newsGiven;

    /// <summary>
    /// Display name of the skill whose tutorial checkMatchRatingForSkills last started; it is
    /// static, so it survives scene reloads.
    /// </summary>
    private static String SkillActivityName;

    /// <summary>
    /// True while the first-launch or after-first-launch tutorial runs. It blocks the free coins,
    /// the daily reward and the post-match prompts in Start, and the delegates clear it.
    /// </summary>
    bool tutorialInProgress;

    /// <summary>
    /// True from the start of a skill tutorial until skillActivityTutorialFinishedDelegate clears
    /// it.
    /// </summary>
    bool SkillActivityTutorialInProgress;
    /// <summary>
    /// Which button navigateToMatch raises; it stays at its default, NONE, until a tutorial sets
    /// it, and NONE falls through to the play button.
    /// </summary>
    BUTTON_TUTORIAL_TYPE button_type;
    // Use this for initialization

    void Awake()
    {
        // Adding the player id to each tutorial name tracks completion per player. Awake runs
        // before Start, so the names are final by the time Start calls isCompleted.
        tutorialFirstLaunch.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId;
        tutorialAfterFirstLaunch.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId;
    }

    void Start()
    {
        // The two launch tutorials run in order: the after-first-launch one starts only once the
        // first-launch one is completed, and at most one starts per visit.
        if (!tutorialFirstLaunch.isCompleted())
        {
            tutorialFirstLaunch.startTutorial(tutorialFirstLaunchFinishedDelegate);
            tutorialInProgress = true;
        }
        else if (!tutorialAfterFirstLaunch.isCompleted())
        {
            tutorialAfterFirstLaunch.startTutorial(tutorialAfterFirstLaunchFinishedDelegate);
            tutorialInProgress = true;
        }
        else
        {
            tutorialInProgress = false;
        }

        Model.sqlDB.TransactionStart();
        newsGiven = false;
        // An empty string left by setShoppingItemsStatus on the previous visit is reset here to
        // null. This must happen before setShoppingItemsStatus runs again, so a new expired item
        // can be reported and skill tutorials can run again.
        if (expiredItem == string.Empty)
        {
            expiredItem = null;
        }
        if (GameStateManager.instance.getGameData().Player != null)
        {
            // Contracts are rejected here first, so the offered-contract count built at the end of
            // Start reflects what is left.
            homeLoadChecks();
            // Rewards and offers are only considered when both launch tutorials are completed and
            // neither started on this visit.
            if (tutorialFirstLaunch.isCompleted() && tutorialAfterFirstLaunch.isCompleted()
                && !tutorialInProgress)
            {
                // The free coins go only to players arriving from Careers or WelcomeScreen who
                // have not had them. A player who has made any in-app purchase gets the flag set
                // without coins, so the offer is not made again.
                if ((GameStateManager.instance.getLastLoadedLevel().Equals("Careers")
                || GameStateManager.instance.getLastLoadedLevel().Equals("WelcomeScreen"))
                    && !GameStateManager.instance.getGameData().Player.IsFreeStuffGiven)
                {
                    if (!GameStateManager.instance.getGameData().isAnyInAppPurchaseDone())
                    {
                        GameObject.Find("Canvas").GetComponent<GCSceneManager>().showOneButtonDialog(
                            "Here are 5 free coins from our side\nEnjoy",
                            "Receive", response =>
                            {
                                // The coins and the flag are only saved when the dialog button is
                                // pressed; if the dialog is closed another way, the offer returns
                                // on a later visit.
                                GameStateManager.instance.getGameData().Player.bumpGoldCoins(5, "FREEBIE", "COINS: 5");
                                GameStateManager.instance.getGameData().Player.IsFreeStuffGiven = true;
                                GameStateManager.instance.getGameData().Player.savePlayer();
                            });
                    }
                    else
                    {
                        GameStateManager.instance.getGameData().Player.IsFreeStuffGiven = true;
                        GameStateManager.instance.getGameData().Player.savePlayer();
                    }
                }
                else if (GameStateManager.instance.getGameData().lastDailyRewardDateTime.Equals(DateTime.MinValue))
                {
                    // With no reward date stored yet, the clock only starts now and no reward is
                    // given; the next reward needs at least one more day.
                    LoggingUtils.Log("first launch - no daily reward");
                    GameStateManager.instance.getGameData().lastDailyRewardDateTime = DateTime.Now;
                    setPushNotification();
                    GameStateManager.instance.saveGameState();
                }
                else
                {
                    // Daily rewards and deals are only offered when arriving from Careers; other
                    // scenes skip this block.
                    if (GameStateManager.instance.getLastLoadedLevel().Equals("Careers"))
                    {
                        DateTime currentTime = DateTime.Now;
                        TimeSpan timeDif = currentTime.Subtract(GameStateManager.instance.getGameData().lastDailyRewardDateTime);
                        // TimeSpan.Days counts whole days. Example: with the last reward 23 hours
                        // ago, Days is 0, so no reward is given and showDealDialog runs instead;
                        // after 25 hours, Days is 1 and the reward dialog opens.
                        if (timeDif.Days >= 1)
                        {
                            LoggingUtils.Log("daily reward");
                            GCSceneManager.initDialogFromResources("DailyRewardContainerPanelNew", true);
                            currentTime = DateTime.Now;
                            timeDif = currentTime.Subtract(GameStateManager.instance.getGameData().lastDailyRewardDateTime);
                            // Claimed within two days, the streak moves on and wraps within 1 to
                            // 5: 3 becomes 4, and 5 becomes 1. Claimed 50 hours or more after the
                            // last reward, Days is at least 2 and the streak drops to 0.
                            if (timeDif.Days < 2)
                            {
                                GameStateManager.instance.getGameData().consecutiveDaysPlayed = (GameStateManager.instance.getGameData().consecutiveDaysPlayed % 5) + 1;
                            }
                            else
                            {
                                GameStateManager.instance.getGameData().consecutiveDaysPlayed = 0;
                            }
                            // The new reward time is stored before setPushNotification, and the
                            // state is saved after it, so the next reminder counts from this
                            // claim.
                            GameStateManager.instance.getGameData().lastDailyRewardDateTime = DateTime.Now;
                            setPushNotification();
                            GameStateManager.instance.saveGameState();
                        }
                        else
                        {
                            showDealDialog();
                        }
                    }
                }
            }

            int starLevel = 0;
            float starBarVal = 0.0f, starMaxVal = 1.0f;
            // Level and bar progress come back through the out parameters; the fill is their
            // ratio, so a bar value of 30 with a max of 120 fills a quarter.
            UtilsGeneral.getStarRatingLevelAndBarValue(GameStateManager.instance.getGameData().Player.StarRating, out starLevel, out starBarVal, out starMaxVal);
            starRatingBarImage.GetComponent<Image>().fillAmount = starBarVal / starMaxVal;
            starRatingLevelText.GetComponent<Text>().text = starLevel.ToString();
            starRatingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            int shoeBoostPercent = 0;
            // Only the bought shoes' "speed" property is read; with no shoes the boost stays 0.
            PlayerStoreItem playerShoes = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.shoes);
            if (playerShoes != null)
            {
                shoeBoostPercent = playerShoes.ItemProperties["speed"];
            }
            // Maps the shoe speed to a boost percentage: 2 gives 10, 5 gives 15, 15 gives 20, and
            // any other value gives 0.
            shoeBoostPercent = shoeBoostPercent == 2 ? 10 : shoeBoostPercent == 5 ? 15 : shoeBoostPercent == 15 ? 20 : 0;

            // The bar maximum is three per activity of this skill type. Example: 6 activities give
            // 18, and a SkillValue of 12 fills 12 / 18 ≈ 0.667. numberOfMaxStars is a float, so
            // the division keeps the fraction.
            float numberOfMaxStars = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.POWER_SKILL_ID) * 3;
            shoepowerSkillRatingBarImage.GetComponent<Image>().fillAmount =
            powerSkillRatingBarImage.GetComponent<Image>().fillAmount =
                GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue / numberOfMaxStars;
            powerSkillRatingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
            // The shoe bar grows by the boost share of the plain fill: at 0.667 with a 15 percent
            // boost it becomes 0.667 + 0.1 = 0.767. Image fillAmount is clamped to 0 to 1 by
            // Unity, so a full bar stays full.
            shoepowerSkillRatingBarImage.GetComponent<Image>().fillAmount += (shoeBoostPercent * powerSkillRatingBarImage.GetComponent<Image>().fillAmount) / 100f;


            numberOfMaxStars = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.PASSING_SKILL_ID) * 3;
            shoepassingSkillRatingBarImage.GetComponent<Image>().fillAmount =
            passingSkillRatingBarImage.GetComponent<Image>().fillAmount =
                GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue / numberOfMaxStars;
            passingSkillRatingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
            shoepassingSkillRatingBarImage.GetComponent<Image>().fillAmount += (shoepassingSkillRatingBarImage.GetComponent<Image>().fillAmount * shoeBoostPercent) / 100f;

            numberOfMaxStars = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DRIBBLING_SKILL_ID) * 3;
            shoedribblingSkillRatingBarImage.GetComponent<Image>().fillAmount =
            dribblingSkillRatingBarImage.GetComponent<Image>().fillAmount =
                GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue / numberOfMaxStars;
            dribblingSkillRatingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
            shoedribblingSkillRatingBarImage.GetComponent<Image>().fillAmount += (shoedribblingSkillRatingBarImage.GetComponent<Image>().fillAmount * shoeBoostPercent) / 100f;

            numberOfMaxStars = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DEFENDING_SKILL_ID) * 3;
            // Defending has no shoe-boosted copy, so only its plain bar is filled.
            defendingSkillRatingBarImage.GetComponent<Image>().fillAmount =
                GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DEFENDING_SKILL_ID].SkillValue / numberOfMaxStars;
            defendingSkillRatingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

            // Runs before the expired-item checks further down, because it leaves expiredItem
            // empty, not null, when it shows a dialog. checkShoppingItemsToDeprecate lowers the
            // lifestyle rating before checkForGfStatus reads it.
            setShoppingItemsStatus();
            checkShoppingItemsToDeprecate();

            checkForGfStatus();

            // Sponsors update only when the remaining-match counter is exactly 0; updateSponsors
            // returns whether it gave news, which then blocks the other news checks on this visit.
            if (GameStateManager.instance.getGameData().sponsorsUpdateMatchesRemaining == 0)
            {
                newsGiven = GameStateManager.instance.getGameData().Player.updateSponsors();
            }

            // News is looked for only when nothing was given yet and the dice roll comes up 0.
            if (!newsGiven && rollDice(0, 4) == 0)
            {
                checkForNewsEvents();
            }
        }

        // Post-match prompts run only when arriving from EarningUpdate or LeagueTable, with no
        // news already shown and no tutorial running. Within the chain at most one prompt is
        // chosen, and each else-if makes its own dice roll.
        if ((GameStateManager.instance.getLastLoadedLevel().Equals("EarningUpdate")
                || GameStateManager.instance.getLastLoadedLevel().Equals("LeagueTable"))
                && !newsGiven && !SkillActivityTutorialInProgress && !tutorialInProgress)
        {
            // A skill drop or a training warning counts as this visit's prompt and ends the chain.
            if (!checkPlayerSkillDeprecation())
            {
                // The teammate hint appears only when the team relationship is below 25. Its OK
                // button goes straight to the Relationships_Lifestyle scene.
                if (rollDice(0, 2) == 0 && GameStateManager.instance.getGameData().Player.PlayerRelationships[TEAM_ID].RelationshipValue < 25)
                {
                    String info = "Improve your relationship with your teammates to get more chances in a match";
                    info = LanguageManager.instance.formatString(info, new string[] { });
                    GameObject.Find("Canvas").GetComponent<GCSceneManager>().showOneButtonDialog(
                            info,
                            LanguageManager.instance.formatString("OK", new string[] { }),
                            dialog =>
                            {
                                GCSceneManager.switchSceneStatic("Relationships_Lifestyle");
                            });
                }
                else if (rollDice(0, 3) == 0 && GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.lastDilemmaActivityShownTime) > Constants.Relationships.SHOW_DILEMMA_ACTIVITY_AGAIN_AFTER_WEEKS)
                {
                    // The tracking week is stored only when a dilemma or activity panel actually
                    // opened, so a visit with nothing to show does not restart the wait.
                    bool isActivityAvailable = loadRelationshipActivity();
                    if (isActivityAvailable)
                    {
                        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.lastDilemmaActivityShownTime, GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks());
                    }
                }
                else
                {
                    if (!newsGiven && rollDice(0, 20) == 0)
                    {
                        // The manager-bribe check runs on a roll of 0 out of a 0 to 20 dice range;
                        // otherwise the skill tutorials below are considered.
                        RandomActivityManager.managerBribeCheck();
                    }
                    else
                    {
                        // In week 4 the dribbling skill tutorial is forced. An expired-item
                        // dialog shown on this visit takes precedence over it.
                        if (GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() == 4 && !newsGiven &&
                            !tutorialInProgress && expiredItem == null)
                        {
                            checkMatchRatingForSkills("dribbling");
                        }
                        else if (!newsGiven && !tutorialInProgress && expiredItem == null)
                        {
                            checkMatchRatingForSkills();
                        }
                    }
                }
            }
        }

        // Counts pending offers from other clubs and from the player's own club; either list may
        // be null or empty and then adds nothing.
        ClubContract myTeamContract = ClubContract.getCurrentContract(GameStateManager.instance.getGameData().Player.PlayerId);
        List<ClubContract> contracts = ClubContract.getAllOfferedContractsExceptMyTeam(GameStateManager.instance.getGameData().Player.PlayerId, myTeamContract.Team.TeamId);
        List<ClubContract> myTeamContracts = ClubContract.getOfferedContractMyTeam(GameStateManager.instance.getGameData().Player.PlayerId, myTeamContract.Team.TeamId);
        int totContracts = 0;
        if (contracts != null && contracts.Count > 0)
        {
            totContracts = totContracts + contracts.Count;
        }
        if (myTeamContracts != null && myTeamContracts.Count > 0)
        {
            totContracts = totContracts + myTeamContracts.Count;
        }
        // The badge is shown only for a positive total; with no offers it is left in whatever
        // state the scene set.
        if (totContracts > 0)
        {
            contractCountImage.SetActive(true);
            contractCountImage.transform.FindChild("CounterText").GetComponent<Text>().text = totContracts.ToString();
        }

        Model.sqlDB.TransactionCommit();
    }

    /// <summary>
    /// Starts at most one skill tutorial, based on the stored match statistics. An empty argument
    /// compares the last match against expectations; a non-empty one forces the skill whose name it
    /// contains, skipping those comparisons. With no stored match data nothing happens.
    /// </summary>
    public void checkMatchRatingForSkills(String forceSkillActivityTutorial = "")
    {
        MyMatchData myMatchData = GameStateManager.instance.getGameData().MyMatchData;
        if (myMatchData != null)
        {
            int totalChances = myMatchData.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL];
            int attackChances = myMatchData.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL_ATT];
            // && binds tighter than ||, so this reads (rating low AND chances > 0) OR a tutorial is
            // forced.
            if (GameStateManager.instance.getGameData().isMatchRatingLow && totalChances > 0 || !forceSkillActivityTutorial.Equals(string.Empty))
            {
                // Goals, passes and assists are read only once a tutorial may be needed; the
                // indexes come from Constants.Simulation.MatchActivities.
                int goals = myMatchData.myMatchActivities[Constants.Simulation.MatchActivities.GOALS];
                int passes = myMatchData.myMatchActivities[Constants.Simulation.MatchActivities.PASSES];
                int assists = myMatchData.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS];

                // expectedGoals is half of attackChances rounded down, with a floor of 1, e.g. 5 gives 2 and
                // 1 gives 1.
                int expectedGoals = Mathf.FloorToInt(attackChances / 2f);
                expectedGoals = expectedGoals == 0 ? 1 : expectedGoals;
                // Example: 11 chances, 5 attacking, 1 goal, 2 assists give floor(6 / 3) + (5 - 1 - 2) = 2 + 2 = 4.
                // Only a result of 0 is raised to 1. Negative results stay as they are.
                int expectedPassing = Mathf.FloorToInt((totalChances - attackChances) / 3f) + (attackChances - goals - assists);
                expectedPassing = expectedPassing == 0 ? 1 : expectedPassing;
                // Power is checked first and wins when goals fall short of expectedGoals, unless
                // the power SkillValue is exactly 45. Example: 5 attacking chances give
                // expectedGoals 2, so a match with 1 goal picks power.
                if ((forceSkillActivityTutorial.Equals(string.Empty) && goals < expectedGoals &&
                     GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue != 45) || forceSkillActivityTutorial.Contains("power"))
                {
                    // The first tutorial named POWER is started; its finish delegate clears the
                    // low-rating flag and raises the power button.
                    for (int i = 0; i < SkillActivityTutorial.Length; i++)
                    {
                        if (SkillActivityTutorial[i].tutorialName.Equals("POWER"))
                        {
                            SkillActivityTutorial[i].startTutorial(skillActivityTutorialFinishedDelegate);
                            SkillActivityTutorialInProgress = true;
                            SkillActivityName = "Power";
                            button_type = BUTTON_TUTORIAL_TYPE.POWER;
                            break;
                        }
                    }
                }
                else if ((forceSkillActivityTutorial.Equals(string.Empty) && assists + Mathf.FloorToInt(passes / (1.5f)) < expectedPassing &&
                         GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue != 45) || forceSkillActivityTutorial.Contains("passing"))
                {
                    // Passing is picked when assists plus passes divided by 1.5, rounded down,
                    // fall below expectedPassing. Example: 0 assists and 3 passes give 0 + 2 = 2,
                    // which is below 4, so passing is chosen.
                    for (int i = 0; i < SkillActivityTutorial.Length; i++)
                    {
                        if (SkillActivityTutorial[i].tutorialName.Equals("PASSING"))
                        {
                            SkillActivityTutorial[i].startTutorial(skillActivityTutorialFinishedDelegate);
                            SkillActivityTutorialInProgress = true;
                            SkillActivityName = "Passing";
                            button_type = BUTTON_TUTORIAL_TYPE.PASSING;
                            break;
                        }
                    }
                }
                else if ((forceSkillActivityTutorial.Equals(string.Empty) && GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue != 45)
                         || forceSkillActivityTutorial.Contains("dribbling"))
                {
                    // Dribbling is the fallback: when no forced name is given and neither earlier
                    // skill matched, it is picked whenever its SkillValue is not 45, whatever the
                    // match figures.
                    for (int i = 0; i < SkillActivityTutorial.Length; i++)
                    {
                        if (SkillActivityTutorial[i].tutorialName.Equals("DRIBBLING"))
                        {
                            SkillActivityTutorial[i].startTutorial(skillActivityTutorialFinishedDelegate);
                            SkillActivityTutorialInProgress = true;
                            SkillActivityName = "Dribbling";
                            button_type = BUTTON_TUTORIAL_TYPE.DRIBBLING;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After week 3, every club contract offer the player holds is rejected on each home visit.
    /// </summary>
    private void homeLoadChecks()
    {
        if (GameStateManager.instance.getGameData().Player.GameTime.Week > 3)
        {
            ClubContract.rejectAllClubContracts(GameStateManager.instance.getGameData().Player.PlayerId);
        }
    }

    /// <summary>
    /// Offers a girlfriend or ends the relationship based on the lifestyle rating. It shows at most
    /// one dialog and does nothing when news was already given on this visit.
    /// </summary>
    private void checkForGfStatus()
    {
        int lifestyleRating = GameStateManager.instance.getGameData().Player.LifestyleRating;
        int gfRelationValue = GameStateManager.instance.getGameData().Player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue;
        int time = GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks();
        int lastAskedForGfTime = GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks);
        // A RelationshipValue of -1 marks having no girlfriend, and is what a breakup sets. An
        // offer needs the lifestyle rating above the required level and more than
        // ASK_FOR_GF_AGAIN_AFTER_WEEKS weeks since the last ask.
        if (lifestyleRating > Constants.Relationships.LIFESTYLE_REQUIRED_FOR_GF && gfRelationValue == -1 && time - lastAskedForGfTime > Constants.Relationships.ASK_FOR_GF_AGAIN_AFTER_WEEKS && !newsGiven)
        {
            GCSceneManager.initDialogFromResources("gfOfferDialog", true);
            newsGiven = true;
        }
        else if (lifestyleRating < Constants.Relationships.LOSE_GF_BELOW_LIFESTYLE && gfRelationValue != -1 && !newsGiven)
        {
            // Falling below the lifestyle floor with a girlfriend sets the value back to -1 and
            // saves it before the breakup news opens.
            GameStateManager.instance.getGameData().Player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue = -1;
            GameStateManager.instance.getGameData().Player.savePlayerRelationships();
            NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.gf_breakup, GameStateManager.instance.getGameData().Player.PlayerId));
            newsGiven = true;
        }
    }

    /// <summary>
    /// Fills the agent, trainer and shoes status texts, then shows one dialog for the item in
    /// expiredItem, if any.
    /// </summary>
    public void setShoppingItemsStatus()
    {
        PlayerStoreItem trainerPlayerStoreItem = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.trainer);
        PlayerStoreItem agentPlayerStoreItem = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.agent);
        PlayerStoreItem shoesPlayerStoreItem = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.shoes);

        if (shoesPlayerStoreItem != null)
        {
            shoesStatusText.text = shoesPlayerStoreItem.MatchesRemaining.ToString() + " MATCHES";
            // With fewer than 3 matches left, the "start" trigger fires on the Animator of the
            // text's parent, to draw attention to the item.
            if (shoesPlayerStoreItem.MatchesRemaining < 3)
            {
                shoesStatusText.transform.parent.gameObject.GetComponent<Animator>().SetTrigger("start");
            }
        }
        else
        {
            shoesStatusText.text = LanguageManager.instance.formatString("BOOTS", new string[] { });
        }

        if (trainerPlayerStoreItem != null)
        {
            trainerStatusText.text = trainerPlayerStoreItem.MatchesRemaining.ToString() + " MATCHES";
            if (trainerPlayerStoreItem.MatchesRemaining < 3)
            {
                trainerStatusText.transform.parent.gameObject.GetComponent<Animator>().SetTrigger("start");
            }
        }
        else
        {
            trainerStatusText.text = LanguageManager.instance.formatString("TRAINER", new string[] { });
        }

        if (agentPlayerStoreItem != null)
        {
            agentStatusText.text = agentPlayerStoreItem.MatchesRemaining.ToString() + " MATCHES";
            if (agentPlayerStoreItem.MatchesRemaining < 3)
            {
                agentStatusText.transform.parent.gameObject.GetComponent<Animator>().SetTrigger("start");
            }
        }
        else
        {
            agentStatusText.text = LanguageManager.instance.formatString("AGENT", new string[] { });
        }

        // Only one dialog is shown even if the text names several items, checked in the order
        // shoes, agent, trainer. The empty string set afterwards keeps the skill tutorials in
        // Start from running on this visit.
        if (expiredItem != null)
        {
            if (expiredItem.Contains("shoes"))
            {
                GameObject.Find("Canvas").GetComponent<GCSceneManager>().showTwoButtonDialog(
                    LanguageManager.instance.formatString("Your SHOES are torn. Would you like to buy another pair?", new string[] { }),
                    LanguageManager.instance.formatString("LATER", new string[] { }),
                    LanguageManager.instance.formatString("OKAY", new string[] { }),
                    response =>
                    {
                        // The first button, LATER, just closes the dialog; only the second, OKAY,
                        // opens the purchase or hiring panel for that item.
                        if (response.firstBtn)
                        {
                        }
                        else
                        {
                            if (response.secondBtn)
                            {
                                GCSceneManager.initDialogFromResources("BuyShoesContainerPanel", true);
                            }
                        }
                    });
            }
            else if (expiredItem.Contains("agent"))
            {
                GameObject.Find("Canvas").GetComponent<GCSceneManager>().showTwoButtonDialog(
                    LanguageManager.instance.formatString("The contract with your AGENT has expired. Would you like to hire one again?", new string[] { }),
                    LanguageManager.instance.formatString("LATER", new string[] { }),
                    LanguageManager.instance.formatString("OKAY", new string[] { }),
                    response =>
                    {
                        if (response.firstBtn)
                        {
                        }
                        else
                        {
                            if (response.secondBtn)
                            {
                                GCSceneManager.initDialogFromResources("HireAgentContainerPanel", true);
                            }
                        }
                    });
            }
            else if (expiredItem.Contains("trainer"))
            {
                GameObject.Find("Canvas").GetComponent<GCSceneManager>().showTwoButtonDialog(
                    LanguageManager.instance.formatString("The contract with your TRAINER has expired. Would you like to hire one again?", new string[] { }),
                    LanguageManager.instance.formatString("LATER", new string[] { }),
                    LanguageManager.instance.formatString("OKAY", new string[] { }),
                    response =>
                    {
                        if (response.firstBtn)
                        {
                        }
                        else
                        {
                            if (response.secondBtn)
                            {
                                GCSceneManager.initDialogFromResources("HireTrainerContainerPanel", true);
                            }
                        }
                    });
            }
            // The field is static: the empty string holds the skill tutorials back on this visit
            // only, and the next visit's Start sets it back to null.
            expiredItem = string.Empty;
        }
    }

    /// <summary>
    /// Wears down lifestyle purchases over game time, one step per purchase per call, and saves the
    /// player once after the loop.
    /// </summary>
    private void checkShoppingItemsToDeprecate()
    {
        foreach (PlayerShoppingItem playerShoppingItem in GameStateManager.instance.getGameData().Player.getPlayerShoppingItems().Values)
        {
            int deprecationTime = playerShoppingItem.ShoppingItem.DeprecationTime;
            // Example: with DeprecationTime 4, an item bought in week 10 is reached in week 14,
            // where diffTime is 4. It then loses one health and its LifestylePoints come off the
            // player's lifestyle rating.
            int diffTime = GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - playerShoppingItem.BoughtTime.getTimeInWeeks();
            if (diffTime >= deprecationTime)
            {
                playerShoppingItem.ItemHealth = playerShoppingItem.ItemHealth - 1;
                GameStateManager.instance.getGameData().Player.LifestyleRating =
                GameStateManager.instance.getGameData().Player.LifestyleRating
                   - playerShoppingItem.ShoppingItem.LifestylePoints;
                // Resetting the purchase time to the current game time means the next drop waits
                // another full DeprecationTime. Even a long gap between visits gives only one drop
                // per call.
                playerShoppingItem.BoughtTime.updateGameTime(GameStateManager.instance.getGameData().Player.GameTime);
                playerShoppingItem.updatePlayerShoppingItems(GameStateManager.instance.getGameData().Player.PlayerId);
            }
        }
        GameStateManager.instance.getGameData().Player.savePlayer();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Wraps CommonUtils.getNextRandomInt. Callers use the upper bound as a list count when
    /// indexing, so results are expected to stay below it.
    /// </summary>
    int rollDice(int diceRangeStart, int diceRangeEnd)
    {
        return CommonUtils.getNextRandomInt(diceRangeStart, diceRangeEnd);
    }

    /*
    * Randomly select a relationshipActivity
    * Requires: None
    */
    void setRandomActivity(ref RelationshipActivities relationshipActivity, int relationshipId)
    {
        // Picks one activity at random from those of the given relationship, and writes it into
        // the field passed by ref. The loaded list must not be empty.
        List<RelationshipActivities> relationshipActivities = RelationshipActivities.loadRelationshipActivitiesOfRelationship(relationshipId);
        relationshipActivity = relationshipActivities[rollDice(0, relationshipActivities.Count)];
    }

    void checkIfDilemmaNeeded()
    {

    }

    /// <summary>
    /// Prepares a two-sided dilemma and returns true once the panel is filled. It returns false,
    /// showing nothing, before the match-count threshold or when fewer than two relationships
    /// qualify.
    /// </summary>
    public bool showDilemmaActivities()
    {
        if (GameStateManager.instance.getGameData().Player.matchesPlayed() < Constants.Relationships.DILEMMA_RELATIONSHIP_MATCH_COUNT_THRESHOLD)
        {
            return false;
        }
        bool oneRelationLow = false;
        List<Relationship> relationships = new List<Relationship>();
        // A relationship counts as low when its value is above 0 and at or below RED_THRESHOLD;
        // values of 0 or -1 do not count.
        foreach (PlayerRelationship playerRelationship in GameStateManager.instance.getGameData().Player.PlayerRelationships.Values)
        {
            if (playerRelationship.RelationshipValue <= Constants.Relationships.RED_THRESHOLD && playerRelationship.RelationshipValue > 0)
            {
                oneRelationLow = true;
                break;
            }
        }
        if (oneRelationLow)
        {
            // When a relationship is low, candidates come from the lower-value loader, with 5 as
            // its argument, instead of the threshold loader.
            relationships =
                Relationship.loadRelationshipsWithActivitiesAvailableWithLowerValues(5, GameStateManager.instance.getGameData().Player.PlayerId);

        }
        else
        {
            relationships =
                    Relationship.loadRelationshipsWithActivitiesAvailableAndThreshold(Constants.Relationships.DILEMMA_RELATIONSHIP_VALUE_THRESHOLD, GameStateManager.instance.getGameData().Player.PlayerId);
        }
        // Two relationships are needed because the two sides must come from different ones.
        if (relationships.Count < 2)
        {
            return false;
        }
        // With a low relationship, the first returned relationship is always used for the first
        // side instead of the random pick.
        int r = rollDice(0, relationships.Count);
        if (oneRelationLow)
        {
            r = 0;
        }
        setRandomActivity(ref relationshipActivity1, relationships[r].RelationshipId);
        // Removing the first pick before the second roll keeps both sides on different
        // relationships.
        relationships.RemoveAt(r);
        setRandomActivity(ref relationshipActivity2, relationships[rollDice(0, relationships.Count)].RelationshipId);

        // The texts are addressed by their order among each panel's child Text components: index 0
        // takes the description and index 1 the relationship name.
        Text[] activityPanel1Texts = relationshipActivityPanel1.GetComponentsInChildren<Text>();
        Text[] activityPanel2Texts = relationshipActivityPanel2.GetComponentsInChildren<Text>();
        activityPanel1Texts[0].text = LanguageManager.instance.formatString(relationshipActivity1.Description, new string[] { });
        activityPanel1Texts[1].text = LanguageManager.instance.formatString(relationshipActivity1.Relationship.RelationshipName.ToUpper(), new string[] { });
        activityPanel2Texts[0].text = LanguageManager.instance.formatString(relationshipActivity2.Description, new string[] { });
        activityPanel2Texts[1].text = LanguageManager.instance.formatString(relationshipActivity2.Relationship.RelationshipName.ToUpper(), new string[] { });
        relationshipActivityPanel1.transform.FindChild("BGImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/RelationshipActivities/" + relationshipActivity1.BGImage);
        relationshipActivityPanel2.transform.FindChild("BGImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/RelationshipActivities/" + relationshipActivity2.BGImage);
        // Relationship values are shown against 100: a value of 40 fills the bar to 0.4.
        activityStatusBar1.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity1.Relationship.RelationshipId].RelationshipValue / 100.0f;
        activityStatusBar1.GetComponent<StatusBarController>().updateStatusBarColor();
        activityStatusBar2.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity2.Relationship.RelationshipId].RelationshipValue / 100.0f;
        activityStatusBar2.GetComponent<StatusBarController>().updateStatusBarColor();
        activityStatusBar1.transform.parent.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Relationship/" + relationshipActivity1.Relationship.RelationshipId);
        activityStatusBar2.transform.parent.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Relationship/" + relationshipActivity2.Relationship.RelationshipId);
        // Moving the panel to the last sibling draws it above the other Canvas children.
        dilemmaPanel.transform.SetAsLastSibling();
        return true;
    }

    /// <summary>
    /// Prepares a single relationship activity and returns true once its panel is filled. It
    /// returns false before ACTIVITY_RELATIONSHIP_MATCH_COUNT_THRESHOLD matches or when no
    /// relationship qualifies.
    /// </summary>
    public bool showRelationshipActivity()
    {
        if (GameStateManager.instance.getGameData().Player.matchesPlayed() < Constants.Relationships.ACTIVITY_RELATIONSHIP_MATCH_COUNT_THRESHOLD)
        {
            return false;
        }
        List<Relationship> relationships = new List<Relationship>();
        bool oneRelationLow = false;
        foreach (PlayerRelationship playerRelationship in GameStateManager.instance.getGameData().Player.PlayerRelationships.Values)
        {
            if (playerRelationship.RelationshipValue <= Constants.Relationships.RED_THRESHOLD && playerRelationship.RelationshipValue > 0)
            {
                oneRelationLow = true;
                break;
            }
        }
        if (oneRelationLow)
        {
            relationships =
                Relationship.loadRelationshipsWithActivitiesAvailableWithLowerValues(5, GameStateManager.instance.getGameData().Player.PlayerId);
        }
        else
        {
            relationships =
                    Relationship.loadRelationshipsWithActivitiesAvailableAndThreshold(Constants.Relationships.ACTIVITY_RELATIONSHIP_VALUE_THRESHOLD, GameStateManager.instance.getGameData().Player.PlayerId);
        }
        // One relationship is enough here, unlike the dilemma, which needs two.
        if (relationships.Count == 0)
        {
            return false;
        }
        int r = rollDice(0, relationships.Count);
        if (oneRelationLow)
        {
            r = 0;
        }
        setRandomActivity(ref relationshipActivity, relationships[r].RelationshipId);
        Text[] activityTexts = relationshipActivityActivityPanel.GetComponentsInChildren<Text>();
        activityTexts[0].text = LanguageManager.instance.formatString(relationshipActivity.Title, new string[] { });
        activityTexts[1].text = LanguageManager.instance.formatString(relationshipActivity.Description, new string[] { });
        // The energy cost is twice CoinExpense and is shown as a percentage: a CoinExpense of 10
        // reads "It will cost you 20% of your energy". onRelationshipActivitySelect deducts the
        // same amount.
        int energyCost = relationshipActivity.CoinExpense * 2;
        activityTexts[1].text +=
            LanguageManager.instance.formatString("\nIt will cost you ", new string[] { });
        activityTexts[1].text += energyCost.ToString();
        activityTexts[1].text +=
            LanguageManager.instance.formatString("% of your energy", new string[] { });
        activityTexts[2].text = LanguageManager.instance.formatString(relationshipActivity.Relationship.RelationshipName.ToUpper(), new string[] { });
        relationshipActivityActivityPanel.transform.FindChild("BGImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/RelationshipActivities/" + relationshipActivity.BGImage);
        relationshipActivityStatusBar.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue / 100.0f;
        relationshipActivityStatusBar.transform.parent.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Relationship/" + relationshipActivity.Relationship.RelationshipId);
        relationshipActivityEnergyStatusBar.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.Energy / 100.0f;
        relationshipActivityPanel.transform.SetAsLastSibling();
        return true;
    }

    /// <summary>
    /// Applies the dilemma choice to both relationships and opens Relationships_Lifestyle. It needs
    /// showDilemmaActivities to have filled both fields first.
    /// </summary>
    public void onDilemmaActivitySelect(int activity)
    {
        // An argument of 1 picks the first side; any other value picks the second.
        RelationshipActivities selectedRelationshipActivity = activity == 1 ? relationshipActivity1 : relationshipActivity2;
        RelationshipActivities otherRelationshipActivity = activity != 1 ? relationshipActivity1 : relationshipActivity2;
        // The chosen relationship gains Points, and the other loses twice that. Example: Points 5
        // gives +5 and -10; no bounds are applied in this method.
        GameStateManager.instance.getGameData().Player.PlayerRelationships[selectedRelationshipActivity.Relationship.RelationshipId].RelationshipValue
            = GameStateManager.instance.getGameData().Player.PlayerRelationships[selectedRelationshipActivity.Relationship.RelationshipId].RelationshipValue
            + selectedRelationshipActivity.Points;
        GameStateManager.instance.getGameData().Player.PlayerRelationships[otherRelationshipActivity.Relationship.RelationshipId].RelationshipValue
            = GameStateManager.instance.getGameData().Player.PlayerRelationships[otherRelationshipActivity.Relationship.RelationshipId].RelationshipValue
            - (2 * selectedRelationshipActivity.Points);
        GameStateManager.instance.getGameData().Player.savePlayer();
        GameStateManager.instance.getGameData().Player.savePlayerRelationships();
        GCSceneManager.switchSceneStatic("Relationships_Lifestyle");
    }

    /// <summary>
    /// Needs relationshipActivity set by showRelationshipActivity. Accepting (1) spends energy and
    /// gains Points; any other value costs no energy but removes twice Points from the
    /// relationship.
    /// </summary>
    public void onRelationshipActivitySelect(int isPositiveClick)
    {
        LoggingUtils.Log("ENERGY B4: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("RELATIONSHIP B4: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue);
        if (isPositiveClick == 1)
        {
            // Example: CoinExpense 10 takes 20 energy, the same figure shown on the panel.
            GameStateManager.instance.getGameData().Player.Energy = GameStateManager.instance.getGameData().Player.Energy
                - (relationshipActivity.CoinExpense * 2);
            GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue
                = GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue
                + relationshipActivity.Points;
        }
        else
        {
            GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue
                = GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue
                - (2 * relationshipActivity.Points);
        }
        // Both saves happen before any scene change starts, so the new values are stored before
        // the scene is left.
        GameStateManager.instance.getGameData().Player.savePlayer();
        GameStateManager.instance.getGameData().Player.savePlayerRelationships();
        Constants.StatusKeys key = getStatusKey();

        // On accept, the energy bar's change animation receives the scene name
        // Relationships_Lifestyle; a decline switches to that scene at once.
        if (isPositiveClick == 1)
        {
            relationshipActivityEnergyStatusBar.GetComponent<StatusBarController>().barValueChangeAnimation("Relationships_Lifestyle");
        }
        else
        {
            GCSceneManager.switchSceneStatic("Relationships_Lifestyle");
        }
        LoggingUtils.Log("ENERGY AFTER: " + GameStateManager.instance.getGameData().Player.Energy);
        LoggingUtils.Log("RELATIONSHIP AFTER: " + GameStateManager.instance.getGameData().Player.PlayerRelationships[relationshipActivity.Relationship.RelationshipId].RelationshipValue);
    }

    /// <summary>
    /// Maps the activity's relationship name to a status key by substring, checked in the order
    /// team, manager, fans, girlfriend, sponsors. The first match wins, and none is returned when
    /// nothing matches.
    /// </summary>
    private Constants.StatusKeys getStatusKey()
    {
        Constants.StatusKeys key = Constants.StatusKeys.none;
        if (relationshipActivity.Relationship.RelationshipName.Contains("team"))
        {
            key = Constants.StatusKeys.teamRelationship;
        }
        else if (relationshipActivity.Relationship.RelationshipName.Contains("manager"))
        {
            key = Constants.StatusKeys.managerRelationship;
        }
        else if (relationshipActivity.Relationship.RelationshipName.Contains("fans"))
        {
            key = Constants.StatusKeys.fanRelationship;
        }
        else if (relationshipActivity.Relationship.RelationshipName.Contains("girlfriend"))
        {
            key = Constants.StatusKeys.gfRelationship;
        }
        else if (relationshipActivity.Relationship.RelationshipName.Contains("sponsors"))
        {
            key = Constants.StatusKeys.sponsorRelationship;
        }
        return key;
    }

    /// <summary>
    /// The || short-circuits, so a single activity is only tried when no dilemma could be shown.
    /// </summary>
    private bool loadRelationshipActivity()
    {
        return showDilemmaActivities() || showRelationshipActivity();
    }

    private void updatePlayerMatchAvailability()
    {
    }

    public void makeMatchFit()
    {
    }

    /// <summary>
    /// Adds the inspector amounts, saves the player and reloads Home, so the bars are rebuilt from
    /// the new values.
    /// </summary>
    public void magic()
    {
        GameStateManager.instance.getGameData().Player.GoldCoins += coins;
        GameStateManager.instance.getGameData().Player.SilverCoins += coins;
        GameStateManager.instance.getGameData().Player.Energy += energy;
        GameStateManager.instance.getGameData().Player.SkillRating += skills;
        GameStateManager.instance.getGameData().Player.StarRating += star;
        GameStateManager.instance.getGameData().Player.savePlayer();
        GCSceneManager.switchSceneStatic("Home");
    }


    //Added For In-App Testing
    public void bundleTest(int i)
    {
        // Values 1 to 3 record a bundle purchase; any other value does nothing.
        if (i == 1)
        {
            GameStateManager.instance.getGameData().itemPurchased(Item.bundle_bux_double, null);
        }
        else if (i == 2)
        {
            GameStateManager.instance.getGameData().itemPurchased(Item.bundle_coins_bux, null);
        }
        else if (i == 3)
        {
            GameStateManager.instance.getGameData().itemPurchased(Item.bundle_coins_double, null);
        }
    }
    public void iap_testing()
    {
        LoggingUtils.Log("HomeSceneController:iap_testing");
        purchaseSucceededEvent();
    }

    /// <summary>
    /// Waits for the request to finish, then logs one of three outcomes, and hides the waiting
    /// indicator in every case.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        // A response body of "False" is checked before the error, so it is logged as a failed
        // validation even when an error is also set.
        if (www.text.Equals("False"))
        {
            LoggingUtils.Log("WWW OK! - Validation Failed");
        }
        else if (www.error != null)
        {
            LoggingUtils.Log("WWW Error: " + www.error);
        }
        else
        {
            LoggingUtils.Log("WWW Ok! - result: " + www.text);
        }
        GameObject.Find("Canvas").GetComponent<GCSceneManager>().hideWaiting();
    }

    /// <summary>
    /// Posts a fixed Google Play receipt, signature, key and store name as a form to the validation
    /// server, then leaves the result to WaitForRequest.
    /// </summary>
    void purchaseSucceededEvent()
    {
        LoggingUtils.Log("HomeSceneController:purchaseSucceededEvent:Start");
        //Send Receipt to Server
        string JSONtest = "{\"orderId\":\"GPA.0000-0000-0000-00000\",\"packageName\":\"com.norvoro.supersoccerlegend\",\"productId\":\"com.norvoro.supersoccerlegend.premiumcoinsmall\",\"purchaseTime\":1447164090988,\"purchaseState\":0,\"purchaseToken\":\"<PURCHASE_TOKEN>\"}";
        string sigtest = "<PURCHASE_SIGNATURE>";
        string url = "https://iapvalidation.norvoro.com/";
        WWWForm form = new WWWForm();

        LoggingUtils.Log("Android");
        form.AddField("receipt", JSONtest);
        form.AddField("signature", sigtest);
        form.AddField("key", "<GOOGLE_PLAY_PUBLIC_KEY>".ToString());
        form.AddField("store", "com.google.play");
        // Constructing WWW sends the request; the coroutine yields on it until the response
        // arrives.
        WWW www = new WWW(url, form);
        LoggingUtils.Log("StartingCoroutine:WaitForRequest");
        StartCoroutine(WaitForRequest(www));
        LoggingUtils.Log("HomeSceneController:purchaseSucceededEvent:End");
    }


    /// <summary>
    /// Null items are left out, so the random pick in getRandomNewsFromList only chooses among
    /// loaded items.
    /// </summary>
    void addNewsItemToList(List<NewsItem> newsItems, NewsItem newsItem)
    {
        if (newsItem != null)
        {
            newsItems.Add(newsItem);
        }
    }

    /// <summary>
    /// The list must not be empty; checkForNewsEvents only calls this when Count is above 0.
    /// </summary>
    NewsItem getRandomNewsFromList(List<NewsItem> newsItems)
    {
        return newsItems[CommonUtils.getNextRandomInt(newsItems.Count)];
    }

    /// <summary>
    /// Gathers every news item whose match-count stage and relationship or happiness threshold is
    /// met, then shows one of them at random and sets newsGiven. With no candidates, nothing is
    /// shown and newsGiven stays as it was.
    /// </summary>
    void checkForNewsEvents()
    {
        Player player = GameStateManager.instance.getGameData().Player;
        List<NewsItem> newsItems = new List<NewsItem>();
        // The stages are independent ifs, so a long career can add early and late items together;
        // for the manager, both the later and last-stage items are added when both thresholds are
        // crossed.
        if (player.matchesPlayed() >= Constants.Simulation.MatchStartChecks.RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_EARLY)
        {
            if (player.PlayerRelationships[MANAGER_ID].RelationshipValue < Constants.Simulation.MatchStartChecks.MANAGER_HAPPINESS_THRESHOLD_EARLY)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.manager_unhappy_early_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            if (player.PlayerRelationships[TEAM_ID].RelationshipValue < Constants.NewsItem.Thresholds.TEAM_HAPPINESS_THRESHOLD_EARLY)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.team_unhappy_early_stage_later_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
        }
        if (player.matchesPlayed() >= Constants.Simulation.MatchStartChecks.FANS_RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_LATER)
        {
            if (player.PlayerRelationships[FANS_ID].RelationshipValue < Constants.NewsItem.Thresholds.FAN_HAPPINESS_THRESHOLD_EARLY)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.fans_unhappy_early_later_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            if (player.PlayerRelationships[FANS_ID].RelationshipValue < Constants.NewsItem.Thresholds.FAN_HAPPINESS_THRESHOLD_LAST)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.fans_unhappy_last_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
        }
        if (player.matchesPlayed() >= Constants.Simulation.MatchStartChecks.RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_LATER)
        {
            if (player.PlayerRelationships[MANAGER_ID].RelationshipValue < Constants.Simulation.MatchStartChecks.MANAGER_HAPPINESS_THRESHOLD_LATER)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.manager_unhappy_later_stages, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            if (player.PlayerRelationships[MANAGER_ID].RelationshipValue < Constants.Simulation.MatchStartChecks.MANAGER_HAPPINESS_THRESHOLD)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.manager_unhappy_last_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            if (player.PlayerRelationships[TEAM_ID].RelationshipValue < Constants.NewsItem.Thresholds.TEAM_HAPPINESS_THRESHOLD_LAST)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.team_unhappy_last_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
        }
        // Girlfriend news needs more than ASK_FOR_GF_AGAIN_AFTER_WEEKS weeks since the last ask
        // and the GF match count. The unhappy items exclude the -1 no-girlfriend value.
        if ((GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, (int)Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks) > Constants.Relationships.ASK_FOR_GF_AGAIN_AFTER_WEEKS)
            && player.matchesPlayed() >= Constants.Simulation.MatchStartChecks.GF_MATCH_COUNT_THRESHOLD)
        {
            if (player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue < Constants.NewsItem.Thresholds.GF_HAPPINESS_THRESHOLD_EARLY && player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue != -1)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.gf_unhappy_early_later_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            if (player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue < Constants.NewsItem.Thresholds.GF_HAPPINESS_THRESHOLD_LAST && player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue != -1)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.gf_unhappy_last_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            // With no girlfriend, the pre_gf item is the only girlfriend candidate.
            if (player.PlayerRelationships[GIRLFRIEND_ID].RelationshipValue == -1)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.pre_gf, GameStateManager.instance.getGameData().Player.PlayerId));
            }
        }
        if (player.matchesPlayed() >= Constants.Simulation.MatchStartChecks.HAPPINESS_MATCH_COUNT_THRESHOLD)
        {
            if (player.Happiness < Constants.NewsItem.Thresholds.PLAYER_HAPPINESS_THRESHOLD_LAST)
            {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.you_are_unhappy_last_stage, GameStateManager.instance.getGameData().Player.PlayerId));
            }
        }

        // An unlocked achievement adds its own candidate; the flag is cleared only if that item is
        // the one picked, so otherwise it stays a candidate on later visits.
        if (AchievementsManager.instance.IsAchievementUnlocked)
        {
            addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.achievement_complete, GameStateManager.instance.getGameData().Player.PlayerId));
        }

        if (newsItems.Count > 0)
        {
            newsGiven = true;
            LoggingUtils.Log(GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks().ToString());
            NewsItem newsItem = getRandomNewsFromList(newsItems);
            NewsItemManager.initNewsItemDialog(newsItem);
            // Titles are compared by the enum's name, since NewsItemTitle is matched against
            // News_Title.achievement_complete.ToString().
            if (newsItem.NewsItemTitle.Equals(NewsItem.News_Title.achievement_complete.ToString()))
            {
                AchievementsManager.instance.IsAchievementUnlocked = false;
            }
        }
    }

    /// <summary>
    /// Hands off to ClubContractOffersManager to generate new contract offers.
    /// </summary>
    public void offerContracts()
    {
        ClubContractOffersManager.offerNewContracts();
    }

    /// <summary>
    /// The renew button (true) lists the own club's offer, the offers button (false) the other clubs'.
    /// </summary>
    public void openContractOffers(bool isRenewRequest)
    {
        GameStateManager.instance.getGameData().isRenewRequest = isRenewRequest;
        GCSceneManager.switchSceneStatic("ContractOffers");
    }
    #region tutorial

    /// <summary>
    /// After the first-launch tutorial, PLAY makes navigateToMatch raise the play button.
    /// </summary>
    public void tutorialFirstLaunchFinishedDelegate()
    {
        tutorialInProgress = false;
        button_type = BUTTON_TUTORIAL_TYPE.PLAY;
        navigateToMatch();
    }

    /// <summary>
    /// Clears the in-progress flag and the low match rating, so the same match does not start a
    /// skill tutorial again on the next visit. It then raises the button chosen in
    /// checkMatchRatingForSkills.
    /// </summary>
    public void skillActivityTutorialFinishedDelegate()
    {
        SkillActivityTutorialInProgress = false;
        GameStateManager.instance.getGameData().isMatchRatingLow = false;
        navigateToMatch();
    }

    /// <summary>
    /// Only clears the flag; unlike the other delegates, it raises no button.
    /// </summary>
    public void tutorialAfterFirstLaunchFinishedDelegate()
    {
        tutorialInProgress = false;
    }

    /// <summary>
    /// Values stored in button_type; navigateToMatch maps POWER, DRIBBLING, DEFENDING and PASSING
    /// to their buttons, and any other value to the play button.
    /// </summary>
    enum BUTTON_TUTORIAL_TYPE
    {
        NONE,
        POWER,
        DRIBBLING,
        DEFENDING,
        PASSING,
        PLAY
    }

    /// <summary>
    /// Shown from Start when arriving from Careers with no daily reward due. The stored deal comes
    /// first; after that, one of three bundle offers appears on every sixth launch.
    /// </summary>
    private void showDealDialog()
    {
        int launchCountModulo = 6;
        // The stored deal is shown while it has never been shown or while a timed deal is active.
        // isDealShown is saved first, so a deal without a timer appears only once.
        if (!GameStateManager.instance.getGameData().isDealShown || GameStateManager.instance.getGameData().isTimedDealActive)
        {
            GameStateManager.instance.getGameData().isDealShown = true;
            GameStateManager.instance.saveGameState();
            GCSceneManager.initDialogFromResources(GameStateManager.instance.getGameData().dealShownName, true);
            GameAnalytics.NewDesignEvent("BundleOffer:Show:" + GameStateManager.instance.getGameData().dealShownName);
        }
        else if (GameStateManager.instance.getGameData().getLaunchCount() % launchCountModulo == 0 || (GameStateManager.instance.getGameData().getLaunchCount() % launchCountModulo).Equals(0))
        {
            // Launch counts 6, 12, 18 and so on reach here. A player who bought regular coins gets
            // the double bux offer, even if premium coins were also bought; a premium-only buyer
            // gets double coins; and anyone else gets the coins and bux bundle.
            if (GameStateManager.instance.getGameData().isItemPurchased(Item.coinhuge)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.coinlarge)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.coinmedium)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.coinsmall))
            {
                GCSceneManager.initDialogFromResources("DoubleBuxOfferContainerPanel", true);
                GameAnalytics.NewDesignEvent("BundleOffer:Show:DoubleBuxOfferContainerPanel");
            }
            else if (GameStateManager.instance.getGameData().isItemPurchased(Item.premiumcoinhuge)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.premiumcoinlarge)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.premiumcoinmedium)
                || GameStateManager.instance.getGameData().isItemPurchased(Item.premiumcoinsmall))
            {
                GCSceneManager.initDialogFromResources("DoubleCoinsOfferContainerPanel", true);
                GameAnalytics.NewDesignEvent("BundleOffer:Show:DoubleCoinsOfferContainerPanel");
            }
            else
            {
                GCSceneManager.initDialogFromResources("CoinsBuxOfferContainerPanel", true);
                GameAnalytics.NewDesignEvent("BundleOffer:Show:CoinsBuxOfferContainerPanel");
            }
        }
    }

    /// <summary>
    /// Opens the navigation panel and moves the chosen button to the Canvas root as its last child,
    /// so the button draws above the panel and stays clickable.
    /// </summary>
    private void navigateToMatch()
    {
        Transform button = playButton.transform;
        switch (button_type)
        {
            case BUTTON_TUTORIAL_TYPE.POWER:
                button = powerButton.transform;
                break;
            case BUTTON_TUTORIAL_TYPE.DRIBBLING:
                button = dribblingButton.transform;
                break;
            case BUTTON_TUTORIAL_TYPE.DEFENDING:
                button = defendingButton.transform;
                break;
            case BUTTON_TUTORIAL_TYPE.PASSING:
                button = passingButton.transform;
                break;
            default:
                break;
        }
        matchNavigationPanel.SetActive(true);
        // SetParent keeps the button's world position; it stays under the Canvas for the rest of
        // this scene.
        button.SetParent(GameObject.Find("Canvas").transform);
        button.SetAsLastSibling();
    }

    /// <summary>
    /// Drops the least recently trained skill after 10 weeks without training, or gives a one-time
    /// warning when that gap is exactly 2 weeks and a trainer is hired. Returns true when either
    /// dialog was shown, which ends Start's prompt chain.
    /// </summary>
    private bool checkPlayerSkillDeprecation()
    {
        PlayerStoreItem trainerPlayerStoreItem =
            PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.trainer);
        PlayerSkill playerSkillToCheck = null;
        int timeInWeeks = -1;
        // Only skills above 0 are considered. timeInWeeks starts at -1, so even a skill trained
        // this week can be picked, and on equal gaps the first one seen stays.
        foreach (PlayerSkill playerSkill in GameStateManager.instance.getGameData().Player.PlayerSkills.Values)
        {
            int diffInWeeks = GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - playerSkill.LastTrainedTime.getTimeInWeeks();
            // Example: skills trained 3 and 11 weeks ago give gaps of 3 and 11, so the second is
            // chosen, and 11 is at least 10, so it drops.
            if (diffInWeeks > timeInWeeks && playerSkill.SkillValue > 0)
            {
                playerSkillToCheck = playerSkill;
                timeInWeeks = diffInWeeks;
            }
        }
        if (playerSkillToCheck != null && timeInWeeks >= 10)
        {
            List<PlayerSkillActivity> playerSkillActivities =
                PlayerSkillActivity.loadPlayerSkillActivityOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, playerSkillToCheck.Skill.SkillId);
            // Element 0 is the starting pick, so the skill must have at least one activity; a
            // later one replaces it only when it has stars and a higher level.
            PlayerSkillActivity playerSkillActivity = playerSkillActivities[0];
            foreach (PlayerSkillActivity playerSkillActivitiesInner in playerSkillActivities)
            {
                if (playerSkillActivitiesInner.StarsAcheived > 0 &&
                    playerSkillActivitiesInner.SkillActivity.Level > playerSkillActivity.SkillActivity.Level)
                {
                    playerSkillActivity = playerSkillActivitiesInner;
                }
            }
            // One star comes off the chosen activity, one point off the skill and one off the
            // player's skill rating, each saved right away.
            playerSkillActivity.StarsAcheived--;
            playerSkillActivity.savePlayerSkillActivity(GameStateManager.instance.getGameData().Player.PlayerId);

            playerSkillToCheck.SkillValue--;
            playerSkillToCheck.savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);

            GameStateManager.instance.getGameData().Player.SkillRating = GameStateManager.instance.getGameData().Player.SkillRating - 1;
            GameStateManager.instance.getGameData().Player.savePlayer();


            // Flags the drop for later reading through the game data.
            GameStateManager.instance.getGameData().skillDeprecatedBeforeMatch = true;
            playerSkillToCheck.savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);
            // Resetting the last-trained time to now means the next drop waits another 10 weeks
            // without training.
            playerSkillToCheck.updatelastTrainedTime(GameStateManager.instance.getGameData().Player.GameTime.Week, GameStateManager.instance.getGameData().Player.GameTime.Year);
            String deprecateInfo = LanguageManager.instance.formatString("Due to lack of training, your ", new string[] { });
            deprecateInfo += LanguageManager.instance.formatString(playerSkillToCheck.Skill.SkillName.ToUpper(), new string[] { });
            deprecateInfo += LanguageManager.instance.formatString(" skill has dropped.", new string[] { });
            GameObject.Find("Canvas").GetComponent<GCSceneManager>().showOneButtonDialog(deprecateInfo,
                LanguageManager.instance.formatString("OK", new string[] { }),
                dialog =>
                {

                });
            return true;
        }
        else if (playerSkillToCheck != null && timeInWeeks == 2 && trainerPlayerStoreItem != null
            && !GameStateManager.instance.getGameData().skillDeprecationWarningGivenBeforeMatch)
        {
            // The warning is given once, and skillDeprecationWarningGivenBeforeMatch keeps it from
            // repeating.
            NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.training_deprecation_warning, GameStateManager.instance.getGameData().Player.PlayerId));
            GameStateManager.instance.getGameData().skillDeprecationWarningGivenBeforeMatch = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Schedules a OneSignal reminder for tomorrow's daily reward; nothing is sent until OneSignal
    /// reports the device ids.
    /// </summary>
    public void setPushNotification()
    {
        OneSignal.IdsAvailableCallback idsAvailableCallback = (userId, pushToken) =>
        {
            // A null push token means the device is not registered for push, so only an error is
            // logged.
            if (pushToken != null)
            {
                int consecutiveDaysPlayed = GameStateManager.instance.getGameData().consecutiveDaysPlayed;
                var notification = new Dictionary<string, object>();
                // The text uses the player's name, and a special message when the stored streak is
                // 4, since claiming tomorrow completes the five-day cycle.
                var contents = new Dictionary<string, string>() { { "en", GameStateManager.instance.getGameData().Player.PlayerName + "! "
                      + (consecutiveDaysPlayed == 4 ? "Check out today's big reward" : "Your daily reward is ready") } };
                notification["contents"] = contents;
                notification["include_player_ids"] = new List<string>() { userId };
                // send_after is one day from now in UTC, formatted with the .NET "U" universal
                // full date and time pattern.
                notification["send_after"] = DateTime.Now.ToUniversalTime().AddDays(1).ToString("U");
                Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
                // The payload carries the day number the next claim would reach: a stored streak
                // of 4 sends DailyRewardDay 5. The stored value itself is not changed.
                consecutiveDaysPlayed += 1;
                dataDictionary.Add("type", "DailyReward");
                dataDictionary.Add("DailyRewardDay", consecutiveDaysPlayed);
                notification["additional_data"] = dataDictionary;
                OneSignal.PostNotification(notification,
                    (Dictionary<string, object> responseSuccess) =>
                    {
                        Debug.Log("Push notification is posted successfully");
                    },
                    (Dictionary<string, object> responseFailure) =>
                    {
                        Debug.Log("Notification failed to post:\n" + OneSignalPush.MiniJSON.Json.Serialize(responseFailure));
                    }
                );
            }
            else
            {
                Debug.Log("ERROR: Device is not registered.");
            }
        };
        OneSignal.IdsAvailable(idsAvailableCallback);
    }

    /// <summary>
    /// Sets energy to exactly 100 rather than adding to it, and adds 1000 to both gold and silver
    /// coins.
    /// </summary>
    public void onMagicButtonClicked()
    {
        GameStateManager.instance.getGameData().Player.Energy = 100;
        GameStateManager.instance.getGameData().Player.GoldCoins = GameStateManager.instance.getGameData().Player.GoldCoins + 1000;
        GameStateManager.instance.getGameData().Player.SilverCoins = GameStateManager.instance.getGameData().Player.SilverCoins + 1000;
    }
    #endregion tutorial
}
