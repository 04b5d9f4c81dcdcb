/*
 * Drives the pre-match screen where the player either plays or simulates the next match. Start
 * selects the match (a cup match over a league match) and fills in the venue, a random kickoff
 * hour and the tournament name. It then checks fitness, may lower a skill that has gone long
 * untrained or warn about it, may offer a bribe, and restores the last work rate. It also computes
 * the simulation cost and base score, and may show a coin-bundle offer. Each work-rate change
 * reruns calculateSimulationInfo, which resets teamScore, energySpentOnMatchSimulation and
 * buxSpentOnMatchSimulation. The simulate handler raises teamScore from that base, writes it into
 * the match data, spends the cost, saves, and loads MatchSimulate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameAnalyticsSDK;


public class StartMatchManager : MonoBehaviour {

    //These are the text components holding the information about the match soon to start

    public GameObject myTeamName;
    public GameObject otherTeamName;

    public GameObject simulationButtonsContainer;

    public Text myTeamScoreText;
    public Text otherTeamScoreText;

    //store the sprite to use for row of change raitNG IF TEAM SCORE INC / DEC

    public Sprite scoreIncSprite;
    public Sprite scoreDecSprite;


    public Text energySpentOnSimulationText;
    public Text buxSpentOnSimulationText;
    
    //work rate held in imge
    public Sprite lowWorkRateSprite;
    public Sprite medWorkRateSprite;
    public Sprite hiWorkRateSprite;
    public Image workRateImage; // use SetWorkRateImage method to SET THE IMAGE WITH ENUMERATION GIVEN ABBOVE


    //match played text components
    public Text venueText;
    public Text timeText;
    public Text tournamentNameText;
    public Text playerStatusText;
    
    // FOR MESSAGE ON SCREEN LOAD PANEL CONTAIN THE TEXT WITH SOME BUTTON

    public GameObject bribeContainerPanel;

    /// <summary>
    /// Set to true only when the deprecation warning is shown during this visit; while it is true,
    /// Start offers no bribe.
    /// </summary>
    private bool skillWarningGiven = false;
    public Image myTeamCrest;
    public Image oppTeamCrest;
    public Sprite myTeamCupCrestSprite;
    public Sprite oppTeamCupCrestSprite;

    private Match match;   
    /// <summary>
    /// The trainer store item the player has bought, or null. The deprecation warning and both
    /// trainer news checks require it to be non-null.
    /// </summary>
    private PlayerStoreItem playerTrainer;
    /// <summary>
    /// calculateSimulationInfo sets the base value for the chosen work rate, and
    /// onSimulateButtonClick adds bonuses on top of it.
    /// </summary>
    private int teamScore;
    private int energySpentOnMatchSimulation;
    private int buxSpentOnMatchSimulation;
    //store the enerty spent on simulation here 
    public TutorialController startMatchTutorial;
    private bool tutorialInProgress;
    // reset to enum if work-rate is changed from UI 
    private MyMatchData.WorkRate workRateSelectedForSimulation = GameStateManager.instance.getGameData().lastSelectedWorkRate;

    public Button simulateButton;
    public Button playButton;

    void Awake() {
        // Appending the player id gives each player a separate tutorial name. Because Awake runs
        // before Start, isCompleted already sees the suffixed name.
        startMatchTutorial.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId;
    }

    // Use this for initialization
    void Start () {
	
        if(!startMatchTutorial.isCompleted()) {
            startMatchTutorial.startTutorial(tutorialFinishedDelegate);
            tutorialInProgress = true;
        }else{
            tutorialInProgress = false;
        }
        Model.sqlDB.LongConnectionStart();

        playerTrainer = PlayerStoreItem.playerBoughtItemByCategory(GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.trainer);
        LoggingUtils.Log("startMatch______");

        LeagueMatch leagueMatch = LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId));
        LoggingUtils.Log("League Match");
        CupMatch cupMatch = null;
        if(leagueMatch!= null){
            cupMatch = CupMatch.getMyCupMatchOnMatchDayFromDB(Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId), leagueMatch.MatchDay);
            LoggingUtils.Log("cup match - 1");
        }else{
            cupMatch = CupMatch.getMyCupMatchOnMatchDayFromDB(Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId));
            LoggingUtils.Log("cup match - 2");
        }

        match = null;
        if (cupMatch != null) {
            GameStateManager.instance.getGameData().MyMatchData = new MyMatchData(cupMatch);
            match = GameStateManager.instance.getGameData().MyMatchData.cupMatch.Match;
            tournamentNameText.text = "Cup Match: " + cupMatch.Cup.CupName;
            myTeamCrest.sprite = myTeamCupCrestSprite;
            oppTeamCrest.sprite = oppTeamCupCrestSprite;
            //Cup crest
        } else {
            GameStateManager.instance.getGameData().MyMatchData = new MyMatchData(leagueMatch);
            match = GameStateManager.instance.getGameData().MyMatchData.leagueMatch.Match;
            tournamentNameText.text = "League Match: " + leagueMatch.League.LeagueName;
        }

        myTeamName.GetComponent<Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamNameAbbreviated + "*");
        otherTeamName.GetComponent<Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.otherTeam.TeamNameAbbreviated);

        if (match != null)
        {
            venueText.text = LanguageManager.instance.formatString("{0}, {1}", match.HomeTeam.Stadium, match.HomeTeam.TeamCountry);
        }
        // The hour comes from CommonUtils with bounds 2 and 12, not from the match data.
        timeText.text = " " + CommonUtils.getNextRandomInt(2, 12).ToString() + " PM";

        // Fitness runs first, and deprecation runs before the bribe check, because a deprecation
        // warning sets skillWarningGiven, which blocks the bribe.
        updatePlayerFitness();
        checkPlayerSkillDeprecation();
        // The bribe is offered only when getNextRandomInt(30) returns 0, no skill warning was
        // given, and the game year is above 3. The panel is moved to the top of the sibling order
        // first.
        if (CommonUtils.getNextRandomInt(30) == 0 && !skillWarningGiven && GameStateManager.instance.getGameData().Player.GameTime.Year > 3) {
            bribeContainerPanel.transform.SetAsLastSibling();
            bribeContainerPanel.GetComponent<RandomActivityManager>().offerBribe();
        } else if (!skillWarningGiven) {
        }

        // A played match is the default. Only onSimulateButtonClick sets this to true.
        GameStateManager.instance.getGameData().MyMatchData.simulateMatch = false;
        workRateSelectedForSimulation = GameStateManager.instance.getGameData().lastSelectedWorkRate;
        
        // The order matters: setSimulationTextComponents prints the teamScore, energy and bux
        // values that calculateSimulationInfo has just set.
        setWorkRateImage();
        calculateSimulationInfo();
        setSimulationTextComponents();

	    Model.sqlDB.LongConnectionEnd();

        DarkTonic.MasterAudio.MasterAudio.TriggerPlaylistClip("match_music");

        // An offer appears when the coin flip returns 0 and the launch count is a multiple of 8,
        // for example launch 16. Players who bought any coin pack get the double-bux panel; others
        // get the coins panel. Each case logs its own GameAnalytics design event.
        if (CommonUtils.getNextRandomInt(2) == 0){
            if(GameStateManager.instance.getGameData().getLaunchCount() % 8 == 0 ||
           (GameStateManager.instance.getGameData().getLaunchCount() % 8).Equals(0)){
                if(GameStateManager.instance.getGameData().isItemPurchased(Item.coinhuge) ||
                    GameStateManager.instance.getGameData().isItemPurchased(Item.coinlarge) ||
                    GameStateManager.instance.getGameData().isItemPurchased(Item.coinmedium) ||
                    GameStateManager.instance.getGameData().isItemPurchased(Item.coinsmall))
                {
                    GCSceneManager.initDialogFromResources("DoubleBuxOfferContainerPanel",true);
                    GameAnalytics.NewDesignEvent("BundleOffer:Show:DoubleBuxOfferContainerPanel");
                }
                else
                {
                    GCSceneManager.initDialogFromResources("CoinsBuxOfferContainerPanel",true);
                    GameAnalytics.NewDesignEvent("BundleOffer:Show:CoinsBuxOfferContainerPanel");
                }

            }   




        }
    }


    /// <summary>
    /// Fills the status text from UtilsGeneral. An unfit player gets red text, the fitness dialog,
    /// and a hidden simulationButtonsContainer. A fit player gets the container shown with its
    /// "start" animation triggered.
    /// </summary>
    public void updatePlayerFitness() {

        bool matchFit = false;
        playerStatusText.text = LanguageManager.instance.formatString(UtilsGeneral.playerMatchFitText(out matchFit));
        playerStatusText.color = new Color(1, 1, 1);
        if (!matchFit) {
            MatchStatusReportingManager.statusActual = playerStatusText.text;
            GameObject fitnessReport = GCSceneManager.initDialogFromResources("PlayerMatchFitnessPanelHomeNew",true);
            fitnessReport.SetActive(true);
            playerStatusText.color = new Color(1, 0, 0);
            simulationButtonsContainer.SetActive(false);
        }
        else {
            simulationButtonsContainer.SetActive(true);
            simulationButtonsContainer.GetComponent<Animator>().SetTrigger("start");
        }
    }

    /// <summary>
    /// Returns true only when no next league match remains and the current cup has no uncompleted
    /// match for the player.
    /// </summary>
    public static bool isSeasonComplete() {

        LeagueMatch leagueMatch = LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId));
        if (leagueMatch == null) {
            CupMatch cupMatch = CupMatch.getMyNotCompletedCupMatchFromDB(Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId));
            if (cupMatch == null) {
                return true; //season complete
            }
            return false;
        } else {
            return false;
        }
    }



    /// <summary>
    /// Finds the skill with a value above zero that has gone longest since it was last trained. The
    /// strict comparison keeps the first skill found when two are tied. Starting at -1 lets a skill
    /// trained this week (a gap of 0) still be picked. For example, game week 30 against a
    /// last-trained week of 18 gives a gap of 12.
    /// </summary>
    private void checkPlayerSkillDeprecation() {
        PlayerSkill skillToBeDeprecated = null;
        int timeInWeeksSinceSkillUpdate = -1;

        foreach (PlayerSkill skill in GameStateManager.instance.getGameData().Player.PlayerSkills.Values){
            int actualTimeInWeeks = GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - skill.LastTrainedTime.getTimeInWeeks();

            if (actualTimeInWeeks > timeInWeeksSinceSkillUpdate && skill.SkillValue > 0) {
                skillToBeDeprecated = skill;
                timeInWeeksSinceSkillUpdate = actualTimeInWeeks;
            }
        }

        //skill deprecation done... now check if warning needs to be given, or
        //current skill is greater than or equal to ten weeks old.. if yes, then that particular skill needs to be deprecated.
        if (skillToBeDeprecated != null && timeInWeeksSinceSkillUpdate >= Constants.Defaults.Skill.SKILL_DEPRECATION_WEEKS) {
            List<PlayerSkillActivity> activityList = PlayerSkillActivity.loadPlayerSkillActivityOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, skillToBeDeprecated.Skill.SkillId);
            // Starts from the first activity. A later activity replaces it only if it has at least
            // one star and a strictly higher level.
            PlayerSkillActivity deprecateSkillActivity = activityList[0];
            foreach (PlayerSkillActivity activity in activityList) {
                if (activity.StarsAcheived > 0 && activity.SkillActivity.Level > deprecateSkillActivity.SkillActivity.Level) {
                    deprecateSkillActivity = activity;// this is the skillActivity which is the hight leveled, & can be deprecated.
                }
            }

            //adjust the skillActivity and the skillValue
            deprecateSkillActivity.StarsAcheived--;
            deprecateSkillActivity.savePlayerSkillActivity(GameStateManager.instance.getGameData().Player.PlayerId);
            skillToBeDeprecated.SkillValue--;
            skillToBeDeprecated.savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);
            // One star, one skill point and one point of overall SkillRating are removed together,
            // and each is saved so that stored values agree.
            GameStateManager.instance.getGameData().Player.SkillRating--;
            GameStateManager.instance.getGameData().Player.savePlayer();
            GameStateManager.instance.getGameData().skillDeprecatedBeforeMatch = true;

            //save the skill, as the lastTrained time would also not update if skill point was reduced to zero.
            skillToBeDeprecated.savePlayerSkill(GameStateManager.instance.getGameData().Player.PlayerId);
            // Resetting the last-trained time to the current week and year restarts the gap, so
            // the same skill is not lowered again on the next visit.
            skillToBeDeprecated.updatelastTrainedTime(GameStateManager.instance.getGameData().Player.GameTime.Week, GameStateManager.instance.getGameData().Player.GameTime.Year);
		

        } else if (skillToBeDeprecated != null && timeInWeeksSinceSkillUpdate == 2 && playerTrainer != null && !GameStateManager.instance.getGameData().skillDeprecationWarningGivenBeforeMatch) {
            NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.training_deprecation_warning, GameStateManager.instance.getGameData().Player.PlayerId));
            skillWarningGiven = GameStateManager.instance.getGameData().skillDeprecationWarningGivenBeforeMatch = true;
        }
    }

    private void addNewsItemToList(List<NewsItem> newsItems, NewsItem newsItem) {
        if (newsItem != null) {
            newsItems.Add(newsItem);
        }
    }

    /// <summary>
    /// Expects a non-empty list; checkForNewsEvents calls it only when Count is above zero.
    /// </summary>
    private NewsItem getRandomNewsFromList(List<NewsItem> newsItems) {
        return newsItems[CommonUtils.getNextRandomInt(newsItems.Count)];
    }

    //This function checks certain parameters and depending on them shows a news dialog.
    private void checkForNewsEvents() {
        Player player = GameStateManager.instance.getGameData().Player;
        List<NewsItem> newsItems = new List<NewsItem>();
        Team playerTeam, oppositionTeam;
        int currentTeamId = Team.getCurrentPlayerTeamId(player.PlayerId);
        // The side whose team id matches the player's current team is the player's team, and the
        // other side is the opposition.
        if (match.HomeTeam.TeamId == currentTeamId) {
            playerTeam = match.HomeTeam;
            oppositionTeam = match.AwayTeam;
        } else {
            playerTeam = match.AwayTeam;
            oppositionTeam = match.HomeTeam;
        }

        // For example, a player team score of 40 against an opposition score of 60 gives 40 × 1.5
        // = 60 ≤ 60, so the shoes news is added.
        if (playerTrainer != null && playerTeam.TeamScore * 1.5f <= oppositionTeam.TeamScore) {
            addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.need_better_shoes, GameStateManager.instance.getGameData().Player.PlayerId));
        }

        // Requires a trainer, energy at or below the threshold for a high-work-rate match, and
        // fitness equal to PLAYING.
        if (playerTrainer != null && player.Energy <= Constants.NewsItem.Thresholds.ENERGY_LOW_FOR_HIGH_WORK_RATE_MATCH && player.PlayerFitness == Constants.PlayerFitness.PLAYING) {
            addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.energy_low_to_play_at_full_work_rate, GameStateManager.instance.getGameData().Player.PlayerId));
        }

        // When both conditions hold, one of the two news items is shown at random.
        if (newsItems.Count > 0) {
            NewsItemManager.initNewsItemDialog(getRandomNewsFromList(newsItems));
        }

    }


    /// <summary>
    /// Cycles EASY → MEDIUM → HARD → EASY, and stores the new choice in lastSelectedWorkRate.
    /// saveGameState then persists it so the next Start restores it.
    /// </summary>
    public void onChangeWorkRateClick() {
        if (workRateSelectedForSimulation == MyMatchData.WorkRate.EASY) {
            workRateSelectedForSimulation = MyMatchData.WorkRate.MEDIUM;
            GameStateManager.instance.getGameData().lastSelectedWorkRate = MyMatchData.WorkRate.MEDIUM;
        }
        else if (workRateSelectedForSimulation == MyMatchData.WorkRate.MEDIUM) {
            workRateSelectedForSimulation = MyMatchData.WorkRate.HARD;
            GameStateManager.instance.getGameData().lastSelectedWorkRate = MyMatchData.WorkRate.HARD;
        }
        else if (workRateSelectedForSimulation == MyMatchData.WorkRate.HARD) {
            workRateSelectedForSimulation = MyMatchData.WorkRate.EASY;
            GameStateManager.instance.getGameData().lastSelectedWorkRate = MyMatchData.WorkRate.EASY;
        }

        setWorkRateImage();
        calculateSimulationInfo();
        // Passing true plays the score animation so the new base score is highlighted.
        setSimulationTextComponents(true);
        GameStateManager.instance.saveGameState();
    }

    private void setWorkRateImage() {
        if (workRateSelectedForSimulation == MyMatchData.WorkRate.EASY) {
            workRateImage.sprite = lowWorkRateSprite;
        }
        else if (workRateSelectedForSimulation == MyMatchData.WorkRate.MEDIUM) {
            workRateImage.sprite = medWorkRateSprite;
        }
        else if (workRateSelectedForSimulation == MyMatchData.WorkRate.HARD) {
            workRateImage.sprite = hiWorkRateSprite;
        }
    }

    public void onSimulateButtonClick(){
        // Energy is checked before coins. The score is computed and the simulation runs only when
        // the player has enough of both.
        if (GameStateManager.instance.getGameData().Player.Energy < energySpentOnMatchSimulation) {
            GameStateManager.instance.getGameData().Player.spendEnergy(energySpentOnMatchSimulation);//opens the ask for more energy dialog, etc..
        }else if (GameStateManager.instance.getGameData().Player.SilverCoins < buxSpentOnMatchSimulation) {
            GameStateManager.instance.getGameData().Player.spendSilverCoins(buxSpentOnMatchSimulation);
        }
        else{
            LoggingUtils.LogTime("onSimulateButtonClick: START");
            //this line shows that the match is being simulated and not played.
            GameStateManager.instance.getGameData().MyMatchData.simulateMatch = true;

            //determine the goal difference, if opposition score is higher than team score
            int teamScoreGap = Mathf.Abs(GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore - GameStateManager.instance.getGameData().MyMatchData.otherTeam.TeamScore);

            //set score based on work rate selected for simulation
            if (workRateSelectedForSimulation == MyMatchData.WorkRate.EASY) {
                // teamScore already holds the work-rate base from calculateSimulationInfo. For
                // example, on EASY with 100 against 120, the gap of 20 gives floor(20 × 0.2 + 100
                // × 0.05) = 9, so the score becomes 109. On HARD the base is 150 and the gain is
                // floor(20 × 0.55 + 150 × 0.1) = 26.
                teamScore += Mathf.FloorToInt((teamScoreGap * 0.2f) + (teamScore * 0.05f));
            } else if (workRateSelectedForSimulation == MyMatchData.WorkRate.MEDIUM) {
                teamScore += Mathf.FloorToInt((teamScoreGap * 0.35f) + (teamScore * 0.075f));
            } else if (workRateSelectedForSimulation == MyMatchData.WorkRate.HARD) {
                teamScore += Mathf.FloorToInt((teamScoreGap * 0.55f) + (teamScore * 0.1f));
            }
            LoggingUtils.LogTime("onSimulateButtonClick: SET BASE TEAM SCORE");

            //Add Points based on current league position, the higher the league position the lower the number.
            LoggingUtils.LogTime("onSimulateButtonClick: GET LEAGUE POSITION: START");
            int leaguePosition = League.currentLeaguePosition();
            // A non-positive position skips this bonus. Otherwise UtilsGeneral.normalize, with
            // bounds 20 and 1 and outputs 0 and 0.15, gives a factor that is multiplied by the
            // current teamScore and floored.
            if (leaguePosition > 0)//if its not a friendly match, lets give them the points.
                teamScore += Mathf.FloorToInt(teamScore * UtilsGeneral.normalize(20, 1, 0, 0.15f, leaguePosition));
            LoggingUtils.LogTime("onSimulateButtonClick: GET LEAGUE POSITION: END");

            LoggingUtils.LogTime("onSimulateButtonClick: PLAYER SKILL POINTS: START");
            //Adding points based on the player's skill, logic used is (playerSkill.skillvalue > 5), otherwise he will also need skillActivities acheived
            float maximumPossibleScore = PlayerSkillActivity.numberOfPlayerSkillActivitiesTotal(GameStateManager.instance.getGameData().Player.PlayerId) * 3f;//max 3 stars are awarded per skill 
            // Dividing by a float makes SkillRating over maximumPossibleScore a fractional share,
            // which normalize maps between 0 and 0.15 before scaling teamScore.
            teamScore += Mathf.FloorToInt(teamScore * UtilsGeneral.normalize(0, 1, 0, 0.15f, GameStateManager.instance.getGameData().Player.SkillRating / maximumPossibleScore));
            LoggingUtils.LogTime("onSimulateButtonClick: PLAYER SKILL POINTS: END");


            //Set the new score
            LoggingUtils.LogTime("onSimulateButtonClick: GET CURRENT MATCH TEAM ID: START");
            // The final score goes to whichever side of the current match is the player's team,
            // and also to myTeam, so later scenes read the same value.
            if (GameStateManager.instance.getGameData().MyMatchData.getCurrentMatch().HomeTeam.TeamId == GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamId) {
                GameStateManager.instance.getGameData().MyMatchData.getCurrentMatch().HomeTeam.TeamScore = (teamScore);
            } else {
                GameStateManager.instance.getGameData().MyMatchData.getCurrentMatch().AwayTeam.TeamScore = (teamScore);
            }
            GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore = teamScore;
            LoggingUtils.LogTime("onSimulateButtonClick: GET CURRENT MATCH TEAM ID: END");

            LoggingUtils.LogTime("onSimulateButtonClick: OTHER STUFF: START");

            //spend the required energy and save the player object in the save state
            GameStateManager.instance.getGameData().Player.spendEnergy(energySpentOnMatchSimulation);
            // The tag is built from year and week, so year 4 week 12 gives "S4_W12".
            GameStateManager.instance.getGameData().Player.spendSilverCoins(buxSpentOnMatchSimulation, "SIMULATION", string.Format("S{0}_W{1}", GameStateManager.instance.getGameData().Player.GameTime.Year, GameStateManager.instance.getGameData().Player.GameTime.Week));
            GameStateManager.instance.getGameData().Player.savePlayer();

            //now switch to the match simulation scene
            GameStateManager.instance.saveGameState();
            LoggingUtils.LogTime("onSimulateButtonClick: OTHER STUFF: END");

            LoggingUtils.Log("Team Score " + teamScore);
            GCSceneManager.switchSceneStatic("MatchSimulate");
        }
    }

    /// <summary>
    /// Bux cost is the contract match fee plus 10%, rounded up: a fee of 45 gives 49.5, which
    /// becomes 50. Without a contract, the previous value is kept, which starts at 0.
    /// </summary>
    private void calculateSimulationInfo() {
        ClubContract clubContract = ClubContract.getCurrentContract(GameStateManager.instance.getGameData().Player.PlayerId);
        if (clubContract != null) {
            buxSpentOnMatchSimulation = Mathf.CeilToInt(clubContract.MatchFee * 1.1f);
        }

        // The base score is reset from myTeam on every call, so repeated work-rate changes do not
        // stack. A team score of 100 gives 100, 125 or 150 for EASY, MEDIUM or HARD.
        if (workRateSelectedForSimulation == MyMatchData.WorkRate.EASY) {
            teamScore = GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore;
            energySpentOnMatchSimulation = Constants.Simulation.ENERGY_LOST_WITH_LOW_WORK_RATE_SIMULATION;
        } else if (workRateSelectedForSimulation == MyMatchData.WorkRate.MEDIUM) {
            teamScore = Mathf.CeilToInt(GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore * 1.25f);
            energySpentOnMatchSimulation = Constants.Simulation.ENERGY_LOST_WITH_MEDIUM_WORK_RATE_SIMULATION;
        } else if (workRateSelectedForSimulation == MyMatchData.WorkRate.HARD) {
            teamScore = Mathf.CeilToInt(GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore * 1.5f);
            energySpentOnMatchSimulation = Constants.Simulation.ENERGY_LOST_WITH_HIGH_WORK_RATE_SIMULATION;
        }
        
    }


    /// <summary>
    /// With isScoreChanged, the object named AnimScore gets the new score, moves under Canvas to
    /// the top of the sibling order, and plays its "start" trigger.
    /// </summary>
    private void setSimulationTextComponents(bool isScoreChanged = false) {
        myTeamScoreText.text = "(" + teamScore.ToString() + ")";
        otherTeamScoreText.text = "(" + GameStateManager.instance.getGameData().MyMatchData.otherTeam.TeamScore.ToString() + ")";

        energySpentOnSimulationText.text = energySpentOnMatchSimulation.ToString();
        buxSpentOnSimulationText.text = buxSpentOnMatchSimulation.ToString();

        if (isScoreChanged) {
            myTeamScoreText.gameObject.SetActive(false);
            GameObject animationObject = GameObject.Find("AnimScore");
            animationObject.GetComponent<Text>().text = (teamScore).ToString();
            animationObject.transform.SetParent(GameObject.Find("Canvas").transform);
            animationObject.transform.SetAsLastSibling();
            animationObject.GetComponent<Animator>().SetTrigger("start");
            myTeamScoreText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches the playlist back from the match_music clip that Start triggers.
    /// </summary>
    public void switchAudioToMain() {
        DarkTonic.MasterAudio.MasterAudio.TriggerPlaylistClip("main_music");
    }

    /// <summary>
    /// Passed to startTutorial in Start as the callback that clears tutorialInProgress.
    /// </summary>
    public void tutorialFinishedDelegate() {
        tutorialInProgress = false;
    }


}
