using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;


/// <summary>
/// Utility methods file
/// </summary>
public class UtilsGeneral
{

    /// <summary>
    /// Normalize the value x.
    /// </summary>
    /// <param name="xMin">Minimum value.</param>
    /// <param name="xMax">Max value.</param>
    /// <param name="rangeA">Start of range.</param>
    /// <param name="rangeB">End of range.</param>
    /// <param name="x">Value to normalize.</param>
    public static float normalize(float xMin, float xMax, float rangeA, float rangeB, float x)
    {
        // When the source range is empty, rangeB is returned to avoid dividing by zero.
        if (xMax == xMin)
        {
            return rangeB;
        }
        // For example normalize(0, 100, 0, 1, 25) gives 0.25. Values outside xMin..xMax are not
        // clamped.
        return rangeA + ((x - xMin) * (rangeB - rangeA)) / (xMax - xMin);
    }

    /// <summary>
    /// Spends the player energy.
    /// </summary>
    /// <returns>The false if there was less player energy than needed(In which case also open BuyEnergyContainerPanel).</returns>
    /// <returns>The true if the player had enough energy.</returns>
    /// <param name="energy">Energy amount to spend</param>
    public static bool spendPlayerEnergy(int energy)
    {
        // When energy is short nothing is deducted; only the purchase dialog opens.
        if (GameStateManager.instance.getGameData().Player.Energy < energy)
        {
            GCSceneManager.initDialogFromResources("BuyEnergyContainerPanel",true);
            return false;
        }

        // The player is saved before the HUD refreshes, so the HUD reads the reduced energy.
        GameStateManager.instance.getGameData().Player.Energy -= energy;
        GameStateManager.instance.getGameData().Player.savePlayer();
        HUDPanelController.setDataStatic();

        return true;
    }

    /// <summary>
    /// Determine star rating, star bar value and star bar max value based on passed following starRating.
    /// </summary>
    /// <param name="starRating">Star rating.</param>
    /// <param name="starRatingLevel">Star rating level.</param>
    /// <param name="starRatingBarValue">Star rating bar value.</param>
    /// <param name="starRatingMaxBarValue">Star rating maximum bar value.</param>
    public static void getStarRatingLevelAndBarValue(float starRating, out int starRatingLevel, out float starRatingBarValue, out float starRatingMaxBarValue)
    {
        // For example 3.75 gives level 3 with bar 0.75. The max is always 1, and the bar value is
        // always in [0, 1), including for negatives: -0.5 gives level -1 and bar 0.5.
        starRatingLevel = (int)Mathf.Floor(starRating);
        starRatingBarValue = starRating - starRatingLevel;
        starRatingMaxBarValue = 1.0f;
    }
    /// <summary>
    /// Finds a child of the parent with tag.
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="tag">Child tag.</param>
    public static GameObject findChildByTag(GameObject parent, string tag)
    {
        GameObject child = null;

        // Only direct children are searched. The first match wins, and null is returned when none
        // matches.
        foreach (Transform transform in parent.gameObject.transform)
        {
            if (transform.CompareTag(tag))
            {
                child = transform.gameObject;
                break;
            }
        }

        return child;
    }

    /// <summary>
    /// Sets the scroll container height.
    /// </summary>
    /// <param name="scrollContainer">Scroll container.</param>
    /// <param name="margin">Margin.</param>
    public static void setScrollContainerHeight(GameObject scrollContainer, float margin = 1)
    {
        int childrenNum = scrollContainer.transform.childCount;

        if (childrenNum > 0)  // prevent index not found exception
        {
            // Each row's height comes from the first child's sprite aspect ratio scaled to the
            // container width. For example a 4x1 sprite at width 800 gives 200 per row, and 5
            // children give 1000.
            float x = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.x;
            float y = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.y;
            float width = scrollContainer.GetComponent<RectTransform>().rect.width;
            float height = (y * (width / x)) * childrenNum;
            scrollContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    /// <summary>
    /// Sets the scroll container height for league table.
    /// </summary>
    /// <param name="scrollContainer">Scroll container.</param>
    /// <param name="margin">Margin.</param>
    public static void setScrollContainerHeightLeagueTable(GameObject scrollContainer, float margin = 1.4f)
    {
        int childrenNum = scrollContainer.transform.childCount;

        if (childrenNum > 0)  // prevent index not found exception
        {
            // The template image sits three levels down, following the first child at each level.
            float x = scrollContainer.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite.bounds.size.x;
            float y = scrollContainer.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite.bounds.size.y;
            float spacing = scrollContainer.GetComponent<VerticalLayoutGroup>().spacing;
            float width = scrollContainer.GetComponent<RectTransform>().rect.width;
            // For example y/x 0.25, width 800, spacing 10 and 3 rows give (200 + 10) * 3 * 1.4 =
            // 882.
            float height = ((y / x) * width + spacing) * childrenNum * margin;
            scrollContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    /// <summary>
    /// Sets the scroll container height for achievement table.
    /// </summary>
    /// <param name="scrollContainer">Scroll container.</param>
    /// <param name="margin">Margin.</param>
    public static void setScrollContainerHeightAchievementTable(GameObject scrollContainer, float margin = 1.4f)
    {
        // One extra row is counted, so the check below is the same as the container having at
        // least one child.
        int childrenNum = scrollContainer.transform.childCount + 1;

        if (childrenNum > 1)  // prevent index not found exception
        {
            float x = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.x;
            float y = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.y;
            float spacing = scrollContainer.GetComponent<VerticalLayoutGroup>().spacing;
            float width = scrollContainer.GetComponent<RectTransform>().rect.width;
            float height = ((y / x) * width + spacing) * childrenNum * margin;
            scrollContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    /// <summary>
    /// Sets the scroll container height for commentary.
    /// </summary>
    /// <param name="scrollContainer">Scroll container.</param>
    /// <param name="margin">Margin.</param>
    public static void setScrollContainerHeightCommentary(GameObject scrollContainer, float margin = 1)
    {
        int childrenNum = scrollContainer.transform.childCount;

        if (childrenNum > 0)  // prevent index not found exception
        {
            float x = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.x;
            float y = scrollContainer.transform.GetChild(0).GetComponent<Image>().sprite.bounds.size.y;
            float width = scrollContainer.GetComponent<RectTransform>().rect.width;
            // For example a 5x1 sprite at width 500 gives 100 per row.
            float height = (y / x) * width * childrenNum;
            scrollContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }


    /**
       * Adjust height of a prefab object based on the width of the parent.
       * The height will be calculated with a particular child element(childNum=1, childNum=2 etc) of the prefab as a template.
       * (prefab: prefab to adjust size of, parent: most specific parent(can be same as prefab, can be its parent) and childNum:number of child to use as template).      
       */
    public static void setObjectHeight(GameObject prefab, GameObject parent, int childNum)
    {
        Transform child = prefab.transform;

        // Each step follows the first child, so childNum 0 uses the prefab's own Image.
        for (int i = 0; i < childNum; i++)
        {
            child = child.GetChild(0);
        }

        float x = child.GetComponent<Image>().sprite.bounds.size.x;
        float y = child.GetComponent<Image>().sprite.bounds.size.y;
        float width = parent.GetComponent<RectTransform>().rect.width;
        float height = width * (y / x);
        prefab.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

    }

    /// <summary>
    /// Changes the background image.
    /// </summary>
    /// <param name="targetObject">Target object.</param>
    /// <param name="targetImage">Target image.</param>
    public static void changeBackgroundImage(GameObject targetObject, Sprite targetImage)
    {
        targetObject.GetComponent<Image>().sprite = targetImage;
    }

    /// <summary>
    /// Removes all children of the given parent.
    /// </summary>
    /// <param name="parentGameObject">Parent game object.</param>
    public static void deleteChildren(GameObject parentGameObject)
    {
        foreach (Transform child in parentGameObject.transform)
        {
            // Destroy takes effect at the end of the frame, so the children still count in
            // childCount until then.
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Change the text color of the given object.
    /// </summary>
    /// <param name="textObject">Text object.</param>
    /// <param name="targetColor">Target color.</param>
    public static void changeTextColor(GameObject textObject, Color32 targetColor)
    {
        textObject.GetComponent<Text>().color = targetColor;
    }

    /// <summary>
    /// Uppercases the first character of the string
    /// </summary>
    /// <returns>The resulting string.</returns>
    /// <param name="s">Orignal string.</param>
    public static string uppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// Appends text to a file.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="text">Text.</param>
    public static void writeToFile(string path, string text)
    {
        // Text is only appended to a file that already exists; no file is ever created.
        if (File.Exists(path))
        {
            File.AppendAllText(path, text);
        }
    }

    /// <summary>
    /// Calculates and sets the participation status according to the match fitness status of the player.
    /// </summary>
    /// <returns>The participation status text.</returns>
    /// <param name="isPlaying">If set to <c> true</c> player is going to play the next match else<c> false</c>.</param>
    public static string playerMatchFitText(out bool isPlaying)
    {
        string participationStatus = string.Empty;

        // Fitness is recalculated before PlayerFitness is read below.
        GameStateManager.instance.getGameData().Player.calculatePlayerMatchFitness();
        isPlaying = false;
        Dictionary<string, float> playerRatingOverview = GameStateManager.instance.getGameData().Player.getAvgPlayerMatchStats(Constants.Simulation.MatchStartChecks.N_LAST_MATCHES);
        // The stats dictionary must contain a "MATCH" key, otherwise the indexer throws.
        LoggingUtils.Log("Avg. Match Rating: " + playerRatingOverview["MATCH"]);
        if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.ENERGY_ZERO) //low energy and low happiness(will not be selected)
        {
            participationStatus = "NOT SELECTED - NO ENERGY";
        }
        else if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.ENERGY_LOW) //low energy or low average rating
        {
            participationStatus = "SUBSTITUTE - LOW ENERGY";
        }
        else if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.MANAGER_UNHAPPY) //low happiness(will not be selected)
        {
            participationStatus = "NOT SELECTED - MANAGER UNHAPPY";
        }
        else if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.POOR_FORM) //low average rating(will not be selected)
        {
            participationStatus = "SUBSTITUTE - POOR FORM";
        }
        else //if fitness is as required, and player has played consecutively
        {
            // isPlaying is true only for fitness codes other than 2, 3, 4 and 5.
            participationStatus = "MATCH FIT";
            isPlaying = true;
        }
        return participationStatus;
    }

    /// <summary>
    /// Finds status key from a player relationship.
    /// </summary>
    /// <returns>The relationship status key.</returns>
    /// <param name="relId">Relationship id.</param>
    public static Constants.StatusKeys getRelationshipStatusKey(int relId)
    {
        // These ids must match the PlayerRelationships indexes used in getBarValues.
        if (relId == Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID)
        {
            return Constants.StatusKeys.managerRelationship;
        }
        else if (relId == Constants.DB.Relationships.FANS_RELATIONSHIP_ID)
        {
            return Constants.StatusKeys.fanRelationship;
        }
        else if (relId == Constants.DB.Relationships.TEAM_RELATIONSHIP_ID)
        {
            return Constants.StatusKeys.teamRelationship;
        }
        else if (relId == Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID)
        {
            return Constants.StatusKeys.sponsorRelationship;
        }
        else if (relId == Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID)
        {
            return Constants.StatusKeys.gfRelationship;
        }
        return Constants.StatusKeys.none;
    }

    /// <summary>
    /// Finds status key from a skill id
    /// </summary>
    /// <returns>The skill status key.</returns>
    /// <param name="skillId">Skill identifier.</param>
    public static Constants.StatusKeys getSkillStatusKey(int skillId)
    {
        // Skill id 5 and unknown ids both map to none.
        if (skillId == Constants.DB.Skills.PASSING_SKILL_ID)
        {
            return Constants.StatusKeys.passingSkillRating;
        }
        else if (skillId == Constants.DB.Skills.POWER_SKILL_ID)
        {
            return Constants.StatusKeys.powerSkillRating;
        }
        else if (skillId == Constants.DB.Skills.DRIBBLING_SKILL_ID)
        {
            return Constants.StatusKeys.dribblingSkillRating;
        }
        else if (skillId == Constants.DB.Skills.DEFENDING_SKILL_ID)
        {
            return Constants.StatusKeys.defendingSkillRating;
        }
        else if (skillId == Constants.DB.Skills.HEADING_SKILL_ID)
        {
            return Constants.StatusKeys.none;
        }
        return Constants.StatusKeys.none;
    }

    /// <summary>
    /// Finds the maximum, current bar values and prev bar value for particular bar based on the key provided.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="prevVal">Previous value.</param>
    /// <param name="currVal">Current value.</param>
    /// <param name="maxVal">Max value.</param>
    /// <param name="multiLevelStarRating">If set to <c>true</c> bar is star rating bar and there is more than 1 star.</param>
    public static void getBarValues(Constants.StatusKeys key, out float prevVal, out float currVal, out float maxVal, out bool multiLevelStarRating)
    {
        // prevVal is read for every key, but it is overwritten with -1 when the key is
        // unsupported.
        prevVal = GameStateManager.instance.getGameData().getStatusBarsPreviousValue(key);
        multiLevelStarRating = false;

        if (key == Constants.StatusKeys.managerRelationship)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.MANAGER_RELATIONSHIP_ID].RelationshipValue;
            maxVal = Constants.MaxThreshold.Player.MANAGER_RELATIONSHIP;
        }
        else if (key == Constants.StatusKeys.fanRelationship)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.FANS_RELATIONSHIP_ID].RelationshipValue;
            maxVal = Constants.MaxThreshold.Player.FANS_RELATIONSHIP;
        }
        else if (key == Constants.StatusKeys.teamRelationship)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.TEAM_RELATIONSHIP_ID].RelationshipValue;
            maxVal = Constants.MaxThreshold.Player.TEAM_RELATIONSHIP;
        }
        else if (key == Constants.StatusKeys.sponsorRelationship)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.SPONSORS_RELATIONSHIP_ID].RelationshipValue;
            maxVal = Constants.MaxThreshold.Player.SPONSORS_RELATIONSHIP;
        }
        else if (key == Constants.StatusKeys.gfRelationship)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue;
            maxVal = Constants.MaxThreshold.Player.GIRLFRIEND_RELATIONSHIP;
        }
        else if (key == Constants.StatusKeys.lifestyleRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.LifestyleRating;
            // 296 must match the divisor used for the lifestyle bar in the shop.
            maxVal = Constants.MaxThreshold.Player.LIFESTYLE_RATING;
        }
        else if (key == Constants.StatusKeys.happinessRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.Happiness;
            maxVal = Constants.MaxThreshold.Player.HAPPINESS;
        }
        else if (key == Constants.StatusKeys.skillRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.SkillRating;
            maxVal = Constants.MaxThreshold.Player.SKILL_RATING;
        }
        else if (key == Constants.StatusKeys.powerSkillRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue;
            // The maximum is three per skill activity of this type. For example 4 activities give
            // 12.
            maxVal = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.POWER_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
        }
        else if (key == Constants.StatusKeys.passingSkillRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue;
            maxVal = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.PASSING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
        }
        else if (key == Constants.StatusKeys.dribblingSkillRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue;
            maxVal = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DRIBBLING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
        }
        else if (key == Constants.StatusKeys.defendingSkillRating)
        {
            currVal = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DEFENDING_SKILL_ID].SkillValue;
            maxVal = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DEFENDING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
        }
        else if (key == Constants.StatusKeys.energy)
        {
            currVal = GameStateManager.instance.getGameData().Player.Energy;
            maxVal = Constants.MaxThreshold.Player.ENERGY;
        }
        else if (key == Constants.StatusKeys.starRating)
        {
            // For star rating, all three values are fractions within a single level, and the max
            // is 1.
            currVal = GameStateManager.instance.getGameData().Player.StarRating;

            int prevStarLevel = 0;
            float prevStarBarVal, starMaxBarVal, currstarBarVal = 0;
            prevStarBarVal = starMaxBarVal = 0;

            int currStarLevel = 0;

            getStarRatingLevelAndBarValue(prevVal, out prevStarLevel, out prevStarBarVal, out starMaxBarVal);
            getStarRatingLevelAndBarValue(currVal, out currStarLevel, out currstarBarVal, out starMaxBarVal);

            maxVal = starMaxBarVal;
            currVal = currstarBarVal;

            // The same level gives a plain single-bar animation. A level change sets
            // multiLevelStarRating so the caller runs the two-pass star animation.
            if (currStarLevel == prevStarLevel)
            {
                prevVal = prevStarBarVal;
            }
            else if (currStarLevel > prevStarLevel)
            {
                prevVal = 0.0f;  // full bar of previous rating is completed, filling bar of new rating
                multiLevelStarRating = true;
            }
            else if (currStarLevel < prevStarLevel)
            {
                prevVal = 1.0f;// demotion to lower star rating level occured, last bar of previous star rating completed
                multiLevelStarRating = true;
            }

        }

        else
        {
            currVal = maxVal = prevVal = -1;
        }
    }
}
