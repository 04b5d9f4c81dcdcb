/*
 * Drives one achievement entry in three roles. As the achievements button, it shows a badge with
 * the player's count of unclaimed achievements. As a table row, it marks its achievement claimed,
 * saves it and credits the gold award. As a notification, it opens the achievements scene or
 * removes itself when its animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementRow: MonoBehaviour
{
    /// <summary>
    /// Set by the table builder before Start. onClaimClick uses only its achievement name, as a key
    /// into the player's achievement dictionary.
    /// </summary>
    public PlayerAchievement playerAchievement;

    public bool isAchievementsButton;

    // Use this for initialization
    void Start()
    {
        // Only the button instance shows the badge. With a count of zero, the counter and
        // animation are left untouched.
        if (isAchievementsButton)
        {
            int unclaimedCount =
                PlayerAchievement.unclaimedPlayerAchievementsCount(GameStateManager.instance.getGameData().Player.PlayerId);
            if (unclaimedCount > 0)
            {
                this.transform.FindChild("CounterImage").gameObject.SetActive(true);
                this.transform.FindChild("CounterImage/CounterText").GetComponent<Text>().text = unclaimedCount.ToString();
                this.transform.FindChild("Image").GetComponent<Animator>().SetTrigger("start");
            }
        }
    }
		
    public void onClaimClick()
    {
        // The status is set before saving so that the stored record reads CLAIMED. The award and
        // name are then read back from the same dictionary entry.
        GameStateManager.instance.getGameData().Player.PlayerAchievements[playerAchievement.Achievement.AchievementName].AchievementStatus =
            PlayerAchievement.PlayerAchievementStatus.CLAIMED;
        GameStateManager.instance.getGameData().Player.PlayerAchievements[playerAchievement.Achievement.AchievementName]
            .savePlayerAchievement(GameStateManager.instance.getGameData().Player.PlayerId);
        int award =
            GameStateManager.instance.getGameData().Player.PlayerAchievements[playerAchievement.Achievement.AchievementName].Achievement.AchievementAward;
        string achievementName =
            GameStateManager.instance.getGameData().Player.PlayerAchievements[playerAchievement.Achievement.AchievementName].Achievement.AchievementName;
        // The name is shortened by CommonUtils.truncate with a limit of 15 before it is passed as
        // the coin transaction's description.
        GameStateManager.instance.getGameData().Player.bumpGoldCoins(award,
            "ACHIEVEMENT",
            CommonUtils.truncate(achievementName, 15));
        // The claimed image replaces the reward button, so this row offers no second claim until
        // the table is rebuilt.
        this.transform.FindChild("AchievementClaimedImage").gameObject.SetActive(true);
        this.transform.FindChild("AchievementRewardPanel").gameObject.SetActive(false);
        LoggingUtils.Log("Award Claimed\n" + achievementName + " - " + award);
    }

    public void onNotificationClick()
    {
        GCSceneManager.switchSceneStatic("Achievements");
    }

    public void onAnimationEnd()
    {
        // Clears the manager's unlocked flag before the notification object is destroyed. The
        // achievements scene also resets this flag on start.
        AchievementsManager.instance.IsAchievementUnlocked = false;
        Destroy(this.gameObject);
    }
}
