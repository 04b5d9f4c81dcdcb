/*
 * Builds the achievements list. On start, it clears the manager's unlocked flag, empties the table
 * panel, loads the player's achievements in sorted order and instantiates one row prefab for each.
 * Each row receives its PlayerAchievement so that the row's claim handler can act on it. Its name,
 * award text and claim controls are set from the achievement's status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchivementSceneController: MonoBehaviour
{
    public GameObject achievementRowPrefab;
    public GameObject achievementsTablePanel;

    // Use this for initialization
    void Start()
    {
        AchievementsManager.instance.IsAchievementUnlocked = false;
        displayAchievementsTable();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void displayAchievementsTable()
    {

        // Emptying the panel first keeps repeated calls from stacking duplicate rows.
        UtilsGeneral.deleteChildren(achievementsTablePanel);

        List<PlayerAchievement> list = PlayerAchievement.loadAllPlayerAchievementsSorted(GameStateManager.instance.getGameData().Player.PlayerId);

        foreach (PlayerAchievement playerAchievement in list)
        {
            initTableRow(playerAchievement);
        }

        //don't scroll down past the last item
        UtilsGeneral.setScrollContainerHeightAchievementTable(achievementsTablePanel, 1.4f);
    }

    private void initTableRow(PlayerAchievement playerAchievement)
    {

        GameObject newRow = Instantiate(achievementRowPrefab);
        // Rows are appended in list order, so the sorted load decides the display order.
        newRow.transform.SetParent(achievementsTablePanel.transform);
        // The row is named after the achievement, the same name the row uses as its key when
        // claiming.
        newRow.name = playerAchievement.Achievement.AchievementName;
        newRow.GetComponent<AchievementRow>().playerAchievement = playerAchievement;

        newRow.transform.FindChild("AchievementNameText").GetComponent<Text>().text = playerAchievement.Achievement.AchievementDescription;
        newRow.transform.FindChild("AchievementRewardPanel/AchievementRewardText").GetComponent<Text>().text =
            playerAchievement.Achievement.AchievementAward.ToString();
        // Three statuses map to three looks: CLAIMED shows the claimed image and hides the button,
        // ACHIEVED shows an enabled button, and NOT_ACHIEVED shows the button disabled. Any other
        // status leaves the prefab's defaults in place.
        if (playerAchievement.AchievementStatus == PlayerAchievement.PlayerAchievementStatus.CLAIMED)
        {
            newRow.transform.FindChild("AchievementClaimedImage").gameObject.SetActive(true);
            newRow.transform.FindChild("AchievementRewardPanel").gameObject.SetActive(false);
        }
        else if (playerAchievement.AchievementStatus == PlayerAchievement.PlayerAchievementStatus.ACHIEVED)
        {
            var claimButton = newRow.transform.FindChild("AchievementRewardPanel").gameObject;
            claimButton.SetActive(true);
            claimButton.GetComponent<Button>().interactable = true;
            newRow.transform.FindChild("AchievementClaimedImage").gameObject.SetActive(false);
        }
        else if (playerAchievement.AchievementStatus == PlayerAchievement.PlayerAchievementStatus.NOT_ACHIEVED)
        {
            var claimButton = newRow.transform.FindChild("AchievementRewardPanel").gameObject;
            claimButton.SetActive(true);
            claimButton.GetComponent<Button>().interactable = false;
            newRow.transform.FindChild("AchievementClaimedImage").gameObject.SetActive(false);
        }
    }
}
