/*
 * Fills the skills overview. For power, passing, dribbling and defending, each bar's fill is the
 * skill value divided by that skill's maximum (its activity count times stars per level), followed
 * by a colour refresh and a localized value text. The overall bar divides the player's SkillRating
 * by the sum of those four maxima. On first visit per player it also starts the skills tutorial.
 * All of this runs in one try block, so an exception skips everything after it and is only logged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SkillsSceneController : MonoBehaviour
{
	public GameObject skillsBarImage;
	public GameObject powerBarImage;
	public GameObject passingBarImage;
	public GameObject dribblingBarImage;
	public GameObject defendingBarImage;
	public GameObject headingBarImage;

	public Text powerText;
	public Text passingText;
	public Text dribblingText;
	public Text defendingText;
	public Text headingText;

    public TutorialController skillsTutorial;

	bool tutorialInProgress;

	void Awake()
    {
	}

	void Start()
	{
		try{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Skills");

			// Adding the player id keeps a separate completion record for each player.
			skillsTutorial.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId;
			// When the tutorial is already done, the delegate is called directly so
			// tutorialInProgress still ends false.
			if(!skillsTutorial.isCompleted()){
				skillsTutorial.startTutorial(tutorialFinishedDelegate);
				tutorialInProgress = true;
			} else {
				tutorialFinishedDelegate();
			}
			float maximumSkillValue = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.POWER_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
			// Running total of the four skill maxima, used for the overall bar.
			float totalMaximumSkillValue = maximumSkillValue;
			powerBarImage.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue/maximumSkillValue;
			powerBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
			powerText.text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.POWER_SKILL_ID].SkillValue.ToString());

			maximumSkillValue = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.PASSING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
			totalMaximumSkillValue += maximumSkillValue;
			passingBarImage.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue/maximumSkillValue;
			passingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
			passingText.text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.PASSING_SKILL_ID].SkillValue.ToString());

			maximumSkillValue = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DRIBBLING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
			totalMaximumSkillValue += maximumSkillValue;
			dribblingBarImage.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue/maximumSkillValue;
			dribblingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
			dribblingText.text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DRIBBLING_SKILL_ID].SkillValue.ToString());

			maximumSkillValue = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, Constants.DB.Skills.DEFENDING_SKILL_ID) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
			totalMaximumSkillValue += maximumSkillValue;
			defendingBarImage.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DEFENDING_SKILL_ID].SkillValue/maximumSkillValue;
			defendingBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
			defendingText.text = LanguageManager.instance.formatString(GameStateManager.instance.getGameData().Player.PlayerSkills[Constants.DB.Skills.DEFENDING_SKILL_ID].SkillValue.ToString());

			// For example, maxima of 30, 30, 30 and 30 give 120, so a SkillRating of 60 fills the
			// bar halfway.
			skillsBarImage.GetComponent<Image>().fillAmount = GameStateManager.instance.getGameData().Player.SkillRating/(totalMaximumSkillValue);
			skillsBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
		}catch(Exception e){
			LoggingUtils.LogException(e);
		}


	}

	void Update()
	{
	}

	/// <summary>
	/// Passed to the tutorial as its completion callback.
	/// </summary>
	public void tutorialFinishedDelegate()
	{
		tutorialInProgress = false;
	}
}
