/*
 * Lays out one skill's level screen. It sizes grid cells so three columns fill the panel width,
 * fills the skill bar, adds a locked or unlocked cell for each of the player's activities of this
 * skill, and then sets the panel height to fit the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillTrainingSceneController : MonoBehaviour {

	public GameObject barImage;
	public int skillId;
	public GameObject levelCellPrefab;
	public GameObject levelCellUnlockedPrefab;
	public GameObject levelCellLockedPrefab;
	public GameObject gridParentPanel;
	public GameObject levelCellRef;

	void Awake()
    {
	}

	void Start()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Skills:" + skillId);
		int numberOfColumns = 3;
		float paddingRatio = 0.95f;


		RectTransform levelCellTransform = levelCellRef.GetComponent<RectTransform>();
		GridLayoutGroup gridLayoutGroup = gridParentPanel.GetComponent<GridLayoutGroup>();
		float gridPanelWidth = gridParentPanel.GetComponent<RectTransform>().rect.width;
		// Three cells take 95% of the width and two gaps take the rest. For a width of 600: cell
		// 190, spacing 15, and 3·190 + 2·15 = 600.
		float cellSideLength = gridPanelWidth * paddingRatio / numberOfColumns;
		float spacingLength = gridPanelWidth *  (1-paddingRatio)/(numberOfColumns-1);
		// Cells are 1.5 times wider than they are tall; the height sum below uses the same
		// divisor.
		gridLayoutGroup.cellSize = new Vector2(cellSideLength,cellSideLength/1.5f);
		gridLayoutGroup.spacing = new Vector2(spacingLength,spacingLength);
		// The reference cell is only measured here and then hidden, so it never shows in the grid.
		levelCellRef.SetActive(false);

		// The bar's full value is the number of this skill's activities times stars per level, and
		// the fill is the current skill value divided by that.
		float maximumSkillValue = PlayerSkillActivity.numberOfPlayerSkillActivitiesOfSkillType (GameStateManager.instance.getGameData ().Player.PlayerId, skillId) * Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL;
		barImage.GetComponent<Image> ().fillAmount = GameStateManager.instance.getGameData ().Player.PlayerSkills [skillId].SkillValue / maximumSkillValue;
		barImage.GetComponent<StatusBarController> ().updateStatusBarColor ();

		List<PlayerSkillActivity> skillActivities = PlayerSkillActivity.loadPlayerSkillActivityOfSkillType(GameStateManager.instance.getGameData().Player.PlayerId, skillId);

		int skillActivitiesCount = 0;
		foreach (PlayerSkillActivity skillActivity in skillActivities)
		{
			GameObject levelCell = null;
			// StarsAcheived of -1 marks a locked level.
			if (skillActivity.StarsAcheived == -1)
			{
				levelCell = UnityEngine.Object.Instantiate(levelCellLockedPrefab);
			} else
			{
				levelCell = UnityEngine.Object.Instantiate(levelCellUnlockedPrefab);
			}
			levelCell.name = skillActivity.SkillActivity.Skill.SkillName + skillActivity.SkillActivity.Level;
			levelCell.transform.SetParent(gridParentPanel.transform);
			levelCell.GetComponent<LevelCellController>().playerSkillActivity = skillActivity;
			levelCell.GetComponent<LevelCellController>().init();
			skillActivitiesCount++;
		}

		// Rows = ceil(cells / 3), so 7 cells give 3 rows. With the numbers above, the height is
		// 2·15 + 3·(190/1.5) ≈ 410.
		skillActivitiesCount = (int)Math.Ceiling ((float)skillActivitiesCount/numberOfColumns);
		gridParentPanel.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (skillActivitiesCount-1)*spacingLength + skillActivitiesCount * cellSideLength/1.5f );
	}

	void Update()
	{
	}
}
