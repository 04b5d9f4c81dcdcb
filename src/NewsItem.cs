/*
 * Loads news item definitions and each player's display records from the SQL store through
 * Model.sqlDB, and decides whether an item is due to be shown in the current game week. Static
 * loaders build a query, run it and pass the first DataRow to the row constructor; every
 * non-default constructor then runs a second query for the item's heading/text pairs. For a
 * player, the title lookup joins Player_News_Item, creates that player's record the first time it
 * is missing, and returns the item only if the week rules allow it. After showing an item, callers
 * write the week back with updateLastDisplayedTime; deletePlayerNewsItems clears a player's
 * records so they are created again from week zero.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;
using System;

public class NewsItem {

    private int newsItemId;
    private string newsItemTitle;
    private string newsType;
    /// <summary>
    /// Week the game must reach before the item can appear at all.
    /// </summary>
    private int firstDisplayTimeInWeeks;
    /// <summary>
    /// Minimum gap in weeks between the last display and the next one.
    /// </summary>
    private int displayAgainTimeInWeeks;
    /// <summary>
    /// Week the item was last shown; 0 when it has never been recorded, so the gap is measured from
    /// week zero.
    /// </summary>
    private int lastDisplayedTimeInWeeks;
    private List<NewsItemText> newsItemTexts;

    /// <summary>
    /// Leaves every field at its default, including a null text list, and runs no query.
    /// </summary>
    public NewsItem() {
    }
    /// <summary>
    /// Unlike the default constructor, this also queries the database for the text rows of the
    /// given id.
    /// </summary>
    public NewsItem(int newsItemId, string newsItemTitle, string newsType, int firstDisplayTimeInWeeks, int displayAgainTimeInWeeks, int lastDisplayedTimeInWeeks) {
        this.newsItemId = newsItemId;
        this.newsItemTitle = newsItemTitle;
        this.newsType = newsType;
        this.firstDisplayTimeInWeeks = firstDisplayTimeInWeeks;
        this.displayAgainTimeInWeeks = displayAgainTimeInWeeks;
        this.lastDisplayedTimeInWeeks = lastDisplayedTimeInWeeks;
        this.newsItemTexts = loadAllNewsItemTexts();
    }

    public NewsItem(DataRow dataRow) {
        this.newsItemId = (int) dataRow["news_item_id"];
        this.newsItemTitle = (string) dataRow["news_item_title"];
        this.newsType = (string) dataRow["news_type"];
        this.firstDisplayTimeInWeeks = (int) dataRow["first_display_time_in_weeks"];
        this.displayAgainTimeInWeeks = (int) dataRow["display_again_time_in_weeks"];

        // Both a missing value and a database NULL become 0, as happens when the row comes from
        // News_Item alone rather than the player join.
        if(dataRow["last_displayed_time_in_weeks"] != null && dataRow["last_displayed_time_in_weeks"] != DBNull.Value) {
            this.lastDisplayedTimeInWeeks = (int)dataRow["last_displayed_time_in_weeks"];
        }
        else {
            this.lastDisplayedTimeInWeeks = 0;
        }

        // Runs after newsItemId is set, because the text query filters on it.
        this.newsItemTexts = loadAllNewsItemTexts();
    }
    
    public static NewsItem loadNewsItem(int newsItemId) {

        string sql = string.Format("SELECT * FROM News_Item where news_item_id = {0};", newsItemId);
        DataTable newsItemData = Model.sqlDB.ExecuteQuery(sql);
        
        // Expects the id to exist; an empty result makes Rows[0] throw instead of returning null.
        return new NewsItem(newsItemData.Rows[0]);
    }
    
    public static NewsItem loadNewsItem(int newsItemId, int playerId) {
        
        //joined Player_News_Item so that news can be loaded based on playerId as well
        string sql = string.Format("SELECT ni.*, pni.player_id, pni.last_displayed_time_in_weeks "
                                 + "FROM News_Item ni "
                                 + "JOIN Player_News_Item pni ON ni.news_item_id = pni.news_item_id"
            + " where ni.news_item_id = {0} AND pni.player_id = {1};", newsItemId, playerId);
        
        DataTable newsItemData = Model.sqlDB.ExecuteQuery(sql);
        // The join keeps only rows the player already has, so the last-displayed week is that
        // player's and not the shared one; no player row makes Rows[0] throw.
        return new NewsItem(newsItemData.Rows[0]);
    }
    
    public void insertNewPlayerNewsItem(int playerId, int gameTimeInWeeks) {
        // No column list is given, so the values must follow the table's column order: item id,
        // player id, week.
        string sql = string.Format("INSERT INTO Player_News_Item VALUES({0}, {1}, {2});", newsItemId, playerId, gameTimeInWeeks);
        Model.sqlDB.ExecuteNonQuery(sql);
        
        // Keeps the in-memory week equal to the inserted row so display checks on this object
        // match the database.
        lastDisplayedTimeInWeeks = gameTimeInWeeks;
    }
    
    public static void deletePlayerNewsItems(int playerId) {
        //delete news items to be reloaded ,new season etc
        string sql = string.Format("DELETE FROM Player_News_Item where player_id = {0};", playerId);
        Model.sqlDB.ExecuteNonQuery(sql);
    }

    private List<NewsItemText> loadAllNewsItemTexts() {
        // An item with no text rows yields an empty list, never null.
        List<NewsItemText> newsItemTexts = new List<NewsItemText>();

        string sql = string.Format("SELECT * FROM News_Item_Text where news_item_id = {0};", newsItemId);
        DataTable newsItemTextData = Model.sqlDB.ExecuteQuery(sql);

        foreach(DataRow row in newsItemTextData.Rows) {
            NewsItemText newsItemText = new NewsItemText((string) row["news_heading"], (string) row["news_text"]);
            newsItemTexts.Add(newsItemText);
        }

        return newsItemTexts;
    }

    public static NewsItem loadNewsItemOfTitle(News_Title newsTitle) {
        
        // Matches the enum member's name as written, so renaming a News_Title member changes which
        // row is found.
        string sql = string.Format("SELECT * FROM News_Item where news_item_title = '{0}';", newsTitle.ToString());
        DataTable newsItemData = Model.sqlDB.ExecuteQuery(sql);

        if (newsItemData.Rows.Count > 0) {
            return new NewsItem(newsItemData.Rows[0]);
        } else {
            return null;
        }
    }
    
    public static NewsItem loadNewsItemOfTitle(News_Title newsTitle, int playerId) {
        
        //joined Player_News_Item so that news can be loaded based on playerId as well
        string sql = string.Format("SELECT ni.*, pni.player_id, pni.last_displayed_time_in_weeks "
                                 + "FROM News_Item ni "
                                 + "JOIN Player_News_Item pni ON ni.news_item_id = pni.news_item_id"
            + " where ni.news_item_title = '{0}' AND pni.player_id = {1};", newsTitle.ToString(), playerId);
        
        DataTable newsItemData = Model.sqlDB.ExecuteQuery(sql);
        NewsItem newsItem = null;
        
        if(newsItemData.Rows.Count == 0) {
            //will only create object if it isn't already in Player_News_Item table
            newsItem = loadNewsItemOfTitle(newsTitle);
            if(newsItem != null) {
                newsItem.insertNewPlayerNewsItem(playerId, 0);
            }
        } else {
            newsItem = new NewsItem(newsItemData.Rows[0]);
        }   

        // Example: current week 10, first display week 5, last shown week 4, gap 4: 10 >= 5 and 10
        // - 4 = 6 >= 4, so the item is returned. A record just created at week 0 in current week 3
        // with a gap of 4 gives 3 < 4 and returns null, though the record stays inserted.
        if(newsItem != null &&
            GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() >= newsItem.firstDisplayTimeInWeeks &&
            (GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks() - newsItem.lastDisplayedTimeInWeeks >= newsItem.displayAgainTimeInWeeks)) {
                return newsItem;
        }
        
        return null;

    }

    /// <summary>
    /// Writes to the shared News_Item row, so it affects every player that loads the item without a
    /// player id.
    /// </summary>
    public void updateLastDisplayedTime(GameTime gameTime) {
        string sql = string.Format("UPDATE News_Item SET last_displayed_time_in_weeks = {0} WHERE news_item_id = {1}", 
                                   gameTime.getTimeInWeeks(), newsItemId);
         
        Model.sqlDB.ExecuteQuery(sql);

    }
    
    /// <summary>
    /// Changes only this player's record; the in-memory lastDisplayedTimeInWeeks is not updated
    /// here.
    /// </summary>
    public void updateLastDisplayedTime(GameTime gameTime, int playerId) {
        string sql = string.Format("UPDATE Player_News_Item SET last_displayed_time_in_weeks = {0} WHERE news_item_id = {1} AND player_id = {2};", 
                                   gameTime.getTimeInWeeks(), newsItemId, playerId);
         
        Model.sqlDB.ExecuteQuery(sql);

    }

    public int NewsItemId {
        get {
            return newsItemId;
        }
        set {
            newsItemId = value;
        }
    }

    public string NewsItemTitle {
        get {
            return newsItemTitle;
        }
        set {
            newsItemTitle = value;
        }
    }

    public string NewsType {
        get {
            return newsType;
        }
        set {
            newsType = value;
        }
    }

    public List<NewsItemText> NewsItemTexts {
        get {
            return newsItemTexts;
        }
        set {
            newsItemTexts = value;
        }
    }

    /// <summary>
    /// No access modifier, so this is private and reachable only inside the class.
    /// </summary>
    int FirstDisplayTimeInWeeks {
        get {
            return firstDisplayTimeInWeeks;
        }
        set {
            firstDisplayTimeInWeeks = value;
        }
    }

    int DisplayAgainTimeInWeeks {
        get {
            return displayAgainTimeInWeeks;
        }
        set {
            displayAgainTimeInWeeks = value;
        }
    }

    public int LastDisplayedTimeInWeeks {
        get {
            return lastDisplayedTimeInWeeks;
        }
        set {
            lastDisplayedTimeInWeeks = value;
        }
    }

    /// <summary>
    /// Member names double as the news_item_title values looked up by loadNewsItemOfTitle.
    /// </summary>
    public enum News_Title {
        achievement_complete,
        transfer_offer,
        great_performance_in_match,
        poor_performance_in_match,
        score_a_hattrick,
        poor_performance_due_to_lack_of_training_or_energy,
        poor_performance_due_to_happiness,
        poor_performance_due_to_no_trainer,
        win_league_cup,
        need_better_shoes,
        energy_low_to_play_at_full_work_rate,
        training_deprecation_warning,
        manager_unhappy_early_stage,
        manager_unhappy_later_stages,
        manager_unhappy_last_stage,
        team_unhappy_early_stage_later_stage,
        team_unhappy_last_stage,
        pre_gf,
        gf_new,
        gf_unhappy_early_later_stage,
        gf_unhappy_last_stage,
        fans_unhappy_early_later_stage,
        fans_unhappy_last_stage,
        you_are_unhappy_last_stage,
        signed_a_new_sponsor_deal,
        lost_a_sponsor_deal,
        lack_of_funds,
        lack_of_funds_due_to_missed_lost_matches,
        deteriorating_lifestyle_items,
        poor_lifestyle_affecting_fans,
        player_of_the_season,
        transfer_completion,
        sign_contract_with_upper_div_club,
        captain_of_the_team,
        gf_breakup,
        renew_contract,
        great_performance_in_match_early,
        poor_performance_in_match_early,
        league_complete,
        cup_relegate,
        selected_for_cup
    };
    
    /// <summary>
    /// The newsType field holds the news_type column as a raw string rather than as this enum.
    /// </summary>
    public enum News_Type {
        info,
        news_item,
        npc_trainer,
        npc_agent,
        social_media,
        headline,
        npc_manager,
        npc_gf
    };

}
