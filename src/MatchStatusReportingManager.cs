/*
 * Sets up a pre-match status dialog that offers one remedy, chosen by the player's fitness state
 * in the shared game data. Start hides every remedy panel and button, then shows the one that
 * fits: a free ad refill or a paid refill for low or zero energy, a manager meeting for an unhappy
 * manager, or a form button for poor form. Each handler acts first. Then updatePlayerFitnessStatus
 * asks the scene's start-match manager, the home or the match variant depending on isHomeScene, to
 * re-check fitness, and destroys this dialog. The free refill runs only from the rewarded-ad
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
public class MatchStatusReportingManager : MonoBehaviour
{
    public bool isHomeScene;
    public Text statusUIText;
    /// <summary>
    /// Static, so it must be set before Start copies it into the status label.
    /// </summary>
    public static string statusActual;
    public GameObject FreeEnergyPanel;
    public GameObject coinEnergyPanel;
    public GameObject managerButton;
    public GameObject energyButton;
    public GameObject formButton;
    public GameObject TextPanel;
    public GameObject messageDialog;
    public Text messageDialogMessageText;

    // Use this for initialization
    void Start()
    {
        statusUIText.text = "Status: " + statusActual;
        FreeEnergyPanel.SetActive(false);
        coinEnergyPanel.SetActive(false);
        managerButton.SetActive(false);
        energyButton.SetActive(false);
        formButton.SetActive(false);

        float x = TextPanel.GetComponent<RectTransform>().anchorMin.x;
        // The text panel's bottom anchor sits at 0.38 of the parent height and moves up to 0.5
        // only when the free energy panel is shown.
        TextPanel.GetComponent<RectTransform>().anchorMin = new Vector2(x, 0.38f);


        if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.ENERGY_ZERO || GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.ENERGY_LOW)
        {
            // When an ad is available, the free panel replaces the coin panel and the energy
            // button.
            if (AdvertisementManager.instance.isAdAvailable())
            {
                FreeEnergyPanel.SetActive(true);
                TextPanel.GetComponent<RectTransform>().anchorMin = new Vector2(x, 0.5f);
            }
            else
            {
                coinEnergyPanel.SetActive(true);
                energyButton.SetActive(true);
            }
        }
        else if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.MANAGER_UNHAPPY)
        {
            coinEnergyPanel.SetActive(true);
            managerButton.SetActive(true);
        }
        else if (GameStateManager.instance.getGameData().Player.PlayerFitness == Constants.PlayerFitness.POOR_FORM)
        {
            formButton.SetActive(true);
        }
    }

    public void onManagerClicked()
    {
        if (GameStateManager.instance.getGameData().Player.Energy >= 15)
        {
            // Activity slot 0 holds the week of the last meeting and slot 1 the number of meetings
            // that week, allowing two per week. Example at week 5: a stored (5, 1) becomes (5, 2)
            // and costs 15 energy, (5, 2) shows the message, and (4, 2) becomes (5, 1).
            if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 0) == GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks()
            && GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 1) < 2)
            {
                int value = GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 1) + 1;
                GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 1, value);
                GameStateManager.instance.getGameData().Player.Energy -= 15;
                GameStateManager.instance.saveGameState();
                // The state is saved before the scene switch, so the meeting count and the energy
                // cost persist.
                GCSceneManager.switchSceneStatic("KeepBallInAir");
            }
            else if (GameStateManager.instance.getGameData().getPlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 0) < GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks())
            {
                GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 0, GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks());
                GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(GameStateManager.instance.getGameData().Player.PlayerId, 1, 1);
                GameStateManager.instance.getGameData().Player.Energy -= 15;
                GameStateManager.instance.saveGameState();
                GCSceneManager.switchSceneStatic("KeepBallInAir");
            }
            else
            {
                // Reached when this week's count is already 2, or when the stored week is later
                // than the current one.
                showNoActivityMessageDialog("You have already met the Manager a few times this week. Try again after a match or two");
            }
        }
        else
        {
            // Below 15 energy no meeting starts; only spendEnergy(15) is called.
            GameStateManager.instance.getGameData().Player.spendEnergy(15);
        }
        // Runs on every path, so the dialog is destroyed even right after the message is shown.
        updatePlayerFitnessStatus();
    }

    public void onEnergyClicked()
    {
        EnergyReplenishManager energyReplenishManager = FindObjectOfType<EnergyReplenishManager>();
        // Takes the paid path, using the price that the found refill object computed on its own
        // Start.
        if (energyReplenishManager != null && energyReplenishManager.GetComponent<EnergyReplenishManager>() != null)
        {
            energyReplenishManager.GetComponent<EnergyReplenishManager>().onConfirmClick();
        }
        updatePlayerFitnessStatus();
    }

    void updatePlayerFitnessStatus()
    {
        if (isHomeScene)
        {
            StartMatchHomeManager startMatchHomeManager = FindObjectOfType<StartMatchHomeManager>();
            if (startMatchHomeManager != null && startMatchHomeManager.GetComponent<StartMatchHomeManager>() != null)
            {
                startMatchHomeManager.GetComponent<StartMatchHomeManager>().isMatchFit();
            }
        }
        else
        {
            StartMatchManager startMatchManager = FindObjectOfType<StartMatchManager>();
            if (startMatchManager != null && startMatchManager.GetComponent<StartMatchManager>() != null)
            {
                startMatchManager.GetComponent<StartMatchManager>().updatePlayerFitness();
            }
        }
        // Destroyed only after the start-match manager has re-checked fitness against the new
        // energy.
        gameObject.GetComponent<DialogManager>().destroyButtonClicked();
    }

    public void onWaitClick()
    {
        if (isHomeScene)
        {
            // On the home scene waiting goes to the Match scene; elsewhere it only closes the
            // dialog, as the form button does.
            GCSceneManager.switchSceneStatic("Match");
        }
        else
        {
            gameObject.GetComponent<DialogManager>().destroyButtonClicked();
        }
    }

    void showNoActivityMessageDialog(string message)
    {
        messageDialogMessageText.text = message;
        // As the last sibling, the message dialog is drawn above the other children of its parent.
        messageDialog.transform.SetAsLastSibling();
    }
    
    public void onFormClicked()
    {
        if(isHomeScene)
        {
            GCSceneManager.switchSceneStatic("Match");
        }
        else
        {
            gameObject.GetComponent<DialogManager>().destroyButtonClicked();
        }
    }

    public void onFreeRestorClick()
    {
        // No energy is granted on the click itself; the refill happens only in the reward
        // callback.
        AdvertisementManager.instance.showRewardedInterstitial(onFreeEnergyAdRewarded);
    }

    void onFreeEnergyAdRewarded()
    {
        EnergyReplenishManager energyReplenishManager = FindObjectOfType<EnergyReplenishManager>();
        if (energyReplenishManager != null && energyReplenishManager.GetComponent<EnergyReplenishManager>() != null)
        {
            // Passing true spends no gold and raises energy by 50, or to 100 when it was above 50.
            energyReplenishManager.GetComponent<EnergyReplenishManager>().onConfirmClick(true);
        }
        updatePlayerFitnessStatus();
    }
}
