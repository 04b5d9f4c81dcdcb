/*
 * Shows one skill training level as a cell with its level number, price, energy cost and earned
 * stars, and on click either starts that training or handles the shortfall. init fills the labels
 * and stars from playerSkillActivity, which must be set before init runs. onClick checks the
 * player's silver coins, energy and the per-match training counter on the shared game data. When
 * all three pass it charges the player, stores the chosen activity on the game data and switches
 * to the SkillActivity scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCellController : MonoBehaviour 
{
    public Image star1Image;
    public Image star2Image;
    public Image star3Image;

    public Text levelNumber;
    public Text levelCost;
    public Text levelEnergy;

    public Button levelCellButton;
    public GameObject overlayPanel;
    public PlayerSkillActivity playerSkillActivity;

    // Use this for initialization
    void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    /* Updates UI, and stars acheived */
    public void init()
    {
        levelNumber.text = LanguageManager.instance.formatString("LEVEL {0}", playerSkillActivity.SkillActivity.Level.ToString());
        levelCost.text = LanguageManager.instance.formatString("{0}", playerSkillActivity.SkillActivity.Price.ToString());
        levelEnergy.text = LanguageManager.instance.formatString("{0}%", playerSkillActivity.SkillActivity.EnergySpent.ToString());

        // A value of -1 leaves the stars as the prefab has them. Otherwise star i is shown only
        // when i is at most the stars earned, so with 2 earned Star1Image and Star2Image show and
        // every later star is hidden.
        if (playerSkillActivity.StarsAcheived != -1)
        {
            for (int i = 1; i <= Constants.Defaults.Skill.STARS_PER_SKILL_LEVEL; i++)
            {
                // Stars are looked up by child path rather than through the star image fields, so
                // the prefab must keep this hierarchy or star is null.
                Transform star = this.transform.FindChild("LevelCellButton/StarPanel/Star" + i + "Image");
                if (i <= playerSkillActivity.StarsAcheived)
                {
                    star.gameObject.SetActive(true);
                }
                else
                {
                    star.gameObject.SetActive(false);
                }
            }
        }
    }

    /* Opens up Skill Activity Scene if energy is sufficent and silver coins is sufficient, and player has doesn't have 2 training already under his belt before a match */
    public void onClick()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Skills:" + playerSkillActivity.SkillActivity.Skill.SkillName + ":" + playerSkillActivity.SkillActivity.Level);
        // The else-if chain below repeats these checks in the same order, so when coins and energy
        // are both short only the coin branch runs.
        if (GameStateManager.instance.getGameData().Player.SilverCoins >= playerSkillActivity.SkillActivity.Price
         && GameStateManager.instance.getGameData().Player.Energy >= playerSkillActivity.SkillActivity.EnergySpent
         && GameStateManager.instance.getGameData().skillActivitiesCompletedBeforeMatch < Constants.Defaults.Skill.MAX_SKILL_TRAININGS_PER_MATCH)
        {
            // The counter is raised and the game state saved before the coins and energy are spent
            // on the next lines.
            GameStateManager.instance.getGameData().skillActivitiesCompletedBeforeMatch++;
            GameStateManager.instance.saveGameState();
            Player player = GameStateManager.instance.getGameData().Player;
            player.spendSilverCoins(playerSkillActivity.SkillActivity.Price, "SKILL", playerSkillActivity.SkillActivity.Skill.SkillName + " " + playerSkillActivity.SkillActivity.Level);
            player.spendEnergy(playerSkillActivity.SkillActivity.EnergySpent);
            // Marks the skill as trained in the player's current game week and year.
            player.PlayerSkills[playerSkillActivity.SkillActivity.Skill.SkillId].updatelastTrainedTime(player.GameTime.Week, player.GameTime.Year);
            // Hands the chosen activity to the SkillActivity scene through the shared game data.
            GameStateManager.instance.getGameData().setPlayerSkillActivity(playerSkillActivity);
            GCSceneManager.switchSceneStatic("SkillActivity");
        }
        else if (GameStateManager.instance.getGameData().Player.SilverCoins < playerSkillActivity.SkillActivity.Price)
        {
            // Reached only when coins are short. It is called with the full price and empty reason
            // strings, while the paid path above passes a category and a label.
            GameStateManager.instance.getGameData().Player.spendSilverCoins(playerSkillActivity.SkillActivity.Price, string.Empty, string.Empty);
        }
        else if (GameStateManager.instance.getGameData().Player.Energy < playerSkillActivity.SkillActivity.EnergySpent)
        {
            // Records which button asked for energy on the shared game data before the energy
            // call.
            GameStateManager.instance.getGameData().lastButtonClickedForEnergy = levelCellButton.gameObject;
            GameStateManager.instance.getGameData().Player.spendEnergy(playerSkillActivity.SkillActivity.EnergySpent);
        }
        else if (GameStateManager.instance.getGameData().skillActivitiesCompletedBeforeMatch >= Constants.Defaults.Skill.MAX_SKILL_TRAININGS_PER_MATCH)
        {
            // Display message that player already did 
            GameObject.Find("Canvas").GetComponent<GCSceneManager>().showOneButtonDialog(LanguageManager.instance.formatString("You cannot attempt more than 2 skill trainings before a match."), "OK", (DialogManager response) =>
            {
                // DO NOTHING                        
            });
        }
    }
}
