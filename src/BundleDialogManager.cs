/*
 * Fills in a store bundle dialog. For a limited-time deal it works out from the saved deal start
 * time whether the deal is still running, then records that in the shared game data and saves it.
 * Start does the one-time work: the countdown, the title, and price labels that it finds by name
 * in the scene and fills from the store's price for the bundle. Update keeps the countdown ticking
 * each frame while the saved flag says the deal is active. The dialog closes itself through its
 * DialogManager when the deal has expired or the store has no price.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BundleDialogManager : MonoBehaviour
{
    public Item bundle;
    public float percentDiscount;
    public ItemCategories bundleCategory = ItemCategories.bundle;
    public bool isLimitedTimeDeal;
    public GameObject timeRemainingText;
    public double timeInHours = 24;
    public Text title;

    void Start()
    {
        // Only the bundle category gets any setup; any other category leaves the dialog as it was
        // authored.
        if (bundleCategory.Equals(ItemCategories.bundle))
        {
            if (isLimitedTimeDeal)
            {
                double elapsedTimeInHours = DateTime.Now.Subtract(GameStateManager.instance.getGameData().dealStartTime).TotalHours;
                // Example: with timeInHours 24, a deal started 25.2 hours ago is over, while one
                // started 1.5 hours ago stays open with 22.5 hours left.
                if (elapsedTimeInHours > timeInHours)
                {
                    GameStateManager.instance.getGameData().isTimedDealActive = false;
                    GameStateManager.instance.saveGameState();
                    gameObject.GetComponent<DialogManager>().closeButtonClicked();
                }
                else
                {
                    GameStateManager.instance.getGameData().isTimedDealActive = true;
                    GameStateManager.instance.saveGameState();
                    TimeSpan t = TimeSpan.FromHours(timeInHours - elapsedTimeInHours);
                    if (timeRemainingText != null)
                    {
                        timeRemainingText.SetActive(true);
                        // Only the Hours, Minutes and Seconds parts of the span are shown, so 22.5
                        // hours reads 22:30:00 and any whole days are left out of the text.
                        timeRemainingText.GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                    }
                }
            }
            else
            {
                if (timeRemainingText != null)
                {
                    timeRemainingText.SetActive(false);
                }
            }
            if(title!=null)
            {
                title.text = GameStateManager.instance.getGameData().dealShownTitle;
            }
            StoreItem item = StoreManager.instance.getStoreItem(bundle);
            // With no price there is nothing to show, so the dialog closes before any price
            // parsing is tried.
            if (item.price == null || item.price.Equals(string.Empty))
            {
                gameObject.GetComponent<DialogManager>().closeButtonClicked();
                return;
            }

            // Works back to the undiscounted price: a price of 6 with percentDiscount 25 gives 6 /
            // 0.75 = 8, shown as 8.0, and a discount of 0 gives the price itself.
            float oldPrice = float.Parse(item.price) / (1 - (percentDiscount / 100));
            GameObject.Find(bundle.ToString() + "PriceText").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} {1}", item.currency_code, item.price); ;
            GameObject.Find("percentText").GetComponent<Text>().text = LanguageManager.instance.formatString("{0}% OFF", percentDiscount.ToString("F0")); ;
            GameObject.Find("oldPriceText").GetComponent<Text>().text = LanguageManager.instance.formatString("{0} {1}", item.currency_code, oldPrice.ToString("F1"));         
        }
    }

    void Update()
    {
        // Relies on the flag that Start saved, so an expired deal stops updating here.
        if (isLimitedTimeDeal && GameStateManager.instance.getGameData().isTimedDealActive)
        {
            double elapsedTimeInHours = DateTime.Now.Subtract(GameStateManager.instance.getGameData().dealStartTime).TotalHours;
            TimeSpan t = TimeSpan.FromHours(timeInHours - elapsedTimeInHours);
            if (timeRemainingText != null)
            {
                timeRemainingText.GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
        }
    }
}
