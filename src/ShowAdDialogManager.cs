/*
 * Handles an ad prompt. The ads choice and the premium choice both request an interstitial, hiding
 * ads starts a purchase of the remove_ads item, and every choice closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowAdDialogManager: MonoBehaviour
{
    public void OnShowAds()
    {
        AdvertisementManager.instance.requestInterstitial();
        cleanup();
    }

    public void OnShowPremium()
    {
        AdvertisementManager.instance.requestInterstitial();
        cleanup();
    }

    public void OnHideAds()
    {
        StoreManager.instance.purchaseProduct(Item.remove_ads.ToString(), string.Empty);
        cleanup();
    }

    void cleanup()
    {
        gameObject.GetComponent<Animator>().SetTrigger("PopOut");
        Destroy(this.gameObject);
    }
}
