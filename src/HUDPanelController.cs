using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class HUDPanelController : MonoBehaviour
{
    
    //UI objects
    public GameObject energyBarImage, hudEnergyText, goldCurrencyText, goldCurrencyImage, silverCurrencyText, silverCurrencyImage, hudContainerPanel;


    // Use this for initialization
    void Awake ()
    {
        
    }

	
    // Use this for initialization
    void Start ()
    {
        setData();
    }

	
    // Update is called once per frame
    void Update ()
    {
        
    }
    

    /// <summary>
    /// Sets the data.
    /// </summary>
    public void setData()
    {
        setData(GameStateManager.instance.getGameData().Player.Energy, 
                GameStateManager.instance.getGameData().Player.GoldCoins,
                GameStateManager.instance.getGameData().Player.SilverCoins);
    }


    /// <summary>
    /// Sets the data static.
    /// </summary>
    public static void setDataStatic()
    {
        // Matches by exact name; does nothing when no such object exists.
        GameObject hudPanel = GameObject.Find("HUDPanel");
        if (hudPanel != null && hudPanel.GetComponent<HUDPanelController>() != null)
        {
            hudPanel.GetComponent<HUDPanelController>().setData();
        }
    }


    /// <summary>
    /// Show coins animate in the HUD
    /// </summary>
    public static void showGoldCoinsAddedAnimation()
    {
        // Static so callers need no reference; no-op when no controller is in the scene.
        HUDPanelController hudController = FindObjectOfType<HUDPanelController>();
        if (hudController != null)
        {
            hudController.setGoldCoinsAddedTrigger();
        }
    }


    /// <summary>
    /// Show cash animate in the HUD
    /// </summary>
    public static void showCashAddedAnimation()
    {
        HUDPanelController hudController = FindObjectOfType<HUDPanelController>();
        if (hudController != null)
        {
            hudController.setCashAddedTrigger();
            
        }
    }

    /// <summary>
    /// Shows the energy added animation.
    /// </summary>
    public static void showEnergyAddedAnimation()
    {
        HUDPanelController hudController = FindObjectOfType<HUDPanelController>();
        if (hudController != null)
        {
            hudController.setEnergyAddedTrigger();

        }
    }


    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="energyLevel">Energy level.</param>
    /// <param name="goldCoins">Gold coins.</param>
    /// <param name="silverCoins">Silver coins.</param>
    public void setData(int energyLevel, int goldCoins, int silverCoins)
    {
        // Any failure, such as an unassigned field or missing component, is logged and the
        // remaining assignments are skipped, so the HUD may be partly updated.
        try
        {
            // Energy is read as a percentage of 100, e.g. 45 gives a fill of 0.45; Image clamps
            // the fill to 0..1, but the text below is not clamped.
            energyBarImage.GetComponent<Image>().fillAmount = (float)energyLevel / Constants.MaxThreshold.Player.ENERGY;
            goldCurrencyText.GetComponent<Text>().text = LanguageManager.instance.formatString(goldCoins.ToString());
            silverCurrencyText.GetComponent<Text>().text = LanguageManager.instance.formatString(silverCoins.ToString());
            hudEnergyText.GetComponent<Text>().text = energyLevel.ToString() + "%";
        }
        catch(System.Exception e)
        {
            LoggingUtils.LogException(e);
        }
    }


    /// <summary>
    /// Numbers the ticker.
    /// </summary>
    /// <returns>The ticker.</returns>
    /// <param name="targetTextObject">Target text object.</param>
    /// <param name="targetNumber">Target number.</param>
    /// <param name="appendStr">Append string.</param>
    internal IEnumerator numberTicker(Text targetTextObject, int targetNumber, string appendStr = "")
    {
        // The text must hold a plain integer at start, so any suffix or grouping already in it
        // makes int.Parse throw before the first step.
        int from = int.Parse(targetTextObject.text);
        while (from != targetNumber)
        {
            from += targetNumber > from ? 1 : -1;
            targetTextObject.text = from.ToString() + appendStr;
            // One unit per 0.1 s, so going from 20 to 70 takes about 5 seconds.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Sets the gold coins added trigger.
    /// </summary>
    public void setGoldCoinsAddedTrigger()
    {
        // Trigger names must match the Animator's parameters.
        hudContainerPanel.GetComponent<Animator>().SetTrigger("AddGoldCoins");
    }

    /// <summary>
    /// Sets the cash added trigger.
    /// </summary>
    public void setCashAddedTrigger()
    {
        hudContainerPanel.GetComponent<Animator>().SetTrigger("AddCash");
    }

    /// <summary>
    /// Sets the energy added trigger.
    /// </summary>
    public void setEnergyAddedTrigger()
    {
        hudContainerPanel.GetComponent<Animator>().SetTrigger("AddEnergy");
    }

    /// <summary>
    /// Opens the buy dialog.
    /// </summary>
    /// <param name="dialogToOpen">Dialog to open.</param>
    public void openBuyDialog(GameObject dialogToOpen)
    {
        // The dialog is set up first, and the panel lookup runs after it because GameObject.Find
        // only returns active objects.
        GameObject.Find("Canvas").GetComponent<GCSceneManager>().initDialog(dialogToOpen);

        //Get Energy Replenish Cost
        GameObject buyEnergyContainerPanel = GameObject.Find("BuyEnergyContainerPanel");
        if (buyEnergyContainerPanel != null)
        {
            buyEnergyContainerPanel.GetComponent<EnergyReplenishManager>().setEnergyReplenishPrice();
        }
    }
}
