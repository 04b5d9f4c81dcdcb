/*
 * Fills the post-match summary screen from MyMatchData and the player in GameStateManager:
 * activity counts, match rating, relationship bars adjusted by derived ratings, star rating and
 * HUD values. Start computes the final ratings, and checkForNewsEvents reads finalMatchRating, so
 * the news check has to follow that computation. checkForNewsEvents shows either the league or cup
 * win panel or one random news item drawn from its candidates. Start then lowers the sponsor
 * counter, clears per-match flags, sends an analytics event and switches the music playlist.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class MatchEndManager : MonoBehaviour {

    public GameObject chances;

    public GameObject passes;

    public GameObject goals;

    public GameObject assists;

    public GameObject matchRating;

    public GameObject managerRel;

    public GameObject teamRel;

    public GameObject fansRel;

    public GameObject energy;

    public GameObject starRating;

    public GameObject bossRelBar;

    public GameObject teamRelBar;

    public GameObject fansRelBar;

    public GameObject starRatingBar;

    public GameObject starRatingLevelText;

    public GameObject leagueWinPanel;

    public GameObject HUDPanel;

    /// <summary>
    /// Set once in Start; finalMatchRating is read again by checkForNewsEvents.
    /// </summary>
    private float finalMatchRating;
    private float finalManagerRating;
    private float finalTeamRating;
    private float finalFansRating;

    // Use this for initialization
    void Start () {
        // The TOTAL activity count is shown in the chances field.
        chances.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myMatchActivities[Constants.Simulation.MatchActivities.TOTAL].ToString());
        passes.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myMatchActivities[Constants.Simulation.MatchActivities.PASSES].ToString());
        goals.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myMatchActivities[Constants.Simulation.MatchActivities.GOALS].ToString());
        assists.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().MyMatchData.myMatchActivities[Constants.Simulation.MatchActivities.ASSISTS].ToString());

        // All ratings are zero when there were no activities or the player neither played nor came
        // on as a substitute; this also keeps the divisions by totalActivities below from running
        // with zero.
        if (GameStateManager.instance.getGameData().MyMatchData.totalActivities == 0 || (!GameStateManager.instance.getGameData().MyMatchData.isPlaying && !GameStateManager.instance.getGameData().MyMatchData.isSubUsed)) {
            finalMatchRating = 0.0f;
            finalManagerRating = 0.0f;
            finalTeamRating = 0.0f;
            finalFansRating = 0.0f;
        } else {
            finalMatchRating = GameStateManager.instance.getGameData().MyMatchData.matchRating;
            // Each rating is (rating / (activities * 10) + success share / 5 - 0.1) * 10 - 5.
            // Example: managerRating 40, 10 activities, 10 successful gives (0.4 + 0.1) * 10 - 5 =
            // 0; managerRating 80 gives 4. Team and fans use the same formula.
            finalManagerRating = (GameStateManager.instance.getGameData().MyMatchData.managerRating / (GameStateManager.instance.getGameData().MyMatchData.totalActivities * 10.0f) + (GameStateManager.instance.getGameData().MyMatchData.successfulActivities / GameStateManager.instance.getGameData().MyMatchData.totalActivities / 5.0f - 0.1f)) * 10.0f - 5;
            finalTeamRating = (GameStateManager.instance.getGameData().MyMatchData.teamRating / (GameStateManager.instance.getGameData().MyMatchData.totalActivities * 10.0f) + (GameStateManager.instance.getGameData().MyMatchData.successfulActivities / GameStateManager.instance.getGameData().MyMatchData.totalActivities / 5.0f - 0.1f)) * 10.0f - 5;
            finalFansRating = (GameStateManager.instance.getGameData().MyMatchData.fansRating / (GameStateManager.instance.getGameData().MyMatchData.totalActivities * 10.0f) + (GameStateManager.instance.getGameData().MyMatchData.successfulActivities / GameStateManager.instance.getGameData().MyMatchData.totalActivities / 5.0f - 0.1f)) * 10.0f - 5;

            float overallRating = (finalManagerRating * 2 + finalTeamRating * 1 + finalFansRating * 3) / 6;

        }

        // Shown rounded to one decimal place.
        matchRating.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.formatString(System.Math.Round(finalMatchRating, 1).ToString());

        // Uses the same rounding as the text; e.g. 4.94 rounds to 4.9 and sets the low-rating
        // flag.
        if (System.Math.Round(finalMatchRating, 1) < 5) {
            GameStateManager.instance.getGameData().isMatchRatingLow = true;
        }

        // The bar shows the stored relationship minus the floor of the rating: value 60 with
        // rating 4.3 shows 56, and rating -1.5 floors to -2 and shows 62. The stored value is not
        // changed here.
        float updatedBossRel = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue - (int)System.Math.Floor(finalManagerRating);
        float updatedTeamRel = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue - (int)System.Math.Floor(finalTeamRating);
        float updatedFansRel = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue - (int)System.Math.Floor(finalFansRating);

        // The fill divides by 100, so a relationship of 100 fills the bar.
        bossRelBar.GetComponent<UnityEngine.UI.Image>().fillAmount = updatedBossRel / 100.0f;
        bossRelBar.GetComponent<StatusBarController>().updateStatusBarColor();
        teamRelBar.GetComponent<UnityEngine.UI.Image>().fillAmount = updatedTeamRel / 100.0f;
        teamRelBar.GetComponent<StatusBarController>().updateStatusBarColor();
        fansRelBar.GetComponent<UnityEngine.UI.Image>().fillAmount = updatedFansRel / 100.0f;
        fansRelBar.GetComponent<StatusBarController>().updateStatusBarColor();

        int starRatingLevel = 0;
        float starRatingBarValue = 0.0f;
        float starRatingMax = 1.0f;

        // The helper splits the star rating into a level and progress within that level; the bar
        // shows progress divided by the level's maximum.
        UtilsGeneral.getStarRatingLevelAndBarValue(GameStateManager.instance.getGameData().Player.StarRating, out starRatingLevel, out starRatingBarValue, out starRatingMax);

        starRatingBar.GetComponent<UnityEngine.UI.Image>().fillAmount = starRatingBarValue / starRatingMax;
        starRatingLevelText.GetComponent<UnityEngine.UI.Text>().text = starRatingLevel.ToString();
        starRatingBar.GetComponent<StatusBarController>().updateStatusBarColor();

        // The HUD shows the temporary energy and coin values held in the match data.
        HUDPanel.GetComponent<HUDPanelController>().setData(GameStateManager.instance.getGameData().MyMatchData.tempEnergy, GameStateManager.instance.getGameData().MyMatchData.tempGoldCoins, GameStateManager.instance.getGameData().MyMatchData.tempSilverCoins);

        // Must come after the ratings are set and before the per-match flags below are cleared,
        // because it reads skillDeprecatedBeforeMatch.
        checkForNewsEvents();

        //Decrease the sponsors update matches remaining by 1
        if(GameStateManager.instance.getGameData().sponsorsUpdateMatchesRemaining > 0 ) {
            GameStateManager.instance.getGameData().sponsorsUpdateMatchesRemaining--;
            // The state is saved only when the counter was actually lowered.
            GameStateManager.instance.saveGameState();
        }

        // These flags cover a single match, so they are reset here for the next one.
        GameStateManager.instance.getGameData().skillDeprecatedBeforeMatch = false;
        GameStateManager.instance.getGameData().skillDeprecationWarningGivenBeforeMatch = false;
        GameStateManager.instance.getGameData().newsGivenOnStartMatchScreen = false;

        // The event records season year, matches played that year and the rating rounded up.
        GameAnalytics.NewDesignEvent("MatchCompleted:Season_" + GameStateManager.instance.getGameData().Player.GameTime.Year +
            ":Match_" + GameStateManager.instance.getGameData().Player.getMatchesPlayedInYear(GameStateManager.instance.getGameData().Player.GameTime.Year) +
            ":Rating_" + System.Math.Ceiling(finalMatchRating).ToString());
        DarkTonic.MasterAudio.MasterAudio.TriggerPlaylistClip("match_music");
    }

    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Checks for a league win, meaning a league match once the season is complete with this team
    /// top of the table, which unlocks achievement 10. It also checks for a cup win, meaning a won
    /// match in cup round 2, which unlocks achievement 11. Both return the same win news item;
    /// every other case returns null.
    /// </summary>
    private NewsItem checkLeagueCupWin() {
        if (GameStateManager.instance.getGameData().MyMatchData.isLeagueMatch && StartMatchManager.isSeasonComplete()) {
            LeagueTeam winnerTeam = LeagueTeam.getTopLeagueTeam(GameStateManager.instance.getGameData().MyMatchData.league);
            if (winnerTeam.Team.TeamId == GameStateManager.instance.getGameData().MyMatchData.myTeam.TeamId) {
                AchievementsManager.instance.unlockAchievement(10);
                return NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.win_league_cup, GameStateManager.instance.getGameData().Player.PlayerId);
            }
        } else if (!GameStateManager.instance.getGameData().MyMatchData.isLeagueMatch && GameStateManager.instance.getGameData().MyMatchData.cupMatch.CupRound == 2 && 
                GameStateManager.instance.getGameData().MyMatchData.myTeamGoals > GameStateManager.instance.getGameData().MyMatchData.otherTeamGoals) {
            AchievementsManager.instance.unlockAchievement(11);
            return NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.win_league_cup, GameStateManager.instance.getGameData().Player.PlayerId);
        }
        return null;
    }

    /// <summary>
    /// Titles with no news item for this player come back null and are not added.
    /// </summary>
    private void addNewsItemToList(List<NewsItem> newsItems, NewsItem newsItem) {
        if (newsItem != null) {
            newsItems.Add(newsItem);
        }
    }

    /// <summary>
    /// The list must not be empty; checkForNewsEvents calls this only when Count &gt; 0.
    /// </summary>
    private NewsItem getRandomNewsFromList(List <NewsItem> newsItems) {
        return newsItems[CommonUtils.getNextRandomInt(newsItems.Count)];
    }

    private void checkForNewsEvents () {
        NewsItem newsFromCheckWinLeagueCupItem = checkLeagueCupWin();
        if (newsFromCheckWinLeagueCupItem != null) {
            // A league or cup win shows only the win panel; no other news is offered.
            leagueWinPanel.SetActive(true);
            leagueWinPanel.GetComponent<Animator>().SetTrigger("start");
        } else {
            List<NewsItem> newsItems = new List<NewsItem>();
            PlayerStoreItem boughtTrainerItem = PlayerStoreItem.playerBoughtItemByCategory (GameStateManager.instance.getGameData().Player.PlayerId, ItemCategories.trainer);

            // Poor-performance news needs a minimum number of matches played; each cause-specific
            // title also needs the rating to be at or below the poor threshold.
            if (GameStateManager.instance.getGameData().Player.matchesPlayed() >= Constants.NewsItem.MatchEndThresholds.POOR_PERFORMANCE_MATCH_COUNT) {
                if (finalMatchRating <= Constants.NewsItem.MatchEndThresholds.POOR_PERFORMANCE_MATCH_RATING) {
                    addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.poor_performance_in_match, GameStateManager.instance.getGameData().Player.PlayerId));
                    addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.poor_performance_in_match_early, GameStateManager.instance.getGameData().Player.PlayerId));
                }

                if (finalMatchRating <= Constants.NewsItem.MatchEndThresholds.POOR_PERFORMANCE_MATCH_RATING && GameStateManager.instance.getGameData().skillDeprecatedBeforeMatch) {
                    addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.poor_performance_due_to_lack_of_training_or_energy, GameStateManager.instance.getGameData().Player.PlayerId));
                }

                if (finalMatchRating <= Constants.NewsItem.MatchEndThresholds.POOR_PERFORMANCE_MATCH_RATING && boughtTrainerItem == null) {
                    addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.poor_performance_due_to_no_trainer, GameStateManager.instance.getGameData().Player.PlayerId));
                }

                if (finalMatchRating <= Constants.NewsItem.MatchEndThresholds.POOR_PERFORMANCE_MATCH_RATING && GameStateManager.instance.getGameData().Player.Happiness < Constants.NewsItem.Thresholds.PLAYER_HAPPINESS_THRESHOLD_LAST) {
                    addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.poor_performance_due_to_happiness, GameStateManager.instance.getGameData().Player.PlayerId));
                }
            }
            
            // Great-performance news needs enough matches, a high rating and a win.
            if (GameStateManager.instance.getGameData().Player.matchesPlayed() >= Constants.NewsItem.MatchEndThresholds.GREAT_PERFORMANCE_MATCH_COUNT && 
                        finalMatchRating >= Constants.NewsItem.MatchEndThresholds.GREAT_PERFORMANCE_MATCH_RATING && GameStateManager.instance.getGameData().MyMatchData.myTeamGoals > GameStateManager.instance.getGameData().MyMatchData.otherTeamGoals) {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.great_performance_in_match, GameStateManager.instance.getGameData().Player.PlayerId));
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.great_performance_in_match_early, GameStateManager.instance.getGameData().Player.PlayerId));
            }

            MyMatchData finalMatchData = GameStateManager.instance.getGameData().MyMatchData;
            // Only exactly three goals adds the hat-trick item; four goals does not.
            if (finalMatchData.myMatchActivities[Constants.Simulation.MatchActivities.GOALS] == 3) {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.score_a_hattrick, GameStateManager.instance.getGameData().Player.PlayerId));
            }

            // A rating of 10 or more with a win adds the great-performance titles again; with the
            // block above also true, they appear twice and are more likely to be drawn.
            if (finalMatchRating >= 10.0f && GameStateManager.instance.getGameData().MyMatchData.myTeamGoals > GameStateManager.instance.getGameData().MyMatchData.otherTeamGoals) {
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.great_performance_in_match, GameStateManager.instance.getGameData().Player.PlayerId));
                addNewsItemToList(newsItems, NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.great_performance_in_match_early, GameStateManager.instance.getGameData().Player.PlayerId));
            }
            // A news dialog opens only when NewsItemManager.checkCupRelegated returns false and at
            // least one candidate was found.
            if(!NewsItemManager.checkCupRelegated() && newsItems.Count > 0) {
                NewsItemManager.initNewsItemDialog(getRandomNewsFromList(newsItems));
            }
        }
    }

    /// <summary>
    /// Switches to the "main_music" playlist clip, after Start switched to "match_music".
    /// </summary>
    public void switchToMainMusic() {
        DarkTonic.MasterAudio.MasterAudio.TriggerPlaylistClip("main_music");
    }
}
