/*
 * Shows the home-screen preview of the player's next match and routes the Play button. Start looks
 * up the next league match and then a cup match, using the league match day when a league match
 * exists. It stores the chosen match in the shared game data as MyMatchData, with a cup match
 * taking precedence, and shows both team abbreviations and scores. Play first runs the fitness
 * check, which opens a fitness dialog when the player is unfit. When fit, isShoppingValid may open
 * a property shopping pop-up; otherwise it picks the next scene from the match type and match day.
 * EnergyPopUpShown links the two steps: once the fitness dialog has opened, the shopping offer is
 * skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class StartMatchHomeManager : MonoBehaviour {

    //These are the text components holding the information about the match soon to start

    public GameObject myTeamName;
    public GameObject otherTeamName;


    public Text myTeamScoreText;
    public Text otherTeamScoreText;


    public Image myTeamCrest;
    public Image oppTeamCrest;
    public Sprite myTeamCupCrestSprite;
    public Sprite oppTeamCupCrestSprite;
    private Match match;

    public GameObject playButton;
    public GameObject matchFitText;
    /// <summary>
    /// Set by isMatchFit when the fitness dialog opens, and reset only in Start. While it is true,
    /// isShoppingValid does not call shoppingCheck.
    /// </summary>
    private bool EnergyPopUpShown;

    public GameObject[] animatorGO;

    /// <summary>
    /// When the previous scene was Home or Relationships_Lifestyle, each listed button has its
    /// Animator disabled and its pivot set to (1, 0.5). Every element therefore needs both an
    /// Animator and a RectTransform.
    /// </summary>
    void Awake(){
        if(GameStateManager.instance.getLastLoadedLevel().Equals("Home") ||
               GameStateManager.instance.getLastLoadedLevel().Equals("Relationships_Lifestyle")){
            if(animatorGO!=null){
                foreach(GameObject animbuttons in animatorGO){
                    animbuttons.GetComponent<Animator>().enabled = false;
                    animbuttons.GetComponent<RectTransform>().pivot = new Vector2(1.0f, 0.5f);
                }
            }
        }
    }

    // Use this for initialization
    void Start () {
	
        Model.sqlDB.LongConnectionStart();
        EnergyPopUpShown = false;
        LeagueMatch leagueMatch = LeagueMatch.getMyNextLeagueMatch(League.loadCurrentLeague(GameStateManager.instance.getGameData().Player.PlayerId));
        LoggingUtils.Log("League Match");
        CupMatch cupMatch = null;
        // The cup lookup is tied to the league match day when a league match remains; otherwise
        // the overload without a match day is used.
        if(leagueMatch!= null){
            cupMatch = CupMatch.getMyCupMatchOnMatchDayFromDB(Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId), leagueMatch.MatchDay);
            LoggingUtils.Log("cup match - 1");
        }else{
            cupMatch = CupMatch.getMyCupMatchOnMatchDayFromDB(Cup.loadCurrentCup(GameStateManager.instance.getGameData().Player.PlayerId));
            LoggingUtils.Log("cup match - 2");
        }

        match = null;
        // A found cup match wins over the league match, and it also swaps both crests to the cup
        // sprites.
        if (cupMatch != null){
            GameStateManager.instance.getGameData().MyMatchData = new MyMatchData(cupMatch);
            match = GameStateManager.instance.getGameData().MyMatchData.cupMatch.Match;
            myTeamCrest.sprite = myTeamCupCrestSprite;
            oppTeamCrest.sprite = oppTeamCupCrestSprite;
            //Cup crest
        }
        else{
            GameStateManager.instance.getGameData().MyMatchData = new MyMatchData(leagueMatch);
            match = GameStateManager.instance.getGameData().MyMatchData.leagueMatch.Match;
        }

        // The trailing asterisk marks the player's own team.
        myTeamName.GetComponent<Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamNameAbbreviated + "*");
        otherTeamName.GetComponent<Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.otherTeam.TeamNameAbbreviated);

        myTeamScoreText.text = "(" + GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamScore.ToString() + ")";
        otherTeamScoreText.text = "(" + GameStateManager.instance.getGameData().MyMatchData.otherTeam.TeamScore.ToString() + ")";

	    Model.sqlDB.LongConnectionEnd();
    }

    public void onPlayClick(){
        if (isMatchFit()){
            isShoppingValid();
        }
    }

    public void isShoppingValid() {
        bool isShoppingPopupShown = false;
        if(GameStateManager.instance.getLastLoadedLevel().Equals("Careers") || GameStateManager.instance.getLastLoadedLevel().Equals("WelcomeScreen")){

            // The shopping pop-up is only considered when arriving from Careers or WelcomeScreen,
            // outside the first week, and when no fitness dialog has opened on this screen.
            if (!EnergyPopUpShown && !(GameStateManager.instance.getGameData().isFirstWeek()))
                isShoppingPopupShown = shoppingCheck();
        }
    	MyMatchData matchData = GameStateManager.instance.getGameData().MyMatchData;
    	if (!(isShoppingPopupShown)) {

            // Non-league matches go to LeagueFixtures. League match days divisible by 3, such as
            // day 6, go to LeagueTable. Both of these set isPlayButton to true; every other league
            // day goes straight to Match with it set to false.
            if (!matchData.isLeagueMatch){//exhibition match
                GCSceneManager.isPlayButton = true;
                GCSceneManager.switchSceneStatic("LeagueFixtures");
            } else if (matchData.isLeagueMatch && matchData.leagueMatch.MatchDay % 3 == 0){ //after a round of league matches show the league table
                GCSceneManager.isPlayButton = true;
                GCSceneManager.switchSceneStatic("LeagueTable");

            } else {//any other match
                GCSceneManager.isPlayButton = false;
                GCSceneManager.switchSceneStatic("Match");
            }
    	}    
    }

    public bool shoppingCheck() {
        int minimumPropertyPrice = ShoppingItem.canCurrentMoneyBuyAnyProperty();
        if ((minimumPropertyPrice > 0)) {
            // A fresh prefab instance is created on each call; initialize later re-parents it
            // under Canvas.
            GameObject shoppingPopUp = (GameObject) Instantiate(Resources.Load("Prefabs/ShoppingAndStoreItems"));
            shoppingPopUp.transform.SetParent(this.transform);
            shoppingPopUp.GetComponent<ShoppingPopUpManager>().initialize("Property", minimumPropertyPrice);
            return true;
        } 
        return false;
    }

    public bool isMatchFit() {
        bool MatchFit = true;
        // The out argument overwrites the initial true. The status text turns red when the player
        // is unfit and stays white otherwise.
        matchFitText.GetComponent<Text>().text = LanguageManager.instance.formatString(UtilsGeneral.playerMatchFitText(out MatchFit));

        matchFitText.GetComponent<Text>().color = new Color(1, 1, 1);
        if (!MatchFit) {
            EnergyPopUpShown = true;
            GameStateManager.instance.getGameData().lastButtonClickedForEnergy = playButton;
            MatchStatusReportingManager.statusActual = matchFitText.GetComponent<Text>().text;
            GameObject fitnessReport = GCSceneManager.initDialogFromResources("PlayerMatchFitnessPanelHomeNew",true);
            fitnessReport.GetComponent<MatchStatusReportingManager>().isHomeScene = true;
            fitnessReport.SetActive(true);
            matchFitText.GetComponent<Text>().color = new Color(1, 0, 0); 
        }
        return MatchFit;

    }

}
