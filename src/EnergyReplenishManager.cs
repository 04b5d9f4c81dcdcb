/*
 * Prices and performs an energy refill. setEnergyReplenishPrice, run on Start, charges gold in
 * proportion to the missing energy and enables the confirm button only when some energy is
 * missing. onConfirmClick either spends that gold or, when called as free, skips payment. It then
 * raises energy, saves the player, closes the dialog, and refreshes the HUD and any match-fitness
 * text in the scene. Last, it replays the button click stored in the shared game data before the
 * refill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class EnergyReplenishManager : MonoBehaviour {

    public Text priceText;
    public Text contentText;
    public Button confirmButton;
    /// <summary>
    /// Looked up by name on Start so the HUD can be refreshed after a refill; the panel may be
    /// absent.
    /// </summary>
    private GameObject hudPanel;
    private int price;
	// Use this for initialization
	void Start () {
        setEnergyReplenishPrice();
        hudPanel = GameObject.Find("HUDPanel");
        GameAnalytics.NewDesignEvent("EnergyRefillDialog");
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void setEnergyReplenishPrice()
    {
        int totalEnergy = Constants.MaxThreshold.Player.ENERGY; int fullRefillPrice = 2;
        // Example: if the maximum were 100 and the player had 40, the cost is ceil(60 / 100 * 2) =
        // 2 coins; any shortfall up to half costs 1, and full energy costs 0.
        price = (int)Math.Ceiling(((totalEnergy - GameStateManager.instance.getGameData().Player.Energy) / (float)(totalEnergy)) * fullRefillPrice);
        priceText.text = LanguageManager.instance.formatString(price.ToString());
        if(confirmButton!=null && contentText!=null)
        {
            if(price>0 && GameStateManager.instance.getGameData().Player.Energy != 100)
            {
                confirmButton.interactable = true;
                contentText.text = LanguageManager.instance.formatString("Are you sure you want to replenish energy?");
            }
            else
            {
                confirmButton.interactable = false;
                contentText.text = LanguageManager.instance.formatString("Energy already full.");
            }
        }
    }

    public void onConfirmClick(bool isFree = false)
    {
        LoggingUtils.Log("Energy Replenish - " + price);
        bool transactionSuccess = false;
        if (!isFree)
        {
            // Charges whatever price setEnergyReplenishPrice last stored, so that method must have
            // run first.
            transactionSuccess = GameStateManager.instance.getGameData().Player.spendGoldCoins(price,"REPLENISH","energy");
        }
        else
        {
            // Zeroed so the analytics event below records a free refill.
            price = 0;
        }

        if (transactionSuccess || isFree)
        {
            GameAnalytics.NewDesignEvent("EnergyRefillDialog:Refilled:" + price);
            // A paid refill always sets energy to 100. A free one above 50 also fills to 100,
            // otherwise it adds 50, so 30 becomes 80 and 70 becomes 100.
            if (GameStateManager.instance.getGameData().Player.Energy > 50 || !isFree)
            {
                GameStateManager.instance.getGameData().Player.Energy = 100;
            }
            else
            {
                GameStateManager.instance.getGameData().Player.Energy += 50;
            }
            GameStateManager.instance.getGameData().Player.savePlayer();
            gameObject.GetComponent<DialogManager>().destroyButtonClicked();
            if (hudPanel != null)
            {
                hudPanel.GetComponent<HUDPanelController>().setData();
            }
            GameObject matchFitnessText = GameObject.FindGameObjectWithTag("MatchFitnessText");

            if (matchFitnessText != null)
            {
                bool canStart = false;
                // The helper's out flag picks red text when the player still cannot start.
                // Otherwise the text turns white, and the match buttons panel is shown and its
                // start animation triggered.
                matchFitnessText.GetComponent<Text>().text = LanguageManager.instance.formatString(UtilsGeneral.playerMatchFitText(out canStart));
                if (!canStart)
                {
                    matchFitnessText.GetComponent<Text>().color = new Color(1, 0, 0);
                }
                else
                {
                    matchFitnessText.GetComponent<Text>().color = new Color(1, 1, 1);
                    GameObject matchSimulationAnimationPanel = GameObject.Find("MatchSimulationAnimationPanel");
                    if (matchSimulationAnimationPanel != null)
                    {
                        Transform buttonsPanel = matchSimulationAnimationPanel.transform.FindChild("ButtonsPanel");
                        
                        if (buttonsPanel != null)
                        {
                            buttonsPanel.gameObject.SetActive(true);
                            buttonsPanel.GetComponent<Animator>().SetTrigger("start");
                        }
                    }
                }
            }

            if (GameStateManager.instance.getGameData().lastButtonClickedForEnergy != null && GameStateManager.instance.getGameData().lastButtonClickedForEnergy.GetComponent<Button>() != null)
            {
                Button button = GameStateManager.instance.getGameData().lastButtonClickedForEnergy.GetComponent<Button>();
                // Cleared before the click is replayed, so the stored button is used only once.
                GameStateManager.instance.getGameData().lastButtonClickedForEnergy = null;
                button.onClick.Invoke();
            }
        }
    }
}
