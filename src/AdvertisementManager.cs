using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Persistent singleton for ads over Unity Ads: interstitials (only while ads may be shown), a
/// banner (a flag: nothing is drawn) and rewarded videos, whose reward is given only when the
/// video was watched to the end.
/// </summary>
public class AdvertisementManager : MonoBehaviour {

	public static AdvertisementManager instance { get; private set; }

	/// <summary>Unity Ads placement of the skippable interstitial video.</summary>
	public const string INTERSTITIAL_PLACEMENT = "video";
	/// <summary>Unity Ads placement of the rewarded video.</summary>
	public const string REWARDED_PLACEMENT = "rewardedVideo";

	/// <summary>
	/// Reward of a rewarded video watched from the store (StoreItemManager.onClickShowAd): gold
	/// coins when rewardCoins is true, bux (silver coins) when false. The game's code gives no
	/// amount: these are chosen small, one coin being about what the free energy refill is worth
	/// (a paid refill costs at most 2 coins).
	/// </summary>
	public const int REWARDED_AD_GOLD_COINS = 1;
	public const int REWARDED_AD_SILVER_COINS = 10;
	public const string REWARDED_AD_ITEM_ID = "VIDEO_AD";

	private bool appOpenReported = false;
	private bool interstitialRequested = false;
	private bool premiumInterstitialRequested = false;
	private bool bannerCreated = false;
	private bool bannerShown = false;

	void Awake() {
		if (instance != null && instance != this) {
			// Only this component goes: the other managers share its GameObject.
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		initialize();
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	private void initialize() {
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize(AppSettings.kUnityAds, AppSettings.kIsDevBuild);
		}
	}

	/// <summary>Whether the banner would be on screen now.</summary>
	public bool IsBannerShown { get { return bannerShown; } }

	/// <summary>Reported once per start, the first time a scene sets up ads.</summary>
	public void reportAppOpen() {
		if (!appOpenReported) {
			appOpenReported = true;
			LoggingUtils.Log("AdvertisementManager::reportAppOpen()");
		}
	}

	/// <summary>Creates the banner, hidden until showBanner(true).</summary>
	public void createBanner() {
		bannerCreated = true;
		LoggingUtils.Log("AdvertisementManager::createBanner()");
	}

	/// <summary>Shows or hides the banner; it shows only once created and while ads may be shown.</summary>
	public void showBanner(bool show) {
		bannerShown = show && bannerCreated && GameStateManager.instance.canShowAds();
	}

	public void requestInterstitial() {
		interstitialRequested = true;
		initialize();
	}

	public void requestPremiumInterstitial() {
		premiumInterstitialRequested = true;
		initialize();
	}

	/// <summary>
	/// Shows an interstitial if one was requested, ads may be shown and one is ready; the result
	/// is only logged.
	/// </summary>
	public void showInterstitial() {
		if (!(interstitialRequested || premiumInterstitialRequested) || !GameStateManager.instance.canShowAds()) {
			return;
		}
		if (!Advertisement.isInitialized || !Advertisement.IsReady(INTERSTITIAL_PLACEMENT)) {
			LoggingUtils.Log("AdvertisementManager::showInterstitial() - " + ShowAdResult.NO_AD_READY);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			LoggingUtils.Log("AdvertisementManager::showInterstitial() - " + toShowAdResult(result));
		};
		Advertisement.Show(INTERSTITIAL_PLACEMENT, options);
	}

	/// <summary>Whether a rewarded video can be shown now.</summary>
	public bool isAdAvailable() {
		return Advertisement.isInitialized && Advertisement.IsReady(REWARDED_PLACEMENT);
	}

	/// <summary>
	/// Shows a rewarded video; onRewarded runs only when it was watched to the end. Rewarded
	/// videos are asked for by the player, so they are shown even after ads were removed.
	/// </summary>
	public void showRewardedInterstitial(Action onRewarded) {
		if (!isAdAvailable()) {
			LoggingUtils.Log("AdvertisementManager::showRewardedInterstitial() - " + ShowAdResult.NO_AD_READY);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			LoggingUtils.Log("AdvertisementManager::showRewardedInterstitial() - " + toShowAdResult(result));
			if (result == ShowResult.Finished && onRewarded != null) {
				onRewarded();
			}
		};
		Advertisement.Show(REWARDED_PLACEMENT, options);
	}

	/// <summary>
	/// Shows a rewarded video that gives REWARDED_AD_GOLD_COINS gold coins (rewardCoins) or
	/// REWARDED_AD_SILVER_COINS bux to the loaded player.
	/// </summary>
	public void showRewardedInterstitial(bool rewardCoins) {
		showRewardedInterstitial(() => giveReward(rewardCoins));
	}

	private void giveReward(bool rewardCoins) {
		Player player = GameStateManager.instance.getGameData().Player;
		if (player == null) {
			LoggingUtils.Log("AdvertisementManager::giveReward() - no career loaded");
			return;
		}
		if (rewardCoins) {
			player.bumpGoldCoins(REWARDED_AD_GOLD_COINS, Constants.Analytics.ItemType.REWARD, REWARDED_AD_ITEM_ID);
		} else {
			player.bumpSilverCoins(REWARDED_AD_SILVER_COINS, Constants.Analytics.ItemType.REWARD, REWARDED_AD_ITEM_ID);
		}
		player.savePlayer();

		HUDPanelController.setDataStatic();
		if (rewardCoins) {
			HUDPanelController.showGoldCoinsAddedAnimation();
		} else {
			HUDPanelController.showCashAddedAnimation();
		}
	}

	private static ShowAdResult toShowAdResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			return ShowAdResult.AD_VIDEO_CLOSED_AFTER_FULL_VIEW;
		case ShowResult.Skipped:
			return ShowAdResult.AD_VIDEO_CLOSED_ON_VIEW;
		default:
			return ShowAdResult.INTERNAL_ERROR;
		}
	}
}
